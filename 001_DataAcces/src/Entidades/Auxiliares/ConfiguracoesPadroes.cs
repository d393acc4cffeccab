/*
 * Holds one record of default settings as a plain data class with public get-set auto-properties
 * and no behavior of its own. Callers read and write each value directly, so any checks or
 * defaults have to be applied elsewhere. Apart from the key, every value is nullable, and null
 * means the value was never set.
 */
using System;
using DataAcces.Entidades;

namespace DataAcces.Entidades.Auxiliares
{
    public class ConfiguracoesPadroes
    {
        /// <summary>
        /// CODIGO is a plain int rather than a nullable one, so it reads as zero until it is
        /// assigned.
        /// </summary>
        public int CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public string APAGADO { get; set; }
        public Nullable<int> BUS_TERMINAL_SAIDA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_ENTLINHA_ATIVA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_ENTLINHA_INATIVA { get; set; }
        public Nullable<int> BUS_COMPRESSAO_SAIDA { get; set; }
        public Nullable<int> BUS_ITINERARIO_SAIDA { get; set; }
        public Nullable<int> BUS_ITINERARIO_DISTANCIA { get; set; }
        /// <summary>
        /// Two types are used for time values here. TimeSpan holds a length of time with no
        /// calendar date, while the DateTime properties below also carry a date. The two cannot be
        /// assigned to each other without a conversion.
        /// </summary>
        public Nullable<System.TimeSpan> BUS_COMBOIO_TOLER_TEMPO { get; set; }
        public Nullable<int> BUS_COMBOIO_TOLER_DISTANCIA_MET { get; set; }
        public Nullable<System.TimeSpan> BUS_HORA_DEL_LINHAS_FINALIZADAS { get; set; }
        public Nullable<int> BUS_PERCENTUAL_CALC_PREVISAO { get; set; }
        public Nullable<int> BUS_ITINERARIO_ENTRADA { get; set; }
        public Nullable<System.DateTime> BUS_PREVISAO_DELTA_CHEGADA_AD { get; set; }
        public Nullable<System.DateTime> BUS_PREVISAO_DELTA_CHEGADA_AT { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_CHEG_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_SAIDA_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_SAIDA_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLER_DELTA_CHEG_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_CHEG_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_SAIDA_ADIANTADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_SAIDA_ATRASADA { get; set; }
        public Nullable<System.DateTime> BUS_TOLERANCIA_CHEG_ADIANTADA { get; set; }
        public Nullable<System.TimeSpan> SINOTICO_DETALHES_TEMPO { get; set; }
        public Nullable<int> BUS_NUM_PACOTES_ACUMULAR_REPROC { get; set; }
        public Nullable<int> BUS_NUM_PACOTES_ACUMULAR_TEMP_R { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_INICIA_FCV_SEGUNDO_RT { get; set; }
        public Nullable<System.DateTime> BUS_MAXIMO_ATRASADO_ATIVA_FCV { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_LIMITE_AD { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_LIMITE_AT { get; set; }
        /// <summary>
        /// Like the other string properties, these start as null rather than an empty string when
        /// the object is created with new.
        /// </summary>
        public string BUS_COMANDO_PLEDS_COMBOIO { get; set; }
        public string BUS_COMANDO_PLEDS_CHG_AD { get; set; }
        public string BUS_COMANDO_PLEDS_CHG_AT { get; set; }
        public string BUS_COMANDO_PLEDS_SAIDA_AD { get; set; }
        public string BUS_COMANDO_PLEDS_SAIDA_AT { get; set; }
        public string BUS_COMANDO_PLEDS_PREVISAO_AD { get; set; }
        public string BUS_COMANDO_PLEDS_PREVISAO_AT { get; set; }
        public Nullable<int> BUS_DISTANCIA_AFASTAMENTO { get; set; }
        public Nullable<System.DateTime> BUS_TEMPO_SET_RG_SEGUINTE_HIST { get; set; }
        public Nullable<System.DateTime> BUS_MAXIMO_ADIANTADO_INICIA_FCV { get; set; }
        public string BUS_ALARME_ADIANT_PRIMEIRO_RT { get; set; }
        public Nullable<int> BUS_TABELA_CRIA_PONTO_ONIBUS { get; set; }
        public Nullable<int> BUS_DESCRICAO_TAB_PONTO_ONIBUS { get; set; }
        public string BUS_ATIVA_PERCENT_PRECISAO_ITI { get; set; }
        /// <summary>
        /// As with every nullable int here, reading .Value while the property is null throws
        /// InvalidOperationException. Check HasValue or call GetValueOrDefault first.
        /// </summary>
        public Nullable<int> CODIGO_OPERACAO_DESLOCAMENTO { get; set; }
    }
}
