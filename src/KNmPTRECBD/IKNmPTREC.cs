/*
 * Declares the COM-visible contract, under a fixed interface Guid, that KNmPTREC exposes to COM
 * callers: channel setup through Set_Appserver, login, and the remaining service calls, with
 * arrays typed as plain object so COM variants can be passed in and out.
 */
using System;

using Midas; using System.Runtime.InteropServices; 
namespace KNmPTRECBD
{ 
    [Guid("341F0FD9-9CE3-4D71-91D4-B1EE6A20B9F5")] 
    [ComVisible(true)] 
    public interface IKNmPTREC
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
