/*
 * Holds one row of PROJETOS_ENLACES as configured by ProjetosEnlacesMap. It has no navigation
 * properties, so its ties to other rows exist only as the integer codes it stores, and that map
 * declares no relationship between them.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class ProjetosEnlaces                               
    {
        /// <summary>
        /// Key column; the map turns off database generation, so this must be assigned before the
        /// row is inserted.
        /// </summary>
        private int _codigo;
        public int CODIGO
        {
            get { return _codigo; }
            set { _codigo = value; }
        }

        private int _codigoProjetoLinha;
        public int CODIGO_PROJETO_LINHA
        {
            get { return _codigoProjetoLinha; }
            set { _codigoProjetoLinha = value; }
        }

        private int _codigoGrupoInicial;
        public int CODIGO_GRUPO_INICIAL
        {
            get { return _codigoGrupoInicial; }
            set { _codigoGrupoInicial = value; }
        }

        private int _codigoGrupoFinal;
        public int CODIGO_GRUPO_FINAL
        {
            get { return _codigoGrupoFinal; }
            set { _codigoGrupoFinal = value; }
        }

        private string _identificadorEnlace;
        public string IDENTIFICADOR_ENLACE
        {
            get { return _identificadorEnlace; }
            set { _identificadorEnlace = value; }
        }

        private string _apagado;
        public string APAGADO
        {
            get { return _apagado; }
            set { _apagado = value; }
        }           
    }

}
