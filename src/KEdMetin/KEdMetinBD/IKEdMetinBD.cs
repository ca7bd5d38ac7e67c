/*
 * Declares the COM-visible interface that KEdMetin implements. It covers endpoint setup, login and
 * the calls that KEdMetin forwards to the WCF service.
 */
using System;

using KEdMetinBD.ServiceReference;

using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KEdMetinBD
{
    [Guid("385C3077-D08E-4DF0-821A-ACE0AEA33C7D")]
    [ComVisible(true)]
    public interface IKEdMetin
    {
        /// <summary>
        /// Must be called first, because it builds the channel that every other member uses.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);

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
