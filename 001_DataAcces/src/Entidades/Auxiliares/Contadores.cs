/*
 * Plain mutable pair of integer counters, Entrada and Saida, both starting at zero; any caller can
 * read or overwrite either value.
 */
namespace DataAcces.Entidades.Auxiliares
{
    public class Contadores
    {
        private int fEntrada = 0;
		private int fSaida = 0;

        public Contadores()
        {
        }

        public int Entrada
        {
            get { return fEntrada; }
            set { fEntrada = value; }
                 
        }

        public int Saida
        {
            get { return fSaida; }
            set { fSaida = value; }

        }               
    }
}
