/*
 * Wraps a sessionful WCF channel to the IKRlEdforWCF service in a COM-visible class, so a COM
 * client can reach the AS_ provider methods and the login, SQL and lookup operations through one
 * object. Callers must call Set_Appserver to build the channel and then ProgramLogin, whose input
 * is kept for later re-login. Each method converts COM variants to object arrays where the
 * contract needs them, forwards the call and turns failures into COMException. Several methods
 * answer a CommunicationException by rebuilding the channel, logging in again with the stored data
 * and repeating the call once. Dispose closes or aborts the channel.
 */
using System;
using System.ServiceModel;
using Midas;

using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using KRlEdforBD.ServiceReference;
using KactusDiscovery;


namespace KRlEdforBD
{
    /// <summary>
    /// AutoDual publishes the class's own dual interface alongside IKRlEdfor, and the ProgId lets
    /// COM clients create the object by name; COM activation also needs the public parameterless
    /// constructor below.
    /// </summary>
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7236B6E3-FA5A-4278-884B-502257931A5A"), ProgIdAttribute("KRlEdforBD.KRlEdfor")]
    public class KRlEdfor : IKRlEdfor, IAppServer, IDisposable
    {
        /// <summary>
        /// User-facing notice appended after the exception type name when a call fails by timeout
        /// or, in some methods, by communication error.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Channel proxy created by Set_Appserver and null until then, so a call made first fails
        /// with NullReferenceException, which the general catch clauses wrap as COMException. It is
        /// cast to IClientChannel to abort or close it.
        /// </summary>
        IKRlEdforWCF com;

        /// <summary>
        /// Login input kept by ProgramLogin so that InicializaServer can log in again after the
        /// channel is rebuilt; g_data_out and g_Txterror only receive the output of that re-login.
        /// </summary>
        object g_data_in;
        object g_data_out;
        string g_Txterror;

        /// <summary>
        /// Server and service last passed to Set_Appserver, reused by InicializaServer to rebuild
        /// the channel.
        /// </summary>
        string g_servidor;
        string g_servicio;

        /// <summary>
        /// Leaves com unset; Set_Appserver must run before any service call can succeed.
        /// </summary>
        public KRlEdfor() {   }

        /// <summary>
        /// Rebuilds the channel and logs in again with the stored values. The contract requires a
        /// session, so the new channel has a new server session, and the login must follow
        /// Set_Appserver before any retried call can work. A login result of 1 is raised as
        /// COMException with the server's error text. On communication or timeout failures
        /// ProgramLogin returns 0, so those failures do not stop the retry that follows.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_servidor, g_servicio);
            if (this.ProgramLogin(this.g_data_in, out this.g_data_out, out this.g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }



        #region Métodos Transferidos X Método RA
        
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object result;
            try
            {
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, which COM interop marshals as a Null
                // variant rather than Empty.
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // before the CommunicationException clause. Server faults are passed on with their
                // message only and are never retried.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Rebuilds the channel and session, then repeats the call once. An exception
                // thrown by this retry leaves the method as it is, because sibling catch clauses
                // do not handle exceptions raised inside a catch block.
                this.InicializaServer();
                result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                    return DBNull.Value;
                else
                    return result;
            }
            catch (System.TimeoutException ex)
            {
                // The server may have applied the delta before the timeout, so it is not sent
                // again: the session is renewed and the caller gets the idle-timeout notice.
                this.InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Any other error, such as an InvalidCastException, becomes a COMException whose
                // message is the full type name followed directly by the original message, with no
                // separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // The contract needs non-null text and an object array for Params, so the inputs are
            // normalized first. A null CommandText becomes empty, a DBNull Params becomes an empty
            // string, and any value that is not an array is wrapped in a one-element array. For
            // example, Params = 5 is sent as {5}, DBNull is sent as {""}, and an object[] is sent
            // unchanged.
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] objArr;
            if ((Params is object[]) && !(Params is DBNull))
                objArr = (object[])Params;
            else
            {
                objArr = new object[1];
                objArr[0] = Params;
            }
            try
            {
                // objArr is passed by ref, so the retry clauses below send the same array again.
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArr, ref OwnerData);
                // After a successful call the caller's Params is set to an empty string; anything
                // the service returns in objArr is not passed back.
                Params = "";
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArr, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (System.TimeoutException ex)
            {
                // Unlike AS_ApplyUpdates, a timeout here also rebuilds the session and repeats the
                // call once.
                this.InicializaServer();
                object resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref objArr, ref OwnerData);
                Params = "";
                return resultado;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] objArr;
            // This check and the cast run outside the try. A Data value that is neither DBNull nor
            // an array therefore raises InvalidCastException directly instead of COMException. A
            // null Data passes the check and is sent as a null array, and DBNull is sent as {""}.
            if (!(Data is DBNull))
                objArr = (object[])Data;
            else
            {
                objArr = new object[1];
                objArr[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, objArr);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Same single retry after rebuilding the session as in AS_ApplyUpdates.
                this.InicializaServer();
                return com.AS_DataRequest(ProviderName, objArr);
            }
            catch (System.TimeoutException ex)
            {
                // Timeouts are not retried here. The message is the type name followed directly by
                // the notice, so a timeout reads System.TimeoutException immediately followed by
                // the notice text.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as is, without the DBNull or array conversion that
                // AS_GetRecords and AS_DataRequest apply.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                this.InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        /// <summary>
        /// Transferida por Metodo RA
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Unlike the other AS_ methods, a communication failure is not retried here and is
                // raised with its message only.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

      
        #region Metodos propios
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the call, so even a login that fails replaces the data that
                // InicializaServer will reuse.
                g_data_in = p_data_in;
                object[] dataout;
                // The cast is inside the try, so an input that is not an array surfaces as
                // COMException through the last catch clause.
                int resultado = com.ProgramLogin((object[])p_data_in, out dataout, out p_txtError);
                p_data_out = dataout;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication failures and timeouts do not throw here. p_data_out becomes the
                // boxed integer 0, p_txtError receives the exception message, and the method
                // returns 0.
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] datain;
            // DBNull input is sent as a one-element array holding an empty string. Any other value
            // is cast outside the try, so an input that is not an array raises
            // InvalidCastException unwrapped.
            if (pDataIN is DBNull)
            {
                datain = new object[1];
                datain[0] = "";
            }
            else
            {
                datain = (object[])pDataIN;
            }

            try
            {
                object[] dataout;
                int resultado = com.Generic(datain, out dataout);
                pDataOUT = dataout;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // No retry here; communication failures and timeouts both give the type name
                // followed directly by the notice.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From this method on, messages put two spaces between the type name and the text.
                // A timeout therefore reads System.TimeoutException, two spaces, and then the
                // notice.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataout;
                // The cast sits inside the try, so a pArrPrograma that is not an array becomes a
                // COMException whose message names System.InvalidCastException.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataout);
                // pDataOUT is assigned only on success; every failure path throws.
                pDataOUT = dataout;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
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
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // No session rebuild on failure here; the caller has to call Set_Appserver and
                // ProgramLogin again itself.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Metodo para ejecutar instrucciones SQLS
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataout;
                int resultado = com.EjecutarSQL((object[])pDataIN, out dataout, out pStError);
                pDataOUT = dataout;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication failure triggers a re-login and sends the same input once more.
                // A failure of this second call leaves the method unwrapped.
                this.InicializaServer();
                object[] dataout;
                int resultado = com.EjecutarSQL((object[])pDataIN, out dataout, out pStError);
                pDataOUT = dataout;
                return resultado;
            }
            catch (TimeoutException ex)
            {
                // The server may have run the statement before the timeout, so it is not sent
                // again: the session is renewed and the caller gets the idle-timeout notice.
                this.InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Método para buscar la info del Divipol generar Lotes por Municipios
        /// </summary>
        public int DiviPol(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] dataout;
                // Unlike EjecutarSQL, this method does not rebuild the session after a
                // communication failure.
                int resultado = com.DiviPol((object[])pDataIn, out dataout, out pStError);
                pDataOut = dataout;
                return resultado;
            }
            catch (FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region Implementacion de metodos de la interface

        /// <summary>
        /// This replaces the channel each time it is called, aborting the previous one. Both
        /// arguments go unchanged to ServiceWrapper.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStServicio)
        {
            // Stored before the channel is built, so later retries in InicializaServer reuse these
            // values.
            g_servidor = pStServidor;
            g_servicio = pStServicio;
            // Abort drops the old session immediately without waiting on the server, and it also
            // works when that channel is faulted.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The cast in the next Set_Appserver call or in Dispose requires this object to
            // implement IClientChannel.
            com = new ServiceWrapper<IKRlEdforWCF>(pStServidor, pStServicio).Channel;
        }

        #endregion

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // Close throws on a faulted channel, so a faulted channel is aborted instead. com
                // keeps its reference afterwards; it is not set to null.
                if (channel.State == System.ServiceModel.CommunicationState.Faulted)
                {
                    channel.Abort();
                }
                else
                {
                    channel.Close();
                }
            }

        }
    }
}
