namespace ServidorBusNet.Threads.BrabeLix.Entidades
{
    /// <summary>Sentido da viagem no GTFS (vai como inteiro no JSON).</summary>
    public enum ESentido
    {
        Empty = -1,
        Ida = 0,
        Volta = 1
    }
}
