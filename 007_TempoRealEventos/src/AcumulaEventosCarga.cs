/*
 * Collects load and update events from many callers into one shared controller, and runs one
 * worker thread that hands them on for sending. Each producer method forwards its data to the
 * controller while holding m_LockExportacao, then calls NotifyAll to wake the worker. The worker,
 * started by Init, waits on that same lock and calls CopyEstruturaExterna while still holding it.
 * It then calls PrepararEnvioAtualizacoes after releasing the lock, so producers contend only with
 * the copy step. Stop clears the running flag and wakes the worker, and errors from producers and
 * from each loop pass are logged and swallowed.
 */
using System;
using System.Threading;
using Dalnolia.Core.Utils.Threading;
using LogBusNet.log;
using System.Collections.Generic;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Historico;

namespace TempoRealEventos
{
    public class AcumulaEventosCarga
    {
        /// <summary>
        /// Lazily created single instance, read and written only under s_LockInstancia.
        /// </summary>
        private static AcumulaEventosCarga s_AcumulaEventosCadastro;
        private static Object s_LockInstancia = new object();
        private Logger _log;

        public static AcumulaEventosCarga Instance
        {
            get 
            {
                // Locking on every read means two threads racing on first access still create only
                // one instance.
                lock (s_LockInstancia)
                {
                    if (s_AcumulaEventosCadastro == null)
                        s_AcumulaEventosCadastro = new AcumulaEventosCarga();
                    return s_AcumulaEventosCadastro;
                }
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to construct; the logger is built first because the
        /// controller is created with it.
        /// </summary>
        private AcumulaEventosCarga()
        {
            _log = new Logger(new FileLogger("AcumulaEventosCadastro"), "LogAcumulaEventosCadastro");
            _controller = AcumulaEventosCargaController.Instance(_log);
        }

        /// <summary>
        /// volatile so the worker's loop check sees the false written by Stop on another thread.
        /// </summary>
        private volatile bool m_IsRunning = false;
        /// <summary>
        /// Shared monitor: every controller mutation and CopyEstruturaExterna run inside it, so
        /// those controller calls never overlap across threads.
        /// </summary>
        private readonly Lock m_LockExportacao = new Lock();
        private IAcumulaEventosCargaController _controller;

        /// <summary>
        /// Calling Init again while the flag is set returns without starting a second worker.
        /// </summary>
        public void Init()
        {
            if (m_IsRunning) return;
            m_IsRunning = true;
            // A new Thread is a foreground thread by default, so it keeps the process alive until
            // Stop ends the loop.
            new Thread(Run).Start();
        }

        public void Stop()
        {
            // Setting the flag and notifying under the lock wakes a waiting worker at once, so it
            // does not wait out its timeout before seeing the flag.
            lock (m_LockExportacao)
            {
                m_IsRunning = false;
                m_LockExportacao.NotifyAll();
            }
        }

        /// <summary>
        /// Items are forwarded one by one; if one throws, earlier items stay added, later ones are
        /// skipped and the error is logged. A null list also ends in the catch.
        /// </summary>
        public void AddInconformidades(List<TAvisoNovosAlarmes> alarm)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    alarm.ForEach(x => _controller.AddInconformidades(x));
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {             
                _log.Error(e);
            }
        }

        /// <summary>
        /// Every Add, Rem and Conferir method below has this shape: one controller call under the
        /// lock, then NotifyAll so the worker copies the new data soon. Any exception is logged and
        /// not rethrown to the caller.
        /// </summary>
        public void AddFcvTrocaEnlace(LinhaTabela lt)
        {            
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvTrocaEnlace(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {                
                _log.Error(e);
            }
        }

        public void AddLinhaTerminalPontoOnibus(LinhaTerminal linhaTerminal, LinhaTerminalPontoOnibus ltPontoOnibus)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddLinhaTerminalPontoOnibus(linhaTerminal, ltPontoOnibus);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {               
                _log.Error(e);
            }
        }

        public void AddFcvHistoricoAtualizacao(Int32 codigoLT, HistoricoBusNet hist)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvHistoricoAtualizacao(codigoLT, hist);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {                
                _log.Error(e);
            }
        }

        public void AddVeiculosOpRealizadasCarga(List<VeiculosOperacaoRealizada> vorTR)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddVeiculosOpRealizadasCarga(vorTR);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddVeiculosOpRealizadasAtu(VeiculosOperacaoRealizada vorTR)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddVeiculosOpRealizadasAtu(vorTR);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddFcvAtuPisouForaTerm(LinhaTabela lt)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvAtuPisouForaTerm(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddFcvAtuPisouDentroTerm(LinhaTabela lt)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvAtuPisouDentroTerm(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddFcvAtuSaiuTerm(LinhaTabela lt)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvAtuSaiuTerm(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddRecargaFcvCarga(LinhaTabela lt)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    // The public name differs from the controller method it calls,
                    // AddFcvRecargaCarga.
                    _controller.AddFcvRecargaCarga(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {                
                _log.Error(e);
            }
        }

        public void AddEnviarFcvCarga(LinhaTabela lt)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddItemFcvCarga(lt);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void AddFcvsCarregamento(FcvsPksCarregamento fcv)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    _controller.AddFcvCarregamento(fcv);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        public void RemFcv(LinhaTabela fcv)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    // Removals also wake the worker, so the change reaches the next copy.
                    _controller.RemFcv(fcv);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {                
                _log.Error(e);
            }
        }

        public void ConferirFcvsMemoriaQtd(List<int> fcvs)
        {
            try
            {
                lock (m_LockExportacao)
                {
                    // Whatever check is done on these codes happens inside the controller, under
                    // the same lock as the other changes.
                    _controller.ConferirFcvsMemoriaQtd(fcvs);
                    m_LockExportacao.NotifyAll();
                }
            }
            catch (Exception e)
            {
                _log.Error(e);
            }
        }

        /// <summary>
        /// Worker loop: each pass waits, copies under the lock, then prepares outside it, until
        /// m_IsRunning is false.
        /// </summary>
        private void Run()
        {
            _log.Init("AcumulaEventosCadastro");
            _log.Start(this, "Run");
            try
            {
                while (m_IsRunning)
                {
                    try
                    {
                        lock (m_LockExportacao)
                        {
                            // Wait is called inside the lock, so the worker returns either after a
                            // producer's NotifyAll or after the 5000 argument runs out. With no
                            // events, a pass still happens on each timeout.
                            m_LockExportacao.Wait(5000);
                            _controller.CopyEstruturaExterna();
                        }
                        // Outside the lock, so producers can keep adding while sending is
                        // prepared. Data added meanwhile is taken by the next pass's copy.
                        _controller.PrepararEnvioAtualizacoes();
                    }
                    catch (Exception e)
                    {
                        // The stack trace is logged on its own line before the exception, and the
                        // loop goes on with the next pass.
                        _log.Error("Falha = "+e.StackTrace);
                        _log.Error(e);
                    }
                }
            }
            finally
            {
                // Runs whenever the loop exits, closing the log session opened by Start.
                _log.End();
            }
        }
    }
}
