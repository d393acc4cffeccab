using System;

namespace DataAcces.Entidades.Mapa
{
    public enum ETipoPontoProximoITI
    {
        PontoIni = 0,
        PontoFim = 1,
        Intersec = 3,

        // nomes com que o processamento e a criação de pontos de ônibus se referem às posições
        ANTES = PontoIni,
        APOS = PontoFim,
        Meio = Intersec,
        ENTRE = Intersec,
        NaReta = Intersec
    }

    public struct GLatLng
    {
        public double Lat;
        public double Lng;
        public DateTime DataHora;
    };

    public struct TDistanciaItinerario
    {
        public double Distancia;
        public ETipoPontoProximoITI PontoProximoITI;
        public GLatLng PontoIntersecao;
        public int PosicaoPerto;
        public int PosicaoIni;
        public int PosicaoFim;
    }

    public struct TPontoIti
    {
        public TDistanciaItinerario DistancaiIti;
    }
}
