/*
 * Holds one line's state: code, description, vehicle code, operation counters, active and
 * in-terminal flags, current and next terminal registration, and an ordered list of GEntidade
 * items. AddEntidade appends to that list and hands back the position the item took, so callers
 * can keep an index into Entidades. All other members just store values with no checks, and the
 * counters start at zero.
 */
using System.Collections.Generic;


namespace DataAcces.Entidades.Mapa
{
    public class GLinha
    {

        private List<GEntidade> fEntidades;

        private int fCodigo = 0;
        private string fDescricao = string.Empty;
        private int fCodigoVeiculo = 0;
        private int fContadorSaidaOperacao = 0;
        private int fContadorEntradaOperacao = 0;
        private int fContadorSaidaItinerarioOperacao = 0;
        private bool fAtiva = false;
        private int fRegistroTerminalVigente = 0;
        private int fProximoRegistroTerminal = 0;
        private bool fDentroTerminal = false;

        public GLinha()
        {
            // The list is created here so AddEntidade works on a new instance; assigning null
            // through Entidades later would make AddEntidade throw.
            fEntidades = new List<GEntidade>();
        }

        public bool Ativa
        {
            get { return fAtiva; }
            set { fAtiva = value; }
        }



        public int Codigo
        {
            get { return fCodigo; }
            set { fCodigo = value; }
        }

        public string Descricao
        {
            get { return fDescricao; }
            set { fDescricao = value; }
        }

        public int CodigoVeiculo
        {
            get { return fCodigoVeiculo; }
            set { fCodigoVeiculo = value; }
        }
        public int ContadorSaidaOperacao
        {
            get { return fContadorSaidaOperacao; }
            set { fContadorSaidaOperacao = value; }
        }

        public int ContadorEntradaOperacao
        {
            get { return fContadorEntradaOperacao; }
            set { fContadorEntradaOperacao = value; }
        }

        public int ContadorSaidaItinerarioOperacao
        {
            get { return fContadorSaidaItinerarioOperacao; }
            set { fContadorSaidaItinerarioOperacao = value; }
        }

        public int RegistroTerminalVigente
        {
            get { return fRegistroTerminalVigente; }
            set { fRegistroTerminalVigente = value; }
        }

        public int ProximoRegistroTerminal
        {
            get { return fProximoRegistroTerminal; }
            set { fProximoRegistroTerminal = value; }
        }


        public bool DentroTerminal
        {
            get { return fDentroTerminal; }
            set { fDentroTerminal = value; }
        }


        /// <summary>
        /// The setter replaces the whole list, so indexes handed out earlier by AddEntidade refer
        /// to the old list, not the new one.
        /// </summary>
        public List<GEntidade> Entidades
        {
            get { return fEntidades; }
            set { fEntidades = value; }
        }

        /// <summary>
        /// Returns the count before the append, which equals the new item's index: with three items
        /// present it adds a fourth and returns 3. Duplicates and null are accepted as they are.
        /// </summary>
        public int AddEntidade(GEntidade entidade)
        {
            int i = fEntidades.Count;
            fEntidades.Add(entidade);
            return i;
        }

    }

}
