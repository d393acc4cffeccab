/*
 * Describes a deviation on an itinerary link between two optional point codes, with a list of its
 * own points. The NotMapped Inicial and Final fields hold sequence, distance, percentage and index
 * values that callers compute and store at runtime; they are never read from the table.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesDesvios
    {
        /// <summary>
        /// The point list starts empty, so it can be iterated or appended to before any loading.
        /// </summary>
        public LinhasEnlacesDesvios()
        {
            LINHAS_ENL_DESV_PONTOS = new List<LinhasEnlacesDesviosPontos>();
        }

        public int CODIGO { get; set; }
        public int CODIGO_ENLACE { get; set; }
        public int? CODIGO_PONTO_INICIAL { get; set; }
        public int? CODIGO_PONTO_FINAL { get; set; }
        public string APAGADO { get; set; }
        public string DESCRICAO { get; set; }
        [NotMapped]
        public int PontoInicialSequencia { get; set; }
        [NotMapped]
        public int PontoInicialDistancia { get; set; }
        [NotMapped]
        public double PontoInicialDistanciaPercentual { get; set; }
        [NotMapped]
        public int PontoInicialIndice { get; set; }
        [NotMapped]
        public int PontoFinalSequencia { get; set; }
        [NotMapped]
        public int PontoFinalDistancia { get; set; }
        [NotMapped]
        public double PontoFinalDistanciaPercentual { get; set; }
        [NotMapped]
        public int PontoFinalIndice { get; set; }
        
        [NotMapped]
        public virtual List<LinhasEnlacesDesviosPontos> LINHAS_ENL_DESV_PONTOS { get; set; }
    }
}
