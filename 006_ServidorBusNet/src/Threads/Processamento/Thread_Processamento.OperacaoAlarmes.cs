/*
 * Opens a vehicle's realized-operation record on a line table and raises arrival alarms for it,
 * with all state reached through the LinhaTabela and its ControladorLinha plus shared Comp_
 * collections. IniciaVeiculoOperacaoRealizada first closes any open realized-operation records for
 * the vehicle: those tied to line-table executions and the controlled-displacement ones. It then
 * inserts a new record, keeps it in memory and publishes it to the event containers.
 * ChegouAdiantado marks a terminal as reached early, persists that flag and raises an alarm, and
 * can also send a PLEDS command. GerarAlarmesAcumulados emits every alarm queued in the line
 * controller and then empties the queue.
 */
#region .NET DLLs

using System;
using System.Collections.Generic;
using System.Linq;

#endregion

#region BusNet DLLs

using DataAcces.DAO;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using ServicoLinhasTempoReal;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;
using TempoRealEventos;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Alarme;
using Dalnolia.Core.Utils.Extensions;
using LogBusNet.log;

#endregion

#region Documentacao

/// <summary>
/// 		[Responsabilidade]
/// 				Pegar os pontos dos veiculos e armazenar na lista correspondente
/// 				Para cada linha monitorada, verifica se algum veiculo da linha terminou o seu percurso
/// 				Gerar alarmes
/// </summary>

#endregion

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        #region Constructors

        /// <summary>
        /// pIndiceRegistroTerminal must index pLinhaTabela.LinhasTerminais. Any exception is caught
        /// and logged, so database updates done before the failure stay applied.
        /// </summary>
        private void IniciaVeiculoOperacaoRealizada(DateTime pDataHora, LinhaTabela pLinhaTabela, Int32 pIndiceRegistroTerminal)
        {
            try
            {
                #region Fecha VeiculosOperacaoRealizada para este veiculo em outras instancias de execucao

                // Records are fetched by vehicle code, so records opened for this vehicle by other
                // line-table executions are closed here.
                List<VeiculosOperacaoRealizada> ListaVeiculosOperacaoRealizada = Comp_DaoCarregamento.daoCarregamento.GetVeiculosOperacaoRealizadaPorVeiculo(pLinhaTabela.CodigoVeiculo);

                foreach (VeiculosOperacaoRealizada VeiOpRealizada in ListaVeiculosOperacaoRealizada)
                {
                    // Clears the whole in-memory list of every line table whose CODIGO matches the
                    // record, not just the entries of this vehicle.
                    foreach (LinhaTabela l in Comp_LinhasTabelas.ListaLinhasTabelas)
                    {
                        if (l.CODIGO == VeiOpRealizada.CODIGO_LINHA_TABELA)
                        {
                            l.ControladorLinha.ListaVeiculosOperacaoRealizada.Clear();
                        }
                    }

                    // Closes the old record one second before the new start, so intervals never
                    // overlap: a new start at 10:00:00 closes the old record at 09:59:59.
                    DAOProcessamento.AtualizaVeiculosOperacaoRealizada(new { VeiOpRealizada.CODIGO, DATA_HORA_ULTIMA_ATUALIZACAO = pDataHora.AddSeconds(-1) });
                }
                #endregion

                #region Fecha VeiculosOperacaoRealizada de deslocamento controlado (fim da cauda ou saida da garagem)

                ListaVeiculosOperacaoRealizada = Comp_DaoCarregamento.daoCarregamento.GetVeiOpRealizadaDeslocamentoPorVeiculo(pLinhaTabela.CodigoVeiculo);

                foreach (VeiculosOperacaoRealizada VeiOpRealizada in ListaVeiculosOperacaoRealizada)
                {
                    // Drops every entry of this vehicle from the shared default-configuration
                    // list, not only the entry matching this record.
                    Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.RemoveAll(x => x.CODIGO_VEICULO == VeiOpRealizada.CODIGO_VEICULO);

                    DAOProcessamento.AtualizaVeiculosOperacaoRealizada(new { VeiOpRealizada.CODIGO, DATA_HORA_ULTIMA_ATUALIZACAO = pDataHora.AddSeconds(-1) });

                    // Asks the line table to generate the end-of-displacement operation, limited
                    // to the old record's last-update time. That time is read from the object
                    // loaded earlier, not from the value just written.
                    // DATA_HORA_ULTIMA_ATUALIZACAO must have a value. When several records match,
                    // each one is persisted, and the last one sets the final limit.
                    pLinhaTabela.GERAR_OP_REAL_FIMFCV = "T";
                    pLinhaTabela.OP_REAL_FIMFCV_DATALIMITE = VeiOpRealizada.DATA_HORA_ULTIMA_ATUALIZACAO.Value;

                    DAOProcessamento.AtualizarLinhaTabela(new { pLinhaTabela.CODIGO, pLinhaTabela.GERAR_OP_REAL_FIMFCV, pLinhaTabela.OP_REAL_FIMFCV_DATALIMITE });
                }

                #endregion

                #region Inicia nova VeiculosOperacaoRealizada

                // The new record starts and is last updated at the same instant. CODIGO_OPERACAO
                // falls back to 0 when the terminal has none.
                VeiculosOperacaoRealizada VeiculosOperacaoRealizada = new VeiculosOperacaoRealizada()
                {
                    CODIGO_VEICULO = pLinhaTabela.CodigoVeiculo,
                    CODIGO_OPERACAO = pLinhaTabela.LinhasTerminais[pIndiceRegistroTerminal].CODIGO_OPERACAO ?? 0,
                    CODIGO_LINHA_TABELA = pLinhaTabela.CODIGO,
                    DATA_HORA_INI = pDataHora,
                    DATA_HORA_ULTIMA_ATUALIZACAO = pDataHora,
                    INSTANCIA_EXECUCAO_FCV = pLinhaTabela.INSTANCIA_EXECUCAO,
                    APAGADO = "F"
                };

                // Inserted first, then added to the controller list and to both event sinks, so
                // memory and events only see a record once it is stored.
                DAOProcessamento.InserirVeiculosOperacaoRealizada(VeiculosOperacaoRealizada);
                pLinhaTabela.ControladorLinha.ListaVeiculosOperacaoRealizada.Add(VeiculosOperacaoRealizada);

                ContainerEventos.AddVeiOpRealizada(VeiculosOperacaoRealizada);
                AcumulaEventosCarga.Instance.AddVeiculosOpRealizadasAtu(VeiculosOperacaoRealizada);

                #endregion
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro em IniciaVeiculoOperacaoRealizada");
            }
        }

        #endregion

        #region Processamento dos Pontos

        #region Gera alarmes

        /// <summary>
        /// i is the index of the terminal reached early. CodigoRegistroTerminalAnterior is reported
        /// as the alarm's origin terminal, and the current terminal is reported as its destination.
        /// </summary>
        private void ChegouAdiantado(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, Int32 i, Int32 CodigoRegistroTerminalAnterior)
        {
            pLinhaTabela.LinhasTerminais[i].ChegadaAdiantada = true;

            // The flag is persisted through ToBString, in the same "T"/"F" style used for the
            // other flag fields.
            DAOProcessamento.AtualizarLinhaTabelaTerminais(new { pLinhaTabela.LinhasTerminais[i].CODIGO, CHEGADA_ADIANTADA = pLinhaTabela.LinhasTerminais[i].ChegadaAdiantada.ToBString() });

            LogProcessamento.Log(" Alarme chegada adiantada" +
                    " CodigoRegistroTerminalAnterior : " + CodigoRegistroTerminalAnterior +
                    " pLinhaTabela.CodigoTerminalVigente : " + pLinhaTabela.ControladorLinha.CodigoTerminalVigente);

            List<String> Adicionais = new List<String>();
            Adicionais.Add(pLinhaTabela.CODIGO_LINHA.ToString());
            // The extra data always starts with the line code. The first shape code of the current
            // entity group is added only when that group is found and has shapes.
            GEntidade e = pLinhaTabela.LinhasEntidadesGLinhaTodas.Entidades.FirstOrDefault(x => x.Codigo == pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeVigente);

            if (e != null && e.Formas != null && e.Formas.Count > 0)
                Adicionais.Add(e.Formas[0].Codigo.ToString());

            // The operation code comes from the terminal at IndiceTerminalVigenteAnterior. The
            // expected arrival times, local and GMT, come from terminal i and must both have
            // values.
            Comp_Metodos.GerarAlarme((int)ERegraOrigem.ChegadaAdiantada,
                                               pLinhaTabela.CODIGO,
                                               CodigoRegistroTerminalAnterior,
                                               pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                               Ponto.Latitude,
                                               Ponto.Longitude,
                                               Ponto.Velocidade,
                                               pLinhaTabela.CodigoEmpresa,
                                               pLinhaTabela.CodigoVeiculo,
                                               pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigenteAnterior].CODIGO_OPERACAO ?? 0,
                                               pLinhaTabela.CodigoDispositivo,
                                               Ponto.DataHora,
                                               Adicionais,
                                               pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA.Value,
                                               Ponto.DataHora_Gmt,
                                               pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA_GMT.Value);

            // The command is sent only when both the default-configuration flag and the line's own
            // Envia_Comando_Pleds are set.
            if (pLinhaTabela.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_CHG_AD.ToSBool()
                && pLinhaTabela.Envia_Comando_Pleds)
                Comp_Metodos.EnviarComandoPleds(pLinhaTabela.CodigoVeiculo,
                                                     pLinhaTabela.CodigoDispositivo,
                                                     Cfg.Pleds.ComandoPleds_ChegadaAdiantada,
                                                     pLinhaTabela.NumeroSerie,
                                                     Ponto.DataHora);
        }

        /// <summary>
        /// Alarms are queued in ControladorLinha.AlarmesAcumulados elsewhere. This method emits
        /// them in queue order and resets the queue.
        /// </summary>
        private void GerarAlarmesAcumulados(LinhaTabela pLinhaTabela)
        {
            try
            {
                LogProcessamento.Log("pLinhaTabela.ControladorLinha.AlarmesAcumulados.Count = " + pLinhaTabela.ControladorLinha.AlarmesAcumulados.Count);

                for (int i = 0; i < pLinhaTabela.ControladorLinha.AlarmesAcumulados.Count; i++)
                {
                    // Each alarm uses its stored terminal code as both origin and destination. Its
                    // expected time is its point's time plus one second, for example a point at
                    // 08:15:30 is reported with an expected time of 08:15:31, in both local and
                    // GMT.
                    Comp_Metodos.GerarAlarme(pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].CodigoOrigemAlarme,
                                                  pLinhaTabela.CODIGO,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].CodigoTerminalVigente,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].CodigoTerminalVigente,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.Latitude,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.Longitude,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.Velocidade,
                                                  pLinhaTabela.CodigoEmpresa,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].CodigoVeiculo,
                                                  pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].IndiceTerminalVigente].CODIGO_OPERACAO ?? 0,
                                                  pLinhaTabela.CodigoDispositivo,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.DataHora,
                                                  pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Adicionais,
        pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.DataHora.AddSeconds(1),
        pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.DataHora_Gmt,
        pLinhaTabela.ControladorLinha.AlarmesAcumulados[i].Historico.DataHora_Gmt.AddSeconds(1));
                }

                // The queue is replaced by a new list only when it held alarms. If an emission
                // throws, the catch skips this step and the queue is left as it was.
                if (pLinhaTabela.ControladorLinha.AlarmesAcumulados.Count > 0)
                    pLinhaTabela.ControladorLinha.AlarmesAcumulados = new List<LinhaAlarmesAcumulados>();
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller goes on processing after a
                // failed flush.
                LogProcessamento.Error(ex, "Erro em GerarAlarmesAcumulados");
            }
        }
        #endregion

        #endregion

    }
}
