/*
 * Assigns a collector, by identifier and description, to a linha tabela with planned entry and
 * exit times. Both times are non-nullable.
 */
using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhasCobradoresTR
    {
        public int CodigoLinhaTabela { get; set; }
        public string Identificador { get; set; }
        public DateTime EntradaPrevista { get; set; }
        public string DescricaoCobrador { get; set; }
        public DateTime SaidaPrevista { get; set; }

    }
}
