/*
 * A bus stop code with an optional percentage distance that is null when absent.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhasEnlacesPontosOnibusTR
    {
        public int Codigo { get; set; }
        public Nullable<double> DistanciaPercentual { get; set; }
    }
}
