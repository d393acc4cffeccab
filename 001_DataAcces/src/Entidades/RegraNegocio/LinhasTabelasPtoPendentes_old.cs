/*
 * Holds the same keys as EnlaceItinerarioPendente and adds DATA_HORA_ABERTURA_PORTA. Its
 * DATA_HORA_PROCESSADO is a non-nullable DateTime, so unset times read as DateTime.MinValue rather
 * than null.
 */
using System;

namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasTabelasPtoPendentes_old
    {
        public int CODIGO { get; set; }
        public int CODIGO_LINHA_TABELA { get; set; }
        public int CODIGO_LINHA_TERMINAL_INICIAL { get; set; }
        public int CODIGO_LINHA_TERMINAL_FINAL { get; set; }
        public int CODIGO_ENLACE { get; set; }
        public string PROCESSADO { get; set; }
        public DateTime DATA_HORA_PROCESSADO { get; set; }
        public int CODIGO_VEICULO { get; set; }
        public DateTime DATA_HORA_ABERTURA_PORTA { get; set; }
    }
}
