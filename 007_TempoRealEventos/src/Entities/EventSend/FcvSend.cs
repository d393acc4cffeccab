/*
 * Event payload that carries a single integer Codigo and nothing else.
 */
namespace TempoRealEventos.Entities.EventSend
{
       public class FcvSend
    {
        public int Codigo { get; set; }
    }
}
