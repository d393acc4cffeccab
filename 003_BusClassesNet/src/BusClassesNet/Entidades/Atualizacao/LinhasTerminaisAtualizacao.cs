/*
 * Describes the update of one terminal stop in a line-table entry, linked through
 * CodigoLinhasTabelas. It holds planned and actual arrival and departure times, terminal,
 * next-terminal and itinerary identifiers, flags for early, late, cancelled, suppressed and
 * plan-breaking arrivals and departures, and optional line, operation, distance and speed values.
 */
using System;

namespace BusClassesNet.Entidades.Atualizacao
{
    public class LinhasTerminaisAtualizacao
    {
        public Int32 Codigo { get; set; }
        public Int32 CodigoLinhasTabelas { get; set; }
        /// <summary>
        /// All four times are plain DateTime, so an unset one reads as DateTime.MinValue; the load
        /// form LinhasTerminais keeps them nullable.
        /// </summary>
        public DateTime HoraPrevistaChegada { get; set; }
        public DateTime HoraPrevistaSaida { get; set; }
        public DateTime HoraRealizadaChegada { get; set; }
        public DateTime HoraRealizadaSaida { get; set; }
        public String DescricaoTerminal { get; set; }
        public String IdentificadorTerminal { get; set; }
        public String IdentificadorProximoTerminal { get; set; }
        public Int32 CodigoGrupoEntidade { get; set; }
        public String IdentificadorItinerario { get; set; }        
        public Boolean chegadaAdiantada { get; set; }
        public Boolean chegadaAtrasada { get; set; }
        public Boolean saidaAdiantada { get; set; }
        public Boolean saidaAtrasada { get; set; }
        public Boolean ChegadaAnulada { get; set; }
        public Boolean SaidaAnulada { get; set; }
        public Boolean ChegadaSuprimida { get; set; }
        public Boolean SaidaSuprimida { get; set; }
        public Boolean ChegadaQuebraPlanejamento { get; set; }
        public Boolean SaidaQuebraPlanejamento { get; set; }
        public Int32? CodigoLinha { get; set; }
        public Int32? CodigoOperacao { get; set; }


        public Boolean TerminalAvulso { get; set; }
        public String IdentificadorLinha { get; set; }
        public String DescricaoLinha { get; set; }
        /// <summary>
        /// Distance and average speed are nullable and stay null unless set.
        /// </summary>
        public Int32? DistanciaEnlace { get; set; }
        public Double? VelociadeMedia { get; set; }
    }
}
