/*
 * Carries one configuration record as a flat set of auto-properties with no logic of its own:
 * integer keys and codes, descriptive texts, and a long run of string fields used as per-rule
 * options. Nothing validates or links the values, so whoever fills the object decides what each
 * string holds.
 */
using System;

namespace DataAcces.Entidades.Alarme
{
    public class ConfigAlarme
    {
        public int CODIGO { get; set; } 
        public int CODIGOALARME { get; set; } 
        public int CODIGOOPERACAO { get; set; } 
        public string OPERACAO { get; set; } 
        public string ID_EVENTO { get; set; } 
        public string EVENTO { get; set; } 
        public string DESCRICAO_USUARIO { get; set; } 
        public string PADRAO_ALARME { get; set; } 
        public string ID_DISPOSITIVO { get; set; } 
        public string DISPOSITIVO { get; set; } 
        public string INSTANCIAEXECUCAO { get; set; } 
        public string ORIGEM_EVENTO { get; set; } 
        public int PRIORIDADE { get; set; } 
        public int NIVEL_ACESSO { get; set; } 
        public string ALARME_RELATORIO { get; set; } 
        public string ATIVAR_STATUS { get; set; } 
        public string PERSISTENTE { get; set; } 
        public string VALIDAR_TODAS { get; set; } 
        /// <summary>
        /// CODIGOSTATUS is the only nullable field here and may stay unset, while the other int
        /// properties default to 0 when not assigned, so for them 0 cannot be told apart from
        /// missing.
        /// </summary>
        public Nullable<int> CODIGOSTATUS { get; set; } 
        public string NOTIFICARVEICULO_AOVALIDAR { get; set; } 
        public string NOTIFICARVEICULO_AONAOVALIDAR { get; set; } 
        public string TEXTO_AOVALIDAR { get; set; } 
        public string TEXTO_AONAOVALIDAR { get; set; } 
        /// <summary>
        /// From here to the end every option is a string, not a bool, so readers must compare
        /// against whatever values the filling code stores; an unassigned option is null.
        /// </summary>
        public string QUEBRA_ITINERARIO_BUS { get; set; } 
        public string QUEBRA_SEQUENCIA_BUS { get; set; } 
        public string CHEGADA_ADIANTADA_BUS { get; set; } 
        public string CHEGADA_ATRASADA_BUS { get; set; } 
        public string SAIDA_ADIANTADA_BUS { get; set; } 
        public string SAIDA_ATRASADA_BUS { get; set; } 
        public string PERMANENCIA_MENOR_BUS { get; set; } 
        public string PERMANENCIA_MAIOR_BUS { get; set; } 
        public string COMBOIO_BUS { get; set; } 
        public string PREVISAO_CHEGADA_ATRASADA { get; set; } 
        public string ROTO_EXCESSO_VEL_COM_CHUVA { get; set; } 
        public string ROTO_EXCESSO_VEL_SEM_CHUVA { get; set; } 
        public string ROTO_PARADA_INDEVIDA { get; set; } 
        public string ROTO_RESTRICAO_HORARIO { get; set; } 
        public string SUPRESSAO_VIAGEM { get; set; } 
        public string QUEBRA_PLANEJAMENTO { get; set; } 
        public string ATRASO_OPERACAO { get; set; } 
        public string SAIDA_NAO_REALIZADA { get; set; } 
        public string TRATAMENTO_AUTOMATICO { get; set; } 
    }
}
