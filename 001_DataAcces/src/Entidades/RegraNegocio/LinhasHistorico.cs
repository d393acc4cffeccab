/*
 * Carries one timestamped position with integer coordinates, terminal and stop codes, text
 * identifiers and flags, a predicted arrival time, two booleans and a TDistanciaItinerario object.
 * DATA_HORA_INI_ENLACE and DATA_HORA_FIM_ENLACE are strings, not DateTime. No constructor is
 * declared, so strings and DistanciaIti start null and the DateTime members start at
 * DateTime.MinValue.
 */
using DataAcces.Entidades.Mapa;
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasHistorico
    {
        public DateTime DATA_HORA { get; set; }
        public int LATITUDE { get; set; }
        public int LONGITUDE { get; set; }
        public string PROCESSADO { get; set; }
        public int CODIGO_REGISTRO_TERMINAL { get; set; }
        public int CODIGO_PONTO_ONIBUS { get; set; }
        public double DISTANCIA_PERCENTUAL { get; set; }
        public string IDENTIFICADOR_TERMINAL { get; set; }
        public string IDENTIFICADOR_PROXIMO_TERMINAL { get; set; }
        public string IDENTIFICADOR_ITINERARIO { get; set; }
        public string DENTRO_TERMINAL { get; set; }
        public string DENTRO_ENTIDADE_TERMINAL { get; set; }
        public string DATA_HORA_INI_ENLACE { get; set; }
        public string DATA_HORA_FIM_ENLACE { get; set; }
        public string LINHAS_COMBOIO { get; set; }
        public DateTime DATA_HORA_PREVISAO_CHEGADA { get; set; }
        public bool INCONFORMIDADE_PREVISAO_CHEGADA { get; set; }
        public bool DENTRO_ITINERARIO { get; set; }
        public TDistanciaItinerario DistanciaIti { get; set; }
    }
}
