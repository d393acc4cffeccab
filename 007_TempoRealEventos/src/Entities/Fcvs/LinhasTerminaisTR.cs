/*
 * Per-terminal state of a linha tabela: planned and realized arrival and departure times, terminal
 * and next-terminal identifiers, and paired arrival and departure flags for early, late, annulled,
 * suppressed and planning-break cases. It also carries line and operation codes, enlace distance,
 * average speed, nullable coordinates and the enlace code. Its bus stop list is excluded from
 * JSON.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhasTerminaisTR
    {
        public int Codigo { get; set; }
        public int CodigoLinhasTabelas { get; set; }
        /// <summary>
        /// All four times are nullable, so each planned or realized arrival or departure can stay
        /// unset on its own.
        /// </summary>
        public Nullable<DateTime> HoraPrevistaChegada { get; set; }
        public Nullable<DateTime> HoraPrevistaSaida { get; set; }
        public Nullable<DateTime> HoraRealizadaChegada { get; set; }
        public Nullable<DateTime> HoraRealizadaSaida { get; set; }
        public string DescricaoTerminal { get; set; }
        public string IdentificadorTerminal { get; set; }
        public string IdentificadorProximoTerminal { get; set; }
        public int CodigoGrupoEntidade { get; set; }
        public string IdentificadorItinerario { get; set; }
        /// <summary>
        /// These four flags begin in lower case, unlike the other members, and Newtonsoft.Json uses
        /// them as written for JSON property names by default. Renaming them changes the serialized
        /// shape.
        /// </summary>
        public bool chegadaAdiantada { get; set; }
        public bool chegadaAtrasada { get; set; }
        public bool saidaAdiantada { get; set; }
        public bool saidaAtrasada { get; set; }
        public bool ChegadaAnulada { get; set; }
        public bool SaidaAnulada { get; set; }
        public bool ChegadaSuprimida { get; set; }
        public bool SaidaSuprimida { get; set; }
        public bool ChegadaQuebraPlanejamento { get; set; }
        public bool SaidaQuebraPlanejamento { get; set; }
        public Nullable<int> CodigoLinha { get; set; }
        public Nullable<int> CodigoOperacao { get; set; }
        public bool TerminalAvulso { get; set; }
        public string IdentificadorLinha { get; set; }
        public string DescricaoLinha { get; set; }
        public Nullable<int> DistanciaEnlace { get; set; }
        public Nullable<double> VelociadeMedia { get; set; }
        public int CodigoLinhaEnlace { get; set; }
        [JsonIgnore]
        public List<LinhaTerminalPontoOnibusTR> ListaLinhaTerminalPontoOnibus { get; set; }
        public Nullable<double> Latitude { get; set; }
        public Nullable<double> Longitude { get; set; }

    }
}
