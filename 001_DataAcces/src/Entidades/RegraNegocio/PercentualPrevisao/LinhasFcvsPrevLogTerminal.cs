/*
 * Holds log text keyed by its own code and a CodigoLinhasTerminais reference.
 */
namespace DataAcces.Entidades.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPrevLogTerminal
    {
        public int Codigo { get; set; }
        public int CodigoLinhasTerminais { get; set; }
        public string Logs { get; set; }
    }
}
