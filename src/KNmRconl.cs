/*
 * Exposes a COM-callable object that forwards each data-provider and program call to a remote WCF
 * service through the channel in com, turning service errors into COMException for COM clients.
 * Set_Appserver must run first to build the channel; ProgramLogin then keeps its input so
 * InicializaServer can rebuild the channel and log in again. On a CommunicationException or
 * TimeoutException some methods call InicializaServer and retry the call once, while others only
 * rethrow, some with the fixed Message text. COM Object arguments are cast or wrapped into
 * object[] to match the service contract, and Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using Midas;
using System.ServiceModel;

namespace KNmRconlBD
{
    /// <summary>
    /// COM contract with a fixed GUID so registered COM clients keep binding to the same interface;
    /// arguments are Object so COM variants can carry arrays, which the class casts to object[]
    /// before calling the service.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [Guid("025F820D-FA7C-4D94-9223-BAEBED8467BE")]
    public interface IKNmRconl
    {
        void Set_Appserver(string servidor, string servicio);
        /// <summary>
        /// Returns the service's integer result; on a communication or timeout error the class
        /// returns 0 and puts the error text in p_txtError instead of throwing.
        /// </summary>
        int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
        int Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out Object pDataOUT);
        int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT, out string pStError);
    }

        /// <summary>
        /// AutoDual publishes a dual class interface covering both this contract and the IAppServer
        /// provider calls, and the ProgId lets late-bound COM clients create the object by name.
        /// </summary>
        [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("0E8C5ED9-6BF3-46CE-BF28-7DE5468AB3DA"), ProgId("KNmRconlBD.KNmRconl")]
        public class KNmRconl: IKNmRconl, IAppServer, IDisposable
        
        {
            /// <summary>
            /// Proxy channel to the remote service; null until Set_Appserver runs, so every
            /// forwarding method depends on that call coming first.
            /// </summary>
            private KNmRconlBD.ServiceReference.IAppServerService com;
            /// <summary>
            /// Login input saved by ProgramLogin and replayed by InicializaServer when the channel
            /// is rebuilt.
            /// </summary>
            private Object g_data_in;
            /// <summary>
            /// Receive the outputs of the replayed login; only g_Txterror is read, as the text of
            /// the COMException when that login returns 1.
            /// </summary>
            private Object g_data_out;
            private string g_Txterror;
            /// <summary>
            /// Endpoint arguments saved by Set_Appserver so InicializaServer can build a new
            /// channel to the same place.
            /// </summary>
            private string g_servidor;
            private string g_servicio;
            /// <summary>
            /// Fixed text that replaces the underlying exception message, after the exception type
            /// name, for timeout or communication errors in several methods.
            /// </summary>
            private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

            /// <summary>
            /// Sends a delta to the service; a communication or timeout error triggers one
            /// reconnect and retry, and a null result is returned as DBNull.Value so COM callers
            /// receive a null variant rather than an empty one.
            /// </summary>
            public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref  object OwnerData)
            {
                try
                {

                    Object j = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                    if (j == null)
                    {
                        return DBNull.Value;
                    }
                    else
                    {
                        return j;
                    }
                }
                catch (FaultException ex)
                {
                    // FaultException derives from CommunicationException, so it is caught first; a
                    // fault reported by the service is passed on as-is and does not cause a
                    // reconnect.
                    throw new COMException(ex.Message);
                }

                catch (CommunicationException ex)
                {

                    // Retry after reconnecting; an exception thrown by this second call is not
                    // caught by the sibling catch clauses and reaches the caller unconverted.
                    InicializaServer();
                    Object j = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                    if (j == null)
                    {
                        return DBNull.Value;
                    }
                    else
                    {
                        return j;
                    }
                }
                catch (TimeoutException ex)
                {
                    InicializaServer();
                    
                    Object j = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref  OwnerData);
                    if (j == null)
                    {
                        return DBNull.Value;
                    }
                    else
                    {
                        return j;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception is wrapped with its type name placed directly before the
                    // message, with no separator.
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }
            }

            /// <summary>
            /// Normalises COM inputs before forwarding: a null CommandText becomes "", a DBNull
            /// Params becomes {""}, and any non-array value is wrapped, e.g. Params = 5 is sent as
            /// {5}.
            /// </summary>
            public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
            {
                if (CommandText == null)
                {
                    CommandText = "";
                }
                if (Params is DBNull)
                {
                    Params = "";
                }
                object[] A;
                // An array passed from COM is sent as it is, without copying or wrapping.
                if (Params is object[])
                {
                    A = (object[])Params;
                }
                else
                {
                    A = new object[1];
                    A[0] = Params;
                }
                try
                {

                    // A is passed by ref, but whatever the service writes back into it is not
                    // copied to the caller.
                    Object j = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref A, ref OwnerData);
                    // The caller's ref Params is reset to "" after every successful call,
                    // including the retries below.
                    Params = "";
                    return j;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);

                }
                catch (CommunicationException ex)
                {
                    InicializaServer();
                    Object j = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref A, ref OwnerData);
                    Params = "";
                    return j;

                }
                catch (TimeoutException ex)
                {
                    InicializaServer();
                    Object j = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref A, ref OwnerData);
                    Params = "";
                    return j;

                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + ex.Message);
                }
            }

            public object AS_DataRequest(string ProviderName, object Data)
            {
                object[] A;
                // DBNull stands for no data and is sent as the one-element array {""}.
                if (!(Data is DBNull))
                {
                    // This cast runs outside the try, so a non-array argument raises
                    // InvalidCastException directly instead of a COMException.
                    A = (object[])Data;
                }
                else
                {
                    A = new object[1];
                    A[0] = "";
                }
                try
                {
                    return com.AS_DataRequest(ProviderName, A);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);

                }
                catch (CommunicationException ex)
                {
                    InicializaServer();
                    // Only communication errors are retried here; a timeout is reported with the
                    // Message text and is not retried.
                    return com.AS_DataRequest(ProviderName, A);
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
                    // One reconnect and retry on communication errors; timeouts are reported with
                    // the Message text.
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
                    // Same single reconnect and retry as AS_GetProviderNames, with OwnerData
                    // passed by ref again.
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
                    // Same single reconnect and retry pattern; the Row variant is passed to the
                    // service unchanged.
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

            public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
            {
                try
                {
                    // Unlike the other AS_ methods this one never reconnects: communication errors
                    // are rethrown with only their message.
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
            /// Logs in on the current channel; this call must succeed before InicializaServer can
            /// replay the login after a reconnect.
            /// </summary>
            public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
            {

                try
                {

                    // Saved before the cast, so even a failing call leaves this input as the one
                    // InicializaServer will replay.
                    g_data_in = p_data_in;
                    object[] A = (object[])p_data_in;

                    object[] p_data_out1;
                    // The service's out array is received into a typed local and then assigned to
                    // the Object out parameter for COM.
                    int j = com.ProgramLogin(A, out p_data_out1, out p_txtError);
                    p_data_out = p_data_out1;
                    return j;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);

                }
                catch (CommunicationException ex)
                {
                    // Communication and timeout errors are not thrown: the method returns 0 with
                    // the error text, so InicializaServer, which only reacts to 1, does not throw
                    // in this case.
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
                catch (Exception ex)
                {
                    throw new COMException(ex.Message);
                }

            }

            public int Generic(object pDataIN, out object pDataOUT)
            {
                Object[] A;
                // DBNull is sent as {""}; any other value must be an object[], and because the
                // cast is outside the try a different type raises InvalidCastException unwrapped.
                if (pDataIN is DBNull)
                {
                    A = new object[1];
                    A[0] = "";
                }
                else
                {
                    A = (Object[])pDataIN;
                }
                try
                {
                    Object[] pDataOUT1;
                    int j = com.Generic(A, out pDataOUT1);
                    pDataOUT = pDataOUT1;
                    return j;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);

                }
                catch (CommunicationException ex)
                {

                    // No reconnect here; communication and timeout errors are both reported with
                    // the Message text.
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

            public DateTime  BuscarFechaServidor()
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
                    // From here on the type name and message are separated by two spaces, unlike
                    // the earlier methods.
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
                    // The cast is inside the try, so a non-array argument surfaces as a
                    // COMException carrying the InvalidCastException type name.
                    Object[] A = (object[])pArrPrograma;
                    Object[] pDataOUT1;
                    com.BuscarPathProgramaArreglo(A, pStParams, pStTipUsua, pStCodUsua, out pDataOUT1);
                    pDataOUT = pDataOUT1;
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

            public int GenerarRMT(object pDataIN)
            {
                try
                {
                    Object[] A = (object[])pDataIN;
                    // Returns the service's integer result unchanged; errors are converted as in
                    // the methods above, without reconnecting.
                    return com.GenerarRMT(A);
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

            public void AsignaEmpresa(object pDataIN)
            {
                try
                {
                    Object[] A = (object[])pDataIN;
                    // No result is returned; errors are converted without reconnecting.
                    com.AsignaEmpresa(A);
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
               
            public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
            {
                try
                {
                    Object[] A = (object[])pDataIN;
                    Object[] pDataOUT1;
                    // Unlike most of the methods that take an array, this one reconnects once and
                    // retries on both communication and timeout errors.
                    int j = com.EjecutarSQL(A, out pDataOUT1, out pStError);
                    pDataOUT = pDataOUT1;
                    return j;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);

                }
                catch (CommunicationException ex)
                {
                  
                    InicializaServer();
                    // A from the try block is out of scope in this handler, so the input is cast
                    // again for the retry.
                    Object[] A1 = (object[])pDataIN;
                    Object[] pDataOUT2;
                    int k = com.EjecutarSQL(A1, out pDataOUT2, out pStError);
                    pDataOUT = pDataOUT2;
                    return k;
                }
                catch (TimeoutException ex)
                {
                    InicializaServer();
                    Object[] A = (object[])pDataIN;
                    Object[] pDataOUT1;
                    int j = com.EjecutarSQL(A, out pDataOUT1, out pStError);
                    pDataOUT = pDataOUT1;
                    return j;
                }
                catch (Exception ex)
                {
                    throw new COMException(ex.GetType().FullName + "  " + ex.Message);
                }

            }

            //Constructor
            public KNmRconl()
            {                    
            }

            //Metodo para inicializar Appserver
            private void InicializaServer()
            {
                // Rebuilds the channel from the saved endpoint, which opens a new session because
                // the service contract requires sessions, and then logs in again with the saved
                // input.
                Set_Appserver(g_servidor, g_servicio); 
                // A result of 1 is treated as a failed login and raised with the text the service
                // returned; any other value lets the caller go on with its retry.
                if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                {
                    throw new COMException(g_Txterror);
                }
            }

            //Metodo para asignar Appserver
            public void Set_Appserver(string servidor, string servicio)
            {
                // Kept so InicializaServer can later recreate the channel to the same endpoint.
                g_servidor = servidor;
                g_servicio = servicio;                
                // Replaces the current channel with a new proxy for the service contract.
                com = new KactusDiscovery.ServiceWrapper<KNmRconlBD.ServiceReference.IAppServerService>(servidor, servicio).Channel;
            }

      
          
            //Evento
            private void OnChannelFaulted(Object sender, EventArgs e)
            {

            }


            #region IDisposable Support
            /// <summary>
            /// Releases the channel; the cast assumes the proxy implements IClientChannel, as WCF
            /// channel proxies do.
            /// </summary>
            public void Dispose()
            {
                
                // Nothing to release if Set_Appserver was never called.
                if (com != null)
                {
                    // A faulted WCF channel cannot be closed normally, since Close throws in that
                    // state, so it is aborted; otherwise Close ends the session.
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

            #endregion
        }
}
