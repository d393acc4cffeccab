/*
 * Runs one background thread that drains the shared inbox Comp_ListaVeiculos into a private queue
 * and, one vehicle at a time, calls ProcessarPontosRecebidos while holding
 * SecaoCriticaLinhaTabela, then sleeps half a second. The other methods are steps over one FCV
 * (LinhaTabela) and its ControladorLinha: sharing points among a vehicle's open FCVs, matching
 * points to terminals, delaying terminal entries, holding packages back on entry, detecting
 * departures with their alarms, recording bus stop passages and RFID cards, forecasting arrival
 * and storing the points. State carried from one package to the next lives in ControladorLinha
 * fields and in PacotesAcumulados.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Alarme;
using Dalnolia.Core.Utils.Extensions;
using LogBusNet.log;
using ServicoLinhasTempoReal;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;
using TempoRealEventos;
using ENum = DataAcces.Entidades.Auxiliares.ENum;

namespace ServidorBusNet.Threads.Processamento
{
    /// <summary>
    /// Thread que consome os pacotes GPS recebidos (Comp_ListaVeiculos) e os processa nas FCVs em memória,
    /// e as etapas do processamento que ficam entre as dos outros arquivos desta classe.
    /// </summary>
    public partial class Thread_Processamento
    {
        #region Thread

        /// <summary>
        /// Single instance, created on first read of Instance.
        /// </summary>
        private static Thread_Processamento s_Thread_Processamento;

        public static Thread_Processamento Instance
        {
            get
            {
                // Creation happens under s_LockInstancia, so concurrent first readers get the same
                // object; Iniciar takes the same lock.
                lock (s_LockInstancia)
                {
                    if (s_Thread_Processamento == null) s_Thread_Processamento = new Thread_Processamento();
                    return s_Thread_Processamento;
                }
            }
        }

        private Logger LogProcessamento;
        /// <summary>
        /// Packages already taken from the inbox and not yet processed; executar takes them from
        /// index 0, so they are handled in arrival order.
        /// </summary>
        private List<VeiculoBusNet> ListaVeiculosTemp = new List<VeiculoBusNet>();
        /// <summary>
        /// Packages held back by ValidarPacotesNumeroPontos, keyed by FCV CODIGO, until the
        /// accumulation for that FCV is released.
        /// </summary>
        private Dictionary<int, List<VeiculoBusNet>> PacotesAcumulados = new Dictionary<int, List<VeiculoBusNet>>();
        private Thread Thread_ProcessamentoPontos;
        /// <summary>
        /// Written by Parar on another thread and read by the loop; volatile so the loop sees the
        /// change without a lock.
        /// </summary>
        private volatile bool parar = false;
        /// <summary>
        /// Set under the lock in Iniciar; this code never clears it.
        /// </summary>
        private bool Iniciado = false;

        private Thread_Processamento()
        {
            LogProcessamento = new Logger(new FileLogger("Processamento"), "LogProcessamento");
        }

        public void Iniciar()
        {
            lock (s_LockInstancia)
            {
                // Check and set happen in the same lock, so two concurrent calls start only one
                // thread and any later call returns at once.
                if (Iniciado) return; Iniciado = true;
                parar = false;
                Thread_ProcessamentoPontos = new Thread(executar) { Name = "Thread_Processamento" };
                Thread_ProcessamentoPontos.Start();
            }
        }

        public void Parar()
        {
            // Only raises the flag and does not wait: the thread finishes the vehicle in progress,
            // leaves whatever is still in ListaVeiculosTemp, and ends after at most the 500 ms
            // sleep.
            parar = true;
        }

        private void executar()
        {
            LogProcessamento.Init("Thread_Processamento");
            // Each pass copies the whole inbox, processes it, then sleeps.
            while (!parar)
            {
                // Esvazia a caixa de entrada; os pacotes replicados (InsertFrontListaVeiculosTemp) entram na frente
                lock (Comp_ListaVeiculos.SecaoCriticaListaVeiculoBusNet)
                {
                    // The inbox lock is held only for the copy and the Clear, so producers adding
                    // packages are blocked briefly; new packages go after anything already queued.
                    ListaVeiculosTemp.AddRange(Comp_ListaVeiculos.ListaVeiculoBusNet);
                    Comp_ListaVeiculos.ListaVeiculoBusNet.Clear();
                }

                while (ListaVeiculosTemp.Count > 0 && !parar)
                {
                    // Taken from the front and removed before processing, so a package that throws
                    // is not retried.
                    VeiculoBusNet veiculo = ListaVeiculosTemp[0];
                    ListaVeiculosTemp.RemoveAt(0);
                    // A package without points has nothing to process and is dropped.
                    if (veiculo.ListaHistoricosBus.Count == 0) continue;

                    // The FCV lock is taken per vehicle, so other readers of Comp_LinhasTabelas
                    // get in between vehicles; the catch sits inside the lock, so one failing
                    // vehicle is logged, the lock is released and the thread keeps running.
                    lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                    {
                        try
                        {
                            ProcessarPontosRecebidos(veiculo);
                        }
                        catch (Exception ex)
                        {
                            LogProcessamento.Error(ex, "Erro executar - veículo " + veiculo.Codigo);
                        }
                    }
                }

                // Sets the maximum delay between a package reaching the inbox and its processing
                // at about half a second plus the processing time.
                Thread.Sleep(500);
            }
        }

        #endregion

        #region Ativação e terminais

        /// <summary>
        /// Um veículo pode ter mais de uma FCV aberta; os pontos ficam com a que está ativada e ainda não chegou ao último
        /// terminal, ou com a que começa antes enquanto ela ainda pode ser ativada (MAXIMO_ATRASADO_ATIVA_FCV). Nas outras os
        /// pontos são apagados.
        /// A FCV livre fica em ativação no primeiro ponto da sua janela de início.
        /// </summary>
        private void ValidarMultiLinhas(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                // Once this FCV is activated it keeps its points; the check is only needed while
                // it waits for activation.
                if (pLinhaTabela.LinhaJaFoiAtivada) return;

                foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus)
                {
                    // Another FCV of the same vehicle owns the point when it is still open (no end
                    // time, last terminal without arrival) and is either activated or starts
                    // earlier with the point inside its activation limit. Example: A starts 08:00
                    // with limit 08:10 and B starts 08:30; a point at 08:05 goes to A and is
                    // deleted in B, while a point at 08:12 no longer counts for a non-activated A.
                    LinhaTabela dona = Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(o => o.CODIGO != pLinhaTabela.CODIGO && o.CodigoVeiculo == pLinhaTabela.CodigoVeiculo
                        && o.DATA_HORA_FIM_REALIZADO.GetValueOrDefault() == DateTime.MinValue && !o.LinhasTerminais.Last().HORA_REALIZADA_CHEGADA.HasValue
                        && (o.LinhaJaFoiAtivada || (o.DATA_HORA_INICIO < pLinhaTabela.DATA_HORA_INICIO && ponto.DataHora <= LimiteAtivacao(o))));
                    if (dona != null)
                    {
                        // Losing a point also undoes B's pending activation, so activation has to
                        // start again from a later point that is not claimed.
                        ponto.Apagado = true;
                        pLinhaTabela.DATA_HORA_ATIVACAO = null;
                        pLinhaTabela.ControladorLinha.LinhaAtivacao = ENum.ELinhaAtivacao.stInativa;
                        continue;
                    }

                    // Only the first unclaimed point inside this FCV's limit sets the activation
                    // time (null counts as unset); later points see it set and skip this branch.
                    if (pLinhaTabela.DATA_HORA_ATIVACAO.GetValueOrDefault() == DateTime.MinValue && ponto.DataHora <= LimiteAtivacao(pLinhaTabela))
                    {
                        pLinhaTabela.DATA_HORA_ATIVACAO = ponto.DataHora;
                        pLinhaTabela.ControladorLinha.LinhaAtivacao = ENum.ELinhaAtivacao.stAtivando;
                        LogProcessamento.Log("ValidarMultiLinhas - FCV " + pLinhaTabela.CODIGO + " em ativação em " + ponto.DataHora);
                    }
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidarMultiLinhas");
            }
        }

        /// <summary>Último horário em que a FCV ainda pode ser ativada; sem MAXIMO_ATRASADO_ATIVA_FCV, sem limite.</summary>
        private static DateTime LimiteAtivacao(LinhaTabela pLinhaTabela)
        {
            // The allowed delay is the time of day of MAXIMO_ATRASADO_ATIVA_FCV: 00:15 with a
            // start at 08:00 gives 08:15; null or 00:00 gives DateTime.MaxValue, so every point
            // qualifies.
            TimeSpan atraso = pLinhaTabela.LINHA.MAXIMO_ATRASADO_ATIVA_FCV.GetValueOrDefault().TimeOfDay;
            return atraso == TimeSpan.Zero ? DateTime.MaxValue : pLinhaTabela.DATA_HORA_INICIO.GetValueOrDefault().Add(atraso);
        }

        /// <summary>
        /// Marca em cada ponto o terminal em que está (o vigente, se ainda dentro dele, senão o primeiro seguinte cuja
        /// entidade o contém) ou, fora, o terminal vigente; as entidades de terminal que o contêm; e a informação de
        /// painel da FCV (pisou dentro / fora de terminal).
        /// </summary>
        private void GeoreferenciamentoTerminais(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                ControladorLinha controlador = pLinhaTabela.ControladorLinha;
                // With no current terminal yet (code 0 or less) the search starts at index 0;
                // otherwise terminals before the current one are never matched, so a point cannot
                // move the vehicle backwards.
                int indiceInicial = controlador.CodigoTerminalVigente > 0 ? controlador.IndiceTerminalVigente : 0;

                foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus)
                {
                    // Among the terminals from indiceInicial that contain the point, the current
                    // one sorts first (key -1), otherwise the lowest Indice wins. Example: current
                    // terminal at index 2; a point inside terminals 2 and 3 gets 2, a point only
                    // inside 3 gets 3.
                    LinhaTerminal terminal = pLinhaTabela.LinhasTerminais.Where(t => t.Indice >= indiceInicial && t.PontoDentroEntidadeTerminalFCV(ponto.PontoGLatLng))
                        .OrderBy(t => t.CODIGO == controlador.CodigoTerminalVigente ? -1 : t.Indice).FirstOrDefault();
                    bool dentro = terminal != null;
                    // A point outside every terminal is still tagged with the current terminal,
                    // with DentroTerminal false.
                    if (!dentro)
                        terminal = pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalVigente];

                    ponto.DentroTerminal = dentro.ToBString();
                    ponto.CodigoRegistroTerminal = terminal.CODIGO;
                    ponto.IndiceRegistroTerminal = terminal.Indice;
                    // The group entity is set only for points inside a terminal; outside points
                    // get 0.
                    ponto.CodigoGrupoEntidade = dentro ? terminal.CODIGO_GRUPO_ENTIDADE : 0;
                    ponto.IdentificadorTerminal = terminal.IDENTIFICADOR_TERMINAL;
                    ponto.IdentificadorTerminalProximo = terminal.IDENTIFICADOR_PROXIMO_TERMINAL;
                    ponto.IdentificadorItinerario = terminal.IDENTIFICADOR_ITINERARIO;
                    // Tests every entity of LinhasEntidadesGLinha, not just the chosen terminal,
                    // so DentroEntidadeTerminal can be "T" while DentroTerminal is not.
                    ponto.ListaEntidadesPontoDentro = pLinhaTabela.LinhasEntidadesGLinha.Entidades.Where(e => e.Contem(ponto.PontoGLatLng).Entidade)
                        .Select(e => e.Codigo).Distinct().ToList();
                    ponto.DentroEntidadeTerminal = (ponto.ListaEntidadesPontoDentro.Count > 0).ToBString();

                    // Deleted points, and points of an FCV without an activation time, are tagged
                    // but do not change the panel state.
                    if (ponto.Apagado || pLinhaTabela.DATA_HORA_ATIVACAO.GetValueOrDefault() == DateTime.MinValue)
                        continue;

                    // Flags are raised only when inside or outside changes from the last point;
                    // with |= they accumulate and are never cleared here.
                    if (dentro != pLinhaTabela.PainelInfoDentroTerminal)
                    {
                        controlador.LinhaTabelaAtuPisouDentroTerm |= dentro;
                        controlador.LinhaTabelaAtuPisouForaTerm |= !dentro;
                        controlador.LinhaTabelaAtualizada = true;
                    }
                    pLinhaTabela.PainelInfoDentroTerminal = dentro;
                    // Inside: the panel shows the terminal found and the one at the next index, or
                    // -1 at the last terminal (inside index 3 of 5 shows index 4's code; inside
                    // index 4 shows -1). Outside: the controller's current and next values.
                    pLinhaTabela.PainelInfoDentroTerminalCodigo = dentro ? terminal.CODIGO : controlador.CodigoTerminalVigente;
                    pLinhaTabela.PainelInfoDentroTerminalCodigoGrupoEntidade = dentro ? terminal.CODIGO_GRUPO_ENTIDADE : controlador.CodigoGrupoEntidadeVigente;
                    pLinhaTabela.PainelInfoDentroTerminalCodigoProximo = dentro
                        ? (terminal.Indice + 1 < pLinhaTabela.LinhasTerminais.Count ? pLinhaTabela.LinhasTerminais[terminal.Indice + 1].CODIGO : -1)
                        : controlador.CodigoTerminalProximo;
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro GeoreferenciamentoTerminais");
            }
        }

        /// <summary>
        /// Ao entrar no próximo terminal, acumula os pacotes da FCV (NUM_PACOTES_ACUMULAR_TEMPO_R do enlace ou o da empresa)
        /// e os entrega juntos ao completar o número, ao somar LimitePontosForaAcumular pontos fora do terminal ou ao passar
        /// TempoMaximoAcumuloPacotesSec do primeiro; enquanto acumula, a lista fica vazia.
        /// </summary>
        private void ValidarPacotesNumeroPontos(ref List<VeiculoBusNet> ListaVeiculosPacotes, LinhaTabela pLinhaTabela)
        {
            try
            {
                ControladorLinha controlador = pLinhaTabela.ControladorLinha;
                VeiculoBusNet pacote = ListaVeiculosPacotes[0];
                // The package count comes from the current terminal's link; when it is null, the
                // FCV default NumeroPacotesAcumular is used.
                int numeroPacotes = pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalVigente].LinhasEnlaceItinerarios.NUM_PACOTES_ACUMULAR_TEMPO_R ?? pLinhaTabela.NumeroPacotesAcumular;

                if (!controlador.AcumulandoPacotesEntrada)
                {
                    // Accumulation starts on the first non-deleted point inside a terminal other
                    // than the current one, that is, when the vehicle enters the next terminal.
                    HistoricoBusNet entrada = pacote.ListaHistoricosBus.FirstOrDefault(h => !h.Apagado && h.DentroTerminal == "T" && h.CodigoRegistroTerminal != controlador.CodigoTerminalVigente);
                    // With a count of 1 or less, no entry, or an FCV that is not activated, the
                    // list passes through unchanged.
                    if (numeroPacotes <= 1 || entrada == null || !pLinhaTabela.LinhaJaFoiAtivada) return;

                    controlador.AcumulandoPacotesEntrada = true;
                    controlador.AcumularPacotesCodigoTerminal = entrada.CodigoRegistroTerminal;
                    controlador.NumeroPacotesAcumulados = 0;
                    controlador.AcumularPacotesNumeroPontoFora = 0;
                    controlador.DataHoraAcumuloPrimeiroPacote = entrada.DataHora;
                    // A new list replaces any packages left over for this FCV.
                    PacotesAcumulados[pLinhaTabela.CODIGO] = new List<VeiculoBusNet>();
                }

                PacotesAcumulados[pLinhaTabela.CODIGO].Add(pacote);
                controlador.NumeroPacotesAcumulados++;
                // The outside count adds up over every held package the points that are not inside
                // the terminal being entered.
                controlador.AcumularPacotesNumeroPontoFora += pacote.ListaHistoricosBus.Count(h => h.CodigoRegistroTerminal != controlador.AcumularPacotesCodigoTerminal || h.DentroTerminal != "T");

                // The package is held while none of the three limits is reached. Example: count 3,
                // LimitePontosForaAcumular 5, TempoMaximoAcumuloPacotesSec 60, first point at
                // 10:00:00: the first and second packages, all inside and before 10:01:00, are
                // held; the third reaches 3 and all three are released.
                if (controlador.NumeroPacotesAcumulados < numeroPacotes
                    && controlador.AcumularPacotesNumeroPontoFora < Cfg.LimitePontosForaAcumular
                    && (pacote.ListaHistoricosBus.Last().DataHora - controlador.DataHoraAcumuloPrimeiroPacote).TotalSeconds < Cfg.TempoMaximoAcumuloPacotesSec)
                {
                    // The caller's list is replaced through ref with an empty one, so the steps
                    // that follow see no packages.
                    ListaVeiculosPacotes = new List<VeiculoBusNet>();
                    return;
                }

                LogProcessamento.Log("ValidarPacotesNumeroPontos - entregando " + controlador.NumeroPacotesAcumulados + " pacotes acumulados");
                // The caller gets every held package in order, the current one last; removing the
                // entry and clearing the flag lets the next terminal entry start a new
                // accumulation. On an exception the caller's list stays as it was.
                ListaVeiculosPacotes = PacotesAcumulados[pLinhaTabela.CODIGO];
                PacotesAcumulados.Remove(pLinhaTabela.CODIGO);
                controlador.AcumulandoPacotesEntrada = false;
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidarPacotesNumeroPontos");
            }
        }

        /// <summary>
        /// A entrada num terminal que não é o vigente só vale depois de COMPRESSAO_ENTRADA_ATIVA (FCV ativada) ou
        /// COMPRESSAO_ENTRADA_INATIVA pontos seguidos dentro dele; os pontos antes disso ficam como fora.
        /// </summary>
        private void CompressaoPontos(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                ControladorLinha controlador = pLinhaTabela.ControladorLinha;
                LinhasEnlaceItinerarios enlace = pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalVigente].LinhasEnlaceItinerarios;
                // The threshold depends on whether the FCV is activated; null means 1, so the
                // first point inside counts at once.
                int compressao = (pLinhaTabela.LinhaJaFoiAtivada ? enlace.COMPRESSAO_ENTRADA_ATIVA : enlace.COMPRESSAO_ENTRADA_INATIVA) ?? 1;

                foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus.Where(h => !h.Apagado))
                {
                    // A point outside, or inside the current terminal, resets the run, so only
                    // consecutive points inside a new terminal count.
                    if (ponto.DentroTerminal != "T" || ponto.CodigoRegistroTerminal == controlador.CodigoTerminalVigente)
                    {
                        controlador.ContadorCompressao.Entrada = 0;
                        continue;
                    }

                    // Moving to a different candidate terminal restarts the count for it.
                    if (ponto.CodigoRegistroTerminal != controlador.CodigoRegTerminalCompressao)
                    {
                        controlador.CodigoRegTerminalCompressao = ponto.CodigoRegistroTerminal;
                        controlador.ContadorCompressao.Entrada = 0;
                    }
                    controlador.ContadorCompressao.Entrada++;

                    // The counter lives in the controller, so a run can span packages. Example:
                    // threshold 3: the first two points inside the new terminal are rewritten as
                    // outside on the current terminal and the third stays inside.
                    if (controlador.ContadorCompressao.Entrada < compressao)
                    {
                        ponto.DentroTerminal = "F";
                        ponto.CodigoRegistroTerminal = controlador.CodigoTerminalVigente;
                        ponto.IndiceRegistroTerminal = controlador.IndiceTerminalVigente;
                        ponto.CodigoGrupoEntidade = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro CompressaoPontos");
            }
        }

        /// <summary>
        /// Dentro do terminal vigente, guarda o último ponto parado (ou a até DistanciaMetrosPontoSaida do último parado):
        /// é a hora de saída quando for depois da chegada.
        /// </summary>
        private void GetPontoSaida(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            // No catch here: an exception goes to the caller.
            ControladorLinha controlador = pLinhaTabela.ControladorLinha;
            foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus)
            {
                // Only points inside the current terminal at or after its arrival count; with no
                // arrival recorded the bound is DateTime.MinValue and every such point counts.
                if (ponto.Apagado || ponto.DentroTerminal != "T" || ponto.CodigoRegistroTerminal != controlador.CodigoTerminalVigente
                    || ponto.DataHora < pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalVigente].HORA_REALIZADA_CHEGADA.GetValueOrDefault())
                    continue;

                // A point marked stopped, or a point within DistanciaMetrosPontoSaida of the last
                // stopped point once there is one, becomes the new last stopped point. Slow
                // movement near the stop therefore keeps moving it forward; ValidarSaida uses its
                // DataHora.
                if ((ponto.Parado ?? "").Trim() == "T"
                    || (controlador.ParadaUltimoPonto.DataHora > DateTime.MinValue && Utils.DistanciaLatLng(controlador.ParadaUltimoPonto, ponto.PontoGLatLng) <= Cfg.DistanciaMetrosPontoSaida))
                    controlador.ParadaUltimoPonto = ponto.PontoGLatLng;
            }
        }

        /// <summary>
        /// Ponto fora de terminal com o veículo no terminal vigente: depois de TERMINAL_SAIDA pontos fora, consolida a saída
        /// (último ponto parado depois da chegada, ou o primeiro ponto fora), grava, gera os alarmes de saída adiantada e
        /// atrasada, e abre a operação realizada da FCV.
        /// </summary>
        private void ValidarSaida(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela)
        {
            try
            {
                ControladorLinha controlador = pLinhaTabela.ControladorLinha;
                // Works only while the controller has the vehicle inside the current terminal.
                if (!controlador.DentroTerminal) return;

                int indice = controlador.IndiceTerminalVigente;
                LinhaTerminal terminal = pLinhaTabela.LinhasTerminais[indice];
                // The first point of the outside run is kept for the departure time fallback and
                // for the odometer and hour meter values.
                if (controlador.ContadorTerminal.Saida == 0)
                    controlador.PrimeiroPontoFora = Ponto;
                controlador.ContadorTerminal.Saida++;
                // Departure is confirmed only after TERMINAL_SAIDA calls (default 1) since the
                // counter was last reset.
                if (controlador.ContadorTerminal.Saida < (terminal.LinhasEnlaceItinerarios.TERMINAL_SAIDA ?? 1))
                    return;

                // Once confirmed, the state changes to outside and the forecast points are
                // cleared, so the next segment's forecast starts with no old points; this happens
                // even when the branch below returns.
                controlador.ContadorTerminal.Saida = 0;
                controlador.DentroTerminal = false;
                controlador.SaiuTerminal = controlador.LinhaTabelaAtuSaiuTerm = controlador.LinhaTabelaAtualizada = true;
                controlador.ListaPontosCalculoPrevisaoChegada.Clear();

                // No departure is written for cancelled, suppressed or plan-break terminals, for a
                // departure already recorded, or for the last terminal.
                if (terminal.SaidaAnulada || terminal.SaidaSuprimida || terminal.SaidaQuebraPlanejamento
                    || terminal.HORA_REALIZADA_SAIDA.GetValueOrDefault() > DateTime.MinValue || indice == pLinhaTabela.LinhasTerminais.Count - 1)
                    return;

                HistoricoBusNet fora = controlador.PrimeiroPontoFora;
                // The last stopped point wins when it is after the arrival. Example: arrival
                // 07:50, last stop 07:58, first outside 08:00 gives 07:58. With no arrival
                // recorded the comparison is false and 08:00 is used.
                DateTime saida = controlador.ParadaUltimoPonto.DataHora > terminal.HORA_REALIZADA_CHEGADA ? controlador.ParadaUltimoPonto.DataHora : fora.DataHora;
                // GMT uses the first outside point's offset: local 08:00 with GMT 11:00 is +3h, so
                // a departure at 07:58 gives 10:58.
                DateTime saidaGmt = saida + (fora.DataHora_Gmt - fora.DataHora);
                LogProcessamento.Log("ValidarSaida - terminal " + terminal.CODIGO + " saída = " + saida);

                terminal.HORA_REALIZADA_SAIDA = saida;
                terminal.CODIGO_VEICULO_SAIDA = pLinhaTabela.CodigoVeiculo;
                terminal.HODOMETRO_SAIDA = fora.Hodometro;
                terminal.HORIMETRO_SAIDA = fora.Horimetro;
                terminal.HODOMETRO_SOBRA_SAIDA = fora.HodometroSobra;
                DAOProcessamento.AtualizarLinhaTabelaTerminais(new
                {
                    terminal.CODIGO,
                    HORA_REALIZADA_SAIDA = saida,
                    SAIDA_REPROCESSO = controlador.Reprocesso.ToBString(),
                    terminal.CODIGO_VEICULO_SAIDA,
                    terminal.HODOMETRO_SAIDA,
                    terminal.HORIMETRO_SAIDA,
                    terminal.HODOMETRO_SOBRA_SAIDA
                }, true);

                // No early or late alarm when GaragemPrimeiroUltimo returns true for this
                // terminal, or when no departure is planned.
                if (!GaragemPrimeiroUltimo(pLinhaTabela, indice) && terminal.HORA_PREVISTA_SAIDA.HasValue)
                    ControleAlarmeSaida(fora, saida, saidaGmt, pLinhaTabela, terminal);

                // The realized operation is opened once per CODIGO_OPERACAO of the terminal.
                if (!controlador.ListaVeiculosOperacaoRealizada.Any(x => x.CODIGO_OPERACAO == terminal.CODIGO_OPERACAO))
                    IniciaVeiculoOperacaoRealizada(saidaGmt, pLinhaTabela, indice);
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidarSaida");
            }
        }

        private void ControleAlarmeSaida(HistoricoBusNet Ponto, DateTime saida, DateTime saidaGmt, LinhaTabela pLinhaTabela, LinhaTerminal terminal)
        {
            ConfiguracoesPadroesEmpresa config = pLinhaTabela.ConfiguracoesPadroes;
            DateTime prevista = terminal.HORA_PREVISTA_SAIDA.Value;
            // Late means after planned time plus the link tolerance plus the company delta.
            // Example: planned 08:00, tolerance 00:03, delta 00:02: late only after 08:05. Early
            // works the same way in the other direction (tolerance 00:02 and no delta: early
            // before 07:58).
            bool atrasada = saida > prevista + terminal.LinhasEnlaceItinerarios.TOLERANCIA_SAIDA_ATRASADA.GetValueOrDefault().TimeOfDay + config.BUS_TOLER_DELTA_SAIDA_ATRASADA.GetValueOrDefault().TimeOfDay;
            bool adiantada = saida + terminal.LinhasEnlaceItinerarios.TOLERANCIA_SAIDA_ADIANTADA.GetValueOrDefault().TimeOfDay + config.BUS_TOLER_DELTA_SAIDA_ADIANTADA.GetValueOrDefault().TimeOfDay < prevista;
            // Inside the window nothing is written and flags already set stay as they are.
            if (!atrasada && !adiantada) return;

            terminal.SaidaAtrasada = atrasada;
            terminal.SaidaAdiantada = adiantada;
            DAOProcessamento.AtualizarLinhaTabelaTerminais(new { terminal.CODIGO, SAIDA_ATRASADA = atrasada.ToBString(), SAIDA_ADIANTADA = adiantada.ToBString() }, true);
            LogProcessamento.Log("Alarme saída " + (atrasada ? "atrasada" : "adiantada") + " terminal " + terminal.CODIGO);

            // Extra alarm data: the line code, then the code of the first shape of the terminal's
            // group entity when there is one.
            List<string> Adicionais = new List<string>();
            Adicionais.Add(pLinhaTabela.CODIGO_LINHA.ToString());
            GEntidade entidade = pLinhaTabela.LinhasEntidadesGLinhaTodas.Entidades.FirstOrDefault(x => x.Codigo == terminal.CODIGO_GRUPO_ENTIDADE);
            if (entidade != null && entidade.Formas != null && entidade.Formas.Count > 0)
                Adicionais.Add(entidade.Formas[0].Codigo.ToString());

            // Without a planned GMT time, the local planned time is passed in its place.
            Comp_Metodos.GerarAlarme(atrasada ? (int)ERegraOrigem.SaidaAtrasada : (int)ERegraOrigem.SaidaAdiantada, pLinhaTabela.CODIGO, terminal.CODIGO, terminal.CODIGO, Ponto.Latitude, Ponto.Longitude, Ponto.Velocidade,
                pLinhaTabela.CodigoEmpresa, pLinhaTabela.CodigoVeiculo, terminal.CODIGO_OPERACAO ?? 0, pLinhaTabela.CodigoDispositivo, saida, Adicionais,
                prevista, saidaGmt, terminal.HORA_PREVISTA_SAIDA_GMT.GetValueOrDefault(prevista));

            // The PLEDS command needs both the company flag for that direction and the FCV's
            // Envia_Comando_Pleds.
            if ((atrasada ? config.BUS_COMANDO_PLEDS_SAIDA_AT : config.BUS_COMANDO_PLEDS_SAIDA_AD).ToSBool() && pLinhaTabela.Envia_Comando_Pleds)
                Comp_Metodos.EnviarComandoPleds(pLinhaTabela.CodigoVeiculo, pLinhaTabela.CodigoDispositivo,
                    atrasada ? Cfg.Pleds.ComandoPleds_SaidaAtrasada : Cfg.Pleds.ComandoPleds_SaidaAdiantada, pLinhaTabela.NumeroSerie, Ponto.DataHora);
        }

        /// <summary>
        /// Supressão de viagem: o veículo chegou ao terminal final sem passar pelos terminais entre o inicial e ele, que ficam
        /// com chegada e saída suprimidas (e a saída do inicial, com incluiSaidaIni).
        /// </summary>
        private void setRegisrosTerminaisSuprimidos(int codTerminalIni, int codTerminalFim, LinhaTabela pLinhaTabela, bool incluiSaidaIni)
        {
            int inicial = pLinhaTabela.LinhasTerminais.FindIndex(x => x.CODIGO == codTerminalIni);
            int final = pLinhaTabela.LinhasTerminais.FindIndex(x => x.CODIGO == codTerminalFim);
            // Math.Max keeps the start at 0 when the first terminal is not found; an end that is
            // not found (-1) means no iteration. Example: start index 1, end 4: without
            // incluiSaidaIni, 2 and 3 get arrival and departure suppressed; with it, index 1 also
            // gets departure only.
            for (int i = Math.Max(incluiSaidaIni ? inicial : inicial + 1, 0); i < final; i++)
            {
                LinhaTerminal terminal = pLinhaTabela.LinhasTerminais[i];
                terminal.SaidaSuprimida = true;
                terminal.SAIDA_SUPRIMIDA = "T";
                // The first terminal was reached, so only its departure is suppressed, never its
                // arrival.
                if (i > inicial)
                {
                    terminal.ChegadaSuprimida = true;
                    terminal.CHEGADA_SUPRIMIDA = "T";
                }
                DAOProcessamento.AtualizarLinhaTabelaTerminais(new { terminal.CODIGO, terminal.CHEGADA_SUPRIMIDA, terminal.SAIDA_SUPRIMIDA }, true);
            }
            // The FCV is marked as updated even when the loop did nothing.
            pLinhaTabela.ControladorLinha.LinhaTabelaAtualizada = true;
        }

        #endregion

        #region Pontos de ônibus

        /// <summary>
        /// Abertura de porta fora de terminal com a FCV ativada: registra a parada no ponto de ônibus (ou aprende o ponto).
        /// Com cartões RFID lidos, registra os cartões no terminal, no ponto de ônibus da parada, ou guarda o ponto da
        /// abertura de porta quando não há ponto de ônibus.
        /// </summary>
        private void CriarPontoOnibus(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            // Points of an FCV that is not activated neither create stops nor record cards.
            if (!pLinhaTabela.LinhaJaFoiAtivada) return;
            // Every point of the package uses the terminal that is current at call time.
            LinhaTerminal LTerm = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente];

            foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus.Where(h => !h.Apagado))
            {
                try
                {
                    // Cards read inside a terminal go to the terminal the point was tagged with,
                    // which can differ from LTerm.
                    if (ponto.DentroTerminal == "T")
                    {
                        if (ponto.ListaRFID.Count > 0)
                            RegistraRFIDLinhaTerminal(ponto.CodigoRegistroTerminal, ponto.ListaRFID, ponto.DataHora);
                        continue;
                    }

                    // Called for every non-deleted point outside a terminal, with or without
                    // cards.
                    ProcessaSemRFID(ponto, Veiculo, LTerm, pLinhaTabela);
                    if (ponto.ListaRFID.Count == 0) continue;

                    int codigoEnlacePontoOnibus = LTerm.GetEntidadePontoOnibusEnlace(ponto.PontoGLatLng).CODIGO;
                    // Link code 0 or less matches no stop, so the cards go to the door-opening
                    // point instead.
                    LinhaTerminalPontoOnibus parada = LTerm.ListaLinhasTerminaisPontoOnibus.FirstOrDefault(x => codigoEnlacePontoOnibus > 0 && x.CODIGO_LINHA_ENL_PONTO_ONIBUS == codigoEnlacePontoOnibus);
                    if (parada != null)
                        RegistraRFIDPontoOnibus(parada.CODIGO, ponto.ListaRFID, ponto.DataHora);
                    else
                        SetaPontoAberturaPorta(pLinhaTabela, LTerm, ponto);
                }
                catch (Exception ex)
                {
                    // Caught per point, so one failing point does not skip the rest of the
                    // package.
                    LogProcessamento.Error(ex, "Erro CriarPontoOnibus");
                }
            }
        }

        /// <summary>
        /// Ponto de ônibus do enlace em que cada ponto fora de terminal está (na forma do ponto de ônibus ou a até
        /// DistanciaMaxPontoOnibus_PontoHistorico dele): registra a hora de passagem.
        /// </summary>
        private void GeoreferenciamentoPontosOnibus(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            // Passages are recorded only for activated FCVs, along the current terminal's stops.
            if (!pLinhaTabela.LinhaJaFoiAtivada) return;
            LinhaTerminal LTerm = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente];

            foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus.Where(h => !h.Apagado && h.DentroTerminal != "T"))
            {
                try
                {
                    int distancia;
                    // Inside a stop shape the distance is 0; otherwise the nearest stop is looked
                    // up and must be within DistanciaMaxPontoOnibus_PontoHistorico.
                    LinhasEnlacesPontosOnibus pontoOnibus = LTerm.GetEntidadePontoOnibusEnlace(ponto.PontoGLatLng);
                    if (pontoOnibus.entidade == null)
                        pontoOnibus = LTerm.BuscaPontoOnibusProximo(ponto.PontoGLatLng, out distancia);
                    else
                        distancia = 0;
                    if (pontoOnibus == null || pontoOnibus.entidade == null || distancia > Cfg.DistanciaMaxPontoOnibus_PontoHistorico)
                        continue;

                    // A point keeps the first stop code it was given.
                    if (ponto.CodigoPontoOnibus == 0)
                        ponto.CodigoPontoOnibus = pontoOnibus.entidade.CODIGO_GRUPO;

                    LinhaTerminalPontoOnibus passagem = LTerm.ListaLinhasTerminaisPontoOnibus.FirstOrDefault(x => x.CODIGO_LINHA_ENL_PONTO_ONIBUS == pontoOnibus.CODIGO);
                    // First time at this stop: the passage is inserted and kept in the terminal's
                    // list; a passage without a time gets this point's time; one that already has
                    // a time is skipped, so each stop keeps its first passage and raises its
                    // events once.
                    if (passagem == null)
                    {
                        passagem = new LinhaTerminalPontoOnibus { CODIGO_LINHA_TERMINAL = LTerm.CODIGO, CODIGO_LINHA_ENL_PONTO_ONIBUS = pontoOnibus.CODIGO, HORA_REALIZADA_PASSAGEM = ponto.DataHora };
                        DAOProcessamento.InserirLinhaTerminalPontoOnibus(passagem, true);
                        LTerm.ListaLinhasTerminaisPontoOnibus.Add(passagem);
                    }
                    else if (passagem.HORA_REALIZADA_PASSAGEM.GetValueOrDefault() == DateTime.MinValue)
                    {
                        passagem.HORA_REALIZADA_PASSAGEM = ponto.DataHora;
                        DAOProcessamento.AtualizarLinhaTerminalPontoOnibus(new { passagem.CODIGO, passagem.HORA_REALIZADA_PASSAGEM }, true);
                    }
                    else
                        continue;

                    // The passage is sent both to ContainerEventos and to the real-time event
                    // accumulator started in Program.
                    ContainerEventos.AddLinhaTerminalPontoOnibus(passagem, LTerm.CODIGO_LINHAS_TABELAS);
                    AcumulaEventosCarga.Instance.AddLinhaTerminalPontoOnibus(LTerm, passagem);
                }
                catch (Exception ex)
                {
                    LogProcessamento.Error(ex, "Erro GeoreferenciamentoPontosOnibus");
                }
            }
        }

        #endregion

        #region Itinerário e previsão de chegada

        /// <summary>Rotograma com restrição de horário: alarme 22 uma vez por rotograma quando o ponto está no horário restrito.</summary>
        private void ValidaRotogramaRestricaoHorario(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            try
            {
                // A position past the end of the itinerary list has no rotogram to check.
                if (posicaoItinerario > ListaItinerariosCoordenadas.Count - 1) return;

                LinhaRotograma rotograma = ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS;
                // Only rotograms with a time restriction count; the last rotogram alarmed is
                // stored, so the same one alarms again only after another one has.
                if (ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA <= 0 || rotograma == null || !rotograma.RestricaoHorarioPossui
                    || pLinhaTabela.ControladorLinha.AlarmeRestricaoHorarioCodigoRotograma == rotograma.CODIGO)
                    return;

                TimeSpan hora = Ponto.DataHora.TimeOfDay;
                TimeSpan de = rotograma.RESTRICAOHORARIO_DE.GetValueOrDefault().TimeOfDay, ate = rotograma.RESTRICAOHORARIO_ATE.GetValueOrDefault().TimeOfDay;
                // Bounds are inclusive and a window past midnight is handled: 08:00–18:00 lets
                // 12:00 through; 22:00–05:00 lets 03:00 through and stops 12:00, which is both
                // before 22:00 and after 05:00.
                if (de <= ate ? hora < de || hora > ate : hora < de && hora > ate) return;

                pLinhaTabela.ControladorLinha.AlarmeRestricaoHorarioCodigoRotograma = rotograma.CODIGO;
                List<string> Mensagem = new List<string>();
                Mensagem.Add(rotograma.CODIGO.ToString());
                Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                // Passes the point's local time, local time plus one second, GMT time and GMT plus
                // one second.
                Comp_Metodos.GerarAlarme((int)ERegraOrigem.RotogramaRestricaoDeHorario, pLinhaTabela.CODIGO, pLinhaTabela.ControladorLinha.CodigoTerminalVigente, pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                    Ponto.Latitude, Ponto.Longitude, Ponto.Velocidade, pLinhaTabela.CodigoEmpresa, pLinhaTabela.CodigoVeiculo,
                    pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0,
                    pLinhaTabela.CodigoDispositivo, Ponto.DataHora, Mensagem, Ponto.DataHora.AddSeconds(1d), Ponto.DataHora_Gmt, Ponto.DataHora_Gmt.AddSeconds(1d));
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidaRotogramaRestricaoHorario");
            }
        }

        /// <summary>
        /// Guarda o ponto no itinerário (hora, distância percentual restante e metros) para a previsão de chegada; com
        /// PrevisaoChegadaPercentualAcumulo, só os dos últimos tantos por cento do trecho.
        /// </summary>
        private void ValidarPontosCalculoPrevisaoChegada(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, int posicao, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            List<TPontosCalculoPrevisaoChegada> pontos = pLinhaTabela.ControladorLinha.ListaPontosCalculoPrevisaoChegada;
            // A point with the same time already stored is not added again.
            if (pontos.Any(x => x.DataHora == Ponto.DataHora)) return;

            double percentual = ListaItinerariosCoordenadas[posicao].DISTANCIAPERCENTUAL;
            pontos.Add(new TPontosCalculoPrevisaoChegada { DataHora = Ponto.DataHora, DistanticaPercentual = percentual, DistanciaMetros = ListaItinerariosCoordenadas[posicao].DISTANCIA });
            // DISTANCIAPERCENTUAL is what remains of the segment, so it falls as the vehicle
            // moves; points more than the setting above the current value are removed. Example:
            // setting 30 and current 40 removes points above 70.
            if (Cfg.PrevisaoChegadaPercentualAcumulo > 0)
                pontos.RemoveAll(x => x.DistanticaPercentual - percentual > Cfg.PrevisaoChegadaPercentualAcumulo);
        }

        /// <summary>
        /// Previsão de chegada ao próximo terminal pelo último ponto no itinerário: pelo ritmo dos pontos guardados desde a
        /// saída, depois de percorrido BUS_PERCENTUAL_CALC_PREVISAO do trecho, senão pelo tempo previsto do itinerário.
        /// Fora dos deltas da empresa em relação à chegada prevista é inconformidade (com comando PLEDS, um por trecho).
        /// </summary>
        private void ValidarPrevisaoChegada(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                ControladorLinha controlador = pLinhaTabela.ControladorLinha;
                // Forecasts only for an activated, unfinished FCV travelling between terminals
                // with a next terminal.
                if (!pLinhaTabela.LinhaJaFoiAtivada || pLinhaTabela.DATA_HORA_FIM_REALIZADO.GetValueOrDefault() > DateTime.MinValue
                    || controlador.DentroTerminal || controlador.IndiceTerminalProximo < 0)
                    return;

                // The newest non-deleted point with a non-negative itinerary percentage drives the
                // forecast.
                HistoricoBusNet ponto = Veiculo.ListaHistoricosBus.LastOrDefault(h => !h.Apagado && h.DistanciaPercentual >= 0);
                LinhaTerminal proximo = pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalProximo];
                if (ponto == null || !proximo.HORA_PREVISTA_CHEGADA.HasValue) return;

                List<TPontosCalculoPrevisaoChegada> pontos = controlador.ListaPontosCalculoPrevisaoChegada;
                // Percentage covered between the oldest and newest stored points; fewer than two
                // points means 0.
                double percorrido = pontos.Count > 1 ? pontos.First().DistanticaPercentual - pontos.Last().DistanticaPercentual : 0;
                double segundos;
                // Rate method once enough of the segment is covered (a null setting means any
                // positive value). Example: stored 80% then 60% over 600 s and 30% left: 600 × 30
                // / 20 = 900 s, forecast at the point's time plus 15 min. Otherwise the planned
                // itinerary time is used, and with neither, no forecast.
                if (percorrido > 0 && percorrido >= pLinhaTabela.ConfiguracoesPadroes.BUS_PERCENTUAL_CALC_PREVISAO.GetValueOrDefault())
                    segundos = (pontos.Last().DataHora - pontos.First().DataHora).TotalSeconds * ponto.DistanciaPercentual / percorrido;
                else if (ponto.TempoPrevistoItinerario > 0)
                    segundos = ponto.TempoPrevistoItinerario;
                else
                    return;

                DateTime previsao = ponto.DataHora.AddSeconds(segundos);
                // Late or early against the next terminal's planned arrival, widened by the
                // company deltas (null delta means 0).
                bool atrasada = previsao > proximo.HORA_PREVISTA_CHEGADA.Value + pLinhaTabela.ConfiguracoesPadroes.BUS_PREVISAO_DELTA_CHEGADA_AT.GetValueOrDefault().TimeOfDay;
                bool adiantada = previsao < proximo.HORA_PREVISTA_CHEGADA.Value - pLinhaTabela.ConfiguracoesPadroes.BUS_PREVISAO_DELTA_CHEGADA_AD.GetValueOrDefault().TimeOfDay;
                ponto.DataHoraPrevisaoChegada = previsao;
                ponto.InconformidadePrevisaoChegada = atrasada || adiantada;

                // The FCV is pushed out only when the forecast moves 60 s or more from the last
                // pushed value, or conformity changes; smaller changes stay on the point.
                if (Math.Abs((previsao - controlador.HistAtualizacaoDataHoraPrevisaoChegada).TotalSeconds) >= 60
                    || controlador.HistAtualizacaoInconformidadePrevisaoChegada != ponto.InconformidadePrevisaoChegada)
                {
                    controlador.HistAtualizacaoDataHoraPrevisaoChegada = previsao;
                    controlador.HistAtualizacaoInconformidadePrevisaoChegada = ponto.InconformidadePrevisaoChegada;
                    controlador.EnviaHistoricoComLinhaTabela = true;
                    controlador.LinhaTabelaAtualizada = true;
                    LogProcessamento.Log("ValidarPrevisaoChegada - FCV " + pLinhaTabela.CODIGO + " chegada prevista em " + previsao);
                }

                // comando PLEDS da previsão fora do horário, um por trecho
                DateTime saida = pLinhaTabela.LinhasTerminais[controlador.IndiceTerminalVigente].HORA_REALIZADA_SAIDA.GetValueOrDefault();
                // A command sent before this segment's departure allows a new one. Example:
                // departure 08:00, last late command 07:40: one is sent at 08:20 and stamped
                // 08:20, and no other late command follows until a later departure.
                DateTime enviou = atrasada ? controlador.DataHoraEnviouComandoPrevisaoChegadaAtrasada : controlador.DataHoraEnviouComandoPrevisaoChegadaAdiantada;
                if ((atrasada || adiantada) && enviou < saida && pLinhaTabela.Envia_Comando_Pleds
                    && (atrasada ? pLinhaTabela.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_PREVISAO_AT : pLinhaTabela.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_PREVISAO_AD).ToSBool())
                {
                    if (atrasada) controlador.DataHoraEnviouComandoPrevisaoChegadaAtrasada = ponto.DataHora;
                    else controlador.DataHoraEnviouComandoPrevisaoChegadaAdiantada = ponto.DataHora;
                    Comp_Metodos.EnviarComandoPleds(pLinhaTabela.CodigoVeiculo, pLinhaTabela.CodigoDispositivo,
                        atrasada ? Cfg.Pleds.ComandoPleds_PrevisaoAtrasada : Cfg.Pleds.ComandoPleds_PrevisaoAdiantada, pLinhaTabela.NumeroSerie, ponto.DataHora);
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidarPrevisaoChegada");
            }
        }

        /// <summary>Guarda os pontos processados na FCV e nos históricos usados pelo comboio e pela criação de pontos de ônibus.</summary>
        private void AdicionarHistoricosLinha(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            // Deleted points are not stored.
            foreach (HistoricoBusNet ponto in Veiculo.ListaHistoricosBus.Where(h => !h.Apagado))
            {
                // The point object itself is added to the FCV's stored history.
                pLinhaTabela.HistoricosArmazenados.Add(ponto);
                // CODIGO_REGISTRO_TERMINAL comes from CodigoRegistroTerminalVigente, a different
                // property from the CodigoRegistroTerminal set during terminal matching.
                LinhasHistorico historico = new LinhasHistorico
                {
                    DATA_HORA = ponto.DataHora,
                    LATITUDE = ponto.Latitude,
                    LONGITUDE = ponto.Longitude,
                    PROCESSADO = "F",
                    CODIGO_REGISTRO_TERMINAL = ponto.CodigoRegistroTerminalVigente,
                    CODIGO_PONTO_ONIBUS = ponto.CodigoPontoOnibus,
                    DISTANCIA_PERCENTUAL = ponto.DistanciaPercentual,
                    IDENTIFICADOR_TERMINAL = ponto.IdentificadorTerminal,
                    IDENTIFICADOR_PROXIMO_TERMINAL = ponto.IdentificadorTerminalProximo,
                    IDENTIFICADOR_ITINERARIO = ponto.IdentificadorItinerario,
                    DENTRO_TERMINAL = ponto.DentroTerminal,
                    DENTRO_ENTIDADE_TERMINAL = ponto.DentroEntidadeTerminal,
                    LINHAS_COMBOIO = "",
                    DATA_HORA_PREVISAO_CHEGADA = ponto.DataHoraPrevisaoChegada,
                    INCONFORMIDADE_PREVISAO_CHEGADA = ponto.InconformidadePrevisaoChegada,
                    DENTRO_ITINERARIO = ponto.DentroItinerario,
                    DistanciaIti = ponto.DistanciaIti
                };
                // The same LinhasHistorico instance goes to both lists, so a change made through
                // one list shows in the other.
                pLinhaTabela.ControladorLinha.LinhasHistoricosComboio.Add(historico);
                pLinhaTabela.ControladorLinha.LinhasHistoricosPontoOnibus.Add(historico);
            }
        }

        #endregion
    }
}
