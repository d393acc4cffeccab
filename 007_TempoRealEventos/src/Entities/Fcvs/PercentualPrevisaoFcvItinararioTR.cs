/*
 * One forecast point: a percentage distance with an integer time and an hour. It carries two
 * nullable codes, CodigoEnlace and CodigoDesvio, so either may be absent.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class PercentualPrevisaoFcvItinararioTR
    {
        public int Codigo { get; set; }
        public int CodigoLinhasFCVs { get; set; }
        public Nullable<int> CodigoEnlace { get; set; }
        public Nullable<int> CodigoDesvio { get; set; }
        public double DistanciaPercentual { get; set; }
        public int Tempo { get; set; }
        public DateTime Hora { get; set; }
    }
}
