/*
 * One vehicle position record with integer coordinates, a timestamp, heading, speed, line, device
 * identifier and travel direction, held as plain settable properties.
 */
using System;

namespace ServidorBusNet.Threads.BrabeLix.Entidades
{
    public class VeiculoHistoricoBrabeLix
    {
        public int CodigoVeiculo { get; set; }
        public string Prefixo { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public DateTime DataHora { get; set; }
        public int Direcao { get; set; }
        public string Linha { get; set; }
        public int Velocidade { get; set; }
        public string Imei { get; set; }
        public ESentido Sentido { get; set; }
    }
}
