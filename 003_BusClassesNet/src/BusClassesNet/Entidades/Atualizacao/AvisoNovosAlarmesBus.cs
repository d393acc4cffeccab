/*
 * Carries one newly raised vehicle alarm: the alarm, event, device, company, vehicle and line
 * codes, the reported speed and position, a time, a status and a description, terminal record
 * codes, an origin rule and extra strings.
 */
using System;
using System.Collections.Generic;

namespace BusClassesNet.Entidades.Atualizacao
{
    public class AvisoNovosAlarmesBus
    {        
        public Int32 CodigoAlarmeVeiculo { get; set; }
        public Int32 CodigoAlarmeEvento { get; set; }
        public Int32 CodigoDispositivo { get; set; }
        public Int32 CodigoEmpresa { get; set; }
        public Int32 CodigoVeiculo { get; set; }
        public Int32 Velocidade { get; set; }
        /// <summary>
        /// Position is stored as Int32 values, and this class applies no scaling.
        /// </summary>
        public Int32 Latitude { get; set; }
        public Int32 Longitude { get; set; }
        public DateTime DataHora { get; set; }
        public String Status { get; set; }
        public String DescricaoAlarme { get; set; }
        public Int32 CodigoLinha { get; set; }
        public Int32 CodigoRegistroTerminal { get; set; }
        public Int32 CodigoRegistroTerminalOcorrencia { get; set; }
        public Int32 RegraOrigem { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until a caller assigns it.
        /// </summary>
        public List<String> Adicionais { get; set; }        
    }
}
