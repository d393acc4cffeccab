/*
 * Second level of the project tree. It sits under Projetos through CODIGO_PROJETO and the Projetos
 * reference, and holds its ProjetosEnlaces.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio.ProjetosExclusao
{
    public class ProjetosLinhas
    {
        /// <summary>
        /// The list starts empty, so a new instance can take enlaces at once.
        /// </summary>
        public ProjetosLinhas()
        {
            this.ListaProjetosEnlaces = new List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosEnlaces>();
        }
        public int CODIGO { get; set; }
        public int CODIGO_PROJETO { get; set; }
        public string IDENTIFICADOR { get; set; }
        public string APAGADO { get; set; }

        public Projetos Projetos { get; set; }
        public List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosEnlaces> ListaProjetosEnlaces { get; set; }
    }
}
