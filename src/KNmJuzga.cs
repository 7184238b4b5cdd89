/*
 * Exposes a COM class that forwards each IAppServer provider call and each bridge operation to a
 * sessionful WCF channel. It reshapes COM-style arguments such as DBNull, single values and boxed
 * arrays into the object[] shapes the contract expects, and turns failures into COMException.
 * Set_Appserver must run before any other call so that a channel exists. ProgramLogin should run
 * before any call that may reconnect, because InicializaServer rebuilds the channel from the
 * stored Set_Appserver arguments and replays the stored login input. On communication failures or
 * timeouts, some methods reconnect and repeat the call once, some reconnect and still throw, and
 * the rest throw or return without reconnecting.
 */
using System;
using Midas;
using System.Runtime.InteropServices;
using KNmJuzgaBD.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmJuzgaBD
{
    /// <summary>
    /// AutoDual generates a class interface that offers both late-bound and vtable access to every
    /// public method, and the ProgId lets COM clients create instances by name.
    /// </summary>
    [ComVisible(true)]
    [Guid("6792EEFD-F0F9-4E02-BBA9-D0E10FB9CC73")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KNmJuzgaBD.KNmJuzga")]
    public class KNmJuzga :IAppServerBridge, IAppServer, IDisposable
    {
        #region Definiciones
        /// <summary>
        /// Sessionful WCF channel, replaced on every Set_Appserver and on every reconnect through
        /// InicializaServer; the old channel is aborted when replaced.
        /// </summary>
        IKNmJuzgaWCF com = null;
        /// <summary>
        /// g_data_in holds the last input passed to ProgramLogin so that InicializaServer can log
        /// in again with it; g_data_out receives the output of that re-login and is not read
        /// anywhere else in this class.
        /// </summary>
        object g_data_in, g_data_out;
        /// <summary>
        /// Error text from the most recent re-login, used as the COMException message when that
        /// login returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, reused by InicializaServer to build a
        /// replacement channel.
        /// </summary>
        string g_valueA, g_valueB;
        #endregion

        #region Metodos IAppServer
        /// <summary>
        /// On a communication or timeout failure, reconnects and logs in once but does not send the
        /// delta again, since the first attempt may have reached the server; the failure is thrown.
        /// </summary>
        public object AS_ApplyUpdates(String ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out  ErrorCount, ref  OwnerData);

                // A null result is mapped to DBNull.Value, which COM interop marshals as a Null
                // variant, so the caller receives Null rather than Empty.
                if (result == null)
                {
                    return DBNull.Value; 
                }

                return result; 
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();

                // The message is the exception type name joined directly to InactivityMessage with
                // no separator, for example "System.ServiceModel.CommunicationExceptionEl tiempo
                // de inactividad...".
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                InicializaServer();

                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// User-facing Spanish text saying the inactivity time was exceeded and asking the user to
        /// sign in again; it is appended to the type name for communication failures and timeouts.
        /// </summary>
        string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text from COM is sent as an empty string.
            if (CommandText == null)
            {
                CommandText = "";
            }
            // DBNull Params become an empty string, which the branch below wraps as the
            // one-element array {""}. Any other non-array value, for example 5, is wrapped as {5},
            // and an object[] is passed through unchanged.
            if (Params == DBNull.Value)
            {
                Params = "";
            }

            object[] oParams;
            if (Params is object[])
            {
                oParams = (object[])Params;
            }
            else
            {
                oParams = new object[1];
                oParams[0] = Params;
            }

            try
            {
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);

                // On success Params is always reset to an empty string, so any array the server
                // writes back through oParams is not handed back to the caller.
                Params = "";

                return rs;
            }
            catch (FaultException ex1)
            {
                throw new COMException(ex1.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects, replays the login and sends the same request once more on the new
                // channel. If that retry fails, its WCF exception leaves this catch block without
                // being wrapped, because sibling catch clauses do not handle exceptions thrown
                // inside a catch.
                InicializaServer();
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);

                Params = "";

                return rs;
            }
            catch (TimeoutException)
            {
                // A timeout takes the same reconnect-and-retry path as a communication failure.
                InicializaServer();
                object rs = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref oParams, ref OwnerData);

                Params = "";

                return rs;
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] oParams;

            // Any non-DBNull Data must already be an object[]. The cast sits outside the try, so
            // another type raises an InvalidCastException that is not converted to a COMException.
            if (!(Data is DBNull))
            {
                oParams = (object[])Data;
            }
            else
            {
                oParams = new object[1];
                oParams[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, oParams);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Only communication failures reconnect and retry once; a timeout below throws
                // without reconnecting.
                InicializaServer();

                return com.AS_DataRequest(ProviderName, oParams);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Takes no arguments and follows the same retry pattern as AS_DataRequest: it reconnects
        /// and retries once only on a CommunicationException.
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
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// OwnerData is passed by reference through the channel, so the value the server sends back
        /// replaces the caller's, and this also holds for the retried call.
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
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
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
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref  Params, ref  OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex1)
            {
                // Unlike the other provider calls, a communication failure here neither reconnects
                // nor adds the type name; only the exception message is thrown.
                throw new COMException(ex1.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region Metodos
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the call, so InicializaServer can replay it even when
                // this login fails.
                g_data_in = p_data_in;
                object[] temp;
                // p_data_in must be an object[]. A wrong type, or a missing channel, raises an
                // exception that the last catch converts into a COMException carrying only the
                // message.
                int result = com.ProgramLogin((object[])p_data_in, out temp, out p_txtError);
                p_data_out = temp;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }       
            catch (CommunicationException ex)
            {
                // Communication failures and timeouts do not throw: the caller gets 0, a boxed 0
                // in p_data_out and the exception message in p_txtError. InicializaServer checks
                // only for 1, so this path does not make it throw.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.Exception ex)
            {

                throw new COMException(ex.Message);
            }


        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] dataIn;

            // DBNull input is sent as {""}; anything else must be an object[]. The cast is outside
            // the try, so a wrong type is not wrapped in a COMException.
            if (pDataIN is DBNull)
            {
                dataIn = new object[1];
                dataIn[0] = "";
            }
            else
            {
                dataIn = (object[])pDataIN;
            }

            try
            {
                object[] temp;
                int result = com.Generic(dataIn, out temp);
                pDataOUT = temp;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication failures and timeouts throw here without reconnecting, so the
                // channel stays as it is.
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.Exception ex)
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
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // These bridge methods join the type name and the message with two spaces, whereas
                // the provider methods above join them with no separator.
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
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
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] temp;
                // The cast is inside the try, so a non-array argument becomes a COMException whose
                // message starts with System.InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out temp);
                pDataOUT = temp;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// After a communication failure or timeout, reconnects and logs in again but does not send
        /// the SQL again, since the first attempt may have reached the server; the failure is thrown.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] temp;
                int result = com.EjecutarSQL((object[])pDataIN, out temp, out pStError);
                pDataOUT = temp;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                InicializaServer();

                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (TimeoutException ex)
            {
                InicializaServer();

                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region Metodos_Privado
        /// <summary>
        /// Rebuilds the channel from the stored Set_Appserver arguments, then logs in again with
        /// the stored ProgramLogin input. A login result of 1 is thrown as a COMException carrying
        /// the server's error text, while any other result returns normally.
        /// </summary>
        private void InicializaServer()
        {
            // This must come first: ProgramLogin calls through com, which this call replaces.
            Set_Appserver(g_valueA, g_valueB);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        #endregion

        #region IAppServerBridge
        public void Set_Appserver(string valueA, string valueB)
        {
            // The values are stored before the channel is built, so InicializaServer reuses them
            // even if building the channel throws.
            g_valueA = valueA;
            g_valueB = valueB;
            // Each call creates a fresh channel; the previous one is aborted, which cannot throw
            // even when the server is gone.
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKNmJuzgaWCF>(valueA, valueB).Channel;
        }

        #endregion

        /// <summary>
        /// Closing a faulted channel would throw, so a faulted channel is aborted instead. com
        /// keeps its reference after disposal, so later calls go to the closed channel.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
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
