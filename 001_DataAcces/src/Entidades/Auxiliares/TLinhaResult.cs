/*
 * Groups a line, its entity list and its geographic form; a default instance leaves the list null.
 */
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;

using System.Collections.Generic;

namespace DataAcces.Entidades.Auxiliares
{
    public struct TLinhaResult
    {
        public Linha Linha;
        public List<LinhasEntidades> ListaEntidades;
        public GLinha LinhaGeografica;
    }
}
