using System.Collections.Generic;
using LogBusNet.log;
using ServidorBusNet.Threads.BrabeLix.Entidades;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Última posição de cada veículo (por código) para o serviço REST da BrabeLix.
    /// </summary>
    public static class Comp_ListaHistoricoBrabeLix
    {
        public static Dictionary<int, VeiculoHistoricoBrabeLixPersist> DicHistoricoBrabeLix = new Dictionary<int, VeiculoHistoricoBrabeLixPersist>();

        public static Logger Log_GetBrabeLixTempoReal = new Logger(new FileLogger("GetBrabeLixTempoReal"), "Log_GetBrabeLixTempoReal");
    }
}
