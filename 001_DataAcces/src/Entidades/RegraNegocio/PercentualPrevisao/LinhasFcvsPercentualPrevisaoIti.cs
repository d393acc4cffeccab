/*
 * One child row of LinhasFcvsPercentualPrevisao: a float distance percentage, a required int
 * TEMPO, an optional HORA and optional enlace and desvio codes.
 */
using System;
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercentualPrevisaoIti
    {
        public int CODIGO { get; set; }
        public int CODIGO_LINHAS_FCVS { get; set; }
        public int? CODIGO_ENLACE { get; set; }
        public int? CODIGO_DESVIO { get; set; }
        public float DISTANCIA_PERCENTUAL { get; set; }
        public int TEMPO { get; set; }
        public DateTime? HORA { get; set; }
        public LinhasFcvsPercentualPrevisao FcvPercPrev { get; set; }

        /// <summary>
        /// Not persisted, and 0 until code sets it.
        /// </summary>
        [NotMapped]
        public int Sequencia { get; set; }
    }
}
