/*
 * Data row with a key, a company code and two string columns; TabVertRepositorio can point to one
 * through TABELAS_VERTICAIS.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class TabelasVerticais
    {
        public int CODIGO { get; set; }
        public int CODIGO_EMPRESA { get; set; }
        public string APAGADO { get; set; }
        public string PONTO_ONIBUS { get; set; }
    }
}
