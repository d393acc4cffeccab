/*
 * Pairs a Codigo with a vehicle identifier string and holds no other state.
 */
namespace TempoRealEventos.Entities.Fcvs
{
    public class FcvControleMemRedis
    {
        public int Codigo { get; set; }
        public string IdentificadorVeiculo { get; set; }
    }
}
