/*
 * Exposes a remote WCF application service to COM clients: each public method forwards its
 * arguments to the channel held in com, reshapes COM variants (DBNull, single values, untyped
 * arrays) into the object[] forms the service contract expects, and turns failures into
 * COMException. Set_Appserver must run first because it builds the channel, and ProgramLogin
 * records its input in g_data_in. On a CommunicationException or TimeoutException some methods
 * call InicializaServer, which rebuilds the channel from the stored g_valueA and g_valueB, replays
 * the recorded login, and lets the method retry its call once. Dispose closes the channel, or
 * aborts it if it has faulted.
 */
using System;
using System.Data.SqlClient;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using System.Dynamic;
using KactusDiscovery;
using KNmPTRECBD.ServiceReference;

namespace KNmPTRECBD
{
    /// <summary>
    /// COM identity of the class: registered COM clients find it by this Guid and ProgId, and
    /// AutoDual exposes a dual class interface that supports both early-bound and late-bound calls.
    /// </summary>
    [System.Runtime.InteropServices.GuidAttribute("735BF707-67DC-4555-A48F-4DFB61B10333")]
    [System.Runtime.InteropServices.ProgId("KNmPTRECBD.KNmPTREC")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    public class KNmPTREC: IKNmPTREC, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed text added to the COMException when a communication or timeout failure is reported
        /// instead of retried; it asks the user to sign in again after a period of inactivity.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Proxy channel to the remote service; it stays null until Set_Appserver runs, so every
        /// forwarding method depends on that call, and InicializaServer replaces it.
        /// </summary>
        IAppServerService com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so InicializaServer can repeat the same login
        /// on a new channel; g_data_out and g_Txterror only receive the results of that replay.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to rebuild the
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        public KNmPTREC()
        {
        }

        #region Metodos de Midas

        /// <summary>
        /// On CommunicationException or TimeoutException this reconnects and logs in again through
        /// InicializaServer, then retries once; an exception from the retry is raised inside the
        /// catch block, so the later catch clauses do not wrap it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object AS_Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null result becomes DBNull.Value so the COM caller receives an empty variant
                // instead of a null reference.
                if (AS_Data == null) return DBNull.Value; else return AS_Data;

            }
            catch (FaultException e)
            {
                // FaultException must be caught before CommunicationException because it derives
                // from it; a fault reported by the service becomes a COMException that carries
                // only the service's message and is not retried.
                throw new System.Runtime.InteropServices.COMException (e.Message);

            }
            catch (CommunicationException e)
            {
                InicializaServer();

                object AS_Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (AS_Data == null) return System.DBNull.Value; else return AS_Data;
            }

            catch (TimeoutException e)
            {
                InicializaServer();
                object AS_Data = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (AS_Data == null) return DBNull.Value; else return AS_Data;
            }

            catch (Exception e)
            {
                // Any other exception, such as the one raised by a null channel before
                // Set_Appserver, becomes a COMException whose text is the full type name followed
                // directly by the message.
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);

            }
        }

        /// <summary>
        /// The COM arguments are normalised before the call: a null CommandText becomes an empty
        /// string, and Params always reaches the service as an object[]. For example, Params = 5
        /// gives Filtro {5}, Params = DBNull gives Filtro {""}, and an array is passed through
        /// unchanged.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {

            if (CommandText == null)
                CommandText = "";

            if (Params is System.DBNull)
                Params = "";


            object[] Filtro;
            if (Params is object[])
            {
                Filtro = (object[])Params;
            }
            else
            {
                Filtro = new object[1];
                Filtro[0] = Params;

            }


            try
            {
                object AS_Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Filtro, ref OwnerData);
                // The caller's Params is reset to an empty string after the call; anything the
                // service writes back into Filtro is not copied into Params.
                Params = "";
                return AS_Data;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

            catch (CommunicationException e)
            {
                InicializaServer();

                object AS_Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Filtro, ref OwnerData);
                Params = "";
                return AS_Data;
            }

            catch (TimeoutException e)
            {
                InicializaServer();
                object AS_Data = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Filtro, ref OwnerData);
                Params = "";
                return AS_Data;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Filtro;
            // Any value other than DBNull must already be an object[], or the cast throws
            // InvalidCastException, which the last catch turns into a COMException; DBNull is sent
            // as {""}.
            if (!(Data is System.DBNull))
            {
                Filtro = (object[])Data;
            }
            else
            {
                Filtro = new object[1];
                Filtro[0] = "";
            }


            try
            {
                return com.AS_DataRequest(ProviderName, Filtro);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Only a communication failure reconnects and retries here; a timeout is reported
                // at once with the inactivity message.
                InicializaServer();

                return com.AS_DataRequest(ProviderName, Filtro);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);
            }

            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Follows the same pattern as AS_DataRequest: one reconnect and retry on
        /// CommunicationException, and an immediate COMException on timeout.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);

            }
            catch (CommunicationException e)
            {
                InicializaServer();

                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);
            }

            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData travels by reference in both directions, so values the service sets reach the
        /// COM caller, including after a retry.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();

                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);
            }

            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();

                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);

            }

            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.Message);
            }
            catch (CommunicationException e)
            {
                // An execute is never retried: a communication error is reported with its own
                // message and a timeout with the inactivity message.
                throw new System.Runtime.InteropServices.COMException (e.Message);
            }

            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);
            }

            catch (Exception e)
            {

                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        #endregion

        #region IKNmPTREC Members

        /// <summary>
        /// Logs in through the service and stores the input first so that InicializaServer can
        /// repeat the same login later. Communication and timeout failures are not thrown; instead
        /// they return 1, set p_data_out to 0 and put the error text in p_txtError, and
        /// InicializaServer checks for that 1.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {

                g_data_in = p_data_in;

                object[] DataOut;


                // p_data_in must hold an object[]; otherwise the cast throws and the last catch
                // turns the error into a COMException.
                int Valor = com.ProgramLogin((object[])p_data_in, out DataOut, out p_txtError);
                p_data_out = DataOut;
                return Valor;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
               // p_data_out becomes a boxed 0 rather than an array, so callers need to check the
               // return value before reading it.
               p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }

        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataOUTTemp;
            object[] DataIn;

            // DBNull input is sent as a one-element array holding an empty string, and any other
            // input must be an object[]. This cast runs before the try, so an InvalidCastException
            // here leaves the method without becoming a COMException.
            if (pDataIN is System.DBNull)
            {
                DataIn = new object[1];
                DataIn[0] = "";
            }
            else
            {
                DataIn = (object[])pDataIN;
            }

            try
            {
                int Valor = com.Generic(DataIn, out pDataOUTTemp);
                pDataOUT = pDataOUTTemp;
                return Valor;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Generic never retries: both communication and timeout failures become a
                // COMException that names the exception type followed by the inactivity message.
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Builds the channel through KactusDiscovery's ServiceWrapper from the two values and
        /// stores them for InicializaServer; this must run before any other member that uses com.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;

            com = new KactusDiscovery.ServiceWrapper<IAppServerService>(valueA, valueB).Channel;
        }

        /// <summary>
        /// The following service calls share one shape: no retry, and a message made of the type
        /// name, two spaces, and then either the inactivity text or the exception's own message.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + e.Message);
            }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// pArrPrograma must be an object[]; pDataOUT is assigned only when the call succeeds,
        /// because every failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            object[] pDataOUTTemp;

            try
            {
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUTTemp);
                pDataOUT = pDataOUTTemp;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {

            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + Message); 
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            object[] pDataOUTTemp;

            int Retorno;

            try
            {

                Retorno = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return Retorno;

            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Like AS_ApplyUpdates and AS_GetRecords, this call reconnects and retries once on
                // both communication and timeout failures; the repeated cast of pDataIN means it
                // must still be an object[].
                InicializaServer();

                Retorno = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return Retorno;
            }
            catch (TimeoutException e)
            {
                InicializaServer();

                Retorno = com.EjecutarSQL((object[])pDataIN, out pDataOUTTemp, out pStError);
                pDataOUT = pDataOUTTemp;
                return Retorno;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException (e.GetType().FullName + "  " + e.Message);
            }
        }

        #endregion

        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver values and repeats the last login
        /// with g_data_in. A result of 1, which ProgramLogin also returns after its own
        /// communication or timeout error, becomes a COMException with the login error text, so the
        /// calling method never reaches its retry. Any other exception from the login comes out as
        /// the COMException that ProgramLogin throws.
        /// </summary>
        private void InicializaServer()
        {            
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            } 
        }


        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes the channel normally, but uses Abort when it is in the Faulted state, where WCF's
        /// Close would throw; the casts assume com is a WCF client channel, as produced by
        /// ServiceWrapper.Channel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
            }
        }
    }
}
