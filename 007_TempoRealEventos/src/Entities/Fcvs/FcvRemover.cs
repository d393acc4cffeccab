/*
 * Pairs a CodigoFcv with an IdentificadorVeiculo string and holds nothing else.
 */
namespace TempoRealEventos.Entities.Fcvs
{
    public class FcvRemover
    {
        public int CodigoFcv { get; set; }
        public string IdentificadorVeiculo { get; set; }
    }
}
