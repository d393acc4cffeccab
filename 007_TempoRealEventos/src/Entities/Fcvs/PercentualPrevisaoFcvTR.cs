/*
 * Forecast header for one enlace of a line, tabela and jornada. It holds origin and destination
 * groups, the planned origin departure and destination arrival, the last time value used, and a
 * list of itinerary percentage points that is null until assigned.
 */
using System;
using System.Collections.Generic;

namespace TempoRealEventos.Entities.Fcvs
{
    public class PercentualPrevisaoFcvTR
    {
        public int Codigo { get; set; }
        public string IdLinha { get; set; }
        public string IdTabela { get; set; }
        public string IdJornada { get; set; }
        public int CodigoEnlace { get; set; }
        public int EnlaceOrigemGrupo { get; set; }
        public int EnlaceDestinoGrupo { get; set; }
        public string EnlaceIdentificador { get; set; }
        public DateTime TermOrigemHoraSaidaPrev { get; set; }
        public DateTime TermDestinoHoraChegadaPrev { get; set; }
        public int TempoUltimoUtilizado { get; set; }
        public List<PercentualPrevisaoFcvItinararioTR> PercentualPrevisaoFcvIti { get; set; }

    }
}
