/*
 * Event payload that holds a single CodigoVeiculo and no other data.
 */
namespace TempoRealEventos.Entities.EventSend
{
    public class VeiculoOperacaoSend
    {
        public int CodigoVeiculo { get; set; }
    }
}
