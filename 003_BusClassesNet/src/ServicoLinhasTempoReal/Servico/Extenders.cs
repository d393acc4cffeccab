/*
 * String extension that maps the flag text "T" to true.
 */
namespace ServicoLinhasTempoReal.Servico
{
    static class Extenders
    {
        public static bool ToBoolean(this string val)
        {
            // Exact, case-sensitive match: "t", "True", empty or null all give false.
            return (val == "T");
        }
    }
}
