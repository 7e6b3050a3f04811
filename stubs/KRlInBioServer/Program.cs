// Stand-in for the remote application server, which is not rebuilt here: a plain server that hosts
// the library's own contract so that KRlInBio's code can run against it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using KactusDiscovery;
using KRlInBioBD.ServiceReference;

namespace KRlInBioServer
{
    // Mono solo envia el texto de un FaultException al cliente con IncludeExceptionDetailInFaults.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKRlInBio : IKRlInBioWCF
    {
        static string usuarioValido, claveValida;
        // Un solo almacen para todas las sesiones: proveedor -> filas.
        static readonly Dictionary<string, List<object>> almacen = new Dictionary<string, List<object>>();

        string usuario, empresa = "";

        public static ServiceHost Iniciar(int puerto, string usuario, string clave)
        {
            usuarioValido = usuario;
            claveValida = clave;
            ServiceHost host = new ServiceHost(typeof(ServidorKRlInBio));
            TiposConocidos.Aplicar(host.AddServiceEndpoint(typeof(IKRlInBioWCF), new NetTcpBinding(SecurityMode.None),
                string.Format("net.tcp://localhost:{0}/{1}", puerto, typeof(IKRlInBioWCF).Name)));
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            using (Iniciar(int.Parse(args[0]), args[1], args[2]))
            {
                Console.WriteLine("Servidor escuchando en el puerto {0}", args[0]);
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            }
        }

        void ValidarSesion()
        {
            if (usuario == null)
                throw new FaultException("La sesion no ha iniciado, ingrese con ProgramLogin");
        }

        List<object> Filas(string ProviderName)
        {
            ValidarSesion();
            lock (almacen)
            {
                if (!almacen.ContainsKey(ProviderName))
                    almacen[ProviderName] = new List<object>();
                return almacen[ProviderName];
            }
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            List<object> filas = Filas(ProviderName);
            lock (almacen)
                filas.AddRange(Delta as object[] ?? new[] { Delta });
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object[] filas;
            lock (almacen)
                filas = Filas(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToArray();
            RecsOut = filas.Length;
            OwnerData = new object[] { CommandText, Params };
            return filas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return new object[] { Data, Filas(ProviderName).Count };
        }

        public object AS_GetProviderNames()
        {
            ValidarSesion();
            lock (almacen)
                return string.Join(",", almacen.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return new object[] { ProviderName, Filas(ProviderName).Count };
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return new object[] { Row, RequestType, Filas(ProviderName).Count };
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Params = new object[] { CommandText, Params, Filas(ProviderName).Count };
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            pStError = "";
            if (pDataIN.Length != 2 || !usuarioValido.Equals(pDataIN[0]) || !claveValida.Equals(pDataIN[1]))
            {
                pStError = "Usuario o clave incorrectos";
                return 1;
            }
            usuario = usuarioValido;
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pDataIN.Concat(new object[] { usuario, empresa }).ToArray();
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            ValidarSesion();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            ValidarSesion();
            Console.WriteLine("Salida del programa {0} de {1}", pStCodProg, usuario);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            ValidarSesion();
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(Environment.CurrentDirectory, p + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            ValidarSesion();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            ValidarSesion();
            empresa = pDataIN[0].ToString();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            ValidarSesion();
            pDataOUT = null;
            pStError = "";
            if (pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "No se recibio el texto SQL";
                return 1;
            }
            pDataOUT = pDataIN;
            return 0;
        }
    }
}
