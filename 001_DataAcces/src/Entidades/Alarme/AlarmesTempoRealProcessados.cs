/*
 * Holds one processed real-time alarm event: technology, event and device identifiers, serial
 * number, timestamp, optional position and vehicle readings, and a list of linked text entries.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Alarme
{
    public class AlarmesTempoRealProcessados
    {
        /// <summary>
        /// Starts the child list empty rather than null, so entries can be added at once; assigning
        /// null to the property later removes that guarantee.
        /// </summary>
        public AlarmesTempoRealProcessados()
        {
            this.ALARMES_TEMPOREAL_PROC_INF_DIN = new List<AlarmesTempoRealProcessadosInfDin>();
        }

        public int CODIGO { get; set; }
        public string IDENTIFICADOR_TECNOLOGIA { get; set; }
        public string IDENTIFICADOR_EVENTO { get; set; }
        public string IDENTIFICADOR_DISPOSITIVO { get; set; }
        public string NUMERO_SERIE { get; set; }
        public System.DateTime DATAHORA { get; set; }
        /// <summary>
        /// Every reading from here to SINCRONIZADOR_EVENTO is a nullable int, so an absent value
        /// stays null instead of reading as zero.
        /// </summary>
        public Nullable<int> LONGITUDE { get; set; }
        public Nullable<int> LATITUDE { get; set; }
        public Nullable<int> VELOCIDADE { get; set; }
        public Nullable<int> SINALGPS { get; set; }
        public Nullable<int> DIRECAO { get; set; }
        public string INFORMACAO_ADICIONAL { get; set; }
        public string ORIGEM { get; set; }
        public string MOTORISTA { get; set; }
        public Nullable<int> HODOMETRO { get; set; }
        public Nullable<int> HODOMETRO_SOBRA { get; set; }
        public Nullable<int> HORIMETRO { get; set; }
        public Nullable<int> SINCRONIZADOR_EVENTO { get; set; }

        public virtual List<AlarmesTempoRealProcessadosInfDin> ALARMES_TEMPOREAL_PROC_INF_DIN { get; set; }
    }
}
