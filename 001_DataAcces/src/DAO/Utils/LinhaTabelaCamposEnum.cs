namespace DataAcces.DAO.Utils
{
    /// <summary>
    /// Constantes para identificar operações de linha em tabelas dinamicas
    /// </summary>
    public enum LinhaTabelaCamposEnum
    {
        /// <summary>
        /// Descrição da linha (Numero, direção e letreiro)
        /// </summary>
        DESCRICAO_LINHA,
        /// <summary>
        /// Data da operação
        /// </summary>
        DATA_EXECUCAO
    }
}
