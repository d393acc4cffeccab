using System.Collections.Generic;
using DataAcces.Entidades.RegraNegocio;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// FCVs (LINHAS_TABELAS) em memória; alteradas sob SecaoCriticaLinhaTabela.
    /// </summary>
    public static class Comp_LinhasTabelas
    {
        public static readonly object SecaoCriticaLinhaTabela = new object();

        public static List<LinhaTabela> ListaLinhasTabelas = new List<LinhaTabela>();
    }
}
