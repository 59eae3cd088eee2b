/*
 * Exposes a WCF service to COM clients as a proxy, forwarding Midas.IAppServer provider calls and
 * a set of application operations to a sessionful channel and converting COM variants to the
 * object arrays the service contract expects. Set_Appserver must run first to build the channel.
 * ProgramLogin records its input, so that InicializaServer can later replay both steps to rebuild
 * a lost session. Every method uses the same catch ladder: service faults become COMException with
 * the fault text, and transport failures either trigger one reconnect-and-retry or become a
 * COMException carrying the inactivity text. Dispose closes the channel, or aborts it if it has
 * faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;

namespace KPeCertiBD
{
    /// <summary>
    /// The GUID fixes this interface's identity for COM clients, so adding, removing or reordering
    /// members changes the contract that registered clients bind to.
    /// </summary>
    [GuidAttribute("B4271D90-4CEC-4913-9225-736AD5B532B6")]
    [ComVisibleAttribute(true)]
    public interface IKPeCerti
    {
        void Set_Appserver(string valueA, string valueB);
        /// <summary>
        /// The class returns 1 with p_txtError filled when the service cannot be reached, and
        /// InicializaServer treats exactly 1 as a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();       
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);        
    }

    /// <summary>
    /// The ProgId is the name COM clients create the object by, and AutoDual also exposes the
    /// class's own members through a generated dual interface.
    /// </summary>
    [GuidAttribute("ED449A11-F365-42EA-9B72-2EF845CD4CC9")]
    [ProgId("KPeCertiBD.KPeCerti")]    
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class KPeCerti:IKPeCerti,Midas.IAppServer,IDisposable
    {
        /// <summary>
        /// This is null until Set_Appserver runs, and each later Set_Appserver or reconnect
        /// replaces it without closing the previous channel.
        /// </summary>
        private KPeCertiBD.ServiceReference.IKPeCertiWCF com;
        /// <summary>
        /// This holds the last login input, which InicializaServer replays after a transport
        /// failure so the new session is logged in as before.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Only the replayed login in InicializaServer writes this.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// This receives the replayed login's error text, which becomes the COMException message
        /// when that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Kept with g_valueB so InicializaServer can rebuild the channel with the same two values.
        /// </summary>
        private string g_valueA;
        private string g_valueB;

        /// <summary>
        /// Appended to the exception type name when a transport failure is reported rather than
        /// retried, for example "System.TimeoutException" followed by this text.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// COM creation through the ProgId needs a public parameterless constructor, so no channel
        /// exists until the client calls Set_Appserver.
        /// </summary>
        public KPeCerti()
        {
        }

        /// <summary>
        /// Rebuilds the channel and logs in again with the stored input, so a retry in the caller
        /// runs on a fresh session. Because ProgramLogin turns transport failures into a return of
        /// 1, a reconnect that cannot reach the service surfaces here as a COMException with that
        /// error text.
        /// </summary>
        private void InicializaServer()
        {
            this.Set_Appserver(this.g_valueA, this.g_valueB);
            // Any return value other than 1 counts as success.
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
                throw new COMException(this.g_Txterror);
        }

        /// <summary>
        /// Both values are stored before the channel is built, so a reconnect reuses whatever was
        /// passed most recently.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            this.g_valueA = valueA;
            this.g_valueB = valueB;
            this.com = new ServiceWrapper<KPeCertiBD.ServiceReference.IKPeCertiWCF>(valueA, valueB).Channel;            
        }

        /// <summary>
        /// A null result from the service is returned as DBNull.Value, so the COM caller receives a
        /// Null variant instead of an empty object.
        /// </summary>
        public Object AS_ApplyUpdates(string ProviderName, Object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            Object objRes;
            try
            {
                objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRes == null)                
                    return DBNull.Value;                
                else
                    return objRes;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRes == null)
                    return DBNull.Value;
                else
                    return objRes;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                objRes = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (objRes == null)
                    return DBNull.Value;
                else
                    return objRes;
            }
            catch (Exception ex)
            {
                // The type name and message are joined with no separator, so the text reads like
                // "System.InvalidCastException" immediately followed by the message.
                throw new COMException(ex.GetType().FullName + ex.Message);            
            }
            
        }

        /// <summary>
        /// Params is normalized into an array before the call. DBNull becomes "" and is then
        /// wrapped, giving [""]. An existing object[] is passed as is, and any other single value
        /// is wrapped as a one-element array.
        /// </summary>
        public Object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref Object Params, ref Object OwnerData)
        {
            // A null CommandText is sent as "", so the service always receives a string.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";
            object[] objArray;
            if (Params is object[] && !(Params is DBNull))
                objArray = (object[])Params;
            else
            {
                objArray = new Object[1];
                objArray[0] = Params;
            }
            Object returnRS;
            try
            {
                returnRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                // The caller's Params is overwritten with "" after each successful call, so the
                // array the service returns through ref objArray is not passed back to COM.
                Params = "";                
                return returnRS;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                returnRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return returnRS;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                returnRS = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArray, ref OwnerData);
                Params = "";
                return returnRS;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public Object AS_DataRequest(string ProviderName, Object Data)
        {
            object[] objArray;
            // Only DBNull is replaced, by [""]. Any other non-array value fails the cast above the
            // try block, so its InvalidCastException is not wrapped in a COMException.
            if (!(Data is DBNull))
                objArray = (object[])Data;
            else
            {
                objArray = new Object[1];
                objArray[0] = "";
            }            
            try
            {
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, objArray);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }            
        }

        public Object AS_GetProviderNames()
        {           
            try
            {
                return this.com.AS_GetProviderNames();                
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {            
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData); 
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public Object AS_RowRequest(string ProviderName, Object Row, int RequestType, ref Object OwnerData)
        {           
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        /// <summary>
        /// No path here reconnects. A communication failure becomes a COMException with only its
        /// own message, without the type name or the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {            
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
            
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so it is remembered for
                // InicializaServer even if this login fails.
                this.g_data_in = p_data_in;
                object[] objArray = (object[])p_data_in;
                object[] pDataOut;
                int result = com.ProgramLogin(objArray, out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return result;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                p_data_out = 0;
                p_txtError = communicationException.Message;
                return 1;
            }
            catch (TimeoutException timeoutException)
            {
                p_data_out = 0;
                p_txtError = timeoutException.Message;
                return 1;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, this one omits the type name and passes only the
                // message.
                throw new COMException(ex.Message);
            }            
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] objArray;
            // DBNull is sent as [""]. The cast for any other value runs before the try block, so a
            // non-array argument escapes as an unwrapped InvalidCastException.
            if (pDataIN is DBNull)
            {
                objArray = new Object[1];
                objArray[0] = "";
            }
            else
                objArray = (object[])pDataIN;
            try
            {
                object[] pDataOut;
                int result = com.Generic(objArray, out pDataOut);
                pDataOUT = pDataOut;
                return result;              
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + this.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);    
            }
            
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                // The messages in this and the following methods separate the type name from the
                // text with two spaces.
                throw new COMException(communicationException.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + this.Message);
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
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + this.Message);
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
                // The cast is inside the try block, so a non-array argument is reported as a
                // COMException starting with "System.InvalidCastException".
                object[] objArray = (object[])pArrPrograma;                
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(objArray, pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // This has the same cast and error handling as BuscarPathProgramaArreglo, and the
                // service's integer result is returned unchanged.
                object[] objArray = (object[])pDataIN;                
                return com.GenerarRMT(objArray);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // The cast is inside the try block, so a non-array argument becomes a COMException
                // and the service is never called.
                object[] objArray = (object[])pDataIN;                
                com.AsignaEmpresa(objArray);
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException communicationException)
            {
                throw new COMException(communicationException.GetType().FullName + "  " + this.Message);
            }
            catch (TimeoutException timeoutException)
            {
                throw new COMException(timeoutException.GetType().FullName + "  " + this.Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
                        
        }


        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            object[] pDataOut;
            int ret;
            try
            {
                // The cast happens inside each call expression, so an invalid argument fails
                // before any service call and lands in the generic handler.
                ret = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return ret;
            }
            catch (FaultException faultException)
            {
                throw new COMException(faultException.Message);
            }
            catch (CommunicationException)
            {
                this.InicializaServer();
                ret = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return ret;
            }
            catch (TimeoutException)
            {
                this.InicializaServer();
                ret = com.EjecutarSQL((object[])pDataIN, out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return ret;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);

            }            
        }
        
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closing a channel in the Faulted state throws, so a faulted channel is aborted instead,
        /// and the return keeps Close from running after Abort. When com is null, nothing happens.
        /// </summary>
        public void Dispose()
        {
            if (this.com != null)
            {
                if (((IClientChannel)this.com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)this.com).Abort();
                    return;
                }
                ((IClientChannel)this.com).Close();
            }
        }
             
    }
}
