/*
 * Event payload that pairs its own Codigo with a CodigoFcv.
 */
namespace TempoRealEventos.Entities.EventSend
{
    public class InconformidadeSend
    {
        public int Codigo { get; set; }
        public int CodigoFcv { get; set; }
   }
}
