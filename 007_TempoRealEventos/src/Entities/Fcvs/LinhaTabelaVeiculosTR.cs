/*
 * Links a vehicle, by code and identifier string, to a CodigoFcv.
 */
namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhaTabelaVeiculosTR
    {
        public int CodigoVeiculo { get; set; }
        public int CodigoFcv { get; set; }
        public string IdentificadorVeiculo { get; set; }
        
    }
}
