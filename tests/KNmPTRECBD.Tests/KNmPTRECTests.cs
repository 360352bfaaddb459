using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KNmPTRECBD.Tests
{
    // Each test goes through KNmPTREC as the MIDAS client does, against the stand-in server opened in-process.
    public class KNmPTRECTests : IDisposable
    {
        readonly int puerto;
        ServiceHost servidor;
        readonly KNmPTREC kactus = new KNmPTREC();
        object datos;
        string error;
        object owner;
        int registros;

        public KNmPTRECTests()
        {
            // Binding to port 0 lets the operating system pick a free port; the listener is
            // stopped so the server can bind that same port.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            servidor = ServidorAplicacion.Abrir(puerto);
            kactus.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            kactus.Dispose();
            servidor.Close();
        }

        int Ingresar(string usuario)
        {
            // The password is always "clave"; only the user name varies, and an empty name is what
            // the server rejects.
            return kactus.ProgramLogin(new object[] { usuario, "clave" }, out datos, out error);
        }

        object LeerFilas(string proveedor)
        {
            object parametros = DBNull.Value;
            object filas = kactus.AS_GetRecords(proveedor, -1, out registros, 0, null, ref parametros, ref owner);
            // A DBNull.Value sent as parameters is expected back as an empty string after the
            // call.
            Assert.Equal("", parametros);
            return filas;
        }

        void ReiniciarServidor()
        {
            servidor.Close();
            // Reopening on the same port drops every session, but the server's row and parameter
            // stores are static, so their data survives the restart.
            servidor = ServidorAplicacion.Abrir(puerto);
        }

        [Fact]
        public void ProgramLogin_acepta_y_rechaza()
        {
            Assert.Equal(0, Ingresar("ana"));
            Assert.Equal(new object[] { "ana", "clave" }, (object[])datos);
            Assert.Equal(1, Ingresar(""));
            Assert.Equal("El usuario es obligatorio", error);
            ReiniciarServidor();
            // Before the restart, the last login attempt was the rejected empty user, and the test
            // expects a rejection here even for "ana".
            Assert.Equal(1, Ingresar("ana"));
        }

        [Fact]
        public void Metodos_de_Midas_devuelven_lo_enviado()
        {
            Ingresar("ana");
            int errores;
            // The server returns null here, and the test expects DBNull.Value at the client.
            Assert.Equal(DBNull.Value, kactus.AS_ApplyUpdates("Empleados", new object[] { "uno", 2 }, 0, out errores, ref owner));
            Assert.Equal(new object[] { "uno", 2 }, (object[])LeerFilas("Empleados"));
            Assert.Equal(2, registros);
            // Contains is used instead of Equal because the static store also holds providers
            // written by other tests in the same process.
            Assert.Contains("Empleados", (object[])kactus.AS_GetProviderNames());

            object parametros = new object[] { "p1", 5 };
            kactus.AS_Execute("Nomina", "calcular", ref parametros, ref owner);
            Assert.Equal(new object[] { "p1", 5 }, (object[])kactus.AS_GetParams("Nomina", ref owner));

            // A DBNull.Value argument arrives at the server as a one-element array holding an
            // empty string, which the server echoes back.
            Assert.Equal(new object[] { "" }, (object[])kactus.AS_DataRequest("Empleados", DBNull.Value));
            Assert.Equal(new object[] { "a" }, (object[])kactus.AS_DataRequest("Empleados", new object[] { "a" }));
            Assert.Equal("fila", kactus.AS_RowRequest("Empleados", "fila", 0, ref owner));
        }

        [Fact]
        public void Metodos_de_IKNmPTREC_llegan_al_servidor()
        {
            Ingresar("ana");
            Assert.Equal(2, kactus.Generic(new object[] { "a", "b" }, out datos));
            Assert.Equal(new object[] { "a", "b" }, (object[])datos);
            // The same DBNull conversion makes the server count one element.
            Assert.Equal(1, kactus.Generic(DBNull.Value, out datos));
            Assert.Equal(new object[] { "" }, (object[])datos);
            // A one-minute margin on each side allows for the round trip, since client and server
            // share a clock.
            Assert.InRange(kactus.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            kactus.BuscarPathProgramaArreglo(new object[] { "KNmPTREC" }, "", "A", "ana", out datos);
            Assert.Equal(new object[] { "KNmPTREC" }, (object[])datos);
            Assert.Equal(3, kactus.GenerarRMT(new object[] { 1, 2, 3 }));

            TextWriter consola = Console.Out;
            StringWriter impreso = new StringWriter();
            // The server runs in this process and prints to the console, so its output is captured
            // here and restored in finally even if a call throws.
            Console.SetOut(impreso);
            try
            {
                kactus.ActualizarSalidas("KNmPTREC");
                kactus.AsignaEmpresa(new object[] { "EMP01" });
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas KNmPTREC", impreso.ToString());
            Assert.Contains("AsignaEmpresa EMP01", impreso.ToString());
        }

        [Fact]
        public void EjecutarSQL_acepta_y_rechaza()
        {
            Ingresar("ana");
            Assert.Equal(0, kactus.EjecutarSQL(new object[] { "select 1" }, out datos, out error));
            Assert.Equal(new object[] { "select 1" }, (object[])datos);
            Assert.Equal(1, kactus.EjecutarSQL(new object[] { "" }, out datos, out error));
            Assert.Equal("La sentencia SQL es obligatoria", error);
        }

        [Fact]
        public void Falla_del_servidor_llega_como_COMException()
        {
            Ingresar("ana");
            // The FaultException raised for a provider with no rows is expected as a COMException
            // whose message matches the fault text exactly.
            COMException e = Assert.Throws<COMException>(() => LeerFilas("SinFilas"));
            Assert.Equal("El proveedor SinFilas no tiene registros", e.Message);
        }

        [Fact]
        public void Sesion_perdida_se_reconecta_e_ingresa_de_nuevo()
        {
            Ingresar("ana");
            int errores;
            kactus.AS_ApplyUpdates("Reconexion", new object[] { "uno" }, 0, out errores, ref owner);
            ReiniciarServidor();
            // This read needs a new session after the restart, and it still finds the row written
            // before it.
            Assert.Equal(new object[] { "uno" }, (object[])LeerFilas("Reconexion"));
        }

        [Fact]
        public void Reingreso_rechazado_llega_como_COMException()
        {
            Ingresar("");
            ReiniciarServidor();
            // The stored credentials hold an empty user, so the new login after the restart fails,
            // and its error text surfaces as the exception message.
            COMException e = Assert.Throws<COMException>(() => LeerFilas("Empleados"));
            Assert.Equal("El usuario es obligatorio", e.Message);
        }

        [Fact]
        public void Dispose_cierra_el_canal()
        {
            kactus.Dispose();
            COMException e = Assert.Throws<COMException>(() => kactus.BuscarFechaServidor());
            // The message starts with the full name of ObjectDisposedException.
            Assert.StartsWith(typeof(ObjectDisposedException).FullName, e.Message);
        }
    }
}
