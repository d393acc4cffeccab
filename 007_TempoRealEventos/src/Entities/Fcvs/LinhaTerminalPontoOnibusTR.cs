/*
 * Joins a linha tabela, one of its terminals and an enlace bus stop. It records passage and stop
 * times and a percentage distance, all nullable, so each may be left unset independently.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhaTerminalPontoOnibusTR
    {
        public int Codigo { get; set; }
        public int CodigoLinhaTabela { get; set; }
        public int CodigoLinhaTerminal { get; set; }
        public int CodigoLinhaEnlacePtoOnibus { get; set; }
        public Nullable<DateTime> DataHoraRealizadaPassagem { get; set; }
        public Nullable<DateTime> DataHoraRealizadaParada { get; set; }
        public Nullable<double> DistanciaPercentual { get; set; }

    }
}
