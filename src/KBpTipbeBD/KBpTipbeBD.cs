/*
 * Exposes a remote WCF service to COM clients by forwarding each call over the channel held in com
 * and reporting failures as COMException. Set_Appserver must run first because it builds the
 * channel. ProgramLogin should run next because it stores the login data that InicializaServer
 * replays. On a communication or timeout error, some methods rebuild the channel, log in again
 * with the stored host, port and login data, and retry the call once, while the others just
 * rethrow. COM arguments arrive as object and are cast to object[] before the call. Dispose closes
 * the channel, or aborts it if it has faulted.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KBpTipbeBD.ServiceReference;
using KactusDiscovery;

namespace KBpTipbeBD
{
    /// <summary>
    /// The Guid and ProgId let COM clients create this class by name, and AutoDual exposes its
    /// public methods directly through a dual interface, as well as through IKBpTipbe.
    /// </summary>
    [Guid("85458F90-0B4C-4B67-9584-9B0EA57C0A1B")]
    [ComVisible(true)]
    [ProgId("KBpTipbeBD.KBpTipbe")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KBpTipbe:IKBpTipbe, Midas.IAppServer,System.IDisposable
    {
        /// <summary>
        /// This text is appended to an exception's type name when a communication or timeout error
        /// is reported without a retry, telling the user the session timed out and they must log in
        /// again.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// This stays null until Set_Appserver runs. Every forwarding method dereferences it, so
        /// calling any of them first throws.
        /// </summary>
        ITipbeService com;

        /// <summary>
        /// ProgramLogin saves its input here so InicializaServer can replay the same login after a
        /// reconnect. g_data_out only receives the replayed login's output.
        /// </summary>
        object g_data_in;
        object g_data_out;

        /// <summary>
        /// This holds the error text from a replayed login, which becomes the COMException message
        /// when that login returns 1. Host and port are kept so the channel can be rebuilt with the
        /// same endpoint.
        /// </summary>
        string g_Txterror;
        string g_host;
        string g_port;
        /// <summary>
        /// COM activation through the ProgId needs a public parameterless constructor. No channel
        /// exists until Set_Appserver is called.
        /// </summary>
        public KBpTipbe() { }

        
        /// <summary>
        /// Rebuilds the channel from the stored host and port, then replays the stored login. Only
        /// a return value of 1 throws here. A replayed login that hits a communication or timeout
        /// error returns 0 from ProgramLogin, so the retry that follows runs anyway.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);            
        }
        #region IKBpTipbe Members
        /// <summary>
        /// Each call replaces com with a new channel from ServiceWrapper for this endpoint and
        /// records the endpoint for later reconnects.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new ServiceWrapper<ITipbeService>(host, port).Channel;
        }

        /// <summary>
        /// A null result is returned as DBNull.Value, so COM callers get a DBNull variant rather
        /// than a null one. Communication and timeout errors get one reconnect and retry. An
        /// exception thrown from a catch block is not handled by the sibling catch clauses, so a
        /// failure during that retry reaches the caller unwrapped.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // The service's fault text is passed through unchanged.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (System.Exception ex)
            {
                // The type name is joined to the message with no separator, for example
                // "System.InvalidCastException" directly followed by the message text.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Params is normalised to the object[] the contract requires. An array passes through as
        /// is. DBNull becomes a one-element array holding "". Any other value is wrapped, so Params
        /// = 5 is sent as {5}.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The service receives an empty string instead of a null command.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] arr;
            if (Params is object[] && !(Params is DBNull))
                arr = (object[])Params;
            else
            {
                arr = new object[1];
                arr[0] = Params;
            }
            object result;
            try
            {
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                // Params is set to "" after every successful call, so the caller never sees the
                // array the service returned through arr.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry reuses the same arr and OwnerData, after reconnecting and logging in
                // again.
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arr, ref OwnerData);
                Params = "";
                return result;
            }

            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Data that is not DBNull is cast to object[] outside the try block. A non-array value
        /// therefore throws InvalidCastException directly rather than a COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arr;
            if (!(Data is DBNull))
                arr = (object[])Data;
            else
            {
                arr = new object[1];
                arr[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // Only communication errors are retried here. Timeouts are reported with the
                // re-login message instead.
                return com.AS_DataRequest(ProviderName, arr);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Like AS_DataRequest, this retries once after a communication error and reports a timeout
        /// with the re-login message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// OwnerData is passed by reference both to the first call and to the retry after a
        /// communication error.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// Row is forwarded as is, with no DBNull or array conversion. Only communication errors
        /// get a reconnect and retry.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        /// <summary>
        /// This method never reconnects. A communication error is reported with its own message,
        /// and a timeout is reported with the re-login message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException Ex)
            {
                throw new COMException(Ex.GetType().FullName + Message);
            }
            catch (Exception Ex)
            {
                throw new COMException(Ex.GetType().FullName + Ex.Message);
            }
        }

        #endregion


        #region IKBpTipbe Members

        /// <summary>
        /// Returns the service's login result. InicializaServer treats 1 as failure. Faults and
        /// unexpected errors throw COMException, but communication and timeout errors are returned
        /// as 0, with the message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so even a login that fails is
                // what a later reconnect replays.
                g_data_in = p_data_in;
                // A non-array input throws InvalidCastException here, which the last catch turns
                // into a COMException.
                object[] pm_arr_p_data_in = (object[])p_data_in;
                object[] pm_arr_p_data_out;
                int result = com.ProgramLogin(pm_arr_p_data_in, out pm_arr_p_data_out, out p_txtError);
                p_data_out = pm_arr_p_data_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // p_data_out receives a boxed 0 instead of an array, so callers must check
                // p_txtError rather than rely on the output shape.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input becomes the one-element array {""}. Any other input is cast outside the try
        /// block, so a non-array value throws InvalidCastException unwrapped. No error here leads
        /// to a reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pm_arr;
            if (pDataIN is DBNull)
            {
                pm_arr = new object[1];
                pm_arr[0] = "";
            }
            else
                pm_arr = (object[])pDataIN;

            try
            {
                object[] pm_arr_out;
                int result = com.Generic(pm_arr, out pm_arr_out);
                pDataOUT = pm_arr_out;
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // The type name and the re-login message are joined with no separator.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }

        /// <summary>
        /// Returns the service's DateTime unchanged. Errors are never retried, and the type name is
        /// joined to the text with two spaces.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// pStCodProg is forwarded as is, and every error becomes a COMException with no retry.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// The cast is inside the try block, so a non-array pArrPrograma is reported as a
        /// COMException whose text starts with the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The output array from the service is handed back to the COM caller as an object.
                object[] pm_arrPrograma = (object[])pArrPrograma;

                object[] pm_Data_Out;
                com.BuscarPathProgramaArreglo(pm_arrPrograma, pStParams, pStTipUsua, pStCodUsua, out pm_Data_Out);
                pDataOUT = pm_Data_Out;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Returns the service's integer result. The cast and the call share one try block, and
        /// errors are never retried.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pm_arr = (object[])pDataIN;
                return com.GenerarRMT(pm_arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// Like GenerarRMT, this casts inside the try block and never reconnects.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pm_arr = (object[])pDataIN;
                com.AsignaEmpresa(pm_arr);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        /// <summary>
        /// Both communication and timeout errors lead to one reconnect and retry. The retry paths
        /// cast pDataIN again because the try block's locals are out of scope in the catch blocks.
        /// A failure during a retry escapes unwrapped.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pm_arr = (object[])pDataIN;
                object[] pm_arr_out;
                int result = com.EjecutarSQL(pm_arr, out pm_arr_out, out pStError);
                pDataOUT = pm_arr_out;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pm_arr = (object[])pDataIN;
                object[] pm_arr_out;
                int result = com.EjecutarSQL(pm_arr, out pm_arr_out, out pStError);
                pDataOUT = pm_arr_out;
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pm_arr = (object[])pDataIN;
                object[] pm_arr_out;
                int result = com.EjecutarSQL(pm_arr, out pm_arr_out, out pStError);
                pDataOUT = pm_arr_out;
                return result;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// Releases the channel only if Set_Appserver created one.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Calling Close on a faulted WCF channel throws, so a faulted channel is aborted
                // instead. Any other state is closed normally.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }

    }
}
