using System.Collections.Generic;
using System.Linq;
using ServidorBusNet.Threads.Alarmes;

namespace ServidorBusNet.Compartilhados
{
    /// <summary>
    /// Regras de alarme por operação (veículos e configurações de cada operação), usadas por Comp_Metodos.GerarAlarme.
    /// </summary>
    public static class TControleRegrasAlarmes
    {
        public static List<AlarmeOperacao> ListaAlarmeOperacao = new List<AlarmeOperacao>();

        /// <summary>Recarrega do banco as operações não apagadas com suas regras.</summary>
        public static void Inicializar()
        {
            ListaAlarmeOperacao = Comp_DaoCarregamento.daoCarregamento.GetAlarmeOperacoesTodas()
                .Select(op => new AlarmeOperacao(op.CODIGO, op.DESCRICAO, op.CODIGOEMPRESA)).ToList();
        }
    }
}
