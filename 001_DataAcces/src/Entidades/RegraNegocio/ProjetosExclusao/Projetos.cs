/*
 * Top of a four-level tree: Projetos holds ProjetosLinhas, which hold ProjetosEnlaces, which hold
 * ProjetosEnlacesExclusao. Each child stores its parent's code and a navigation reference back to
 * it.
 */
using System;
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio.ProjetosExclusao
{
    public class Projetos
    {
        /// <summary>
        /// The list starts empty so children can be added without a null check.
        /// </summary>
        public Projetos()
        {
            this.ListaProjetos_Linhas = new List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosLinhas>();
        }
        public int CODIGO { get; set; }
        public string IDENTIFICADOR_LINHA { get; set; }
        public string IDENTIFICADOR_TABELA { get; set; }
        public string IDENTIFICADOR_JORNADA { get; set; }
        public string APAGADO { get; set; }
        public DateTime DATA_HORA_CRIACAO { get; set; }
        public int CODIGO_EMPRESA { get; set; }
        public string ATUALIZADO { get; set; }
        public List<DataAcces.Entidades.RegraNegocio.ProjetosExclusao.ProjetosLinhas> ListaProjetos_Linhas { get; set; }
    }
}
