/*
 * Exposes a COM object that forwards each call from a COM client to a session-based WCF service
 * through the IKEdMetinWCF channel held in com. On the way it turns COM variants such as DBNull
 * into the object arrays the service contract expects, and it turns service errors into
 * COMException. A client must call Set_Appserver and then ProgramLogin first. Both store their
 * arguments in the g_ fields so that InicializaServer can rebuild the channel and log in again.
 * AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames, AS_GetParams, AS_RowRequest
 * and EjecutarSQL reconnect and retry once after a CommunicationException, and AS_ApplyUpdates,
 * AS_GetRecords and EjecutarSQL also do so after a TimeoutException; other failures become a
 * COMException.
 */
using System;
using KEdMetinBD.ServiceReference;
using System.ServiceModel;
using System.Runtime.InteropServices;

using KactusDiscovery;

namespace KEdMetinBD
{
    /// <summary>
    /// AutoDual gives COM clients a dual class interface over all public members, including the
    /// Midas.IAppServer ones, and the ProgId lets them create the object by name.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("CF9D3D9F-58E5-4AAD-8794-1EE01AA50AC3")]
    [ProgId("KEdMetinBD.KEdMetin")]
    public class KEdMetin : IKEdMetin, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel proxy that every service call goes through. It is null until Set_Appserver
        /// runs, and each Set_Appserver call, direct or through InicializaServer, replaces it.
        /// </summary>
        IKEdMetinWCF com;

        /// <summary>
        /// Text appended to the exception type name when a communication or timeout failure is
        /// reported instead of retried. It tells the user the inactivity time was exceeded and asks
        /// them to log in again.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        
        /// <summary>
        /// Does no setup, so com stays null; a COM client must call Set_Appserver and then
        /// ProgramLogin before any other member.
        /// </summary>
        public KEdMetin()
        {
        }

        /// <summary>
        /// Rebuilds the channel and logs in again by replaying the last Set_Appserver and
        /// ProgramLogin arguments from the g_ fields, so it depends on both having been called
        /// once. ProgramLogin returns 1 when the service cannot be reached, and that becomes a
        /// COMException carrying the error text, which ends the caller's retry before it is
        /// attempted.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            int error = ProgramLogin(g_data_in, out g_data_out, out g_Txterror);
            if (error == 1)
            {
                throw new COMException(g_Txterror);
            }

        }

        /// <summary>
        /// Stores both values for replay by InicializaServer, then takes a new IKEdMetinWCF channel
        /// from ServiceWrapper. The new channel replaces com, so later calls run on the new channel
        /// and no longer on the previous one.
        /// </summary>
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            com = new ServiceWrapper<IKEdMetinWCF>(valueA, valueB).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Last arguments of Set_Appserver and ProgramLogin, kept so InicializaServer can reconnect
        /// without the COM client resending them; g_data_out and g_Txterror only receive the
        /// replayed login's outputs.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Forwards the update to the service; ErrorCount and OwnerData are filled by whichever
        /// service call succeeds, the first one or the retry.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object retObjeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, so the COM caller receives a Null
                // variant rather than an Empty one.
                if (retObjeto == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return retObjeto;
                }
            }
            catch (FaultException ex)
            {
                // FaultException is caught before CommunicationException because it derives from
                // it; a fault is an error reported by the service, so its message is passed on
                // without reconnecting.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A broken channel triggers one reconnect and a single retry. An exception thrown
                // by the retry call is not caught by the sibling clauses and reaches the caller as
                // the raw WCF exception.
                InicializaServer();
                object retObjeto2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retObjeto2 == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return retObjeto2;
                }
            }
            catch (TimeoutException ex)
            {
                // Same reconnect-and-retry path; TimeoutException does not derive from
                // CommunicationException, so it needs its own clause.
                InicializaServer();
                object retObjeto2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retObjeto2 == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return retObjeto2;
                }
            }
            catch (Exception ex)
            {
                // Any other failure, such as a NullReferenceException when Set_Appserver was never
                // called, becomes a COMException whose text is the type name followed directly by
                // the message.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        /// <summary>
        /// Normalizes the COM arguments first, because the service contract types Params as
        /// object[].
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                // A null CommandText is sent as an empty string.
                CommandText = "";
            }
            if (Params is DBNull)
            {
                // A DBNull Params becomes "" here and is wrapped below, so it travels as a
                // one-element array holding "".
                Params = "";
            }

            object[] nParams;

            // An object[] is passed as is; any other single value, for example the integer 5, is
            // sent as new object[] { 5 }.
            if ((Params is object[]) && !(Params is DBNull))
            {
                nParams = (object[])Params;
            }
            else
            {
                nParams = new object[1];
                nParams[0] = Params;
            }

            try
            {
                object retObjeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                // Params is reset to "" after the call, so values the service writes back into
                // nParams do not reach the COM caller; RecsOut and OwnerData do.
                Params = "";
                return retObjeto;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Retries once with the same arguments after reconnecting.
                InicializaServer();
                object retObjeto2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                Params = "";
                return retObjeto2;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                object retObjeto2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref nParams, ref OwnerData);
                Params = "";
                return retObjeto2;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Sends Data as an object array. DBNull becomes a one-element array holding "", and any
        /// other value must already be an object[] for the cast to succeed.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] nparams;

            if (!(Data is DBNull))
            {
                nparams = (object[])Data;
            }
            else
            {
                nparams = new object[1];
                nparams[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, nparams);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Only a CommunicationException leads to a reconnect and retry here.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, nparams);
            }
            catch (TimeoutException tex)
            {
                // A timeout is not retried. The caller gets, for example,
                // "System.TimeoutException" followed directly by the inactivity message, with no
                // separator.
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's provider names unchanged. Like AS_GetParams and AS_RowRequest
        /// below, it retries once only after a CommunicationException.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by reference, so changes made by the service reach the COM caller.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a row request unchanged, with the same error handling as AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the other AS_ calls, this one never reconnects.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A CommunicationException becomes a COMException carrying only the exception's
                // own message.
                throw new COMException(ex.Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel and reports the outcome through the return value: 1 with
        /// p_txtError set when the service cannot be reached or times out, otherwise whatever the
        /// service returns.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            // Stored before the call, even if the login then fails, so that InicializaServer
            // replays the same login data.
            g_data_in = p_data_in;
            
            try
            {
                // p_data_in must be an object array; any other value makes this cast throw, and
                // the last catch turns that into a COMException with the bare message.
                object[] n_data_in = (object[])p_data_in;
                object[] n_data_out;
                int retorno = com.ProgramLogin(n_data_in,out n_data_out,out p_txtError);
                p_data_out = n_data_out;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Returning 1 instead of throwing lets InicializaServer read the error text from
                // p_txtError and raise it itself; p_data_out is set to 0 because out parameters
                // must be assigned.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Runs the service's Generic operation. No failure is retried, and communication and
        /// timeout errors are reported with the inactivity message.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] n_data_in;
            if (pDataIN is DBNull)
            {
                // A DBNull input is sent as new object[] { "" }; any other input must already be
                // an object[].
                n_data_in = new object[1];
                n_data_in[0] = "";
            }
            else
            {
                n_data_in = (object[])pDataIN;
            }

            try
            {
                object[] n_data_out;
                int retorno = com.Generic(n_data_in, out n_data_out);
                pDataOUT = n_data_out;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's date and time. This wrapper and the next four put two spaces
        /// between the exception type name and the message, and none of them reconnects.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // pArrPrograma must be an object array; the cast is inside the try, so a wrong
                // type is reported as "System.InvalidCastException" followed by two spaces and its
                // message.
                object[] n_pArrPrograma = (object[])pArrPrograma;
                object[] n_pDataOUT;
                com.BuscarPathProgramaArreglo(n_pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out n_pDataOUT);
                pDataOUT = n_pDataOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result for the input array, which must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] n_pDataIN = (object[])pDataIN;
                return com.GenerarRMT(n_pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the input array to the service; nothing comes back on success.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] n_pDataIN = (object[])pDataIN;
                com.AsignaEmpresa(n_pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                throw new COMException(cex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException tex)
            {
                throw new COMException(tex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's result code along with the data and the error text from the
        /// service.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException cex)
            {
                // After a broken channel or a timeout, reconnects and repeats the call once.
                // pDataIN is cast again because dataIN from the try block is out of scope in a
                // catch.
                InicializaServer();
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (TimeoutException tex)
            {
                InicializaServer();
                object[] dataIN = (object[])pDataIN;
                object[] dataOUT;
                int retorno = com.EjecutarSQL(dataIN, out dataOUT, out pStError);
                pDataOUT = dataOUT;
                return retorno;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Closes the channel if one exists; a faulted channel is aborted instead, because Close on
        /// a faulted WCF channel throws.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                var proxy = com as ICommunicationObject;
                if (proxy.State == CommunicationState.Faulted)
                {
                    proxy.Abort();
                }
                else
                {
                    proxy.Close();
                }
            }
        }

        #endregion
    }
}
