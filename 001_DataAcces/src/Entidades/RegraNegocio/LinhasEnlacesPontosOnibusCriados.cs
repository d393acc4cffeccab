/*
 * Record of a first point, given as integer latitude, longitude and radius, with a list of
 * LinhasEnlacesPontosOnibusCriadosQtd children and unmapped working fields. The constructor starts
 * the child list empty and PontoCardealPredominante at CardinalPoints.Empty. CriarGForma must be
 * called to build GFormaPrimeiroPonto from the first-point fields.
 */
using DataAcces.DAO.Utils;
using DataAcces.Entidades.Mapa;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesPontosOnibusCriados
    {
        public LinhasEnlacesPontosOnibusCriados()
        {
            ListaLinhasEnlacesPontosOnibusCriadosQtd = new List<LinhasEnlacesPontosOnibusCriadosQtd>();

            PontoCardealPredominante = CardinalPoints.Empty;
        }

        public int CODIGO { get; set; }

        public int LATITUDE_PRIMEIRO_PONTO { get; set; }

        public int LONGITUDE_PRIMEIRO_PONTO { get; set; }

        public int RAIO_PRIMEIRO_PONTO { get; set; }

        public string CONVERTIDO { get; set; }

        public DateTime DATAHORA_PRIMEIRO_PONTO { get; set; }

        public string LIBERADO_CONVERSAO { get; set; }

        public string PROCESSADO { get; set; }

        public int ENLACE_GRUPO_INI { get; set; }

        public int ENLACE_GRUPO_FIM { get; set; }

        public string ENLACE_IDENTIFICADOR_ITINERARIO { get; set; }

        public int CODIGO_LINHA { get; set; }

        /// <summary>
        /// Not marked NotMapped, unlike the members below; it starts empty so children can be added
        /// right after construction.
        /// </summary>
        public List<LinhasEnlacesPontosOnibusCriadosQtd> ListaLinhasEnlacesPontosOnibusCriadosQtd { get; set; }

        [NotMapped]
        public int NUMERO_DIAS_ACUMULA_ABERTURA { get; set; }

        [NotMapped]
        public int QUANTIDADE_ABERTURA_PORTA { get; set; }

        [NotMapped]
        public GForma GFormaPrimeiroPonto { get; set; }

        [NotMapped]
        public CardinalPoints PontoCardealPredominante { get; set; }

        public void CriarGForma()
        {
            // Each call replaces GFormaPrimeiroPonto with a new GForma built from the current
            // first-point values, so rerun it after changing them.
            GFormaPrimeiroPonto = new GForma(3, LATITUDE_PRIMEIRO_PONTO, LONGITUDE_PRIMEIRO_PONTO, RAIO_PRIMEIRO_PONTO);
        }
    }
}
