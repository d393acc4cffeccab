/*
 * Holds log text keyed by its own code and a CodigoLinhasTabelas reference.
 */
namespace DataAcces.Entidades.RegraNegocio.PercentualPrevisao
{
    public class LinhasFcvsPercPrevLog
    {
        public int Codigo { get; set; }
        public int CodigoLinhasTabelas { get; set; }
        public string Logs { get; set; }
    }
}
