/*
 * Raises the missed-departure alarm from FCV snapshots handed over by Thread_Carregamento. A
 * background thread sleeps one interval, then VerificarSaidas picks the overdue snapshots and
 * calls Comp_Metodos.GerarAlarme for each. After a successful call, the snapshot is marked and so
 * are the live FCVs with the same code in Comp_LinhasTabelas. The snapshot list is shared with the
 * loader under SecaoCriticaSaidas.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataAcces.Entidades.Alarme;
using LogBusNet.log;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;

namespace ServidorBusNet.Threads.SaidaNaoRealizada
{
    /// <summary>
    /// A cada Cfg.IntervaloProcessarSaidaNaoRealizadaSec, gera o alarme de saída não realizada (regra 26) para as
    /// FCVs que não saíram do primeiro terminal até a saída prevista mais a tolerância da linha.
    /// As FCVs chegam da Thread_Carregamento a cada ciclo de carga.
    /// </summary>
    public class Thread_SaidaNaoRealizada
    {
        static object s_LockInstancia = new object();
        private static Thread_SaidaNaoRealizada s_Thread_SaidaNaoRealizada;

        public static Thread_SaidaNaoRealizada Instance
        {
            get
            {
                lock (s_LockInstancia)
                {
                    if (s_Thread_SaidaNaoRealizada == null) s_Thread_SaidaNaoRealizada = new Thread_SaidaNaoRealizada();
                    return s_Thread_SaidaNaoRealizada;
                }
            }
        }

        private Thread Thread_Saida;
        private Logger LogSaidaNaoRealizada;
        /// <summary>
        /// Read by the worker thread and written by Parar from another thread, hence volatile.
        /// </summary>
        private volatile bool parar = false;
        /// <summary>
        /// Parar does not clear this flag, so Iniciar starts the thread only once per process.
        /// </summary>
        private bool Iniciado = false;
        private readonly object SecaoCriticaSaidas = new object();
        private List<ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada> ListaSaidaNaoRealizada = new List<ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada>();

        private Thread_SaidaNaoRealizada()
        {
            LogSaidaNaoRealizada = new Logger(new FileLogger("SaidaNaoRealizada"), "LogSaidaNaoRealizada");
        }

        /// <summary>
        /// Only the reference is swapped, and the list passed in is the one VerificarSaidas
        /// enumerates. A new list replaces the old one whole. An alarm mark survives the swap only
        /// because each new snapshot copies AlarmeSaidaNaoRealizada from a live FCV that was marked
        /// in VerificarSaidas.
        /// </summary>
        public void InserirSaidaNaoRealizada(List<ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada> lista)
        {
            lock (SecaoCriticaSaidas)
                ListaSaidaNaoRealizada = lista;
        }

        public void Iniciar()
        {
            lock (s_LockInstancia)
            {
                if (Iniciado) return;
                Iniciado = true;
                parar = false;
                Thread_Saida = new Thread(executar) { Name = "Thread_SaidaNaoRealizada", IsBackground = true };
                Thread_Saida.Start();
            }
        }

        public void Parar()
        {
            // Only sets the flag. The loop notices it after the current sleep, up to one interval
            // later, and the thread is background, so it does not keep the process alive.
            parar = true;
        }

        private void executar()
        {
            LogSaidaNaoRealizada.Init("Thread_SaidaNaoRealizada");
            while (!parar)
            {
                // The sleep comes first, so the first check happens one full interval after
                // Iniciar.
                Thread.Sleep(Cfg.IntervaloProcessarSaidaNaoRealizadaSec * 1000);
                VerificarSaidas(DateTime.Now);
            }
        }

        /// <summary>Um ciclo: alarma cada FCV vencida uma única vez.</summary>
        public void VerificarSaidas(DateTime agora)
        {
            List<ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada> vencidas;
            lock (SecaoCriticaSaidas)
                vencidas = ListaSaidaNaoRealizada.Where(x => x.Vencida(agora)).ToList();

            foreach (var saida in vencidas)
            {
                try
                {
                    LogSaidaNaoRealizada.Log("Saída não realizada - FCV " + saida.CodigoLinhaTabela + " - saída prevista " + saida.HoraPrevistaSaida);
                    // HoraPrevistaSaida.Value cannot be null here, because Vencida requires
                    // HasValue. The first terminal is passed as both origin and destination
                    // terminal.
                    Comp_Metodos.GerarAlarme((int)ERegraOrigem.SaidaNaoRealizada, saida.CodigoLinhaTabela, saida.CodigoTerminal, saida.CodigoTerminal,
                        0, 0, 0, saida.CodigoEmpresa, saida.CodigoVeiculo, saida.CodigoOperacao, saida.CodigoDispositivo, agora,
                        new List<string> { saida.HoraPrevistaSaida.Value.ToString("dd/MM/yyyy HH:mm:ss") }, agora, agora.ToUniversalTime(), agora.ToUniversalTime());
                    // Marks the snapshot so the next cycle skips it even before the loader sends a
                    // new list.
                    saida.AlarmeSaidaNaoRealizada = true;
                    lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                        foreach (var fcv in Comp_LinhasTabelas.ListaLinhasTabelas.Where(x => x.CODIGO == saida.CodigoLinhaTabela))
                            fcv.AlarmeSaidaNaoRealizada = true;
                }
                catch (Exception ex)
                {
                    // If GerarAlarme throws, neither flag is set, so the same FCV is tried again
                    // on the next cycle.
                    LogSaidaNaoRealizada.Error(ex, "VerificarSaidas FCV " + saida.CodigoLinhaTabela);
                }
            }
        }
    }
}
