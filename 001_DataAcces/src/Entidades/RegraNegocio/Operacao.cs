/*
 * Plain data row with a key, description, company code and two string flag columns; LinhaTerminal
 * creates one as OPERACAO.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class Operacao
    {
        public int CODIGO { get; set; }
        public string DESCRICAO { get; set; }
        public int CODIGOEMPRESA { get; set; }
        public string APAGADO { get; set; }
        public string BUS_ABERTURA_PORTA_RFID { get; set; }
    }
}
