/*
 * Three settable integer counters, EntradaLinhaAtiva, EntradaLinhaInativa and Saida, each starting
 * at zero; nothing here relates them to one another.
 */
namespace DataAcces.Entidades.Auxiliares
{
    /// <summary>
    /// Declared without an access modifier, so the class is internal and usable only inside its own
    /// assembly.
    /// </summary>
    class ContadoresCompressao
    {
        private int fEntradaLinhaAtiva = 0;
		private int fEntradaLinhaInativa = 0;
		private int fSaida = 0;

        public ContadoresCompressao()
        {
        }

        public int EntradaLinhaAtiva
        {
            get { return fEntradaLinhaAtiva; }
            set { fEntradaLinhaAtiva = value; }
                 
        }

        public int EntradaLinhaInativa
        {
            get { return fEntradaLinhaInativa; }
            set { fEntradaLinhaInativa = value; }

        }

        public int Saida
        {
            get { return fSaida; }
            set { fSaida = value; }

        }               
    }
}
