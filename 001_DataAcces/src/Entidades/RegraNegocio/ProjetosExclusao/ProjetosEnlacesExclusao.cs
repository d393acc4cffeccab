/*
 * Leaf of the project tree: one group code under a ProjetosEnlaces, linked by
 * CODIGO_PROJETO_ENLACE and a back reference.
 */
namespace DataAcces.Entidades.RegraNegocio.ProjetosExclusao
{
    public class ProjetosEnlacesExclusao
    {
        public int CODIGO { get; set; }
        public int CODIGO_PROJETO_ENLACE { get; set; }
        public int CODIGO_GRUPO { get; set; }
        public string APAGADO { get; set; }
        public ProjetosEnlaces ProjetosEnlaces { get; set; }
    }
}
