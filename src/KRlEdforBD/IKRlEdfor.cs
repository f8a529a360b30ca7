/*
 * Declares the dual COM interface that KRlEdfor implements for COM clients. Every data argument is
 * typed object so that COM variants, including arrays, can be passed in. The implementation
 * converts them to object arrays before forwarding each call to the WCF service.
 */
using System;
using System.Runtime.InteropServices;

namespace KRlEdforBD
{
    [ComVisible(true)]
    [Guid("0D5FAC3F-4E7E-429D-A1EB-D9A2E5D02893")]
    public interface IKRlEdfor
    {
        void Set_Appserver(string pStServidor, string pStServicio);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int DiviPol(object pDataIn, out object pDataOut, out string pStError);
    }
}
