/*
 * Plain value struct grouping a terminal record's code, index, planned arrival and departure
 * times, entity group code, and terminal, next-terminal and itinerary identifiers.
 */
using System;

namespace DataAcces.Entidades.Auxiliares
{
    public struct TResgistroTerminalResult
    {
        public int CodigoRegistroTerminal;
        public int IndiceRegistroTerminal;
        public DateTime DataHoraChegadaPrevista;
        public DateTime DataHoraSaidaPrevista;
        public int CodigoGrupoEntidade;
        public string IdentificadorTerminal;
        public string IdentificadorTerminalProximo;
        public string IdentificadorItinerario;
    }
}
