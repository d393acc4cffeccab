using DataAcces.Entidades.RegraNegocio;

using System.Collections.Generic;

namespace DataAcces.Entidades.Auxiliares
{
    /// <summary>
    /// Armazena a lista de Itinerarios disponiveis para rotas passadas pelo Erroneo e Bloqueio
    /// </summary>
    public struct TItinerarios
    {
        public int Codigo;
        public int Indice;

        public List<LinhasEnlaceItinerariosCoordenadas> ListaLinhasEnlaceItinerariosCoordenadas;
    }
}
