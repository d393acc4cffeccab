/*
 * Carries one point of a detour: integer position, absolute and percentage distance, sequence and
 * a CalculaTempo string, tied to its detour by CodigoDesvio.
 */
namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaEnlaceDesvioItiTR
    {
        public int Codigo { get; set; }
        public int CodigoDesvio { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Distancia { get; set; }
        public double DistanciaPercentual { get; set; }
        public int Sequencia { get; set; }
        public string CalculaTempo { get; set; }
   }
}
