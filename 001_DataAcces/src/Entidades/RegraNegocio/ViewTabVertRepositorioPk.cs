/*
 * Holds a single 64-bit CODIGO and nothing else.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class ViewTabVertRepositorioPk
    {
        public long CODIGO { get; set; }
    }
}
