/*
 * Third level of the project tree. It belongs to one ProjetosLinhas through CODIGO_PROJETO_LINHA
 * and the ProjetosLinhas reference, and owns a list of exclusions.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio.ProjetosExclusao
{
    public class ProjetosEnlaces
    {
        public ProjetosEnlaces()
        {
            this.ListaProjetosEnlacesExclusao = new List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosEnlacesExclusao>();
        }
        public int CODIGO { get; set; }
        public int CODIGO_PROJETO_LINHA { get; set; }
        /// <summary>
        /// The initial and final group codes are plain ints, and nothing here checks how they
        /// relate.
        /// </summary>
        public int CODIGO_GRUPO_INICIAL { get; set; }
        public int CODIGO_GRUPO_FINAL { get; set; }
        public string IDENTIFICADOR_ENLACE { get; set; }
        public string APAGADO { get; set; }

        public ProjetosLinhas ProjetosLinhas { get; set; }
        public List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosEnlacesExclusao> ListaProjetosEnlacesExclusao { get; set; }
    }
}
