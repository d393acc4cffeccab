/*
 * Holds a latitude and longitude pair as integers.
 */
namespace ServidorBusNet.Threads.BrabeLix.Entidades
{
    public class PontoBrabeLixDirecao
    {
        public int Latitude { get; set; }
        public int Longitude { get; set; }
    }
}
