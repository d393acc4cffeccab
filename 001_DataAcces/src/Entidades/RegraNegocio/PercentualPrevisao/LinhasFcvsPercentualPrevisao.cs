/*
 * Persisted row with line, table and journey identifiers, enlace group codes, nullable planned
 * times and four numbered pairs of nullable ints, plus a mapped list of
 * LinhasFcvsPercentualPrevisaoIti children. The NotMapped members are run-time links that callers
 * fill. LTInicial and LTFinal can be LinhaTerminal instances, which in turn point back here
 * through FcvPercentualPrevisao.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using DataAcces.Entidades.Historico;

namespace DataAcces.Entidades.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercentualPrevisao
    {
        /// <summary>
        /// Both lists start empty, so they are non-null on a new instance unless a caller replaces
        /// them.
        /// </summary>
        public LinhasFcvsPercentualPrevisao()
        {
            ListaFcvsPercPrevIti = new List<LinhasFcvsPercentualPrevisaoIti>();
            ListaHistorico = new List<HistoricoBusNet>();
        }

        public int CODIGO { get; set; }
        public string ID_LINHA { get; set; }
        public string ID_TABELA { get; set; }
        public string ID_JORNADA { get; set; }
        public int CODIGO_ENLACE { get; set; }
        public int ENLACE_ORIGEM_GRUPO { get; set; }
        public int ENLACE_DESTINO_GRUPO { get; set; }
        public string ENLACE_IDENTIFICADOR { get; set; }
        public DateTime? TERM_ORIGEM_HORA_SAIDA_PREV { get; set; }
        public DateTime? TERM_DESTINO_HORA_CHEGADA_PREV { get; set; }
        public int? TERM_ORIGEM_DESTINO_DIF_TEMPO { get; set; }
        public int? DIA_SEMANA { get; set; }
        /// <summary>
        /// Suffixes 1 to 4 pair TEMPO_SEMANA_n with INF_LT_SEMANA_n; all are nullable and nothing
        /// here fills them.
        /// </summary>
        public int? TEMPO_SEMANA_1 { get; set; }
        public int? TEMPO_SEMANA_2 { get; set; }
        public int? TEMPO_SEMANA_3 { get; set; }
        public int? TEMPO_SEMANA_4 { get; set; }
        public int? INF_LT_SEMANA_1 { get; set; }
        public int? INF_LT_SEMANA_2 { get; set; }
        public int? INF_LT_SEMANA_3 { get; set; }
        public int? INF_LT_SEMANA_4 { get; set; }
        public int? TEMPO_ULTIMO_UTILIZADO { get; set; }
        public int? TEMPO_QUARENTENA { get; set; }
        public DateTime? DATA_HORA_ULTIMA_VERIFICACAO { get; set; }
        public DateTime? DATA_HORA_ULTIMA_ATUALIZACAO { get; set; }
        public string APAGADO { get; set; }
        public DateTime? VALIDO_ATE { get; set; }
        /// <summary>
        /// Mapped children, each of which refers back through FcvPercPrev.
        /// </summary>
        public List<LinhasFcvsPercentualPrevisaoIti> ListaFcvsPercPrevIti { get; set; }

        /// <summary>
        /// Members from here on are skipped by persistence mapping and stay null on load until
        /// assigned.
        /// </summary>
        [NotMapped]
        public LinhaTabela Fcv { get; set; }
        [NotMapped]
        public LinhaTerminal LTInicial { get; set; }
        [NotMapped]
        public LinhaTerminal LTFinal { get; set; }
        [NotMapped]
        public LinhasEnlaceItinerariosCoordenadas LeIti { get; set; }
        [NotMapped]
        public List<HistoricoBusNet> ListaHistorico { get; set; }
    }
}
