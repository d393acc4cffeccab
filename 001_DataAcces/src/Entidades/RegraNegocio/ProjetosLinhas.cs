/*
 * Plain entity for a PROJETOS_LINHAS row; CODIGO_PROJETO is a bare int with no navigation
 * property, and APAGADO must be non-null and one character long before saving, per
 * ProjetosLinhasMap.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class ProjetosLinhas
    {
        private int _codigo;
        public int CODIGO
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        private int _codigoProjeto;
        public int CODIGO_PROJETO
        {
            get { return _codigoProjeto; }
            set { _codigoProjeto = value; }
        }

        private string _identificador;
        public string IDENTIFICADOR
        {
            get { return _identificador; }
            set { _identificador = value; }
        }

        private string _apagado;
        public string APAGADO
        {
            get { return _apagado; }
            set { _apagado = value; }
        }       
    }

}
