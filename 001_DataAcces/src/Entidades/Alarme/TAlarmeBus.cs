/*
 * Holds one occurrence's data in a mutable object with no logic of its own. The constructor's only
 * action is to create Adicionais, so it starts as an empty list rather than null.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.Alarme
{
    public class TAlarmeBus
    {
        public TAlarmeBus()
        {
            Adicionais = new List<string>();
        }
        public int CodigoLinha{ get; set; }
	    public int CodigoRegistroTerminal{ get; set; }
	    public int CodigoRegistroTerminalOcorrencia{ get; set; }
	    public int RegraOrigem{ get; set; }
        public List<string> Adicionais { get; set; }
        /// <summary>
        /// Latitude and Longitude are plain ints, not doubles, so any scaling of the coordinates is
        /// left to the code that sets them.
        /// </summary>
        public int Latitude{ get; set; }
	    public int Longitude{ get; set; }
	    public System.DateTime DataHora{ get; set; }
	    public System.DateTime DataHoraFim{ get; set; }
	    public System.DateTime DataHora_Gmt{ get; set; }
	    public System.DateTime DataHoraFim_Gmt{ get; set; }
	    public int Velocidade{ get; set; }
	    public int CodigoEmpresa{ get; set; }
	    public int CodigoVeiculo{ get; set; }
	    public int CodigoOperacao{ get; set; }
	    public int CodigoDispositivo{ get; set; }
    }
}
