/*
 * Holds one itinerary point of an enlace, with the same shape as a detour point but keyed to the
 * enlace by CodigoEnlace instead of a detour code.
 */
namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaEnlaceItinerarioTR
    {
        public int Codigo { get; set; }
        public int CodigoEnlace { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Distancia { get; set; }
        public double DistanciaPercentual { get; set; }
        public int Sequencia { get; set; }
        public string CalculaTempo { get; set; }
   }
}
