using System.Collections.Generic;
using DataAcces.Entidades.Historico;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Pacotes recebidos dos dispositivos (dbDisp) à espera do processamento.
    /// </summary>
    public static class Comp_ListaVeiculos
    {
        public static readonly object SecaoCriticaListaVeiculoBusNet = new object();

        /// <summary>Caixa de entrada da Thread_Processamento.</summary>
        public static List<VeiculoBusNet> ListaVeiculoBusNet = new List<VeiculoBusNet>();

        /// <summary>Quando falso, só os veículos liberados (HashVeiculosLiberados) são processados.</summary>
        public static bool TodosVeiculos = true;

        public static HashSet<int> HashVeiculosLiberados = new HashSet<int>();
    }
}
