/*
 * Pairs a vehicle code with an operation code and holds nothing else.
 */
namespace TempoRealEventos.Entities.Fcvs
{
    public class VeiculosOpRealizadasTR
    {
        public int CodigoVeiculo { get; set; }
        public int CodigoOperacao { get; set; }
   }
}
