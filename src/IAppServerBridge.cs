/*
 * Declares the COM-visible interface, with a fixed GUID, that COM clients use to reach the
 * operations outside IAppServer: channel setup, program login, generic calls, server date, program
 * paths, RMT generation, company assignment and SQL execution.
 */
using System;
using System.Runtime.InteropServices;

namespace KNmJuzgaBD
{
    [Guid("79CB2EE5-2FCA-46CF-BA2F-8558D58A55BE")]
    [ComVisible(true)]
    public interface IAppServerBridge
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
