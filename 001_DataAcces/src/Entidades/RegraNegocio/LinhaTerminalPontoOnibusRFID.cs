/*
 * Holds one RFID string with its own key and two nullable integer reference codes, and has no
 * behaviour.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhaTerminalPontoOnibusRFID
    {
        public int CODIGO { get; set; }
        public int? CODIGO_LINHAS_TERMINAIS { get; set; }
        public int? CODIGO_LINHAS_TERM_PONTO_ONIBUS { get; set; }
        public string RFID { get; set; }
    }
}
