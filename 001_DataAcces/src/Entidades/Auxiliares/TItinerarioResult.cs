/*
 * Bundles the outcome of an itinerary check: distance data, link point count, validity and inside
 * flags, two positions, current and next entity group codes, itinerary code and coordinate list.
 */
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;

using System.Collections.Generic;

namespace DataAcces.Entidades.Auxiliares
{
    /// <summary>
    /// Resultado do verifica itinerario
    /// </summary>
    public struct TItinerarioResult
    {
        public TDistanciaItinerario DistanciaIti;
        public int NumeroPontosEnlacesItinerarios;
        public bool ValidarItinerario;
        public bool DentroItinerario;
        public int PosicaoItinerario;
        public int PosicaoItinerarioReal;
        public int CodigoGrupoEntidade;
        public int CodigoGrupoEntidadeProximo;
        public int CodigoItinerario;
        /// <summary>
        /// Copying this struct copies only the reference, so copies share one list; a default
        /// instance leaves it null.
        /// </summary>
        public List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas;
    }
}
