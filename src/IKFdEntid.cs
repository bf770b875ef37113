/*
 * Declares the COM-visible interface, with its own fixed Guid, through which COM clients reach
 * session setup, login, generic data exchange and SQL calls; KFdEntid in KFdEntidBD.cs implements
 * it by forwarding each call to a WCF service channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KFdEntidBD
{
    [ComVisible(true)]
    [Guid("1618B415-F452-4911-8E58-5935F6901E13")]
    public interface IKFdEntid
    {
        void Set_Appserver(string pStServidor, string pStPuerto);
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
