namespace TempoRealEventos
{
    /// <summary>
    /// Classe que concentra scopos fixos de acordo com a classe de cada obj, utilizada no SaveRedis, para montar o redisKey;
    /// Utilizado para leitura e escrita no objeto TempoRealBaseLocal
    /// </summary>
    public static class RedisNameSpace
    {

        #region Scop Principal por objeto
        /// <summary>
        /// Veiculo
        /// </summary>
        public static string FcvsVeiculo
        {
            get { return "fcvsveiculos:veiculo="; }
        }

        /// <summary>
        /// LinhasTabelas
        /// </summary>
        public static string Fcv
        {
            get { return "fcvs"; }
        }

        /// <summary>
        /// Motoristas
        /// </summary>
        public static string FcvsMotoristas
        {
            get { return "fcvsmotoristas"; }
        }

        /// <summary>
        /// Cobradores
        /// </summary>
        public static string FcvsCobradores
        {
            get { return "fcvscobradores"; }
        }

        /// <summary>
        /// Veiculos
        /// </summary>
        public static string FcvsVeiculoFcv
        {
            get { return "fcvsveiculos"; }
        }

        /// <summary>
        /// HistoricoAtualizacao
        /// </summary>
        public static string HistoricoAtualizacao
        {
            get { return "historicoatualizacao"; }
        }

        /// <summary>
        /// LinhasTabelasAtualizacao
        /// </summary>
        public static string FcvAtualizacao
        {
            get { return "fcvsatualizacao"; }
        }

        /// <summary>
        /// LinhasTerminais
        /// </summary>
        public static string TerminaisFcv
        {
            get { return "terminais:fcv="; }
        }

        /// <summary>
        /// PontosOnibusFCV
        /// </summary>
        public static string PontoOnibusTerminaisFcv(int pkFcv, int pkTerminal)
        {
            return "pontoonibus:fcv=" + pkFcv + ":terminal=" + pkTerminal;
        }

        /// <summary>
        /// VeiculosOperacoes
        /// </summary>
        public static string VeiculosOperacoes
        {
            get { return "veiculosoperacoes"; }
        }

        public static string Linha
        {
            get { return "linhas"; }
        }

        public static string Enlace
        {
            get { return "enlaces:linha="; }
        }

        public static string PercentualPrevisao
        {
            get { return "percprev:fcv="; }
        }

        public static string InconformidadesFcv
        {
            get { return "inconformidades:fcv="; }
        }
        #endregion
    }

}
