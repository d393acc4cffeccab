namespace TempoRealEventos.Entities.EventSend
{
}
