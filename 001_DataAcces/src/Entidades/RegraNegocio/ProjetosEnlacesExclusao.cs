/*
 * Carries one PROJETOS_ENLACES_EXCLUSAO row with plain get/set properties and no logic; CODIGO is
 * its key and must be assigned by the caller, because the map disables database generation.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class ProjetosEnlacesExclusao                               
    {
        private int _codigo;
        public int CODIGO
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        private int _codigoProjetoEnlace;
        public int CODIGO_PROJETO_ENLACE
        {
            get { return _codigoProjetoEnlace; }
            set { _codigoProjetoEnlace = value; }
        }

        private int _codigoGrupo;
        public int CODIGO_GRUPO
        {
            get { return _codigoGrupo; }
            set { _codigoGrupo = value; }
        }

        /// <summary>
        /// Required single-character column in the map.
        /// </summary>
        private string _apagado;
        public string APAGADO
        {
            get { return _apagado; }
            set { _apagado = value; }
        }       
    }

}
