/*
 * Represents one vehicle record together with its child VeiculoAlarmeInfDin entries, which point
 * back through VEICULO_ALARME and CODIGO_VEICULOS_ALARMES. The constructor creates the child list
 * so callers can add entries without a null check; apart from that, the class only stores values.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Alarme
{
    public class VeiculoAlarme
    {
        public VeiculoAlarme()
        {
            this.LISTA_VEICULOALARMEINFDIM = new List<VeiculoAlarmeInfDin>();
        }
        public int CODIGO { get; set; }
        public int CODIGOVEICULO { get; set; }
        public int CODIGOAVL { get; set; }
        public int CODIGODISPOSITIVO { get; set; }
        public int CODIGOALARMEEVENTO { get; set; }
        public int CODIGOEMPRESA { get; set; }
        public System.DateTime DATAHORA_ALARME { get; set; }
        /// <summary>
        /// Only DATAHORA_ALARME is required; the end time and both GMT times are nullable and stay
        /// null until set.
        /// </summary>
        public Nullable<System.DateTime> DATAHORA_FIM { get; set; }
        public Nullable<System.DateTime> DATAHORA_GMT { get; set; }
        public Nullable<System.DateTime> DATAHORA_FIM_GMT { get; set; }
        public string EVENTO_SINCRONIZADO { get; set; }
        public Nullable<int> LONGITUDE { get; set; }
        public Nullable<int> LATITUDE { get; set; }
        public Nullable<int> VELOCIDADE { get; set; }
        public string STATUS { get; set; }
        public Nullable<int> REGRA_ORIGEM { get; set; }
        public Nullable<int> CODIGOLINHA { get; set; }
        public Nullable<int> CODIGOREGISTROTERMINAL { get; set; }
        public Nullable<int> CODIGOREGISTROTERMINAL_OCORRENC { get; set; }
        public string UF { get; set; }
        public Nullable<int> CODIGO_OPERACAO { get; set; }
        public string IDENTIFICADOR_DE { get; set; }

        /// <summary>
        /// Declared virtual and typed as ICollection, so any ICollection may replace the List the
        /// constructor assigns.
        /// </summary>
        public virtual ICollection<VeiculoAlarmeInfDin> LISTA_VEICULOALARMEINFDIM { get; set; }

    }
}
