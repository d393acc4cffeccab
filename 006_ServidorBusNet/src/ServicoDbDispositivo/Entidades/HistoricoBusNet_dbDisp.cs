/*
 * Holds one history record as settable properties with no logic or validation: two DateTime
 * stamps, Int32 position, speed and counters, string flags, and a list of RFID strings.
 */
using System;
using System.Collections.Generic;

namespace ServidorBusNet.ServicoDbDispositivo.Entidades
{
    public class HistoricoBusNet_dbDisp
    {
        public HistoricoBusNet_dbDisp()
        {
            // Starts empty so callers can add RFID entries without a null check, unless the setter
            // later assigns null.
            ListaRFID = new List<string>();
        }
        public DateTime DataHora { get; set; }

        public DateTime DataHoraGmt { get; set; }

        public Int32 Latitude { get; set; }

        public Int32 Longitude { get; set; }

        public Int32 Velocidade { get; set; }

        public String Parado { get; set; }

        public String Chuva { get; set; }

        public String AberturaPorta { get; set; }

        public String FechamentoPorta { get; set; }

        public Int32 Hodometro { get; set; }

        public Int32 Horimetro { get; set; }

        public Int32 HodometroSobra { get; set; }

        public String Consumo { get; set; }

        public Int32? ConsumoAbsoluto { get; set; }

        public List<String> ListaRFID { get; set; }
    }
}
