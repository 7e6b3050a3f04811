/*
 * Exposes a COM class that forwards every IKRlInBio and Midas.IAppServer call to a WCF channel
 * built from a server and port, and turns WCF errors into COMException for the COM caller.
 * Set_Appserver must run first to create the channel. ProgramLogin records its input so that
 * InicializaServer can later rebuild the channel and log in again with the same data. Some methods
 * do this after a lost connection, and some also after a timeout, and then repeat the call once.
 * The rest report the error, often with the inactivity text in Message in place of the exception's
 * own text. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KRlInBioBD
{
    /// <summary>
    /// AutoDual publishes the class's public members as a dual COM interface. COM clients create
    /// the object through the fixed Guid and ProgId, so existing registrations depend on both
    /// staying the same.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("B9DE9339-DFF4-4D6A-8501-B566DC32EF70")]
    [ProgId("KRlInBioBD.KRlInBio")]

    public class KRlInBio : IKRlInBio, Midas.IAppServer, IDisposable
    {
        #region "  Declaracion de Variables  "
        //Cliente wcf
        KRlInBioBD.ServiceReference.IKRlInBioWCF com;

        //variable de mensaje
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        //variables de conexion inicial
        private object g_data_in;
        /// <summary>
        /// g_data_in holds the input of the most recent ProgramLogin call. g_data_out and
        /// g_Txterror receive the output and error text of the re-login done in InicializaServer,
        /// and g_Txterror becomes the message of the COMException thrown when that re-login fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;

        /// <summary>
        /// Set by Set_Appserver so that InicializaServer can open a new channel to the same
        /// endpoint without the caller supplying it again.
        /// </summary>
        private string g_servidor;
        private string g_puerto;
        #endregion

        #region "  Metodos para inicializar servidor  "
        /// <summary>
        /// COM creates the object through this public parameterless constructor. No channel exists
        /// until Set_Appserver is called, so until then every forwarded call fails on the null com
        /// field.
        /// </summary>
        public KRlInBio() { }

        //Inicializa servidor remoto
        void InicializaServer()
        {
            // A faulted WCF channel cannot be reused, so a fresh channel is built first, and only
            // then is the login repeated with the data stored by the last ProgramLogin. This
            // relies on Set_Appserver and ProgramLogin having run before. When the re-login fails,
            // the COMException thrown here leaves the calling catch block, and the caller's repeat
            // call never runs.
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        #endregion

        #region " Metodos privados del servidor "
        public void Set_Appserver(string servidor, string puerto)
        {
            g_servidor = servidor;
            g_puerto = puerto;

            // Only the channel is kept; the wrapper object itself is not stored after this method
            // returns. The previous channel, if any, is aborted so a reconnect does not leak it.
            if (com != null)
                ((IClientChannel)com).Abort();
            // ServiceWrapper is built from the server and port, and only its Channel is kept,
            // typed as the service contract. Abort, Close and State later cast that same object to
            // IClientChannel, so the Channel must implement that interface as well.
            com = new ServiceWrapper<KRlInBioBD.ServiceReference.IKRlInBioWCF>(servidor, puerto).Channel;
        }
        #endregion

        #region "  Metodos privados CANAL  "

        //Delegado para manejar errores del channel
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        #region "  Dispose  "
        //Limpiar recursos del canal
        public void Dispose()
        {
            // A faulted WCF channel throws on Close, so it has to be aborted instead; a healthy
            // one is closed gracefully, and aborted if the close fails on a dropped connection.
            if (com != null)
            {
                //Preguntar si el canal tiene excepciones
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    try
                    {
                        ((IClientChannel)com).Close();
                    }
                    catch (CommunicationException)
                    {
                        ((IClientChannel)com).Abort();
                    }
                    catch (TimeoutException)
                    {
                        ((IClientChannel)com).Abort();
                    }
                }
            }
        }
        #endregion

        #region "  Metodos Midas  "
        /// <summary>
        /// Forwards the update delta and returns the service's result. A null result becomes
        /// DBNull.Value, which COM interop hands to the caller as a null variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            // FaultException derives from CommunicationException, so its catch has to come first.
            // A fault reported by the service becomes a COMException, and only a real connection
            // failure reaches the reconnect branch.
            try
            {
                object objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return System.DBNull.Value;
                else
                    return objAS_ApplyUpdates;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, logs in again and then repeats the call once. The later catch
                // clauses of this try do not cover an exception thrown inside this block, so a
                // second failure leaves the method as the raw WCF exception, or as the
                // COMException from InicializaServer.
                InicializaServer();
                object objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return System.DBNull.Value;
                else
                    return objAS_ApplyUpdates;
            }
            catch (TimeoutException)
            {
                // A timeout is handled the same way as a lost connection: a new channel, a new
                // login and one more attempt, which fills ErrorCount and OwnerData again.
                InicializaServer();
                object objAS_ApplyUpdates = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objAS_ApplyUpdates == null)
                    return System.DBNull.Value;
                else
                    return objAS_ApplyUpdates;
            }
            catch (Exception e)
            {
                // The exception's full type name is placed directly before its message with no
                // separator. For example, a call made before Set_Appserver reports
                // System.NullReferenceException immediately followed by the message text.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
        string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string rather than null for CommandText.
            if (CommandText == null)
                CommandText = "";

            // A DBNull Params from COM is replaced by an empty string, which the next step wraps,
            // so the service receives the one-element array [""].
            if (Params is System.DBNull)
                Params = "";

            // The contract takes object[]. An array is passed as is, and any other single value,
            // for example 5, is sent as the one-element array [5].
            object[] param;
            if (Params is object[])
                param = (object[])Params;
            else
            {
                param = new object[1];
                param[0] = Params;
            }

            try
            {
                object objAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                                CommandText, ref param, ref OwnerData);

                // Params is reset to an empty string after the call, so any array the service
                // returns through param does not reach the caller. RecsOut and OwnerData are
                // returned as the service set them.
                Params = "";
                return objAS_GetRecords;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Same single reconnect-and-repeat as AS_ApplyUpdates. It reuses the param array
                // already built, and Params is reset the same way afterwards.
                InicializaServer();
                object objAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                               CommandText, ref param, ref OwnerData);
                Params = "";
                return objAS_GetRecords;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object objAS_GetRecords = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options,
                                          CommandText, ref param, ref OwnerData);
                Params = "";
                return objAS_GetRecords;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            Object[] Info;

            // Anything other than DBNull is cast to an object array, so Data must be one. DBNull
            // is sent as [""].
            if (!(Data is System.DBNull))
                Info = (Object[])Data;
            else
            {
                Info = new Object[1];
                Info[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, Info);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection triggers a reconnect and retry here; a timeout is
                // reported at once.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Info);
            }
            catch (TimeoutException e)
            {
                // The timeout is reported with the type name followed directly by the class's
                // inactivity Message, not with the exception's own text. AS_GetProviderNames,
                // AS_GetParams and AS_RowRequest below follow this same pattern.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Like AS_DataRequest, retries once after reconnecting on a connection error, but not on a
        /// timeout. OwnerData comes back as the service set it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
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
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other Midas methods, a lost connection is not retried here: its own message
        /// goes into the COMException. A timeout uses the inactivity Message instead.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        #endregion

        #region  "Metodos genericos"
        /// <summary>
        /// Forwards the login data, which must be an object array, and returns the service's status
        /// code along with its output array and error text. InicializaServer also calls this
        /// method, so a change here changes how reconnects log in.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the call, even when the login then fails, so
                // InicializaServer always re-sends the data of the most recent attempt.
                g_data_in = p_data_in;
                object[] pOUT; int valor = com.ProgramLogin((object[])p_data_in, out pOUT, out p_txtError);
                p_data_out = pOUT;
                return valor;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                // Communication failures and timeouts return 1 with the error text instead of
                // throwing, so the failure check in InicializaServer (which tests for 1) treats
                // them as a failed login.
                p_data_out = 0;
                // On this path the output is the boxed integer 0, so the output is an array only
                // when the service actually answered.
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
                // Any other failure, such as an InvalidCastException for input that is not an
                // object array, becomes a COMException carrying only the message.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }


        }
        /// <summary>
        /// Sends a DBNull input as [""] and any other input cast to an object array, then returns
        /// the service's code and output array. Lost connections and timeouts are not retried; both
        /// are reported with the type name followed by the inactivity Message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arr;
            if (pDataIN is System.DBNull)
            {
                arr = new object[1];
                arr[0] = "";
            }
            else
            {
                arr = (object[])pDataIN;
            }

            try
            {
                object[] pOUT; int valor = com.Generic(arr, out pOUT);
                pDataOUT = pOUT;
                return valor;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Returns the date the service reports. Here and in the methods below, the type name and
        /// the message text are separated by two spaces.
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
        /// Returns nothing, but the operation is request-reply, so errors raised by the service
        /// still arrive here as FaultException.
        /// </summary>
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
        /// pArrPrograma must be an object array; otherwise the cast fails and is reported through
        /// the general catch. The array the service returns is handed back unchanged.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDatOUTWCF; com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDatOUTWCF);
                pDataOUT = pDatOUTWCF;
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
        /// Returns the service's integer result directly. The input must be an object array.
        /// </summary>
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
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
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
        /// Returns the service's code together with its output and error text, like ProgramLogin.
        /// Both a lost connection and a timeout lead to a reconnect and a single repeat of the same
        /// request with the same pDataIN.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] OUTWCF; int valor = com.EjecutarSQL((object[])pDataIN, out OUTWCF, out pStError);
                pDataOUT = OUTWCF;
                return valor;
            }
            catch (FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] OUTWCF; int valor = com.EjecutarSQL((object[])pDataIN, out OUTWCF, out pStError);
                pDataOUT = OUTWCF;
                return valor;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] OUTWCF; int valor = com.EjecutarSQL((object[])pDataIN, out OUTWCF, out pStError);
                pDataOUT = OUTWCF;
                return valor;
            }
            catch (Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
        #endregion

    }
}
