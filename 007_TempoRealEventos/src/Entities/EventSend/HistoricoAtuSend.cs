/*
 * Event payload that holds a single CodigoFcv value and no other data.
 */
namespace TempoRealEventos.Entities.EventSend
{
    public class HistoricoAtuSend
    {
        public int CodigoFcv { get; set; }
    }
}
