/*
 * Event payload with three integer keys: CodigoFcv, CodigoTerminal and Codigo.
 */
namespace TempoRealEventos.Entities.EventSend
{
    public class PtoBusAtuSend
    {
        public int CodigoFcv { get; set; }
        public int CodigoTerminal { get; set; }
        public int Codigo { get; set; }
   }
}
