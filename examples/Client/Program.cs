// The Delphi MIDAS client's part, without COM: creates KNmPTREC directly.
// dotnet run --project examples/Client -- HOST PORT USER PASSWORD PROVIDER ROW...
using System;
using System.Linq;
using KNmPTRECBD;

namespace Client
{
    class Program
    {
        static void Main(string[] args)
        {
            // KNmPTREC is used directly as a plain object, so no COM activation or registry lookup
            // takes place; it is disposed on both exit paths.
            KNmPTREC kactus = new KNmPTREC();
            // Following the usage line, args[0] is the host and args[1] the port; this call comes
            // before any other call on the object.
            kactus.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            // A return of 1 means the login was rejected, and error then carries the reason that
            // gets printed.
            if (kactus.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error) == 1)
            {
                Console.WriteLine("Ingreso rechazado: " + error);
                kactus.Dispose();
                return;
            }
            Console.WriteLine("Fecha del servidor: " + kactus.BuscarFechaServidor());

            int errores, registros;
            object owner = null;
            object parametros = DBNull.Value;
            // Every argument after the provider name is sent as one delta row, so "ana 1 2" would
            // add three rows; owner starts as null and is passed by reference to both calls.
            kactus.AS_ApplyUpdates(args[4], args.Skip(5).ToArray<object>(), 0, out errores, ref owner);
            // A count of -1 with options 0 and empty command text asks for the provider's rows,
            // and the result is cast to an object array for printing.
            object[] filas = (object[])kactus.AS_GetRecords(args[4], -1, out registros, 0, "", ref parametros, ref owner);
            Console.WriteLine(registros + " registros en " + args[4] + ": " + string.Join(", ", filas));
            Console.WriteLine("Proveedores: " + string.Join(", ", (object[])kactus.AS_GetProviderNames()));
            kactus.Dispose();
        }
    }
}
