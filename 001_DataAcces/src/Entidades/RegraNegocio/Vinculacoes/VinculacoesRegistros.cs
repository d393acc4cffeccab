/*
 * Leaf row of the vinculacoes tree. It links optional parent and child group codes between
 * nullable start and end dates, and refers up to its VinculacoesAgrupamentos.
 */
using System;

namespace DataAcces.Entidades.RegraNegocio.Vinculacoes
{
    public class VinculacoesRegistros
    {
        public int CODIGO { get; set; }
        public int? CODIGO_GRUPO_PAI { get; set; }
        public int? CODIGO_GRUPO_FILHO { get; set; }
        public DateTime? DATA_VINCULACAO { get; set; }
        /// <summary>
        /// Null here means no end date has been stored.
        /// </summary>
        public DateTime? DATA_DESVINCULACAO { get; set; }
        public string APAGADO { get; set; }
        public int? CODIGO_REGISTRO_FISICO { get; set; }
        public int? CODIGO_VINCULACAO_AGRUPAMENTO { get; set; }
        public int? CODIGO_REGISTRO_PAI { get; set; }

        public DataAcces.Entidades.RegraNegocio.Vinculacoes.VinculacoesAgrupamentos vinculacoesAgrupamentos { get; set; }
    }
}
