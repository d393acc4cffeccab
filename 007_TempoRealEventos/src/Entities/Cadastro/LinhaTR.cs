/*
 * Minimal line record made of a numeric code, a description and an identifier string.
 */
namespace TempoRealEventos.Entities.Cadastro
{
    public class LinhaTR
    {
        public int Codigo { get; set; }
        public string Descricao { get; set; }
        public string Identificador { get; set; }

   }
}
