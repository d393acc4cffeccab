/*
 * Record of one vehicle running one operation, with an optional table code, optional start, end
 * and last-update times, and string flags.
 */
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class VeiculosOperacaoRealizada
    {
        public VeiculosOperacaoRealizada()
        {
            // New instances start with APAGADO "F", unlike the other classes here, whose APAGADO
            // starts null.
            APAGADO = "F";
        }
        public int CODIGO { get; set; }
        public int CODIGO_VEICULO { get; set; }
        public int CODIGO_OPERACAO { get; set; }
        public Nullable<int> CODIGO_LINHA_TABELA { get; set; }
        public Nullable<System.DateTime> DATA_HORA_INI { get; set; }
        public Nullable<System.DateTime> DATA_HORA_FIM { get; set; }
        public Nullable<System.DateTime> DATA_HORA_ULTIMA_ATUALIZACAO { get; set; }
        public string APAGADO { get; set; }
        public string INSTANCIA_EXECUCAO_FCV { get; set; }
    }
}
