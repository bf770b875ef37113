/*
 * Exposes a WCF service to COM clients: KFdEntid implements IKFdEntid and Midas.IAppServer by
 * forwarding each call to the channel in com, turning COM argument shapes such as DBNull or single
 * values into the object[] the service contract expects. Set_Appserver must run first to build the
 * channel, and ProgramLogin records its input so InicializaServer can rebuild the channel and log
 * in again with the same data. A few methods recover from a lost connection by calling
 * InicializaServer and retrying once; otherwise errors surface as COMException. Dispose closes or
 * aborts the channel according to its state.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KFdEntidBD
{
    /// <summary>
    /// ClassInterfaceType.AutoDual lets COM clients bind to the class's own members as well, and
    /// the fixed Guid and ProgId let clients create it by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7C699011-E6F7-4827-80A3-9D39266A1ACA")]
    [ProgId("KFdEntidBD.KFdEntid")]
    public class KFdEntid : IKFdEntid, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Service channel created by Set_Appserver and replaced on each reconnection; every
        /// forwarding method dereferences it, so a call made before Set_Appserver fails with
        /// NullReferenceException, which the final catch wraps as COMException.
        /// </summary>
        private ServiceReference.IKFdEntidWCF com;
        /// <summary>
        /// Input of the last ProgramLogin call, kept so InicializaServer can log in again on a new
        /// channel; g_data_out and g_Txterror receive that repeated login's outputs.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Server and port from Set_Appserver, reused by InicializaServer to rebuild the channel.
        /// </summary>
        private string g_servidor;
        private string g_puerto;

        /// <summary>
        /// Fixed session-expired text appended to the exception type name when a timeout or lost
        /// connection is reported instead of retried.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Forwards the update to the service; on CommunicationException or TimeoutException it
        /// reconnects through InicializaServer and repeats the call once.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value so the COM caller receives a Null variant
                // rather than an empty one.
                if (objeto == null)
                    return System.DBNull.Value;
                else
                    return objeto;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so it is caught ahead of it;
                // a fault reported by the service goes on as COMException and is not retried.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // An exception thrown by InicializaServer or by the repeated call leaves the
                // method unwrapped, because the later catch clauses of the same try do not cover
                // code inside a catch block.
                InicializaServer();
                object objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objeto == null)
                    return System.DBNull.Value;
                else
                    return objeto;
            }
            catch (TimeoutException)
            {
                // TimeoutException does not derive from CommunicationException, so it has its own
                // reconnect-and-retry branch.
                InicializaServer();
                object objeto = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objeto == null)
                    return System.DBNull.Value;
                else
                    return objeto;
            }
            catch (Exception ex)
            {
                // Any other exception is reported with its full type name placed directly before
                // its message.
                throw new COMException(ex.GetType().FullName + ex.Message); 
            }
        }

        /// <summary>
        /// Normalizes the COM arguments before forwarding: a null CommandText becomes an empty
        /// string, and Params is sent as is when it already is an object[], otherwise wrapped in a
        /// one-element array.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // A DBNull Params first becomes an empty string, so it reaches the service as a
            // one-element array holding an empty string.
            if (Params is System.DBNull)
                Params = "";
            object[] Params2;
            if (Params is object[])
                Params2 = (object[])Params;
            else
            {
                Params2 = new object[1];
                Params2[0] = Params;
            }
            try
            {
                object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                // The caller's Params is reset to an empty string; values the service writes back
                // into Params2 are not returned.
                Params = "";
                return objeto;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once, reusing the already normalized Params2.
                InicializaServer();
                object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return objeto;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object objeto = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params2, ref OwnerData);
                Params = "";
                return objeto;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data2;
            // Any value other than DBNull is cast straight to object[] outside the try, so a
            // non-array argument throws InvalidCastException to the caller without COMException
            // wrapping, while null passes through as a null array.
            if (!(Data is System.DBNull))
                Data2 = (object[])Data;
            else
            {
                // DBNull is sent as a one-element array holding an empty string.
                Data2 = new object[1];
                Data2[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only a lost connection triggers reconnect and one retry here; a timeout is
                // reported with the session-expired text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, Data2);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern as AS_DataRequest: reconnect and retry once on CommunicationException,
        /// session-expired COMException on timeout.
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// OwnerData is passed by ref straight to the channel, so whatever the reply sets there
        /// reaches the COM caller; errors follow the AS_DataRequest pattern.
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Row and OwnerData pass through unchanged; reconnects once on a lost connection, reports
        /// timeouts with the session-expired text.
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
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No retry here: a lost connection is reported with its own message and a timeout with the
        /// session-expired text, while Params and OwnerData pass by ref straight through.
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
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel and records p_data_in before anything else, so
        /// InicializaServer can replay the same login after reconnecting.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                // The COM input must be an object[]; otherwise the cast throws and the final catch
                // reports it as COMException carrying only the message.
                object[] p_data_in2 = (object[])p_data_in;
                object[] p_data_out2;
                int resultado = com.ProgramLogin(p_data_in2, out p_data_out2, out p_txtError);
                p_data_out = p_data_out2;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Connection problems are returned, not thrown: result 1, p_data_out set to 0 and
                // the exception text in p_txtError; InicializaServer relies on this 1 to raise its
                // COMException.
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

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN2;
            // DBNull is sent as a one-element array holding an empty string; other values are cast
            // to object[] before the try, so a non-array input throws InvalidCastException
            // unwrapped.
            if (pDataIN is System.DBNull)
            {
                pDataIN2 = new object[1];
                pDataIN2[0] = "";
            }
            else
                pDataIN2 = (object[])pDataIN;
            try
            {
                object[] pDataOUT2;
                int resultado = com.Generic(pDataIN2, out pDataOUT2);
                pDataOUT = pDataOUT2;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Generic never reconnects; both connection loss and timeout report the
                // session-expired text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Like ActualizarSalidas, BuscarPathProgramaArreglo, GenerarRMT, AsignaEmpresa and
        /// DiviPol, this never reconnects and joins the exception type name and text with two
        /// spaces.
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
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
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
                // The cast sits inside the try, so a pArrPrograma that is not an object[] comes
                // back as COMException naming InvalidCastException.
                object[] pArrPrograma2 = (object[])pArrPrograma;
                object[] pDataOUT2;
                com.BuscarPathProgramaArreglo(pArrPrograma2, pStParams, pStTipUsua, pStCodUsua, out pDataOUT2);
                // The service's object[] result is handed back through the object out parameter so
                // COM sees a plain variant.
                pDataOUT = pDataOUT2;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result unchanged; pDataIN must be an object[].
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                return com.GenerarRMT(pDataIN2);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards pDataIN, which must be an object[], and returns nothing.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                com.AsignaEmpresa(pDataIN2);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The only IKFdEntid method that reconnects: on CommunicationException or TimeoutException
        /// it calls InicializaServer and repeats the cast and the call once.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int resultado = com.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int resultado = com.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return resultado;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] pDataIN2 = (object[])pDataIN;
                object[] pDataOUT2;
                int resultado = com.EjecutarSQL(pDataIN2, out pDataOUT2, out pStError);
                pDataOUT = pDataOUT2;
                return resultado;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as EjecutarSQL but with no retry; lost connections and timeouts report the
        /// session-expired text.
        /// </summary>
        public int DiviPol(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] pDataIN2 = (object[])pDataIn;
                object[] pDataOUT2;
                int resultado = com.DiviPol(pDataIN2, out pDataOUT2, out pStError);
                pDataOut = pDataOUT2;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the channel from the stored server and port and repeats the last login with its
        /// stored input, so Set_Appserver and ProgramLogin must both have run before any retry
        /// path.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_servidor, g_puerto);
            // A result of 1, which ProgramLogin also returns on connection failure, stops the
            // retry with the login error text as COMException.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Stores server and port for later reconnection and replaces com with a fresh channel; the
        /// service contract requires a session, so each new channel starts a new one, which is why
        /// InicializaServer follows this with ProgramLogin.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_servidor = pStServidor;
            g_puerto = pStPuerto;
            com = new ServiceWrapper<ServiceReference.IKFdEntidWCF>(pStServidor, pStPuerto).Channel;
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Close throws on a faulted WCF channel, so a faulted one is aborted and any other is
        /// closed normally; nothing happens if Set_Appserver never ran.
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
