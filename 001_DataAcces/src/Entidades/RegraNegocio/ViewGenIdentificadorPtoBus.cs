/*
 * Holds a single 64-bit CODIGO and nothing else.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class ViewGenIdentificadorPtoBus
    {
        public long CODIGO { get; set; }
    }
}
