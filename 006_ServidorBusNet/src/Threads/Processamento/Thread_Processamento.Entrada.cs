/*
 * Processes a vehicle's entry into a terminal for a scheduled line run, working on the shared
 * Comp_LinhasTabelas.ListaLinhasTabelas and on each line's ControladorLinha state. ValidarEntrada
 * is the entry point. On the first entry it activates the line, persists the activation and
 * switches it to event-report mode; later entries at the current terminal only re-mark the vehicle
 * as inside it. An entry at another terminal goes to ValidacaoHorarios. That method closes the
 * exit of the current terminal, advances it through TrocarRegistroTerminalVigente, records and
 * persists the arrival, and then calls ControleAlarmeEntrada for late or early alarms and may
 * close the vehicle's realized operation. GetLinhasPossiveis is a separate lookup of other
 * vehicles' runs on the same line.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using LogBusNet;
using DataAcces.DAO;
using DataAcces.Entidades;
using ServidorBusNet.Compartilhados;


using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Auxiliares;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Threads;
using Dalnolia.Core.Utils.Extensions;
using DataAcces.Entidades.Mapa;

#endregion
using ENum = DataAcces.Entidades.Auxiliares.ENum;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        //--PROCESSA ESTADO
        private void GetLinhasPossiveis(out List<LinhaTabela> ListaLinhasPossiveis, LinhaTabela Linha)
        {
            // Created before the try so the out parameter is always assigned; if an exception
            // stops the scan, the caller gets only the matches found so far.
            ListaLinhasPossiveis = new List<LinhaTabela>();

            try
            {
                // Scans every line table in the shared list, but only those whose controller has a
                // non-null LinhasHistoricosComboio can match.
                for (int row = 0; (row < Comp_LinhasTabelas.ListaLinhasTabelas.Count); row = (row + 1))
                {
                    if ((Comp_LinhasTabelas.ListaLinhasTabelas[row].ControladorLinha.LinhasHistoricosComboio != null))
                    {
                        // With TIPOCOMBOIO "1" (after trimming), a candidate must have a different
                        // run code, the same IDENTIFICADOR_LINHA and a different vehicle. Any
                        // TIPOCOMBOIO other than "1" or "2" leaves the list empty.
                        if (Linha.LINHA.TIPOCOMBOIO.Trim() == "1")
                        {
                            if (Comp_LinhasTabelas.ListaLinhasTabelas[row].CODIGO != Linha.CODIGO && Comp_LinhasTabelas.ListaLinhasTabelas[row].IDENTIFICADOR_LINHA == Linha.IDENTIFICADOR_LINHA &&
                                Comp_LinhasTabelas.ListaLinhasTabelas[row].CodigoVeiculo !=  Linha.CodigoVeiculo)
                            {
                                ListaLinhasPossiveis.Add(Comp_LinhasTabelas.ListaLinhasTabelas[row]);
                            }
                        }
                        else if (Linha.LINHA.TIPOCOMBOIO.Trim() == "2")
                        {
                            // With TIPOCOMBOIO "2", the candidate must also share CODIGO_LINHA, so
                            // this match is narrower than in case "1".
                            if (Comp_LinhasTabelas.ListaLinhasTabelas[row].CODIGO != Linha.CODIGO && Comp_LinhasTabelas.ListaLinhasTabelas[row].IDENTIFICADOR_LINHA == Linha.IDENTIFICADOR_LINHA &&
                                Comp_LinhasTabelas.ListaLinhasTabelas[row].CODIGO_LINHA == Linha.CODIGO_LINHA &&
                                Comp_LinhasTabelas.ListaLinhasTabelas[row].CodigoVeiculo !=  Linha.CodigoVeiculo)
                            {
                                ListaLinhasPossiveis.Add(Comp_LinhasTabelas.ListaLinhasTabelas[row]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The error is logged and swallowed, and the partial list stays in the out
                // parameter.
                LogProcessamento.Error(e, "Erro GetLinhasPossiveis");
            }
        }

        //H) O QUE FAZ O SISTEMA QUANDO ATIVA PORTA ENTRADA
        private void ValidarEntrada(HistoricoBusNet PontoHistorico, LinhaTabela Linha, VeiculoBusNet Veiculo)
        {
            LogProcessamento.Log("ValidarEntrada - Ponto.DataHora = " + PontoHistorico.DataHora.ToString());
          
            try
            {
				
                //VERIFICAR SE A MUDANÇA DE TERMINAL É POR RELATÓRIO DE EVENTO
                if (Linha.ControladorLinha.LinhaAtivacao == ENum.ELinhaAtivacao.EAtivadaRelatorioEvento)
                {
                    // The line is already activated here. An entry at the terminal already current
                    // only sets DentroTerminal and resets the exit counter, so no schedule
                    // processing happens.
                    if (Linha.ControladorLinha.CodigoTerminalVigente == PontoHistorico.CodigoRegistroTerminal)
                    { 
                        Linha.ControladorLinha.DentroTerminal = true;
                        Linha.ControladorLinha.ContadorTerminal.Saida = 0;
                    }
                    else
                    {
                        // Accumulated alarms are generated before ValidacaoHorarios, which may
                        // move the current terminal through TrocarRegistroTerminalVigente.
                        GerarAlarmesAcumulados(Linha);
                        ValidacaoHorarios(PontoHistorico, Linha, Veiculo);
                    }

                }
                else
                {
                    // First activation: the flags tell the rest of the processing that the line
                    // table changed and that its terminal changed.
                    Linha.ControladorLinha.LinhaTabelaAtualizada = true;
                    Linha.ControladorLinha.LinhaTabelaAtuTrocouTerminal = true;

                    LogProcessamento.Log("ValidarEntrada pLinhaTabela.DataHoraAtivacao = " + Linha.DATA_HORA_ATIVACAO.ToString());
                    LogProcessamento.Log("ValidarEntrada Ponto.CodigoRegistroTerminal = " + PontoHistorico.CodigoRegistroTerminal.ToString());
                    LogProcessamento.Log("ValidarEntrada Ponto.IndiceRegistroTerminal = " + PontoHistorico.IndiceRegistroTerminal.ToString());

                    Linha.LinhaAtivaQuadroSinotico = true;
                    // A new GUID marks this activation. It is persisted together with the
                    // activation time, and these three columns are the only ones sent.
                    Linha.INSTANCIA_EXECUCAO = Guid.NewGuid().ToString();

                    DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = Linha.CODIGO, DATA_HORA_ATIVACAO = Linha.DATA_HORA_ATIVACAO, INSTANCIA_EXECUCAO = Linha.INSTANCIA_EXECUCAO }, true);

                    Linha.LinhaJaFoiAtivada = true;

                    Linha.ControladorLinha.DentroItinerario = true;

                    // Switching the mode to EAtivadaRelatorioEvento sends every later entry for
                    // this line into the first branch above.
                    Linha.ControladorLinha.LinhaAtivacao = ENum.ELinhaAtivacao.EAtivadaRelatorioEvento;
                    ValidacaoHorarios(PontoHistorico, Linha, Veiculo);
                }
            }
            catch (Exception error)
            {
                // This also catches exceptions from ValidacaoHorarios and ControleAlarmeEntrada,
                // which have no handler of their own. Processing of this point stops at the
                // failing step, and any changes already made in memory or persisted remain.
                LogProcessamento.Error(error, "Erro ValidarEntrada");
            }
        }

        //C) RECEBE PONTO E CHAMA AS DEVIDAS FUNÇÕES DE VALIDAÇÃO DE ITINERARIO
        private void ValidacaoHorarios(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, VeiculoBusNet Veiculo)
        {
            #region Variaveis

            int indiceTerminalVigenteAux = 0;
            // Captured before TrocarRegistroTerminalVigente can change it, so it still names the
            // terminal the vehicle is leaving. It is later passed to the alarms as the previous
            // terminal.
            int CodigoRegistroTerminalAnterior = pLinhaTabela.ControladorLinha.CodigoTerminalVigente;

            #endregion
			
            #region
            // The exit of the current terminal is not closed when the point is at the line's first
            // terminal.
            if (Ponto.CodigoRegistroTerminal != pLinhaTabela.LinhasTerminais[0].CODIGO)
            {
                // The exit is written at most once. It is skipped when it is annulled, breaks the
                // plan or is suppressed, and also when HORA_REALIZADA_SAIDA already holds a value
                // other than MinValue.
                if (!pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaAnulada)
                {
                    if (!pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaQuebraPlanejamento)
                    {
                        if (!pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaSuprimida)
                        {
                            if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_REALIZADA_SAIDA.GetValueOrDefault() == DateTime.MinValue)
                            {


                                // FirstOrDefault over the counts yields 0 when the vehicle has no
                                // historics, so the entity list is copied only when the first
                                // historic holds at least two entities.
                                int qtdEntidadesPontoDentro = pLinhaTabela.VeiculoProc.ListaHistoricosBus.Select(x => x.ListaEntidadesPontoDentro.Count).FirstOrDefault();

                                if (qtdEntidadesPontoDentro >= 2)
                                {
                                    List<int> listaEntidadesPontoDentro = pLinhaTabela.VeiculoProc.ListaHistoricosBus.Select(x => x.ListaEntidadesPontoDentro).FirstOrDefault();
                                    pLinhaTabela.ControladorLinha.ListaEntidadesPontoDentro = listaEntidadesPontoDentro;
                                }



                                DateTime dataHoraUltimaParada = pLinhaTabela.ControladorLinha.ParadaUltimoPonto.DataHora;
                                DateTime? dataHoraChegada = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_REALIZADA_CHEGADA;

                               // The exit time is the later of the last stop and the realized
                               // arrival. For example, a last stop at 10:05 after an arrival at
                               // 10:02 gives 10:05, while a last stop at 10:00 gives 10:02. A null
                               // arrival compares as MinValue, so any real last-stop time wins.
                               DateTime? dataHoraSaida = (dataHoraUltimaParada > dataHoraChegada.GetValueOrDefault()) ?    pLinhaTabela.ControladorLinha.ParadaUltimoPonto.DataHora : pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_REALIZADA_CHEGADA;
                               pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_REALIZADA_SAIDA = dataHoraSaida;

                                // If the chosen value is null (no arrival and no later stop),
                                // MinValue is persisted for the exit.
                                DAOProcessamento.AtualizarLinhaTabelaTerminais(
                                    new {
                                        CODIGO = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO,
                                        HORA_REALIZADA_SAIDA = dataHoraSaida ?? DateTime.MinValue,
                                        SAIDA_REPROCESSO = pLinhaTabela.ControladorLinha.Reprocesso.ToBString()
                                    }, true);
                            }
                        }
                    }
                }
            }
            #endregion
			
            // The index from before the terminal change is kept because the consumption figures
            // below come from the terminal being left.
            indiceTerminalVigenteAux = pLinhaTabela.ControladorLinha.IndiceTerminalVigente;
            TrocarRegistroTerminalVigente(Ponto, pLinhaTabela, Veiculo);
           
            int indiceTerminalVigente = pLinhaTabela.ControladorLinha.IndiceTerminalVigente;
         

            #region

            // A previous code of 0 means no terminal was current before. It is then taken from the
            // terminal just before the new index, or stays 0 when the new index is the first
            // terminal.
            if (CodigoRegistroTerminalAnterior == 0)
            {
                if (indiceTerminalVigente == 0)
                    CodigoRegistroTerminalAnterior = 0;
                else
                    CodigoRegistroTerminalAnterior = pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].CODIGO;
            }
                
            //FECHAR VEICULOS OPERAÇÃO REALIZADA
            if (pLinhaTabela.DATA_HORA_FIM_PREVISTO == pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORA_PREVISTA_CHEGADA && pLinhaTabela.LinhasTerminais[indiceTerminalVigente].SaidaAnulada)
            {
                // The new terminal's planned arrival is the run's planned end and its exit is
                // annulled, so the run ends here: the realized end is the point's time and the
                // trip is finalized with FinalizarFcv.
                pLinhaTabela.ControladorLinha.UltimoTerminal = true;
                pLinhaTabela.DATA_HORA_FIM_REALIZADO = Ponto.DataHora;
                pLinhaTabela.ControladorLinha.FinalizouFcv = true;
                Comp_Metodos.FinalizarFcv(pLinhaTabela, Ponto.DataHora, Ponto.DataHora_Gmt, 1);


            }

            #region

            // The arrival is recorded only once and only when it is not annulled. An annulled
            // arrival goes to the else branch, which updates the exit readings only.
            if (!pLinhaTabela.LinhasTerminais[indiceTerminalVigente].ChegadaAnulada)
            {
                if (pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORA_REALIZADA_CHEGADA.GetValueOrDefault() == DateTime.MinValue)
                {
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORA_REALIZADA_CHEGADA = Ponto.DataHora;
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO = Ponto.Hodometro;
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO = Ponto.Horimetro;
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA = Ponto.HodometroSobra;

                    // When the exit is not annulled, the same point readings also become the exit
                    // readings, so arrival and departure share one odometer and hour-meter
                    // reading.
                    if (!pLinhaTabela.LinhasTerminais[indiceTerminalVigente].SaidaAnulada)
                    {
                        pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SAIDA = Ponto.Hodometro;
                        pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO_SAIDA = Ponto.Horimetro;
                        pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA_SAIDA = Ponto.HodometroSobra;
                    }

                    // The consumption values come from the terminal that was current before the
                    // change (indiceTerminalVigenteAux), and a null becomes 0.
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CONSUMO = pLinhaTabela.LinhasTerminais[indiceTerminalVigenteAux].CONSUMO_PARCIAL ?? 0;
                    pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CONSUMO_ABSOLUTO = pLinhaTabela.LinhasTerminais[indiceTerminalVigenteAux].CONSUMO_ABSOLUTO ?? 0;

                    #region

                    double velocidade = 0;
                    int distanciaEnlace = 0;

                    // Average speed over the link from the previous terminal. For example, 3000
                    // over 600 s gives 5 per second, and multiplied by 3.6 that is 18. It stays 0
                    // for the first terminal, for a zero link distance, or when the previous exit
                    // is missing, not before this point, annulled, suppressed or a plan break.
                    if (indiceTerminalVigente > 0)
                    {
                        distanciaEnlace = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].DISTANCIA_ENLACE ?? 0;
                        if (distanciaEnlace > 0
                            && pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].HORA_REALIZADA_SAIDA > DateTime.MinValue
                            && pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].HORA_REALIZADA_SAIDA < Ponto.DataHora
                            && !pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].SaidaQuebraPlanejamento 
                            && !pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].SaidaSuprimida 
                            && !pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].SaidaAnulada)
                        {
                            // The check that the previous exit is earlier than the point makes
                            // tempo positive, so the division below never divides by zero.
                            double tempo = Ponto.DataHora.Subtract((DateTime)pLinhaTabela.LinhasTerminais[indiceTerminalVigente - 1].HORA_REALIZADA_SAIDA).TotalSeconds;
                            double velocidadeMS = distanciaEnlace / tempo;

                            // The factor 3.6 converts a per-second value into per-hour
                            // thousandths, for example metres per second into kilometres per hour.
                            velocidade = velocidadeMS * 3.6;
                        }
                    }
                    #endregion

                    // With a live exit, the exit readings and the exit vehicle are persisted
                    // together with the arrival. With an annulled exit, the else branch leaves
                    // those columns untouched.
                    if (!pLinhaTabela.LinhasTerminais[indiceTerminalVigente].SaidaAnulada)
                    {
                        DAOProcessamento.AtualizarLinhaTabelaTerminais(
                          new
                          {
                              CODIGO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CODIGO,
                              HORA_REALIZADA_CHEGADA = Ponto.DataHora,
                              VELOCIDADE_MEDIA = velocidade,
                              CHEGADA_REPROCESSO = pLinhaTabela.ControladorLinha.Reprocesso.ToBString(),
                              HODOMETRO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO,
                              HORIMETRO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO,
                              HODOMETRO_SOBRA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA,
                              CODIGO_VEICULO_CHEGADA = pLinhaTabela.CodigoVeiculo,
                              CONSUMO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CONSUMO ?? 0,
                              CONSUMO_ABSOLUTO = Ponto.ConsumoAbsoluto ?? 0,
                              HODOMETRO_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SAIDA,
                              HORIMETRO_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO_SAIDA,
                              HODOMETRO_SOBRA_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA_SAIDA,
                              CODIGO_VEICULO_SAIDA = pLinhaTabela.CodigoVeiculo
                          }, true);
                    }
                    else
                    {
                        DAOProcessamento.AtualizarLinhaTabelaTerminais(
                          new
                          {
                              CODIGO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CODIGO,
                              HORA_REALIZADA_CHEGADA = Ponto.DataHora,
                              VELOCIDADE_MEDIA = velocidade,
                              CHEGADA_REPROCESSO = pLinhaTabela.ControladorLinha.Reprocesso.ToBString(),
                              HODOMETRO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO,
                              HORIMETRO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO,
                              HODOMETRO_SOBRA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA,
                              CODIGO_VEICULO_CHEGADA = pLinhaTabela.CodigoVeiculo,
                              CONSUMO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CONSUMO ?? 0,
                              CONSUMO_ABSOLUTO = Ponto.ConsumoAbsoluto ?? 0
                          }, true);
                    }

                    // Called after the arrival is persisted and before the alarm checks.
                    GetPontoSaida(Veiculo, pLinhaTabela);

                    // No arrival alarm is raised when the terminal is a garage at the first or
                    // last position of the route.
                    if (GaragemPrimeiroUltimo(pLinhaTabela, indiceTerminalVigente) == false)
                         ControleAlarmeEntrada(Ponto, pLinhaTabela, indiceTerminalVigente, CodigoRegistroTerminalAnterior);
                }
            }
            else
            {
                 // Only the exit readings are updated when the arrival is annulled. If the arrival
                 // was already recorded and is not annulled, neither branch writes anything.
                 pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SAIDA = Ponto.Hodometro;
                 pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO_SAIDA = Ponto.Horimetro;
                 pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA_SAIDA = Ponto.HodometroSobra;

                 DAOProcessamento.AtualizarLinhaTabelaTerminais(
                          new
                          {
                              CODIGO = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].CODIGO,
                              HODOMETRO_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SAIDA,
                              HORIMETRO_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORIMETRO_SAIDA,
                              HODOMETRO_SOBRA_SAIDA = pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HODOMETRO_SOBRA_SAIDA,
                              CODIGO_VEICULO_SAIDA = pLinhaTabela.CodigoVeiculo
                          }, true);
            }

            #endregion

            #endregion

            // The vehicle's realized operation is closed when the current terminal's exit is
            // annulled, when it is the last terminal, or when its planned arrival equals the run's
            // planned end.
            if (pLinhaTabela.LinhasTerminais[indiceTerminalVigente].SaidaAnulada || indiceTerminalVigente == pLinhaTabela.LinhasTerminais.Count - 1 ||
                pLinhaTabela.DATA_HORA_FIM_PREVISTO == pLinhaTabela.LinhasTerminais[indiceTerminalVigente].HORA_PREVISTA_CHEGADA)
            {
                // The index passed here is IndiceTerminalVigenteAnterior, not the new index.
                Comp_Metodos.FechaVeiculoOperacaoRealizada(pLinhaTabela, pLinhaTabela.ControladorLinha.IndiceTerminalVigenteAnterior, Ponto.DataHora_Gmt, pLinhaTabela.VeiculoProc.Reprocesso);

                // If another run of the same vehicle activates at or after this point, the vehicle
                // goes on to that run and no displacement is started.
                LinhaTabela linha = Comp_LinhasTabelas.ListaLinhasTabelas.Where(x => x.CodigoVeiculo == pLinhaTabela.VeiculoProc.Codigo && x.DATA_HORA_ATIVACAO >= Ponto.DataHora).FirstOrDefault();

                if (linha == null)
                {
                    // The realized-operation lists of all lines are flattened. A displacement
                    // starts one second after the point only when this vehicle appears in none of
                    // them.
                    var lista = Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.ControladorLinha.ListaVeiculosOperacaoRealizada).ToList();
                    int existeOp = lista.Count(l => l.CODIGO_VEICULO == pLinhaTabela.VeiculoProc.Codigo);

                    //CASO O VEICULO NÃO TENHA SIDO INICIADO NA VOR
                    if (existeOp == 0)
                        Comp_Metodos.IniciaVeiOpRealizadaDeslocamento(Ponto.DataHora_Gmt.AddSeconds(1), pLinhaTabela.VeiculoProc.Codigo);
                }
            }
        }

        /// <summary>
        /// Returns true when index i is the first or the last terminal and that terminal is flagged
        /// GARAGEM "T". With a single terminal, index 0 meets the first test.
        /// </summary>
        private bool GaragemPrimeiroUltimo(LinhaTabela pLinhaTabela, int i)
        {
            if (i == 0 && pLinhaTabela.LinhasTerminais[i].GARAGEM == "T")
                return true;

            if (i == (pLinhaTabela.LinhasTerminais.Count - 1) && pLinhaTabela.LinhasTerminais[i].GARAGEM == "T")
                return true;

            return false;
        }
     
        private void ControleAlarmeEntrada(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, int i, int CodigoRegistroTerminalAnterior)
        {
            // The lifted comparison is false if either side is null. A run with no planned arrival
            // therefore falls into the early branch, where the comparison with null is also false,
            // so no alarm is raised.
            if ((pLinhaTabela.LinhasTerminais[i].HORA_REALIZADA_CHEGADA >= pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA))
            {
                // Each tolerance is a DateTime whose time of day is added as a duration and must
                // not be null. For example, a planned 10:00 plus 00:05 and 00:02 gives a limit of
                // 10:07, so an arrival at 10:08 is late.
                DateTime dh = pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA.GetValueOrDefault() + pLinhaTabela.LinhasTerminais[i].LinhasEnlaceItinerarios.TOLERANCIA_CHEG_ATRASADA.Value.TimeOfDay + pLinhaTabela.ConfiguracoesPadroes.BUS_TOLER_DELTA_CHEG_ATRASADA.Value.TimeOfDay;

                if (pLinhaTabela.LinhasTerminais[i].HORA_REALIZADA_CHEGADA > dh)
                {
                    pLinhaTabela.LinhasTerminais[i].ChegadaAtrasada = true;
                    DAOProcessamento.AtualizarLinhaTabelaTerminais(
                        new { CODIGO = pLinhaTabela.LinhasTerminais[i].CODIGO,
                            CHEGADA_ATRASADA = pLinhaTabela.LinhasTerminais[i].ChegadaAtrasada.ToBString()
                        }, true);

                    LogProcessamento.Log(" Alarme chegada atrasada CodigoRegistroTerminalAnterior : " + CodigoRegistroTerminalAnterior.ToString() + " pLinhaTabela.CodigoTerminalVigente : " + pLinhaTabela.ControladorLinha.CodigoTerminalVigente.ToString());

                    List<string> lplan = new List<string>();
                    lplan.Add(pLinhaTabela.CODIGO_LINHA.ToString());

                    // The plan list holds the line code and, when the vehicle's current entity
                    // group has at least one shape, the code of its first shape.
                    GEntidade entidade = pLinhaTabela.LinhasEntidadesGLinhaTodas.Entidades.Where(x => x.Codigo == pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeVigente).FirstOrDefault();
                    if (entidade != null && entidade.Formas != null && entidade.Formas.Count > 0)
                        lplan.Add(entidade.Formas[0].Codigo.ToString());

                    // The operation code comes from the terminal at IndiceTerminalVigenteAnterior,
                    // or 0 if that is null. The planned arrival's .Value is non-null here because
                    // the comparison above succeeded.
                    Comp_Metodos.GerarAlarme((int)ENum.EAlarmeCodigoEvento.Planejamento_ETA_ChegadaAtrasada, pLinhaTabela.CODIGO, CodigoRegistroTerminalAnterior,
                        pLinhaTabela.ControladorLinha.CodigoTerminalVigente, Ponto.Latitude, Ponto.Longitude, Ponto.Velocidade, pLinhaTabela.CodigoEmpresa, pLinhaTabela.CodigoVeiculo, 
                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigenteAnterior].CODIGO_OPERACAO ?? 0,
                        pLinhaTabela.CodigoDispositivo, Ponto.DataHora, lplan, pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA.Value, Ponto.DataHora_Gmt, pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA_GMT.Value);
                
                    // The PLEDS command is sent only when both the default configuration flag and
                    // the line's own flag are on.
                    if (pLinhaTabela.ConfiguracoesPadroes.BUS_COMANDO_PLEDS_CHG_AT.ToSBool() && pLinhaTabela.Envia_Comando_Pleds)
                        Comp_Metodos.EnviarComandoPleds(pLinhaTabela.CodigoVeiculo, pLinhaTabela.CodigoDispositivo, ServidorBusNet.Config.Cfg.Pleds.ComandoPleds_ChegadaAtrasada, pLinhaTabela.NumeroSerie, Ponto.DataHora);

                }
            }
            else
            {
                // The arrival is early when it is still before the planned time after adding both
                // early tolerances. For example, an arrival at 09:50 plus 00:05 and 00:02 gives
                // 09:57, which is before a planned 10:00.
                DateTime dh = pLinhaTabela.LinhasTerminais[i].HORA_REALIZADA_CHEGADA.GetValueOrDefault() +
                    pLinhaTabela.LinhasTerminais[i].LinhasEnlaceItinerarios.TOLERANCIA_CHEG_ADIANTADA.Value.TimeOfDay + pLinhaTabela.ConfiguracoesPadroes.BUS_TOLER_DELTA_CHEG_ADIANTADA.Value.TimeOfDay;
                if (dh < pLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_CHEGADA)
                {
                    if (i != 0)
                    {
                        // The terminal before the current one must carry the same
                        // IDENTIFICADOR_LINHA as terminal i for the early alarm to fire.
                        if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente - 1].IDENTIFICADOR_LINHA == pLinhaTabela.LinhasTerminais[i].IDENTIFICADOR_LINHA)
                        {
                            ChegouAdiantado(Ponto, pLinhaTabela, i, CodigoRegistroTerminalAnterior);
                        }
                    }
                    else
                    {
                        // At the first terminal, the early alarm fires only when the line's
                        // ALARME_ADIANT_PRIMEIRO_RT flag is set.
                        if (pLinhaTabela.LINHA.ALARME_ADIANT_PRIMEIRO_RT.ToSBool())
                        {
                            //ULTIMO REGISTRO TERMINAL DA LINHA+LINHA TODA + FLAG HABILITADA
                            ChegouAdiantado(Ponto, pLinhaTabela, i, CodigoRegistroTerminalAnterior);
                        }
                    }
                }
            }
        }
    }
}
