/*
 * Runs one background thread that takes history lists from a queue and sends each as a single
 * UTF-8 JSON line over a new TCP connection. Callers add lists through RecebeListaHistoricos, and
 * the worker waits on the same queue object as a monitor. Iniciar must run for anything to be
 * sent, and Parar wakes the worker so it can exit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DataAcces.Entidades.Historico;
using LogBusNet.log;
using Newtonsoft.Json;
using ServidorBusNet.Config;

namespace ServidorBusNet.Threads
{
    /// <summary>
    /// Exportação dos históricos processados: cada lista recebida entra numa fila e é enviada como JSON (uma linha)
    /// por TCP para Cfg.IP_Historico_Integracao:Cfg.Porta_Historico_Integracao. Lista que não foi entregue é
    /// enviada de novo a cada TempoReenvioMs, antes das seguintes.
    /// </summary>
    public class Thread_Envia_Historico_Integracao
    {
        /// <summary>
        /// Shared by the Instance getter and by Iniciar, so creating the instance and starting the
        /// thread are each serialized.
        /// </summary>
        static object s_LockInstancia = new object();
        private static Thread_Envia_Historico_Integracao s_Thread_Envia_Historico_Integracao;

        public static Thread_Envia_Historico_Integracao Instance
        {
            get
            {
                lock (s_LockInstancia)
                {
                    if (s_Thread_Envia_Historico_Integracao == null) s_Thread_Envia_Historico_Integracao = new Thread_Envia_Historico_Integracao();
                    return s_Thread_Envia_Historico_Integracao;
                }
            }
        }

        private Thread Thread_Envia;
        private Logger LogEnviaHistorico;
        /// <summary>
        /// Volatile because the retry loop reads this flag outside any lock while Parar sets it
        /// from another thread.
        /// </summary>
        private volatile bool parar = false;
        private bool Iniciado = false;
        /// <summary>
        /// Doubles as the monitor object for Wait/Pulse between producers, Parar and the worker.
        /// </summary>
        private readonly Queue<List<HistoricoBusNet>> FilaHistoricos = new Queue<List<HistoricoBusNet>>();
        private const int TempoReenvioMs = 5000;

        private Thread_Envia_Historico_Integracao()
        {
            LogEnviaHistorico = new Logger(new FileLogger("EnviaHistoricoIntegracao"), "LogEnviaHistoricoIntegracao");
        }

        public void RecebeListaHistoricos(List<HistoricoBusNet> historicos)
        {
            lock (FilaHistoricos)
            {
                // Queues a copy, so later changes to the caller's list do not alter the batch
                // waiting to be sent.
                FilaHistoricos.Enqueue(historicos.ToList());
                Monitor.Pulse(FilaHistoricos);
            }
        }

        public void Iniciar()
        {
            lock (s_LockInstancia)
            {
                if (Iniciado) return;
                Iniciado = true;
                parar = false;
                // Background thread, so it does not keep the process alive at shutdown.
                Thread_Envia = new Thread(executar) { Name = "Thread_Envia_Historico_Integracao", IsBackground = true };
                Thread_Envia.Start();
            }
        }

        public void Parar()
        {
            parar = true;
            lock (FilaHistoricos)
                Monitor.Pulse(FilaHistoricos);
        }

        private void executar()
        {
            LogEnviaHistorico.Init("Thread_Envia_Historico_Integracao");
            while (!parar)
            {
                List<HistoricoBusNet> historicos;
                lock (FilaHistoricos)
                {
                    // Waiting in a loop re-checks both conditions after every wakeup; Parar's
                    // pulse ends the wait with the queue possibly non-empty.
                    while (FilaHistoricos.Count == 0 && !parar)
                        Monitor.Wait(FilaHistoricos);
                    // On stop, batches still in the queue are left unsent.
                    if (parar) return;
                    historicos = FilaHistoricos.Dequeue();
                }
                // A failed batch blocks the queue: it is retried every 5000 ms until sent or
                // stopped, so Parar may take up to one sleep interval to be noticed.
                while (!Enviar(historicos) && !parar)
                    Thread.Sleep(TempoReenvioMs);
            }
        }

        private bool Enviar(List<HistoricoBusNet> historicos)
        {
            try
            {
                // The trailing newline ends one batch, so the receiver can split batches by line.
                byte[] dados = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(historicos) + "\n");
                // Connection or write errors throw and are caught below, making the batch count as
                // not delivered.
                using (var cliente = new TcpClient(Cfg.IP_Historico_Integracao, Cfg.Porta_Historico_Integracao))
                    cliente.GetStream().Write(dados, 0, dados.Length);
                LogEnviaHistorico.Log("Enviados " + historicos.Count + " históricos para " + Cfg.IP_Historico_Integracao + ":" + Cfg.Porta_Historico_Integracao);
                return true;
            }
            catch (Exception ex)
            {
                LogEnviaHistorico.Error(ex, "Envio de " + historicos.Count + " históricos");
                return false;
            }
        }
    }
}
