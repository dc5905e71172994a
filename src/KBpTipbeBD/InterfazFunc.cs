/*
 * Declares the COM-visible contract that KBpTipbe implements: Set_Appserver picks the service host
 * and port, ProgramLogin opens the session, and the other operations pass array-packed data to the
 * remote service.
 */
using System;
using System.Runtime.InteropServices;

namespace KBpTipbeBD
{
    /// <summary>
    /// The fixed Guid keeps this interface's identity stable for registered COM clients.
    /// </summary>
    [Guid("FD325AE6-0C76-4660-AC2B-63E55CFEF89D")]
    [ComVisible(true)]
    public interface IKBpTipbe
    {
        #region KBpTipbe_Ini
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        #endregion

        #region KBpComponetes
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
