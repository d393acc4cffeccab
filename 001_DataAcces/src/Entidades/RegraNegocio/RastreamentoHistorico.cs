/*
 * One tracked position of a vehicle, with time, optional GMT time, integer coordinates and speed,
 * string flags, optional counters and a list of RFID rows attached to it.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio
{
    public class RastreamentoHistorico
    {
        public RastreamentoHistorico()
        {
            this.RASTREAMENTO_HISTORICO_RFID_FIELD = new List<RastreamentoHistoricoRfid>();
        }
        public int CODIGO { get; set; }
        public int CODIGOVEICULO { get; set; }
        public DateTime DATAHORA { get; set; }
        public Nullable<System.DateTime> DATAHORA_GMT { get; set; }
        /// <summary>
        /// Coordinates are int, so they cannot hold fractional degrees directly.
        /// </summary>
        public int LONGITUDE { get; set; }
        public int LATITUDE { get; set; }
        public int VELOCIDADE { get; set; }
        public string PARADO { get; set; }
        public string CHUVA { get; set; }
        public string ABERTURA_PORTA { get; set; }
        public string FECHAMENTO_PORTA { get; set; }
        public Nullable<int> HODOMETRO { get; set; }
        public Nullable<int> HORIMETRO { get; set; }
        public Nullable<int> HODOMETRO_SOBRA { get; set; }
        /// <summary>
        /// CONSUMO is a string here, while CONSUMO_ABSOLUTO is a nullable int.
        /// </summary>
        public string CONSUMO { get; set; }
        public Nullable<int> CONSUMO_ABSOLUTO { get; set; }
        /// <summary>
        /// The list is virtual, so a proxy-generating mapper can override it. The constructor
        /// starts it empty.
        /// </summary>
        public virtual List<RastreamentoHistoricoRfid> RASTREAMENTO_HISTORICO_RFID_FIELD { get; set; }
    }
}
