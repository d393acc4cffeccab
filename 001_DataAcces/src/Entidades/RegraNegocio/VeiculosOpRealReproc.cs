/*
 * Row pairing a CODIGO_VEICULOS_OP_REAL code with a PROCESSADO string flag.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class VeiculosOpRealReproc
    {
        public int CODIGO { get; set; }
        public int CODIGO_VEICULOS_OP_REAL { get; set; }
        public string PROCESSADO { get; set; }
    }
}
