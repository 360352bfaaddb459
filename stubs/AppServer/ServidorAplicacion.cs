// Stand-in: the Kactus application server (the WCF service behind ServiceReference.IAppServerService,
// with its providers and its database) is not rebuilt. This console program hosts the contract on
// net.tcp://localhost:PORT/ and answers from what it was sent; its data lives in memory while it runs.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using KactusDiscovery;
using KNmPTRECBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorAplicacion : IAppServerService
    {
        static readonly Dictionary<string, List<object>> Filas = new Dictionary<string, List<object>>();
        static readonly Dictionary<string, object> Parametros = new Dictionary<string, object>();

        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(ServidorAplicacion));
            SerializadorArreglos.Aplicar(host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/").Contract);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("Servidor de aplicaciones escuchando en net.tcp://localhost:" + args[0] + "/");
            while (Console.ReadLine() != null)
            {
            }
            host.Close();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (Filas)
            {
                if (!Filas.ContainsKey(ProviderName))
                    Filas[ProviderName] = new List<object>();
                Filas[ProviderName].AddRange((object[])Delta);
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (Filas)
            {
                if (!Filas.ContainsKey(ProviderName))
                    throw new FaultException("El proveedor " + ProviderName + " no tiene registros");
                RecsOut = Filas[ProviderName].Count;
                return Filas[ProviderName].ToArray();
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data;
        }

        public object AS_GetProviderNames()
        {
            lock (Filas)
            {
                return new List<object>(Filas.Keys).ToArray();
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (Parametros)
            {
                return Parametros.ContainsKey(ProviderName) ? Parametros[ProviderName] : null;
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Console.WriteLine("AS_Execute " + ProviderName + ": " + CommandText);
            lock (Parametros)
            {
                Parametros[ProviderName] = Params;
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = string.IsNullOrEmpty(pDataIN[0] as string) ? "El usuario es obligatorio" : "";
            return pStError == "" ? 0 : 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Console.WriteLine("GenerarRMT " + string.Join(", ", pDataIN));
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Console.WriteLine("AsignaEmpresa " + string.Join(", ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = pDataIN;
            pStError = string.IsNullOrEmpty(pDataIN[0] as string) ? "La sentencia SQL es obligatoria" : "";
            return pStError == "" ? 0 : 1;
        }
    }
}
