/*
 * Data row for one stop of an enlace: its own key, the enlace and group codes, and optional
 * sequence and distances.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesPontosOnibus
    {
        public int CODIGO { get; set; }
        public int CODIGOENLACE { get; set; }
        public int CODIGOGRUPOENTIDADE { get; set; }
        public int? SEQUENCIA { get; set; }
        public int? DISTANCIA { get; set; }
        public double? DISTANCIA_PERCENTUAL { get; set; }
        /// <summary>
        /// Not persisted. LinhaTerminal's lookups read its EntidadesFormas and CODIGO_GRUPO, so it
        /// must be set on stops used there.
        /// </summary>
        [NotMapped]
        public Entidade entidade { get; set; }
    }
}
