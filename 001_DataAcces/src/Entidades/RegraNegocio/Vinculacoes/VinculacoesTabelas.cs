/*
 * Top of the vinculacoes tree: a description plus the list of VinculacoesAgrupamentos below it.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio.Vinculacoes
{
    public class VinculacoesTabelas
    {
        /// <summary>
        /// The list starts empty, so groupings can be added without a null check.
        /// </summary>
        public VinculacoesTabelas()
        {
            ListaVinculacoesAgrupamentos = new List<VinculacoesAgrupamentos>();
        }

        public int CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public string APAGADO { get; set; }

        public List<DataAcces.Entidades.RegraNegocio.Vinculacoes.VinculacoesAgrupamentos> ListaVinculacoesAgrupamentos { get; set; }
    }
}
