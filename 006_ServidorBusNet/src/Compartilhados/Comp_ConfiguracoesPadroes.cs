/*
 * Static lists filled from the database by Thread_Carregamento and read by the processing threads;
 * this class takes no lock of its own. Comp_Metodos looks up vehicles and companies here by CODIGO
 * and reads entities for itinerary exclusion. HostLinhas reads ListaVeiculosOperacaoRealizada
 * under SecaoCriticaLinhaTabela, the FCV lock from Comp_LinhasTabelas.
 */
using System.Collections.Generic;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.Vinculacoes;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Cadastros carregados do banco pela Thread_Carregamento e lidos pelo processamento.
    /// </summary>
    public static class Comp_ConfiguracoesPadroes
    {
        /// <summary>Nula até a primeira carga (a carga testa == null para saber se é a primeira).</summary>
        public static List<ConfiguracoesPadroesEmpresa> ConfiguracoesPadroesEmpresa = null;

        public static VinculacaoListaExclusaoCriarPontoBus ExclusaoCriarPontoBus = new VinculacaoListaExclusaoCriarPontoBus();

        /// <summary>
        /// GetImei and IniciaVeiOpRealizadaDeslocamento take the first vehicle with a given CODIGO.
        /// A missing vehicle gives an empty IMEI, or no company configuration for displacement.
        /// </summary>
        public static List<Veiculo> ListaVeiculos = new List<Veiculo>();
        public static List<VeiculoDispositivo> ListaVeiculoDispositivo = new List<VeiculoDispositivo>();
        public static List<Dispositivo> ListaDispositivo = new List<Dispositivo>();
        /// <summary>
        /// Open displacement operations (those without an FCV). IniciaVeiOpRealizadaDeslocamento
        /// appends to this list, and HostLinhas.CarregarVeiOpRealizadasDesloc reads it.
        /// </summary>
        public static List<VeiculosOperacaoRealizada> ListaVeiculosOperacaoRealizada = new List<VeiculosOperacaoRealizada>();

        public static List<TabelasVerticais> ListaTabelasVerticais = new List<TabelasVerticais>();
        /// <summary>
        /// GetItinerariosPonto scans this list for entities in an enlace's exclusion groups,
        /// testing their shapes against the GPS point.
        /// </summary>
        public static List<Entidade> ListaEntidades = new List<Entidade>();
        public static List<Entidade> ListaEntidadesTodosValores = new List<Entidade>();
        public static List<Entidade> ListaEntidadesPontoOnibusImportados = new List<Entidade>();
        public static List<Entidade> ListaEntidadesPontoOnibusCriados = new List<Entidade>();
        public static List<EntidadeForma> ListaEntidadesFormas = new List<EntidadeForma>();
        public static List<Forma> ListaFormas = new List<Forma>();
        public static List<FormaCoordenadas> ListaFormasCoordenadas = new List<FormaCoordenadas>();
        public static List<LinhasEntidades> ListaLinhasEntidades = new List<LinhasEntidades>();
        public static List<LinhasEnlacesPontosOnibusCriados> ListaLinhasEnlacesPontosOnibusCriados = new List<LinhasEnlacesPontosOnibusCriados>();
        public static List<EnlaceItinerarioPendente> ListaEnlaceItinerarioPendente = new List<EnlaceItinerarioPendente>();
    }
}
