/*
 * Describes one terminal stop of a loaded line-table entry, linked through CodigoLinhasTabelas. It
 * holds planned and actual arrival and departure times, terminal, next-terminal and itinerary
 * identifiers, flags for early, late, cancelled, suppressed and plan-breaking events, optional
 * line, operation, distance and speed values, and the related itinerary link and bus-stop records.
 */
using System;
using System.Collections.Generic;
using Dalnolia.Core.Utils.Extensions;
using ServicoLinhasTempoReal.Entidade.Carga;

namespace BusClassesNet.Entidades.Carga
{
    public class LinhasTerminais
    {
        public Int32 Codigo { get; set; }
        public Int32 CodigoLinhasTabelas { get; set; }
        /// <summary>
        /// All four times are nullable, so an unset time is null, unlike LinhasTerminaisAtualizacao
        /// where an unset time reads as DateTime.MinValue.
        /// </summary>
        public DateTime? HoraPrevistaChegada { get; set; }
        public DateTime? HoraPrevistaSaida { get; set; }
        public DateTime? HoraRealizadaChegada { get; set; }
        public DateTime? HoraRealizadaSaida { get; set; }
        public String DescricaoTerminal { get; set; }
        public String IdentificadorTerminal { get; set; }
        public Int32 CodigoGrupoEntidade { get; set; }
        public String IdentificadorProximoTerminal { get; set; }
        public String IdentificadorItinerario { get; set; }
        public Boolean ChegadaAdiantada { get; set; }
        public Boolean ChegadaAtrasada { get; set; }
        public Boolean SaidaAdiantada { get; set; }
        public Boolean SaidaAtrasada { get; set; }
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
        public Int32? DistanciaEnlace { get; set; }
        public Double? VelociadeMedia { get; set; }

        /// <summary>
        /// Neither related object is created here; both stay null until assigned.
        /// </summary>
        public LinhasEnlacesItinerarios LinhasEnlacesItinerario { get; set; }
        public List<LinhaTerminalPontoOnibus> ListaLinhaTerminalPontoOnibus { get; set; }
    }
}
