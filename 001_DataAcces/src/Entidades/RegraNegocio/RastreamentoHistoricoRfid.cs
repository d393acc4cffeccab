/*
 * One RFID string attached to a RastreamentoHistorico by CODIGO_RASTREAMENTO_HISTORICO and a
 * navigation reference.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class RastreamentoHistoricoRfid
    {
        public int CODIGO { get; set; }
        public int CODIGO_RASTREAMENTO_HISTORICO { get; set; }
        public string RFID { get; set; }
        public RastreamentoHistorico RASTREAMENTO_HISTORICO { get; set; }
    }
}
