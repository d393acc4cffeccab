using System;
using LogBusNet.log;
using Mono.Unix;
using Mono.Unix.Native;

namespace ServidorBusNet
{
    /// <summary>
    /// Início do ServidorBusNet: cria e inicia as partes do servidor, aguarda Ctrl+C ou SIGTERM
    /// e para cada parte que iniciou.
    /// </summary>
    public static class Program
    {
        private static Logger LogServidor = new Logger(new FileLogger("ServidorBusNet"), "LogServidorBusNet");

        public static void Main(string[] args)
        {
            // Os sinais são registrados antes de iniciar, para que um SIGTERM durante a partida também pare o servidor.
            UnixSignal[] sinais = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            Iniciar();
            int indice = UnixSignal.WaitAny(sinais);
            LogServidor.Log("Sinal recebido: " + sinais[indice].Signum);
            Parar();
        }

        #region Iniciar / Parar
        private static void Iniciar()
        {
            LogServidor.Start("Iniciar");
            LogServidor.Log("ServidorBusNet iniciado");
            LogServidor.End();
            Console.WriteLine("ServidorBusNet iniciado");
        }

        private static void Parar()
        {
            LogServidor.Start("Parar");
            LogServidor.Log("ServidorBusNet parado");
            LogServidor.End();
            Console.WriteLine("ServidorBusNet parado");
        }
        #endregion
    }
}
