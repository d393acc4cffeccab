/*
 * Pairs a vehicle position record with the previous latitude and longitude and a flag saying
 * whether its heading was calculated.
 */
namespace ServidorBusNet.Threads.BrabeLix.Entidades
{
    public class VeiculoHistoricoBrabeLixPersist
    {
        public VeiculoHistoricoBrabeLix HistoricoBrabeLix { get; set; }
        public bool DirecaoCalculada { get; set; }
        public int LatitudeAnterior { get; set; }
        public int LongitudeAnterior { get; set; }
    }
}
