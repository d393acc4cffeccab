/*
 * Holds one history point of a line-table entry: a time, integer latitude, longitude and speed,
 * terminal record and bus stop codes, a distance percentage, a predicted arrival time and a flag
 * marking that prediction as nonconforming.
 */
using System;

namespace BusClassesNet.Entidades
{
    public class LinhasHistoricoAtualizacao
    {
        public int CodigoLinhaTabela { get; set; }
        public DateTime DataHora { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Velocidade { get; set; }
        public int CodigoRegistroTerminal { get; set; }
        public int CodigoPontoOnibus { get; set; }
        public Double DistanciaPercentual { get; set; }
        public DateTime DataHoraPrevisaoChegada { get; set; }
        public bool InconformidadePrevisaoChegada { get; set; }
    }
}
