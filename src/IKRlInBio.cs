/*
 * Declares the COM interface for the IKRlInBio operations, taking COM variants as object. The
 * KRlInBio class implements it by forwarding each member to a WCF service.
 */
using System.Runtime.InteropServices;

namespace KRlInBioBD
{
    /// <summary>
    /// The fixed Guid gives the interface a stable identity for COM clients. Callers built against
    /// it depend on that Guid, and on the members keeping their order and signatures.
    /// </summary>
    [ComVisible(true)]
    [Guid("BB0B2A76-2126-4F38-9707-790E39C1CDB7")]
    public interface IKRlInBio
    {
        void Set_Appserver(string servidor, string puerto);
        
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);

        int Generic(object pDataIN, out object pDataOUT);

        System.DateTime BuscarFechaServidor();

        void ActualizarSalidas(string pStCodProg);

        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, 
        out object pDataOUT);

        int GenerarRMT(object pDataIN);

        void AsignaEmpresa(object pDataIN);

        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);      
    }
}
