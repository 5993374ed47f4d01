/*
 * Exposes a COM object that answers IAppServer and IKNmCalsalor calls by forwarding each one to a
 * WCF service channel held in com. Set_Appserver must run first to build that channel, and
 * ProgramLogin records the login payload so InicializaServer can later rebuild the channel, log in
 * again and let a method retry its call once. Service faults always surface as COMException with
 * the fault text; on communication errors or timeouts some methods reconnect and retry, while
 * others give up with a COMException built from Message. Dispose closes or aborts the channel.
 */
namespace KNmCalsalorBD {
    using System;
    using System.Runtime.InteropServices;
    using global::Midas;
    using global::Microsoft.Win32;
    
    
    [GuidAttribute("FE841D43-0F48-4B9F-8753-187FDAE26C8B")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmCalsalorBD.KNmCalsalor")]
    [ComVisible(true)]
    public class KNmCalsalor : global::KNmCalsalorBD.IKNmCalsalor, global::Midas.IAppServer, System.IDisposable {
        /// <summary>
        /// Channel to the service, created or replaced only by Set_Appserver; it stays null until
        /// then, so a call made earlier fails with a NullReferenceException that the general catch
        /// clauses turn into a COMException.
        /// </summary>
        private KNmCalsalorBD.ServiceReference.IAppServerService com;
        //INPUT/OUPUT RECONNECT API
        private object g_data_in;
        /// <summary>
        /// Receives the output of the login replayed by InicializaServer; after a communication
        /// error or timeout there it holds the boxed int 0 instead of an array, which is how that
        /// method spots the failure.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Error text of the replayed login, used as the message of the COMException
        /// InicializaServer throws when that login fails.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Address pair last passed to Set_Appserver, kept so InicializaServer can rebuild the
        /// channel with the same values.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        
        /// <summary>
        /// Fixed text appended to the exception type name when a method gives up on a communication
        /// error or timeout instead of reconnecting or passing on the exception's own message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Leaves com null; nothing works until Set_Appserver has run.
        /// </summary>
        public KNmCalsalor() {
        }
        
        /// <summary>
        /// Rebuilds the channel from the last address pair given to Set_Appserver and replays the
        /// last login payload. Set_Appserver must have been called once, or the pair is null. A
        /// login result of 1, or a login that itself hits a communication error or timeout, is
        /// treated as failure and surfaces as a COMException carrying the error text.
        /// </summary>
        private void InicializaServer() {
            Set_Appserver(g_valueA, g_valueB);
            // ProgramLogin overwrites g_data_in with the same payload it is handed here, so
            // replaying keeps the stored login unchanged. A communication error or timeout in that
            // call returns 0 as well, and leaves the int 0 in g_data_out in place of the array.
            if (((ProgramLogin(g_data_in, out g_data_out, out g_Txterror) 
                        == 1) 
                        || (g_data_out is int))) {
                // Thrown from inside the caller's catch clause, this COMException goes straight to
                // the COM client and the caller's retry never runs.
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        
        /// <summary>
        /// Sends a delta to the service; a null result becomes DBNull.Value so that COM receives a
        /// variant Null rather than an empty variant.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out 
                int ErrorCount, ref object OwnerData) {
            try {
                object AS_ApplyUpdatesRet = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((AS_ApplyUpdatesRet == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return AS_ApplyUpdatesRet;
                }
            }
            catch (System.ServiceModel.FaultException Exception) {
                // FaultException derives from CommunicationException, so this clause has to stay
                // ahead of it; faults raised by the service are reported, never retried.
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Reconnect and log in again, then send the same delta once more; ErrorCount and
                // OwnerData then come from this second call, and an exception from it is not
                // caught by the clauses below and reaches COM as thrown.
                InicializaServer();
                object AS_ApplyUpdatesRet = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((AS_ApplyUpdatesRet == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return AS_ApplyUpdatesRet;
                }
            }
            catch (System.TimeoutException) {
                // A timeout is handled exactly like a lost connection here.
                InicializaServer();
                object AS_ApplyUpdatesRet = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if ((AS_ApplyUpdatesRet == null)) {
                    return System.DBNull.Value;
                }
                else {
                    return AS_ApplyUpdatesRet;
                }
            }
            catch (System.Exception Exception) {
                // Any other exception becomes a COMException whose text is the type name run
                // straight into the message, e.g. "System.InvalidCastException" followed by
                // "Specified cast is not valid." with no space between.
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int 
                Options, string CommandText, ref object Params, ref object OwnerData) {
            if ((CommandText == null)) {
                CommandText = "";
            }
            // A DBNull Params is first turned into an empty string, which the next step then wraps
            // as the one-element array { "" }.
            if ((Params is System.DBNull)) {
                Params = "";
            }
            object[] ArrayVar;
            // The contract takes Params as a ref object[]; an array passes through unchanged, and
            // any other value is wrapped, so a single parameter 5 is sent as new object[] { 5 }.
            if (((Params is object[])
                        && !(Params is System.DBNull))) {
                ArrayVar = ((object[])(Params));
            } else {
                ArrayVar = new object[1];
                ArrayVar[0] = Params;
            }
            
            try {
                object AS_GetRecordsRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrayVar, ref OwnerData);
                // Params is cleared to an empty string after the call, so whatever the service
                // returns through ArrayVar does not reach the COM caller.
                Params = "";
                return AS_GetRecordsRet;
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Reconnect and retry once with the same prepared arguments; an exception from the
                // retry escapes the clauses below.
                InicializaServer();
                object AS_GetRecordsRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrayVar, ref OwnerData);
                Params = "";
                return AS_GetRecordsRet;
            }
            catch (System.TimeoutException) {
                InicializaServer();
                object AS_GetRecordsRet = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ArrayVar, ref OwnerData);
                Params = "";
                return AS_GetRecordsRet;
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Data that is not DBNull must be an object[]; the cast runs before the try, so a mismatch
        /// throws an InvalidCastException that the catch clauses below never see.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data) {
            object[] ObjetoVariante;
            if (!(Data is System.DBNull)) {
                ObjetoVariante = ((object[])(Data));
            } else {
                ObjetoVariante = new object[1];
                ObjetoVariante[0] = "";
            }
            
            try {
                return com.AS_DataRequest(ProviderName, ObjetoVariante);
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                // Only a lost connection is retried here; a timeout gives up at once.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, ObjetoVariante);
            }
            catch (System.TimeoutException Exception) {
                // The text is the type name followed directly by Message with no space, e.g.
                // "System.TimeoutException" then the notice.
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Same pattern as AS_DataRequest: one reconnect and retry on a lost connection, none on a
        /// timeout.
        /// </summary>
        public object AS_GetProviderNames() {
            try {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Forwards to the service's AS_GetParams, retrying once after a reconnect only on a lost
        /// connection.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Row and RequestType go through unchanged; error handling follows AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object 
                OwnerData) {
            try {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Never reconnects; Params and OwnerData are passed by ref so values set by the service
        /// reach the COM caller.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref 
                object OwnerData) {
            try {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                // Unlike the timeout clause, a communication error is reported with the
                // exception's own message and no type name.
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        public int ProgramLogin(object p_data_in, out object p_data_out, out string 
                p_txtError) {
            try {
                // Stored before the call so InicializaServer can replay this payload later, even
                // when this call itself fails.
                g_data_in = p_data_in;
                object[] pDataOut;
                // p_data_in must be an object[]; any other value throws InvalidCastException
                // inside the try, and the general catch turns it into a COMException with only the
                // message.
                int ProgramLoginRet = com.ProgramLogin(((object[])(p_data_in)), out pDataOut, out p_txtError);
                p_data_out = pDataOut;
                return ProgramLoginRet;
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                // Communication errors and timeouts do not throw here: the method returns 0, puts
                // the int 0 in the output and the exception message in the error text.
                p_data_out = 0;
                p_txtError = Exception.Message;
                return 0;
            }
            catch (System.TimeoutException Exception) {
                p_data_out = 0;
                p_txtError = Exception.Message;
                return 0;
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
        }
        
        public int Generic(object pDataIN, out object pDataOUT) {
            object[] pDataIn;
            // A DBNull payload is sent as { "" }; any other value must be an object[], and the
            // cast in the else branch runs outside the try, so the catch clauses below do not see
            // a mismatch.
            if (pDataIN is System.DBNull) {
                pDataIn = new object[1];
                pDataIn[0] = "";
            } else {
                pDataIn = ((object[])(pDataIN));
            }
            
            try {
                object[] pDataOut;
                int GenericRet = com.Generic(pDataIn, out pDataOut);
                pDataOUT = pDataOut;
                return GenericRet;
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                // Generic never reconnects; both a lost connection and a timeout give up with the
                // type name followed directly by Message.
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Message));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + Exception.Message));
            }
        }
        
        /// <summary>
        /// Never reconnects; a lost connection or timeout yields the type name, two spaces and
        /// Message, e.g. "System.TimeoutException  " followed by the notice.
        /// </summary>
        public System.DateTime BuscarFechaServidor() {
            try {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// Same handling as BuscarFechaServidor; the program code goes to the service unchanged and
        /// nothing is returned.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg) {
            try {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// pArrPrograma must be an object[]; the cast sits inside the try, so a mismatch ends in
        /// the general catch as a COMException with the type name, two spaces and the message.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string 
                pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try {
                object[] pDataOut;
                com.BuscarPathProgramaArreglo(((object[])(pArrPrograma)), pStParams, pStTipUsua, pStCodUsua, out pDataOut);
                pDataOUT = pDataOut;
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// Returns the service's int result directly; the payload cast and error handling match
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN) {
            try {
                return com.GenerarRMT(((object[])(pDataIN)));
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// Same cast and error handling as GenerarRMT, with no result.
        /// </summary>
        public void AsignaEmpresa(object pDataIN) {
            try {
                com.AsignaEmpresa(((object[])(pDataIN)));
            }
            catch (System.ServiceModel.FaultException Exception) {
                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.TimeoutException Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Message)));
            }
            catch (System.Exception Exception) {
                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// A payload that is not an object[] fails the cast in the try block and lands in the
        /// general catch.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            try
            {
                object[] pDataOut;
                int EjecutarSQLRet = com.EjecutarSQL(((object[])(pDataIN)), out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return EjecutarSQLRet;
            }
            catch (System.ServiceModel.FaultException Exception)
            {

                throw new System.Runtime.InteropServices.COMException(Exception.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Reconnect and replay the login, then send the same payload once more; pDataOUT
                // and pStError come from this second call.
                InicializaServer();
                object[] pDataOut;
                int EjecutarSQLRet = com.EjecutarSQL(((object[])(pDataIN)), out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return EjecutarSQLRet;
            }
            catch (System.TimeoutException)
            {
                // Timeouts take the same reconnect-and-retry path as a lost connection.
                InicializaServer();
                object[] pDataOut;
                int EjecutarSQLRet = com.EjecutarSQL(((object[])(pDataIN)), out pDataOut, out pStError);
                pDataOUT = pDataOut;
                return EjecutarSQLRet;
            }
            catch (System.Exception Exception)
            {

                throw new System.Runtime.InteropServices.COMException((Exception.GetType().FullName + ("  " + Exception.Message)));
            }
        }
        
        /// <summary>
        /// Both values are passed through to KactusDiscovery.ServiceWrapper unchanged and are kept
        /// so InicializaServer can build a new channel later. The old channel, which may be broken,
        /// is aborted before it is replaced.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB) {
            g_valueA = valueA;
            g_valueB = valueB;
            // Abort rather than Close, because Close on a channel that has faulted throws instead
            // of shutting it down.
            if ((com != null)) {
                ((System.ServiceModel.IClientChannel)(com)).Abort();
            }
            // A new wrapper is built on every call and only its Channel is kept; with a
            // session-required contract each new channel is a fresh session, and InicializaServer
            // follows it with a new login.
            com = new KactusDiscovery.ServiceWrapper<global::KNmCalsalorBD.ServiceReference.IAppServerService>(valueA, valueB).Channel;
        }
        
        private void OnChannelFaulted(Object sender, EventArgs e) {
        }
        
        /// <summary>
        /// Closes a healthy channel gracefully and aborts a faulted one, since Close would throw on
        /// a faulted channel; before Set_Appserver it does nothing.
        /// </summary>
        public void Dispose() {
            if ((com != null)) {
                if ((((System.ServiceModel.IClientChannel)(com)).State == System.ServiceModel.CommunicationState.Faulted)) {
                    ((System.ServiceModel.IClientChannel)(com)).Abort();
                }
                else {
                    ((System.ServiceModel.IClientChannel)(com)).Close();
                }
            }
        }
    }
}
