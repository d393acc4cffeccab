/*
 * Holds only CodigoTerminalVigente, and LinhaTabelaTR reaches it through its FcvAtualizacao
 * property.
 */
namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhaTabelaAtualizacaoTR
    {
        public int CodigoTerminalVigente { get; set; }
    }
}
