/*
 * Event payload that pairs a CodigoFcv with a CodigoTerminal and nothing more.
 */
namespace TempoRealEventos.Entities.EventSend
{
    public class TrocaRegistroTerminalSend
    {
        public int CodigoFcv { get; set; }
        public int CodigoTerminal { get; set; }
   }
}
