/*
 * Aggregates one enlace of a line: start and end terminal codes, DistanciaTotalMetros, platform,
 * four arrival and departure tolerances, and three child lists for itinerary points, bus stops and
 * detours. None of the lists has an initializer, so a new instance has all three null until a
 * loader assigns them.
 */
using System;
using System.Collections.Generic;

namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaEnlaceTR
    {
        public int Codigo { get; set; }
        public int CodigoLinha { get; set; }
        public int CodigoTerminalInicio { get; set; }
        public int CodigoTerminalFim { get; set; }
        public string Identificador { get; set; }
        public string Descricao { get; set; }
        public int DistanciaTotalMetros { get; set; }
        public string Plataforma { get; set; }
        /// <summary>
        /// The tolerances are typed DateTime, not TimeSpan, and read as DateTime.MinValue when
        /// never set.
        /// </summary>
        public DateTime ToleranciaChegadaAdiantada { get; set; }
        public DateTime ToleranciaChegadaAtrasada { get; set; }
        public DateTime ToleranciaSaidaAdiantada { get; set; }
        public DateTime ToleranciaSaidaAtrasada { get; set; }
        public List<LinhaEnlaceItinerarioTR> LinhasEnlaceItinerarios { get; set; }
        public List<LinhaEnlacePontoOnibusTR> LinhaEnlacePontoOnibus { get; set; }
        public List<LinhaEnlaceDesvioTR> LinhaEnlaceDesvios { get; set; }
    }
}
