using System.Collections.Generic;
using ServidorBusNet.Threads.Moovit;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Última posição de cada veículo (por código) para o serviço REST da Moovit.
    /// </summary>
    public static class Comp_ListaHistoricoMoovit
    {
        public static readonly object SecaoCriticaDicHisotrico = new object();

        public static Dictionary<int, VeiculoHistoricoMoovit> DicHistoricoMoovit = new Dictionary<int, VeiculoHistoricoMoovit>();
    }
}
