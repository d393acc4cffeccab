/*
 * Plain data holder: an integer CODIGO plus three string properties, with no behavior.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class Dispositivo
    {
        public int CODIGO { get; set; }

        public string NUMERO_SERIE { get; set; }
        
        public string APAGADO { get; set; }

        public string IMEI { get; set; }
    }
}
