/*
 * Maps a row tying link code CODIGO_ENLACE to a CODIGO_GRUPO, with an APAGADO text flag.
 */
namespace DataAcces.Entidades.RegraNegocio
{
    public class LinhasEnlacesExclusao
    {
        public int CODIGO { get; set; }
        public int CODIGO_ENLACE { get; set; }
        public int CODIGO_GRUPO { get; set; }
        public string APAGADO { get; set; }
    }
}
