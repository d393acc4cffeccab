/*
 * Tracks each vehicle's realized-operation records (VeiculosOperacaoRealizada). It writes their
 * last-update time to the database at most once per configured interval, and it closes and
 * reprocesses a record once real-time data passes the line-table's FCV end limit. It also rejects
 * terminal-entry points reached too early on the itinerary, and selects the open line-tables that
 * apply to a vehicle. Small helpers reset, log and deep-copy history points and queue replicated
 * single-point vehicle packets. State is shared through the static lists of
 * Comp_ConfiguracoesPadroes and Comp_LinhasTabelas, each LinhaTabela's ControladorLinha and
 * ListaVeiculosTemp. Most methods catch and log exceptions instead of rethrowing.
 */
using AutoMapper;
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using Dalnolia.Core.Utils;
using Dalnolia.Core.Utils.Extensions;
using LogBusNet.log;
using Newtonsoft.Json;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Static, so one lock object is shared by every Thread_Processamento instance rather than
        /// one per instance.
        /// </summary>
        private static object s_LockInstancia = new object();


        /// <summary>
        /// Finds the vehicle's record in the global list. If it exists and DataHoraAtualiza is set,
        /// the update time is persisted, throttled. If there is no record, or DataHoraAtualiza is
        /// DateTime.MinValue, a new displacement record is started only when DaraHoraInicia is set
        /// and no line-table controller already holds one for this vehicle.
        /// </summary>
        private void VerificaVeiculoOpRealizadaDeslocamento(int CodigoVeiculo, DateTime DataHoraAtualiza, DateTime DaraHoraInicia)
        {
            LogProcessamento.Log(
                "VerificaVeiculoOpRealizadaDeslocamento - CodigoVeiculo = " + CodigoVeiculo.ToString() +
                " DataHoraAtualiza = " + DataHoraAtualiza.ToString() +
                " - DaraHoraInicia = " + DaraHoraInicia.ToString());

            try
            {
                // Looks in the global default-configuration list, not in the per-line controller
                // lists used in the else branch.
                VeiculosOperacaoRealizada rVeiculosOperacaoRealizada = 
                    Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada
                        .FirstOrDefault(l => l.CODIGO_VEICULO == CodigoVeiculo);

                if (rVeiculosOperacaoRealizada != null && DataHoraAtualiza > DateTime.MinValue)
                {
                    // Throttle: writes only when the new time is more than the configured minutes
                    // past the stored one. With 5 minutes and a stored 10:00, a time of 10:04
                    // gives 09:59 (no write), while 10:06 gives 10:01 (write).
                    if (DataHoraAtualiza.AddMinutes(-Cfg.TempoAtualizaVeiOperacaoRealizdaMin) >
                        rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO)
                    {
                        // The in-memory value is updated first so the next call compares against
                        // the time just written.
                        rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO = DataHoraAtualiza;

                        // Only CODIGO and the timestamp are passed, so only that column is meant
                        // to change for the row.
                        DAOProcessamento.AtualizaVeiculosOperacaoRealizada(
                            new { rVeiculosOperacaoRealizada.CODIGO, rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO }, true);
                    }
                }
                else if (DaraHoraInicia > DateTime.MinValue)
                {
                    // Flattens the records of every line-table's controller so a record held by
                    // any line counts.
                    List<VeiculosOperacaoRealizada> lVorTodos = 
                        Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.ControladorLinha.ListaVeiculosOperacaoRealizada).ToList();
                    
                    int nVorExistentes = lVorTodos.Count(l => l.CODIGO_VEICULO == CodigoVeiculo);

                    // Starting only on a zero count avoids creating a second record for a vehicle
                    // that already has one on some line.
                    if (nVorExistentes == 0)
                        Comp_Metodos.IniciaVeiOpRealizadaDeslocamento(DaraHoraInicia, CodigoVeiculo);
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro em ProcessaVeiculoOpRealizadaDeslocamento");
            }
        }

        /// <summary>
        /// For each history point of the vehicle marked inside a terminal ("T") of the next entity
        /// group, it checks whether the itinerary position reached is at least the terminal's
        /// configured position. Points reached too early are moved back to the current terminal. A
        /// negative configured position disables the check.
        /// </summary>
        private void ValidaPontoItiPermiteEntradaTerminal(VeiculoBusNet veiculoBusNet, LinhaTabela pLinhaTabela)
        {
            LogProcessamento.Log("ValidaPontoItiPermiteEntradaTerminal - Ponto.DataHora = ");

            try
            {
                // IndiceTerminalVigente must be a valid index into LinhasTerminais; an
                // out-of-range index throws and is only logged below.
                LinhaTerminal linhaTerminal = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente];

                foreach (HistoricoBusNet hAux in veiculoBusNet.ListaHistoricosBus)
                {
                    if (linhaTerminal.LinhasEnlaceItinerarios.ProximoTerminalVisivelIti_Posicao >= 0)
                    {
                        if (hAux.DentroTerminal == "T")
                        {
                            if (hAux.CodigoGrupoEntidade == pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeProximo)
                            {
                                // The permission latches: once it becomes true it is not
                                // recomputed, so every later point in the loop, and in later
                                // calls, is accepted.
                                if (!linhaTerminal.ProximoTerminalVisivelIti_Permitido)
                                {
                                    // Computes where on the itinerary this point lies;
                                    // PosicaoPerto is compared with the configured position.
                                    TItinerarioResult iRet = Comp_Metodos.GetItinerariosPonto(hAux, pLinhaTabela, false);

                                    linhaTerminal.ProximoTerminalVisivelIti_Permitido =
                                        iRet.DistanciaIti.PosicaoPerto >= linhaTerminal.LinhasEnlaceItinerarios.ProximoTerminalVisivelIti_Posicao;
                                }

                                // Checked again because the block above may have just set the
                                // flag.
                                if (!linhaTerminal.ProximoTerminalVisivelIti_Permitido)
                                {
                                    // The early point is reassigned to the current terminal and
                                    // its inside-terminal mark cleared, so it is no longer treated
                                    // as an entry into the next terminal.
                                    hAux.CodigoRegistroTerminal = pLinhaTabela.ControladorLinha.CodigoTerminalVigente;
                                    hAux.DentroTerminal = null;
                                    pLinhaTabela.ControladorLinha.LinhaTabelaAtualizada = false;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidaPontoItiPermiteEntradaTerminal");

            }
        }
    

            /// <summary>
            /// Here x indexes the vehicle in ListaVeiculosPacotes. If the line already has
            /// realized-operation records, they are refreshed from the controller's last GMT time.
            /// Otherwise, the displacement check runs with the vehicle's last point time used as
            /// both update and start time.
            /// </summary>
            private void ValidaVeiculosOperacaoRealizadaFcv(LinhaTabela LinhaAtual, List<VeiculoBusNet> ListaVeiculosPacotes,
int x)
        {
            try
            {
                LogProcessamento.Log("ValidaVeiculosOperacaoRealizadaFcv - LinhaAtual.CODIGO = " + LinhaAtual.CODIGO.ToString() +
                    " - ListaVeiculosOperacaoRealizada.Count = " + LinhaAtual.ControladorLinha.ListaVeiculosOperacaoRealizada.Count.ToString());

                if (LinhaAtual.ControladorLinha.ListaVeiculosOperacaoRealizada.Count > 0)
                {
                    // Updates when the controller is outside a terminal, or when both the
                    // controller and the vehicle's last point are inside one. Short-circuiting
                    // means Last() is evaluated only when the controller is inside a terminal; an
                    // empty list then throws and is logged.
                    if (!LinhaAtual.ControladorLinha.DentroTerminal 
                        || (LinhaAtual.ControladorLinha.DentroTerminal
		                        && ListaVeiculosPacotes[x].ListaHistoricosBus.Last().DentroTerminal.ToSBool()))
                    {
                        // A null UltimaDataHora_Gmt becomes DateTime.MinValue, which the callee
                        // treats as nothing to update.
                        AtualizaVeiculosOperacaoRealizadaFcv(LinhaAtual, LinhaAtual.ControladorLinha.UltimaDataHora_Gmt.GetValueOrDefault());
                    }
                }
                else
                {
                    // Guards Last() against an empty history list.
                    if (ListaVeiculosPacotes[x].ListaHistoricosBus.Count > 0)
                        VerificaVeiculoOpRealizadaDeslocamento(
                            ListaVeiculosPacotes[x].Codigo,
                            ListaVeiculosPacotes[x].ListaHistoricosBus.Last().DataHora_Gmt,
                            ListaVeiculosPacotes[x].ListaHistoricosBus.Last().DataHora_Gmt);
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro em ValidaVeiculosOperacaoRealizadaFcv");
            }
        }

        /// <summary>
        /// Picks the record whose operation matches the current terminal's operation. If the
        /// FCV-end flag is on and the time passed OP_REAL_FIMFCV_DATALIMITE, it inserts a record
        /// ending at that limit and reprocesses it. It then clears the flag in memory and in the
        /// database, so this happens once per line-table. The throttled timestamp update runs
        /// afterwards either way.
        /// </summary>
        private void AtualizaVeiculosOperacaoRealizadaFcv(LinhaTabela LinhaAtual, DateTime datahora)
        {
            LogProcessamento.Log("AtualizaVeiculosOperacaoRealizadaFcv - LinhaAtual = " + LinhaAtual.CODIGO.ToString() + 
                " datahora = " + datahora.ToString());

            try
            {
                VeiculosOperacaoRealizada rVeiculosOperacaoRealizada = LinhaAtual.ControladorLinha.ListaVeiculosOperacaoRealizada
                    .FirstOrDefault(
                        l => l.CODIGO_OPERACAO == LinhaAtual.LinhasTerminais[LinhaAtual.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO);

                if (rVeiculosOperacaoRealizada != null && datahora > DateTime.MinValue)
                {
                    if (LinhaAtual.GERAR_OP_REAL_FIMFCV.ToSBool() 
                        && datahora > LinhaAtual.OP_REAL_FIMFCV_DATALIMITE)
                    {
                        // VEIO UMA DATA DE HORA MAIOR QUE O FIM DO FCV

                        LogProcessamento.Log("A data hora do tempo real passou do fim do deslocamento - " +
                            "reprocessa da saida do primeiro terminal até o fim do deslocamento em que o veículo estava ");
                        

                        #region ATUALIZA VALOR VOR

                        // The new record copies vehicle, operation and start from the current one
                        // but ends exactly at the FCV limit, with APAGADO set to "T".
                        VeiculosOperacaoRealizada rVorAtualiza = new VeiculosOperacaoRealizada();
                        rVorAtualiza.CODIGO_VEICULO = rVeiculosOperacaoRealizada.CODIGO_VEICULO;
                        rVorAtualiza.CODIGO_OPERACAO = rVeiculosOperacaoRealizada.CODIGO_OPERACAO;
                        rVorAtualiza.DATA_HORA_INI = rVeiculosOperacaoRealizada.DATA_HORA_INI;
                        rVorAtualiza.DATA_HORA_FIM = LinhaAtual.OP_REAL_FIMFCV_DATALIMITE;
                        rVorAtualiza.APAGADO = "T";

                        DAOProcessamento.InserirVeiculosOperacaoRealizada(rVorAtualiza, true);

                        // Reprocessing uses the CODIGO held by the inserted object, so the insert
                        // must fill it in.
                        Comp_Metodos.ReprocessaVor(rVorAtualiza.CODIGO);

                        // Clearing the flag before persisting keeps later packets with times past
                        // the limit from inserting duplicate records.
                        LinhaAtual.GERAR_OP_REAL_FIMFCV = "F";

                        DAOProcessamento.AtualizarLinhaTabela(new { LinhaAtual.CODIGO, LinhaAtual.GERAR_OP_REAL_FIMFCV }, true);

                        #endregion
                    }

                    // Same throttle as in VerificaVeiculoOpRealizadaDeslocamento, here using the
                    // line's last time.
                    if (datahora.AddMinutes(-Cfg.TempoAtualizaVeiOperacaoRealizdaMin) >
                        rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO)
                    {
                        rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO = datahora;

                        DAOProcessamento.AtualizaVeiculosOperacaoRealizada(
                            new { rVeiculosOperacaoRealizada.CODIGO, rVeiculosOperacaoRealizada.DATA_HORA_ULTIMA_ATUALIZACAO }, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro em AtualizaVeiculosOperacaoRealizadaFcv");
            }
        }


        /// <summary>
        /// Absolute difference in whole seconds, truncated toward zero and independent of argument
        /// order. Example: 10:00:00 and 10:01:30.9 give 90. Convert.ToInt32 throws
        /// OverflowException past int.MaxValue seconds.
        /// </summary>
        public int SecondsBetween(DateTime ini, DateTime fim)
        {
            int result;

            if (ini > fim)
                result = Convert.ToInt32(Math.Truncate((ini - fim).TotalSeconds));
            else
                result = Convert.ToInt32(Math.Truncate((fim - ini).TotalSeconds));

            return result;
        }

        /// <summary>
        /// Returns, without duplicates, the open line-tables assigned to the vehicle that at least
        /// one history point has reached. A table is reached when the point's time is at or after
        /// its start minus the early-start margin. Results come in the order first matched while
        /// walking histories, then tables. On an exception the partial list collected so far is
        /// returned.
        /// </summary>
        private List<LinhaTabela> GetLinhas(int CodigoVeiculo, List<HistoricoBusNet> Historicos)
        {
            List<LinhaTabela> result = new List<LinhaTabela>();

            try
            {
                for (int i = 0; i < Historicos.Count; i++)
                {
                    for (int l = 0; l < Comp_LinhasTabelas.ListaLinhasTabelas.Count; l++)
                    {
                        // A null or MinValue realized end means the line-table is still open.
                        if (Comp_LinhasTabelas.ListaLinhasTabelas[l].DATA_HORA_FIM_REALIZADO.GetValueOrDefault() == DateTime.MinValue)
                        {
                            // Only the time-of-day part of MAXIMO_ADIANTADO_INICIA_FCV is
                            // subtracted as a duration. A start of 08:00 with a 00:10 margin gives
                            // 07:50, so a point at 07:55 qualifies. A null DATA_HORA_INICIO throws
                            // here.
                            DateTime dtInicioComMargemIniExibicao =
                            Comp_LinhasTabelas.ListaLinhasTabelas[l].DATA_HORA_INICIO.Value.Subtract(
                                Comp_LinhasTabelas.ListaLinhasTabelas[l].LINHA.MAXIMO_ADIANTADO_INICIA_FCV.GetValueOrDefault().TimeOfDay);

                            if (Comp_LinhasTabelas.ListaLinhasTabelas[l].CodigoVeiculo == CodigoVeiculo
                                && dtInicioComMargemIniExibicao <= Historicos[i].DataHora)
                            {
                                // Deduplicates by CODIGO, because the same table would otherwise
                                // be added once per matching history point.
                                if (!result.Exists(lt => lt.CODIGO == Comp_LinhasTabelas.ListaLinhasTabelas[l].CODIGO))
                                    result.Add(Comp_LinhasTabelas.ListaLinhasTabelas[l]);
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro em GetLinhas");
            }

            return result;
        }

        /// <summary>
        /// Linear search by CODIGO that stops at the first match; returns false for an empty list.
        /// </summary>
        private bool fcvJaEncontrada(int Codigo, List<LinhaTabela> LinhasTabelas)
        {
            bool result = false;

            for (int i = 0; i < LinhasTabelas.Count; i++)
            {
                if (LinhasTabelas[i].CODIGO == Codigo)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Resets in place every terminal-, itinerary-, prediction- and grouping-derived field, and
        /// Apagado. Raw telemetry such as time, position, speed, odometers and RFID is kept so the
        /// points can be classified again. DentroTerminal becomes an empty string, not null, so
        /// comparisons with "T" fail afterwards.
        /// </summary>
        public void limparHistoricos(List<HistoricoBusNet> fHistoricos)
        {
            for (int i = 0; i < fHistoricos.Count; i++)
            {
                fHistoricos[i].CodigoRegistroTerminal = 0;
                fHistoricos[i].CodigoPontoOnibus = 0;
                fHistoricos[i].DistanciaPercentual = 0;
                fHistoricos[i].IndiceRegistroTerminal = 0;
                fHistoricos[i].DentroTerminal = string.Empty;
                fHistoricos[i].IdentificadorTerminal = string.Empty;
                fHistoricos[i].IdentificadorTerminalProximo = string.Empty;
                fHistoricos[i].IdentificadorItinerario = string.Empty;
                fHistoricos[i].DataHoraPrevisaoChegada = DateTime.MinValue;
                fHistoricos[i].InconformidadePrevisaoChegada = false;
                fHistoricos[i].CodigoGrupoEntidade = 0;
                fHistoricos[i].DentroEntidadeTerminal = string.Empty;
                fHistoricos[i].CodigoRotograma = 0;
                fHistoricos[i].Apagado = false;
            }
        }

        public void LogarHistoricos(List<HistoricoBusNet> fListaHistoricos)
        {
            for (int i = 0; i < fListaHistoricos.Count; i++)
            {
                LogarHistorico(fListaHistoricos[i]);
            }
        }

        /// <summary>
        /// The finally block pairs End with Start even if building a message throws.
        /// </summary>
        public void LogarHistorico(HistoricoBusNet fHistorico)
        {
            LogProcessamento.Start("LogarHistorico");

            try
            {
                LogProcessamento.Log("DataHora = " + fHistorico.DataHora.ToString());
                LogProcessamento.Log("CodigoRegistroTerminal = " + fHistorico.CodigoRegistroTerminal.ToString());
                LogProcessamento.Log("DentroTerminal = " + fHistorico.DentroTerminal);
                LogProcessamento.Log("CodigoGrupoEntidade = " + fHistorico.CodigoGrupoEntidade.ToString());
                LogProcessamento.Log("DentroEntidadeTerminal = " + fHistorico.DentroEntidadeTerminal);
                LogProcessamento.Log("Apagado = " + fHistorico.Apagado.ToString());
            }
            finally
            {
                LogProcessamento.End();
            }
        }

        /// <summary>
        /// Builds new HistoricoBusNet objects field by field, so changes to the copies' terminal
        /// fields leave the originals untouched. The RFID list is new, but its items are the same
        /// references. Add is called directly on the new object's ListaRFID, so the HistoricoBusNet
        /// constructor must supply that list.
        /// </summary>
        private List<HistoricoBusNet> CopiaValoresHistorico(List<HistoricoBusNet> fHistoricos)
        {
            List<HistoricoBusNet> pResult = new List<HistoricoBusNet>();

            for (int i = 0; i < fHistoricos.Count; i++)
            {
                HistoricoBusNet lHistorico = new HistoricoBusNet();

                lHistorico.DataHora = fHistoricos[i].DataHora;
                lHistorico.DataHora_Gmt = fHistoricos[i].DataHora_Gmt;
                lHistorico.Latitude = fHistoricos[i].Latitude;
                lHistorico.Longitude = fHistoricos[i].Longitude;
                lHistorico.CodigoRegistroTerminal = fHistoricos[i].CodigoRegistroTerminal;
                lHistorico.CodigoPontoOnibus = fHistoricos[i].CodigoPontoOnibus;
                lHistorico.DistanciaPercentual = fHistoricos[i].DistanciaPercentual;
                lHistorico.IndiceRegistroTerminal = fHistoricos[i].IndiceRegistroTerminal;
                lHistorico.DentroTerminal = fHistoricos[i].DentroTerminal;
                lHistorico.IdentificadorTerminal = fHistoricos[i].IdentificadorTerminal;
                lHistorico.IdentificadorTerminalProximo = fHistoricos[i].IdentificadorTerminalProximo;
                lHistorico.IdentificadorItinerario = fHistoricos[i].IdentificadorItinerario;
                lHistorico.DataHoraPrevisaoChegada = fHistoricos[i].DataHoraPrevisaoChegada;
                lHistorico.InconformidadePrevisaoChegada = fHistoricos[i].InconformidadePrevisaoChegada;
                lHistorico.CodigoGrupoEntidade = fHistoricos[i].CodigoGrupoEntidade;
                lHistorico.DentroEntidadeTerminal = fHistoricos[i].DentroEntidadeTerminal;
                lHistorico.Velocidade = fHistoricos[i].Velocidade;
                lHistorico.Parado = fHistoricos[i].Parado;
                lHistorico.Chuva = fHistoricos[i].Chuva;
                lHistorico.AberturaPorta = fHistoricos[i].AberturaPorta;
                lHistorico.FechamentoPorta = fHistoricos[i].FechamentoPorta;
                lHistorico.Hodometro = fHistoricos[i].Hodometro;
                lHistorico.Horimetro = fHistoricos[i].Horimetro;
                lHistorico.HodometroSobra = fHistoricos[i].HodometroSobra;
                lHistorico.Consumo = fHistoricos[i].Consumo;
                lHistorico.ConsumoAbsoluto = fHistoricos[i].ConsumoAbsoluto;
                lHistorico.Direcao = fHistoricos[i].Direcao;
                lHistorico.ColetaReplicado = fHistoricos[i].ColetaReplicado;
                lHistorico.CodigoRotograma = fHistoricos[i].CodigoRotograma;
                lHistorico.Apagado = fHistoricos[i].Apagado;
                lHistorico.CodigoRegistroTerminalVigente = fHistoricos[i].CodigoRegistroTerminalVigente;
                lHistorico.ImeiDispositivo = fHistoricos[i].ImeiDispositivo;

                for (int x = 0; x < fHistoricos[i].ListaRFID.Count; x++)
                {
                    lHistorico.ListaRFID.Add(fHistoricos[i].ListaRFID[x]);
                }

                pResult.Add(lHistorico);
            }

            return pResult;
        }

        /// <summary>
        /// For a point not already replicated, it puts CountEntidades - 1 single-point copies of
        /// the vehicle at the front of ListaVeiculosTemp. With 3 entities, 2 copies are added; 0 or
        /// 1 adds none. Only vehicle identity and raw telemetry are copied, and terminal
        /// classification is left at defaults.
        /// </summary>
        private void InsertFrontListaVeiculosTemp(int CountEntidades, VeiculoBusNet vei, HistoricoBusNet hist)
        {
            if (hist.ColetaReplicado != "Replicado")
            {
                for (int x = 0; x < CountEntidades - 1; x++)
                {
                    VeiculoBusNet nvei = new VeiculoBusNet();
                    nvei.Codigo = vei.Codigo;
                    nvei.Reprocesso = vei.Reprocesso;
                    nvei.IndiceTabela = vei.IndiceTabela;
                    nvei.CodgoFcv = vei.CodgoFcv;
                    nvei.Imei = vei.Imei;
                    nvei.ReprocessoAcumulado = vei.ReprocessoAcumulado;
                    nvei.HistoricoPeriodico = vei.HistoricoPeriodico;
                    nvei.DataUltimoPeriodicoConhecido = vei.DataUltimoPeriodicoConhecido;
                    nvei.DataUltimoPeriodicoConhecidoGMT = vei.DataUltimoPeriodicoConhecidoGMT;
                    nvei.ListaHistoricosBus = new List<HistoricoBusNet>();
                    HistoricoBusNet nhist = new HistoricoBusNet();
                    nhist.DataHora = hist.DataHora;
                    nhist.DataHora_Gmt = hist.DataHora_Gmt;
                    nhist.Latitude = hist.Latitude;
                    nhist.Longitude = hist.Longitude;
                    nhist.Velocidade = hist.Velocidade;
                    nhist.Parado = hist.Parado;
                    nhist.Chuva = hist.Chuva;
                    nhist.AberturaPorta = hist.AberturaPorta;
                    nhist.FechamentoPorta = hist.FechamentoPorta;
                    nhist.Hodometro = hist.Hodometro;
                    nhist.Horimetro = hist.Horimetro;
                    nhist.HodometroSobra = hist.HodometroSobra;
                    nhist.Consumo = hist.Consumo;
                    nhist.Direcao = hist.Direcao;
                    nhist.ImeiDispositivo = hist.ImeiDispositivo;
                    // Marking the copy "Replicado" makes the check above skip it, so copies are
                    // never replicated again.
                    nhist.ColetaReplicado = "Replicado";
                    nvei.ListaHistoricosBus.Add(nhist);
                    // Insert(0) puts each copy ahead of every entry already in the list.
                    ListaVeiculosTemp.Insert(0, nvei);
                }
            }
        }
    }
}
