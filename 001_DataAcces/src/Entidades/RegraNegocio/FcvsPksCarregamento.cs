/*
 * Carries two integer lists, Carregadas and Atualizadas, which the constructor creates empty so
 * callers can add to them without null checks.
 */
using System.Collections.Generic;

namespace DataAcces.Entidades.RegraNegocio
{
    public class FcvsPksCarregamento
    {
        public FcvsPksCarregamento()
        {
            Carregadas = new List<int>();
            Atualizadas = new List<int>();
        }

        public List<int> Carregadas { get; set; }

        public List<int> Atualizadas { get; set; }
         
    }
}
