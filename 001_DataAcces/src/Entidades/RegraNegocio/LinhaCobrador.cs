/*
 * Plain record pairing a CODIGO_LINHAS_TABELAS key with a string identifier, a description and
 * optional ENTRADA_PREVISTA and SAIDA_PREVISTA times.
 */
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaCobrador
    {
        public int CODIGO { get; set; }

        public int CODIGO_LINHAS_TABELAS { get; set; }

        public string IDENTIFICADOR_COBRADOR { get; set; }

        public Nullable<DateTime> ENTRADA_PREVISTA { get; set; }

        public string DESCRICAO_COBRADOR { get; set; }

        public Nullable<DateTime> SAIDA_PREVISTA { get; set; }
    }
}
