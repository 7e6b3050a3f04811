/*
 * Each test gets its own in-process server on a free loopback port, because xUnit builds a new
 * instance of the class for every test. Dispose closes that server. The tests drive KRlInBio over
 * real net.tcp channels. Conectar gives a client that is already logged in with the one user and
 * key the server was started with. The server keeps its rows in one static store, so rows written
 * by one session show up in another. The store also lives on after a server restart in the same
 * process.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KRlInBioBD;
using KRlInBioServer;
using Xunit;

namespace KRlInBioBD.Tests
{
    public class KRlInBioTests : IDisposable
    {
        readonly string puerto;
        /// <summary>
        /// This field is not readonly because the restart test swaps in a new host. Dispose then
        /// closes whichever host is current.
        /// </summary>
        ServiceHost servidor;

        public KRlInBioTests()
        {
            // Port 0 makes the system pick a free port. The listener is stopped at once so the
            // server can bind that port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port.ToString();
            libre.Stop();
            // Conectar and the tests log in with the same pair given here.
            servidor = ServidorKRlInBio.Iniciar(int.Parse(puerto), "ana", "secreto");
        }

        public void Dispose()
        {
            servidor.Close();
        }

        KRlInBio Conectar()
        {
            KRlInBio cliente = new KRlInBio();
            cliente.Set_Appserver("localhost", puerto);
            object salida; string error;
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            return cliente;
        }

        [Fact]
        public void ProgramLogin_AceptaElParCorrectoYDevuelveElErrorDelServidor()
        {
            KRlInBio cliente = new KRlInBio();
            cliente.Set_Appserver("localhost", puerto);
            object salida; string error;
            Assert.Equal(1, cliente.ProgramLogin(new object[] { "ana", "mala" }, out salida, out error));
            Assert.Equal("Usuario o clave incorrectos", error);
            Assert.Equal(0, cliente.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            // On success the server returns the user name as the only element.
            Assert.Equal(new object[] { "ana" }, salida);
        }

        [Fact]
        public void MetodosMidas_LlevanLasFilasEntreSesionesYTraenLasRespuestas()
        {
            object owner = null; int errores;
            // The server returns null here, and the client hands it back as DBNull.Value.
            Assert.Equal(DBNull.Value, Conectar().AS_ApplyUpdates("midas", new object[] { "f1", "f2" }, 0, out errores, ref owner));

            // A second session reads what the first one wrote, because the row store is shared.
            KRlInBio otro = Conectar();
            int registros; object parametros = DBNull.Value;
            // A count of -1 takes every row, so the result is {"f1", "f2"}.
            Assert.Equal(new object[] { "f1", "f2" }, otro.AS_GetRecords("midas", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(2, registros);
            Assert.Equal("", parametros);
            // The server echoes {CommandText, Params} in owner. This shows that a null command
            // text arrives as "" and DBNull parameters arrive as {""}.
            Assert.Equal(new object[] { "", new object[] { "" } }, owner);
            parametros = 5;
            // Count 1 keeps only the first row, and the single value 5 reaches the server as {5}.
            Assert.Equal(new object[] { "f1" }, otro.AS_GetRecords("midas", 1, out registros, 0, "sql", ref parametros, ref owner));
            Assert.Equal(new object[] { "sql", new object[] { 5 } }, owner);

            Assert.Contains("midas", ((string)otro.AS_GetProviderNames()).Split(','));
            Assert.Equal(new object[] { "midas", 2 }, otro.AS_GetParams("midas", ref owner));
            // The reply is {row, request type, row count}: "f1", 3, and the 2 stored rows.
            Assert.Equal(new object[] { "f1", 3, 2 }, otro.AS_RowRequest("midas", "f1", 3, ref owner));
            // DBNull data again reaches the server as {""}.
            Assert.Equal(new object[] { new object[] { "" }, 2 }, otro.AS_DataRequest("midas", DBNull.Value));
            object datos = "p";
            otro.AS_Execute("midas", "cmd", ref datos, ref owner);
            // The server replaces Params with {command, old Params, row count}. Here the old
            // Params "p" comes back unwrapped.
            Assert.Equal(new object[] { "cmd", "p", 2 }, datos);
        }

        [Fact]
        public void MetodosGenericos_RespondenConLaSesion()
        {
            KRlInBio cliente = Conectar();
            object salida; string error;
            cliente.AsignaEmpresa(new object[] { "01" });
            Assert.Equal(0, cliente.Generic(DBNull.Value, out salida));
            // Generic appends the session's user and company to its input. The DBNull input became
            // {""}, so the result is {"", "ana", "01"}.
            Assert.Equal(new object[] { "", "ana", "01" }, salida);
            // Client and server share a clock, so a one-minute margin is enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("NM001");
            cliente.BuscarPathProgramaArreglo(new object[] { "NM001", "NM002" }, "", "U", "ana", out salida);
            // Each program name becomes the current directory joined with name + ".exe".
            Assert.EndsWith("NM002.exe", (string)((object[])salida)[1]);
            // GenerarRMT returns the number of items sent.
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
            Assert.Equal(0, cliente.EjecutarSQL(new object[] { "select 1 where x = @x", 7 }, out salida, out error));
            Assert.Equal(new object[] { "select 1 where x = @x", 7 }, salida);
            // An empty first element counts as having no SQL text, so the call gives 1 and a
            // message.
            Assert.Equal(1, cliente.EjecutarSQL(new object[] { "" }, out salida, out error));
            Assert.Equal("No se recibio el texto SQL", error);
        }

        [Fact]
        public void LlamadaSinLogin_DaElTextoDelServidor()
        {
            KRlInBio cliente = new KRlInBio();
            cliente.Set_Appserver("localhost", puerto);
            int registros; object parametros = DBNull.Value, owner = null;
            // The server's FaultException text reaches the caller as the COMException message.
            COMException e = Assert.Throws<COMException>(() => cliente.AS_GetRecords("midas", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal("La sesion no ha iniciado, ingrese con ProgramLogin", e.Message);
        }

        [Fact]
        public void TrasReiniciarElServidor_ReconectaYReintenta()
        {
            // All four clients log in before the restart, and the restart drops their server
            // sessions.
            KRlInBio lectura = Conectar(), escritura = Conectar(), sql = Conectar(), generico = Conectar();
            servidor.Close();
            servidor = ServidorKRlInBio.Iniciar(int.Parse(puerto), "ana", "secreto");

            int valor; object parametros = DBNull.Value, owner = null, salida; string error;
            // Reads, writes and SQL calls are expected to reconnect on their own and succeed.
            // "reinicio" has no rows yet.
            Assert.Empty((object[])lectura.AS_GetRecords("reinicio", -1, out valor, 0, null, ref parametros, ref owner));
            Assert.Equal(DBNull.Value, escritura.AS_ApplyUpdates("reinicio", new object[] { "f" }, 0, out valor, ref owner));
            Assert.Equal(0, sql.EjecutarSQL(new object[] { "select 1" }, out salida, out error));
            foreach (KRlInBio cliente in new[] { lectura, escritura, sql })
            {
                cliente.Generic(new object[0], out salida);
                // After reconnecting, the company is "" again, which shows a fresh login took
                // place.
                Assert.Equal(new object[] { "ana", "" }, salida);
            }
            // Generic, called first after the restart, is expected to fail with the inactivity
            // text instead of reconnecting.
            COMException e = Assert.Throws<COMException>(() => generico.Generic(new object[0], out salida));
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", e.Message);
        }

        [Fact]
        public void Dispose_CierraElCanal()
        {
            KRlInBio cliente = Conectar();
            cliente.Dispose();
            // After Dispose, any call fails with a COMException.
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }
    }
}
