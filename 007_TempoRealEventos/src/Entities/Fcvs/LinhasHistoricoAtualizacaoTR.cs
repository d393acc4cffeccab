using System;

namespace TempoRealEventos.Entities.Fcvs
{
    public class LinhasHistoricoAtualizacaoTR
    {
        public int CodigoLinhaTabela { get; set; }
        public DateTime DataHora { get; set; }
        public int Latitude { get; set; }
        public int Longitude { get; set; }
        public int Velocidade { get; set; }
        public int CodigoRegistroTerminal { get; set; }
        public int CodigoPontoOnibus { get; set; }
        public double DistanciaPercentual { get; set; }

        /// <summary>
        /// DataHoraPrevisaoChegada utilizado somente em memória para retroalimentação.
        /// </summary>
        public DateTime DataHoraPrevisaoChegada { get; set; }

        /// <summary>
        /// InconformidadePrevisaoChegada serve para notificar que há inconformidade não apenas na entrada ou saída previsto de passagem no terminal
        /// (LinhaTerminal), mas sim em qualquer previsão de chegada na linha, incluindo a do terminal.
        /// </summary>
        public bool InconformidadePrevisaoChegada { get; set; }
    }
}
