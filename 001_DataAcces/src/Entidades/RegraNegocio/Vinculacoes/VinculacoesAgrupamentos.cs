/*
 * Middle level of a three-level tree: it belongs to a VinculacoesTabelas and holds
 * VinculacoesRegistros, with a CODIGO_VINCULACAO_TABELA code and a reference up.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio.Vinculacoes
{
    public class VinculacoesAgrupamentos
    {
        public VinculacoesAgrupamentos()
        {
            // The list starts empty, so registros can be added without a null check.
            ListaVinculacoesRegistros = new List<VinculacoesRegistros>();
        }

        public int CODIGO { get; set; }
        public int CODIGO_VINCULACAO_TABELA { get; set; }
        public string DESCRICAO { get; set; }
        public string APAGADO { get; set; }

        public List<DataAcces.Entidades.RegraNegocio.Vinculacoes.VinculacoesRegistros> ListaVinculacoesRegistros { get; set; }

        public DataAcces.Entidades.RegraNegocio.Vinculacoes.VinculacoesTabelas vinculacoesTabelas { get; set; }
    }
}
