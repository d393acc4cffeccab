/*
 * Data holder with many optional DateTime, int and string settings plus four unmapped members that
 * callers fill in memory. The constructor gives LinhasEntidades an empty list and
 * IdentificadorLinha_LinhasTerminais an empty string, so both can be used without null checks,
 * while LinhaEntidadesGLinha stays null until assigned.
 */
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class Linha
    {
        public Linha()
        {
            this.LinhasEntidades = new List<LinhasEntidades>();

            LinhaFake = false;
            // Empty rather than null, so calls such as Length or Equals on it do not throw.
            IdentificadorLinha_LinhasTerminais = "";
        }

        public int CODIGO { get; set; }

        public int CODIGOEMPRESA { get; set; }

        public string DESCRICAO { get; set; }

        public string IDENTIFICADOR { get; set; }

        public string APAGADO { get; set; }

        public string COR { get; set; }

        public string TIPOCOMBOIO { get; set; }

        /// <summary>
        /// This and the other Nullable&lt;DateTime&gt; settings are null when unset, so readers
        /// must handle the missing value before using them.
        /// </summary>
        public Nullable<DateTime> MAXIMO_ADIANTADO_INICIA_FCV { get; set; }

        public Nullable<int> CODIGO_LINHA_ORIGEM { get; set; }

        public Nullable<DateTime> VIGENCIA_DE { get; set; }

        public Nullable<DateTime> VIGENCIA_ATE { get; set; }

        public string ATUALIZADO { get; set; }

        public string ATIVO { get; set; }

        public Nullable<DateTime> TEMPO_INICIA_FCV_SEGUNDO_RT { get; set; }

        public Nullable<DateTime> MAXIMO_ATRASADO_ATIVA_FCV { get; set; }

        public Nullable<DateTime> TEMPO_LIMITE_AD { get; set; }

        public Nullable<DateTime> TEMPO_LIMITE_AT { get; set; }

        public Nullable<DateTime> TEMPO_SET_RG_SEGUINTE_HIST { get; set; }

        public string ALARME_ADIANT_PRIMEIRO_RT { get; set; }

        public string BUS_CRIAR_PONTO_ONIBUS { get; set; }

        public string BUS_CRIAR_ITINERARIO { get; set; }

        public Nullable<int> PTOBUS_N_DIAS_ACUMULA_ABERTURA { get; set; }

        public Nullable<int> PTOBUS_QTDE_ABERTURA_PORTA { get; set; }

        public string PTOBUS_CRIAR_APRENDIZADO { get; set; }

        public string BUS_ENTR_SAIDA_PORTA { get; set; }

        public Nullable<int> TOLERANCIA_SAIDA_NAO_REALIZADA { get; set; }

        public Nullable<int> FECHAR_LINHA_MINUTOS { get; set; }

        public Nullable<int> FECHAR_LINHA_FORCADA_MINUTOS { get; set; }

        /// <summary>
        /// Not mapped, so Entity Framework does not load it with the row; it holds only what
        /// callers add after construction.
        /// </summary>
        [NotMapped]
        public List<LinhasEntidades> LinhasEntidades { get; set; }

        [NotMapped]
        public bool LinhaFake { get; set; }

        /// <summary>
        /// Neither mapped nor set by the constructor, so it is null until a caller assigns it.
        /// </summary>
        [NotMapped]
        public GLinha LinhaEntidadesGLinha { get; set; }

        [NotMapped]
        public string IdentificadorLinha_LinhasTerminais { get; set; }
    }
}
