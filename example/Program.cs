// Ejemplo: hace la parte del programa cliente que usaria KRlInBio por COM.
// Uso: mono Example.exe servidor puerto usuario clave
using System;
using KRlInBioBD;

class Program
{
    static void Main(string[] args)
    {
        // Each run of the example uses one client object for every call below. Dispose at the end
        // closes its channel, and any call after that throws a COMException.
        KRlInBio cliente = new KRlInBio();
        // The port goes in as text, just as it came on the command line.
        cliente.Set_Appserver(args[0], args[1]);

        object salida; string error;
        // The server turns away every other call until this login succeeds. A wrong pair gives 1
        // and the server's error text in error.
        int valor = cliente.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
        Console.WriteLine("ProgramLogin: {0} {1} {2}", valor, Texto(salida), error);

        int errores; object owner = null;
        Console.WriteLine("AS_ApplyUpdates: {0}, errores {1}",
            cliente.AS_ApplyUpdates("clientes", new object[] { "fila 1", "fila 2" }, 0, out errores, ref owner), errores);

        // A null command text and DBNull parameters go through as empty values. The server echoes
        // them back inside owner.
        int registros; object parametros = DBNull.Value;
        object filas = cliente.AS_GetRecords("clientes", -1, out registros, 0, null, ref parametros, ref owner);
        Console.WriteLine("AS_GetRecords: {0} filas: {1}", registros, Texto(filas));

        valor = cliente.Generic(new object[] { "hola" }, out salida);
        Console.WriteLine("Generic: {0} {1}", valor, Texto(salida));

        Console.WriteLine("BuscarFechaServidor: {0}", cliente.BuscarFechaServidor());
        cliente.Dispose();
    }

    /// <summary>
    /// Nested arrays print recursively: {"a", {"b"}} gives "[a, [b]]". Null gives an empty string,
    /// since Convert.ToString returns "" for null.
    /// </summary>
    static string Texto(object valor)
    {
        object[] arreglo = valor as object[];
        return arreglo == null ? Convert.ToString(valor) : "[" + string.Join(", ", Array.ConvertAll(arreglo, Texto)) + "]";
    }
}
