using System;

namespace DataAcces.Entidades.Auxiliares
{

    /// <summary>
    /// Estrutura de dados de retorno da GetHistoricoDistinct
    /// </summary>
    public struct THistoricoDistinct
    {
        /// <summary>
        /// Data hora inicio do evento de chegada
        /// </summary>
        public DateTime DataHoraIni;
        /// <summary>
        /// Data hora final do evento de chegada
        /// </summary>
        public DateTime DataHoraFim;
        /// <summary>
        /// Código do Terminal
        /// </summary>
        public int CodigoRegistroTerminal;
        /// <summary>
        /// Identificador do Terminal
        /// </summary>
        public string IdentificadorTerminal;
        /// <summary>
        /// Identifcador do Terminal Próximo
        /// </summary>
        public string IdentificadorTerminalProximo;
        /// <summary>
        /// Identificador do Itinerario
        /// </summary>
        public string IdentificadorItinerario;
    }
}
