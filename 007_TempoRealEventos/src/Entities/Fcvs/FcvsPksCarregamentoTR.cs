using System.Collections.Generic;

namespace TempoRealEventos.Entities.Fcvs
{
    /// <summary>
    /// Lista de PKs atualizadas no momento do carregamento em memória
    /// </summary>
    public class FcvsPksCarregamentoTR
    {
        public FcvsPksCarregamentoTR()
        {
            Carregadas = new List<int>();
            Atualizadas = new List<int>();
        }

        /// <summary>
        /// Carregadas
        /// </summary>
        public List<int> Carregadas { get; set; }
        /// <summary>
        /// Atualizadas
        /// </summary>
        public List<int> Atualizadas { get; set; }

    }
}
