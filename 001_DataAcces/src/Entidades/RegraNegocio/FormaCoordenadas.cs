/*
 * Integer coordinate point held in Forma.FormasCoordenadas; Forma divides LATITUDE and LONGITUDE
 * by one million.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class FormaCoordenadas
    {
        public int CODIGO { get; set; }

        public int CODIGOFORMA { get; set; }

        public int LATITUDE { get; set; }

        public int LONGITUDE { get; set; }

        public int SEQUENCIA { get; set; }
    }
}
