/*
 * Declares the COM-visible contract for the application-specific calls a COM client makes beside
 * the IAppServer ones; KNmCalsalor implements it by forwarding each call to a WCF channel and
 * turning failures into COMException.
 */
namespace KNmCalsalorBD {
    using System;
    using System.Runtime.InteropServices;
    using global::Midas;
    using global::Microsoft.Win32;
    
    
    [GuidAttribute("225989F1-2739-4CDE-95E3-3845F2850E5B")]
    [ComVisibleAttribute(true)]
    public interface IKNmCalsalor {
        
        /// <summary>
        /// Must be called first, because it creates the channel every other member uses.
        /// </summary>
        void Set_Appserver(string valueA, string valueB);
        
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        
        int Generic(object pDataIN, out object pDataOUT);
        
        System.DateTime BuscarFechaServidor();
        
        void ActualizarSalidas(string pStCodProg);
        
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        
        int GenerarRMT(object pDataIN);
        
        void AsignaEmpresa(object pDataIN);
        
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
