/*
 * Takes a vehicle's packet of position histories, finds the trip rows (LinhaTabela) it belongs to
 * and runs each row through a processing pipeline. Real-time packets get their rows from
 * GetLinhas. Reprocessing uses the cached row whose CODIGO equals CodgoFcv. Per row, packets are
 * dropped or kept according to the real-time floor on ControladorLinha. Kept periodic packets
 * without history take a short path that computes a trip percentage and publishes. Other packets
 * pass through a one-packet buffer, so each call processes the packet that arrived before it;
 * ControladorLinha flags reset at its start are set by the steps and read at its end to choose
 * which events to emit.
 */
#region Referências

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using DataAcces.DAO;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Mapping;
using DataAcces.Mapping.Extenders;
using LogBusNet.log;
using ServicoLinhasTempoReal;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;
using TempoRealEventos;
using DataAcces.Entidades;
using ServidorBusNet.Threads.BrabeLix.Entidades;
using ServidorBusNet.Threads.Moovit;

#endregion

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        #region Processamento dos dados e envio para internet

        private void ProcessarPontosRecebidos(VeiculoBusNet Veiculo)
        {
            // The log reads element 0 and the last element, so the incoming packet is expected to
            // hold at least one history.
            LogProcessamento.Log(string.Format("{0} - Buscando linha: codigoVeículo ({1}) DataHora ini ({2}) DataHora Fim ({3}) qtde pontos ({4})  - Tipo HistoricoPeriodico = {5}",
                                            ((Veiculo.Reprocesso)? "Reprocesso" : "Tempo Real"), Veiculo.Codigo, Veiculo.ListaHistoricosBus[0].DataHora, Veiculo.ListaHistoricosBus.Last().DataHora, Veiculo.ListaHistoricosBus.Count, Veiculo.HistoricoPeriodico));

            List<LinhaTabela> listaLinhas = new List<LinhaTabela>();

            // Reprocessing yields at most one row: the first cached row whose CODIGO matches
            // CodgoFcv, or none if no row matches.
            if (Veiculo.Reprocesso)
            {
                LinhaTabela linhaTabela = ServidorBusNet.Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == Veiculo.CodgoFcv);
                if (linhaTabela != null) listaLinhas.Add(linhaTabela);
            }
            else
            {
                listaLinhas = GetLinhas(Veiculo.Codigo, Veiculo.ListaHistoricosBus);
            }

            // With no matching row the packet still reaches
            // VerificaVeiculoOpRealizadaDeslocamento. It passes the last point's GMT first and the
            // first point's GMT second, the same order used for discarded packets below.
            if (listaLinhas.Count > 0)
            {                
                ProcessarFcvsEncontrada(Veiculo, listaLinhas);
            }
			else
			{
				if (Veiculo.ListaHistoricosBus.Count > 0)
					VerificaVeiculoOpRealizadaDeslocamento(Veiculo.Codigo,
						Veiculo.ListaHistoricosBus.Last().DataHora_Gmt,
						Veiculo.ListaHistoricosBus.First().DataHora_Gmt);
			}
		}

        /// <summary>
        /// Every row is given its own VeiculoProc before any row is processed. Each is built with
        /// Clone, and its history list is replaced by the result of CopiaValoresHistorico, so rows
        /// do not hold the incoming Veiculo reference. The pipeline writes to VeiculoProc and its
        /// points for each row.
        /// </summary>
        private void ProcessarFcvsEncontrada(VeiculoBusNet Veiculo, List<LinhaTabela> LinhasAtuais)
        {
            for (int i = 0; i < LinhasAtuais.Count; i++)
            {
                LinhasAtuais[i].VeiculoProc = Veiculo.Clone<VeiculoBusNet>();
                LinhasAtuais[i].VeiculoProc.ListaHistoricosBus = CopiaValoresHistorico(Veiculo.ListaHistoricosBus);
            }            

            LogProcessamento.Log("Encountrou = " + LinhasAtuais.Count.ToString() + " Linhas para o veículo");

            for (int i = 0; i < LinhasAtuais.Count; i++)
                ProcessarFcv(LinhasAtuais, i);
        }

        /// <summary>
        /// Decides per row whether the packet is processed. Real time keeps it only when
        /// ProcessarTempoReal is set and the first point is not older than
        /// DataHoraPisoProcTempoReal. Reprocessing always keeps it.
        /// </summary>
        private void ProcessarFcv(List<LinhaTabela> LinhasAtuais, int j)
        {
            LinhaTabela LinhaAtual = LinhasAtuais[j];

            LogProcessamento.Log("Encontrou fcv: Codigo( " + LinhaAtual.CODIGO.ToString() + ") Identificador(" + LinhaAtual.IDENTIFICADOR_LINHA + "," + LinhaAtual.IDENTIFICADOR_TABELA + "," + LinhaAtual.IDENTIFICADOR_JORNADA + ")");

            //---------------------------------------------------------------------------
            // Descarta o processamento do histórico que chegou caso a sua data gmt
            // seja menor que a data hora gmt do piso de processamento do tempo real
            //---------------------------------------------------------------------------
            bool DescartarHistorico = true;

            // The controller's Reprocesso flag is rewritten on every packet, even when the packet
            // is then discarded. Later steps read the mode for the packet being handled from it.
            if (!LinhaAtual.VeiculoProc.Reprocesso)
            {
                LinhaAtual.ControladorLinha.Reprocesso = false;

                if (LinhaAtual.ProcessarTempoReal)
                {
                    // Strict less-than: with a floor of 10:00:00, a first point at 09:59:59 is
                    // dropped and one at exactly 10:00:00 is kept. Only the first point is
                    // compared, so a packet that crosses the floor is kept whole.
                    if (LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DataHora_Gmt < LinhaAtual.ControladorLinha.DataHoraPisoProcTempoReal)
					{
                        DescartarHistorico = true;
						LogProcessamento.Log(String.Format("DescartarHistorico = True - datahora gmt do primeiro ponto de historico = ( {0} ) do pacote menor que DataHoraPisoProcTempoReal = ( {1} )", LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DataHora_Gmt, LinhaAtual.ControladorLinha.DataHoraPisoProcTempoReal));
					}
					else
					{
						DescartarHistorico = false;
						LogProcessamento.Log(String.Format("DescartarHistorico = False - datahora gmt do primeiro ponto de historico = ( {0} ) do pacote maior que DataHoraPisoProcTempoReal = ( {1} )", LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DataHora_Gmt, LinhaAtual.ControladorLinha.DataHoraPisoProcTempoReal));
					}
                }
                else
				{
                    DescartarHistorico = true;
					LogProcessamento.Log(String.Format("DescartarHistorico = True - ProcessarTempoReal = False"));
				}
            }
            else
            {
                DescartarHistorico = false;
                LinhaAtual.ControladorLinha.Reprocesso = true;
            }

			if (!DescartarHistorico)
			{
				// Packets not marked PeriodicoSemHistoricoNet go through the full history
				// pipeline.
				if (LinhaAtual.VeiculoProc.HistoricoPeriodico != EHistoricoPeriodicoNet.PeriodicoSemHistoricoNet)
				{
					ProcessarHistoricoNet(LinhaAtual);
				}
				else
				{
					var dtaprimpto = LinhaAtual.VeiculoProc.ListaHistoricosBus.FirstOrDefault().DataHora_Gmt;

					// Operation data is refreshed only when the first point has a real date, that
					// date is later than the row's last GMT time (a null last time counts as
					// MinValue), and the row has no stored histories yet.
					if (dtaprimpto > DateTime.MinValue && dtaprimpto > LinhaAtual.ControladorLinha.UltimaDataHora_Gmt.GetValueOrDefault() && LinhaAtual.HistoricosArmazenados.Count == 0)
					{
						AtualizaVeiculosOperacaoRealizadaFcv(LinhaAtual, dtaprimpto);
					}

					ProcessarPeriodicoSemHistorico(LinhaAtual);
				}
			}
			else
			{
				// Discarded packets are still reported as displacement, from last and first GMT
				// times.
				if (LinhaAtual.VeiculoProc.ListaHistoricosBus.Count > 0)
					VerificaVeiculoOpRealizadaDeslocamento(LinhaAtual.VeiculoProc.Codigo,
						LinhaAtual.VeiculoProc.ListaHistoricosBus.Last().DataHora_Gmt,
						LinhaAtual.VeiculoProc.ListaHistoricosBus.First().DataHora_Gmt);
			}
		}

        /// <summary>
        /// Runs the full pipeline for one row. ProximoPontoParada swaps the new packet into the
        /// row's buffer and returns the previous one. On the row's first packet it returns null and
        /// nothing else runs, so processing always lags one packet behind.
        /// </summary>
        private void ProcessarHistoricoNet(LinhaTabela LinhaAtual)
        {
            LinhaAtual.VeiculoProc = ProximoPontoParada(LinhaAtual, LinhaAtual.VeiculoProc);
            
            if (LinhaAtual.VeiculoProc != null)
            {
                //-------------------------------------------
                // Controladores para enviar LinhaTabela
                //-------------------------------------------
                LinhaAtual.ControladorLinha.LinhaTabelaAtualizada = false;
                // These flags are cleared here and set by the validation steps below. The block at
                // the end of the loop reads them to decide which LinhaTabela events to send.
                LinhaAtual.ControladorLinha.LinhaTabelaAtuTrocouTerminal = false;
                LinhaAtual.ControladorLinha.LinhaTabelaAtuPisouForaTerm = false;
                LinhaAtual.ControladorLinha.LinhaTabelaAtuPisouDentroTerm = false;
                LinhaAtual.ControladorLinha.LinhaTabelaAtuSaiuTerm = false;
                LinhaAtual.ControladorLinha.EnviaHistoricoComLinhaTabela = false;
                LinhaAtual.ControladorLinha.SaiuTerminal = false;
                LinhaAtual.ControladorLinha.FinalizouFcv = false;

                // Accumulated reprocessing skips multi-line validation, terminal georeferencing
                // and, below, the splitting of the packet by point count.
                if (!LinhaAtual.VeiculoProc.ReprocessoAcumulado)
				{
                    ValidarMultiLinhas(LinhaAtual.VeiculoProc, LinhaAtual);
                    GeoreferenciamentoTerminais(LinhaAtual.VeiculoProc, LinhaAtual);
				}

                ValidaPontoItiPermiteEntradaTerminal(LinhaAtual.VeiculoProc, LinhaAtual);

                List<VeiculoBusNet> ListaVeiculosPacotes = new List<VeiculoBusNet>();

                ListaVeiculosPacotes.Add(LinhaAtual.VeiculoProc);

				// ValidarPacotesNumeroPontos receives the list by ref and may replace it with
				// several packets. Without it the list holds only the buffered packet.
				if (!LinhaAtual.VeiculoProc.ReprocessoAcumulado)
                	ValidarPacotesNumeroPontos(ref ListaVeiculosPacotes, LinhaAtual);

                LogProcessamento.Log("ListaVeiculosPacotes.Count : (" + ListaVeiculosPacotes.Count.ToString() + ")");

                for (int i = 0; i < ListaVeiculosPacotes.Count; i++)
                {
                    LogProcessamento.Log("ListaVeiculosPacotes[(" + i.ToString() + ")].Historicos.Count : (" + ListaVeiculosPacotes[i].ListaHistoricosBus.Count.ToString() + ")");

                    if (ListaVeiculosPacotes[i].ListaHistoricosBus.Count > 0)
                    {
						LogProcessamento.Log("ListaVeiculosPacotes datahora ponto primeiro : (" + ListaVeiculosPacotes[i].ListaHistoricosBus[0].DataHora.ToString() + ") - Dentro terminal (" + ListaVeiculosPacotes[i].ListaHistoricosBus[0].DentroTerminal + ") - parado (" + ListaVeiculosPacotes[i].ListaHistoricosBus[0].Parado + ")");
						LogProcessamento.Log("ListaVeiculosPacotes datahora ponto último   : (" + ListaVeiculosPacotes[i].ListaHistoricosBus.Last().DataHora.ToString() + ") - Dentro terminal (" + ListaVeiculosPacotes[i].ListaHistoricosBus.Last().DentroTerminal + ") - parado (" + ListaVeiculosPacotes[i].ListaHistoricosBus.Last().Parado + ")");
                    }

					// Packets after the first get the terminal that is current after the earlier
					// packets ran, because an earlier packet can change CodigoTerminalVigente.
					if (i > 0)
						ListaVeiculosPacotes[i].ListaHistoricosBus.ForEach(l => l.CodigoRegistroTerminalVigente = LinhaAtual.ControladorLinha.CodigoTerminalVigente);
					
                    LogProcessamento.Log("CompressaoPontos");
                    // Step order matters. Compression and georeferencing fill the point data that
                    // later steps need: stop creation, stop matching, exit point, entry/exit and
                    // arrival prediction. The exit point is only searched while the controller
                    // says the vehicle is inside a terminal.
                    CompressaoPontos(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("GeoreferenciamentoItinerarios");
                    GeoreferenciamentoItinerarios(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("CriarPontoOnibus");
                    CriarPontoOnibus(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("GeoreferenciamentoPontosOnibus");
                    GeoreferenciamentoPontosOnibus(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("GetPontoSaida");
					if (LinhaAtual.ControladorLinha.DentroTerminal)
						GetPontoSaida(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("ValidarEntradaSaida");
                    ValidarEntradaSaida(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("ValidarPrevisaoChegada");
                    ValidarPrevisaoChegada(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("AdicionarHistoricosLinha");
                    AdicionarHistoricosLinha(ListaVeiculosPacotes[i], LinhaAtual);

                    LogProcessamento.Log("ValidarComboio");
                    // Convoy validation runs only for real-time packets.
                    if (!ListaVeiculosPacotes[i].Reprocesso)
                        ValidarComboio(LinhaAtual);

                    if (ListaVeiculosPacotes[i].ListaHistoricosBus.Count > 0)
                    {
                        //---------------------------------------------------------
                        // Atualiza a última posição do veículo
                        //---------------------------------------------------------                    
                        DateTime UltimaDataHoraGmt = ListaVeiculosPacotes[i].ListaHistoricosBus.Last().DataHora_Gmt;
                        DateTime UltimaDataHoraGmtControlador = LinhaAtual.ControladorLinha.UltimaDataHora_Gmt.GetValueOrDefault();
                        // Throttles writes of the last position. The controller is updated and
                        // persisted only when it is unset, or when the packet's last GMT time
                        // minus TempoAtualizaUltimaDataHoraLTSec is later than it. With 60 s and a
                        // stored 10:00:00, a last point at 10:00:50 gives 09:59:50 and is skipped,
                        // while 10:01:01 gives 10:00:01 and is written.
                        DateTime UltimaDataHoraGmtPontoCalc = UltimaDataHoraGmt.AddSeconds(-Cfg.TempoAtualizaUltimaDataHoraLTSec);

                        if (UltimaDataHoraGmtControlador == DateTime.MinValue || UltimaDataHoraGmtPontoCalc > UltimaDataHoraGmtControlador)
                        {
                            LinhaAtual.ControladorLinha.UltimaDataHora = ListaVeiculosPacotes[i].ListaHistoricosBus.Last().DataHora;
                            LinhaAtual.ControladorLinha.UltimaDataHora_Gmt = ListaVeiculosPacotes[i].ListaHistoricosBus.Last().DataHora_Gmt;

                            LogProcessamento.Log("Atua UltimaDataHora = " + LinhaAtual.ControladorLinha.UltimaDataHora.ToString() + " - Atua UltimaDataHora_Gmt = " + LinhaAtual.ControladorLinha.UltimaDataHora_Gmt.ToString() +
                                   " - UltimaDataHoraGmtControlador = " + (UltimaDataHoraGmtControlador.ToString()) + " - UltimaDataHoraGmtPontoCalc = " + (UltimaDataHoraGmtPontoCalc.ToString()) +
                                   " - TempoAtualizaUltimaDataHoraLTSec = " + (Cfg.TempoAtualizaUltimaDataHoraLTSec.ToString()));

                            DAOProcessamento.AtualizarLinhaTabela(new { LinhaAtual.CODIGO, DATAHORA_ULTIMO_HISTORICO = LinhaAtual.ControladorLinha.UltimaDataHora, DATAHORA_ULTIMO_HISTORICO_GMT = LinhaAtual.ControladorLinha.UltimaDataHora_Gmt }, true);
                        }
                        ValidaVeiculosOperacaoRealizadaFcv(LinhaAtual,ListaVeiculosPacotes, i);

						// The send time is written only once, while still MinValue, and only in
						// real time. It needs the current time (UTC when FcvGmt, local otherwise)
						// to pass the planned end plus the current terminal's FECHAR_LINHA_MINUTOS
						// (0 when null). With an end of 12:00 and 15 minutes, it is first set
						// after 12:15.
						if (!ListaVeiculosPacotes[i].Reprocesso)
						{
						    //---------------------------------------------------------
						    // Atualiza a última data envio
						    //---------------------------------------------------------
						    if (LinhaAtual.ControladorLinha.UltimaDataHoraEnvio.GetValueOrDefault() == DateTime.MinValue)
						    {
						        DateTime dtaAtu = (LinhaAtual.FcvGmt ? DateTime.UtcNow : DateTime.Now);
						        if (dtaAtu > LinhaAtual.DATA_HORA_FIM_PREVISTO_GMT.Value.AddMinutes(LinhaAtual.LinhasTerminais[LinhaAtual.ControladorLinha.IndiceTerminalVigente].LINHA.FECHAR_LINHA_MINUTOS.GetValueOrDefault()))
						        {
						            LinhaAtual.ControladorLinha.UltimaDataHoraEnvio = dtaAtu;
						 
						            LogProcessamento.Log("Atua UltimaDataHoraEnvio = " + LinhaAtual.ControladorLinha.UltimaDataHoraEnvio.ToString());
						 
						            DAOProcessamento.AtualizarLinhaTabela(new { LinhaAtual.CODIGO, DATAHORA_ULTIMO_HISTORICO_ENVIO = dtaAtu }, true);
						        }                                
						    }
						}
                    }

                    // Only the packet's last point goes to the event container and the load
                    // accumulator. The export selected by UtilizaExportacaoBrabeLix receives the
                    // whole list.
                    if (ListaVeiculosPacotes[i].ListaHistoricosBus.Count > 0)
                    {
                        //------------------------------------------------
                        // Enviando histórico para interface da Dalnolia
                        //------------------------------------------------
                        ContainerEventos.AddHistoricoAtualizacao(ListaVeiculosPacotes[i].ListaHistoricosBus.Last(), LinhaAtual.CODIGO);
                        AcumulaEventosCarga.Instance.AddFcvHistoricoAtualizacao(LinhaAtual.CODIGO, ListaVeiculosPacotes[i].ListaHistoricosBus.Last());

                        if (Cfg.UtilizaExportacaoBrabeLix)
                        {
                            Thread_Envia_Historico_Integracao.Instance.RecebeListaHistoricos(ListaVeiculosPacotes[i].ListaHistoricosBus);
                        }

                        if (Cfg.UtilizaIntegracaoMoovit)
                        {
                            // The vehicle identifier is copied onto the point before it is handed
                            // to the accumulator.
                            ListaVeiculosPacotes[i].ListaHistoricosBus.Last().IdentificadorVeiculo = LinhaAtual.IdentificadorVeiculo;

                            Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(ListaVeiculosPacotes[i].ListaHistoricosBus.Last(), LinhaAtual);
                        }

                        if (Cfg.UtilizaIntegracaoBrabeLix)
                        {
                            EnviaHistoricoBrabeLix(LinhaAtual, ListaVeiculosPacotes[i].Imei, ListaVeiculosPacotes[i].ListaHistoricosBus.Last());
                        }
                    }

                    //------------------------------------------------
                    // Enviando dados parciais da linhatabela atualizada
                    //------------------------------------------------
                    if (LinhaAtual.ControladorLinha.LinhaTabelaAtualizada)
                    {
                        Comp_Metodos.AtualizarViagensPrevRealizadas(LinhaAtual.CODIGO, true);

                        ContainerEventos.AddLinhaTabelaAtualizacao(LinhaAtual, true);
                        
                        if (LinhaAtual.ControladorLinha.LinhaTabelaAtuTrocouTerminal)
                            AcumulaEventosCarga.Instance.AddFcvTrocaEnlace(LinhaAtual);
                        
                        if (LinhaAtual.ControladorLinha.LinhaTabelaAtuPisouForaTerm)
                            AcumulaEventosCarga.Instance.AddFcvAtuPisouForaTerm(LinhaAtual);
                        
                        if (LinhaAtual.ControladorLinha.LinhaTabelaAtuPisouDentroTerm)
                            AcumulaEventosCarga.Instance.AddFcvAtuPisouDentroTerm(LinhaAtual);
                        
                        if (LinhaAtual.ControladorLinha.LinhaTabelaAtuSaiuTerm)
                            AcumulaEventosCarga.Instance.AddFcvAtuSaiuTerm(LinhaAtual);
                        
                        // The last stored history is re-sent carrying the prediction values kept
                        // on the controller. The flag is cleared, so it goes out once per request.
                        if (LinhaAtual.HistoricosArmazenados.Count > 0 && LinhaAtual.ControladorLinha.EnviaHistoricoComLinhaTabela)
                        {
                            LinhaAtual.HistoricosArmazenados.Last().InconformidadePrevisaoChegada = LinhaAtual.ControladorLinha.HistAtualizacaoInconformidadePrevisaoChegada;
                            LinhaAtual.HistoricosArmazenados.Last().DataHoraPrevisaoChegada = LinhaAtual.ControladorLinha.HistAtualizacaoDataHoraPrevisaoChegada;
                            ContainerEventos.AddHistoricoAtualizacao(LinhaAtual.HistoricosArmazenados.Last(), LinhaAtual.CODIGO);
                            AcumulaEventosCarga.Instance.AddFcvHistoricoAtualizacao(LinhaAtual.CODIGO, LinhaAtual.HistoricosArmazenados.Last());

                            LinhaAtual.ControladorLinha.EnviaHistoricoComLinhaTabela = false;
                        }

                        // Cleared per packet so a later packet in the same call does not resend an
                        // unchanged row.
                        LinhaAtual.ControladorLinha.LinhaTabelaAtualizada = false;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Fills DiffDistanciaPontoSeguinte, which holds seconds, not distance, as whole seconds to
        /// the next point: points at 10:00:00 and 10:00:30 give 30. A packet's last point cannot be
        /// set until the next packet arrives. That is why the row keeps one packet buffered and
        /// returns the older one.
        /// </summary>
        private VeiculoBusNet ProximoPontoParada(LinhaTabela LinhaAtual, VeiculoBusNet VeiculoProc)
        {
            //--------------------------------------------------------------------------
            // Ajusta a diferença de tempo em segundos entre um ponto e o próximo no
            // pacote atual que chegou
            //--------------------------------------------------------------------------
            for (int i = 0; i < VeiculoProc.ListaHistoricosBus.Count - 1; i++)
            {
                HistoricoBusNet PontoAtual = VeiculoProc.ListaHistoricosBus[i];
                HistoricoBusNet ProxPonto = VeiculoProc.ListaHistoricosBus[i + 1];
                PontoAtual.DiffDistanciaPontoSeguinte = (int)(ProxPonto.DataHora - PontoAtual.DataHora).TotalSeconds;
            }

            // On the first packet of a row the buffer is empty. The packet is stored and null
            // tells the caller there is nothing to process yet.
            if (LinhaAtual.ControladorLinha.ListaVeiculoBusNet.Count == 0)
            {
                LinhaAtual.ControladorLinha.ListaVeiculoBusNet.Add(VeiculoProc);
                return null;
            }
            else
            {
                VeiculoBusNet VeiculoBusNet = LinhaAtual.ControladorLinha.ListaVeiculoBusNet[0];

                //--------------------------------------------------------------------------
                // Ajusta a diferença de tempo em segundos entre um ponto do ultimo pacote
                // que ficou armazenado e o primeiro ponto do pacote atual que chegou
                //--------------------------------------------------------------------------
                VeiculoBusNet.ListaHistoricosBus.Last().DiffDistanciaPontoSeguinte = (int)(VeiculoProc.ListaHistoricosBus[0].DataHora - VeiculoBusNet.ListaHistoricosBus.Last().DataHora).TotalSeconds;

                // Add then RemoveAt(0) keeps the buffer at one packet, the newest. The returned
                // packet now has every gap filled, including its last point's gap to the new
                // packet.
                LinhaAtual.ControladorLinha.ListaVeiculoBusNet.Add(VeiculoProc);
                LinhaAtual.ControladorLinha.ListaVeiculoBusNet.RemoveAt(0);

                return VeiculoBusNet;
            }
        }

		#region Processar Periodico sem Historico
       
        /// <summary>
        /// Only the first point of the packet is used. It is handled only while the row has been
        /// activated and has no realized end (null counts as MinValue).
        /// </summary>
        private void ProcessarPeriodicoSemHistorico(LinhaTabela LinhaAtual)
        {
            LogProcessamento.Log("ProcessarPeriodicoSemHistorico");

            if (LinhaAtual.DATA_HORA_ATIVACAO.GetValueOrDefault() > DateTime.MinValue && LinhaAtual.DATA_HORA_FIM_REALIZADO.GetValueOrDefault() <= DateTime.MinValue)
            {
                TItinerarioResult ItinerarioResult = Comp_Metodos.GetItinerariosPonto(LinhaAtual.VeiculoProc.ListaHistoricosBus[0], LinhaAtual, false);

                if (ItinerarioResult.DentroItinerario && ItinerarioResult.ValidarItinerario)
                {
                    // The trip percentage is taken from the itinerary coordinate at
                    // PosicaoItinerario. Arrival prediction is validated only when the point is on
                    // a validated itinerary.
                    LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DistanciaPercentual = (double)ItinerarioResult.ListaItinerariosCoordenadas[ItinerarioResult.PosicaoItinerario].DISTANCIAPERCENTUAL;

                    // Realizando validação da Previsão de Chegada
                    LogProcessamento.Log("ProcessarPeriodicoSemHistorico - Validando previsão de chegada");
                    ValidarPrevisaoChegada(LinhaAtual.VeiculoProc, LinhaAtual);
                }
                else
                {
                    // -1.0 marks a point off the itinerary. It is excluded from the integrations
                    // below.
                    LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DistanciaPercentual = -1.0;
                }

                if (LinhaAtual.VeiculoProc.ListaHistoricosBus.Count > 0)
                {
                    //------------------------------------------------
                    // Enviando histórico para interface da Dalnolia
                    //------------------------------------------------
                    LogProcessamento.Log("ProcessarPeriodicoSemHistorico - ContainerEventos.AddHistoricoAtualizacao");
                    ContainerEventos.AddHistoricoAtualizacao(LinhaAtual.VeiculoProc.ListaHistoricosBus[0], LinhaAtual.CODIGO);
                    AcumulaEventosCarga.Instance.AddFcvHistoricoAtualizacao(LinhaAtual.CODIGO, LinhaAtual.VeiculoProc.ListaHistoricosBus[0]);

					//------------------------------------------------------------------------------------------------------------------
					// Verifica se o ponto periódico é maior que 10% da viagem para enviar para os serviços de integração
					//------------------------------------------------------------------------------------------------------------------
					if (LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DistanciaPercentual != -1 && LinhaAtual.VeiculoProc.ListaHistoricosBus[0].DistanciaPercentual > 10)
					{
						//------------------------------------------------
						// Enviando para integração da Moovit
						//------------------------------------------------
						LinhaAtual.VeiculoProc.ListaHistoricosBus[0].IdentificadorLinha = LinhaAtual.LinhasTerminais[LinhaAtual.ControladorLinha.IndiceTerminalVigente].IDENTIFICADOR_LINHA;
						if (Cfg.UtilizaIntegracaoMoovit)
						{
							LinhaAtual.VeiculoProc.ListaHistoricosBus[0].IdentificadorVeiculo = LinhaAtual.IdentificadorVeiculo;

							Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(LinhaAtual.VeiculoProc.ListaHistoricosBus[0], LinhaAtual);
						}

						//------------------------------------------------
						// Enviando para integração da BrabeLix
						//------------------------------------------------
						if (Cfg.UtilizaIntegracaoBrabeLix)
						{
							EnviaHistoricoBrabeLix(LinhaAtual, LinhaAtual.VeiculoProc.Imei, LinhaAtual.VeiculoProc.ListaHistoricosBus[0]);
						}
					}
					
                    // The last periodic point is kept on the controller whether or not it was sent
                    // to the integrations.
                    LinhaAtual.ControladorLinha.UltimoPeriodico = LinhaAtual.VeiculoProc.ListaHistoricosBus[0];
                }
            }
        }

		/// <summary>
		/// Derives the direction sent with the point. When the current terminal is "I" and its
		/// group equals the next group, the trip percentage decides: above 50 up to 100 is Ida, 0
		/// to 50 is Volta, and anything else (such as -1) stays Empty. For example, 75 gives Ida
		/// and exactly 50 gives Volta. Otherwise "I" gives Ida and every other value gives Volta.
		/// </summary>
		private void EnviaHistoricoBrabeLix(LinhaTabela linhaAtual, string imei, HistoricoBusNet historico)
		{
			LinhaTerminal terminalAtual = linhaAtual.LinhasTerminais[linhaAtual.ControladorLinha.IndiceTerminalVigente];

			ESentido sentido = ESentido.Empty;
			if (terminalAtual.SENTIDO == "I" && terminalAtual.CODIGO_GRUPO_ENTIDADE == terminalAtual.CodigoGrupoEntidadeProximo)
			{
				if (historico.DistanciaPercentual <= 100 && historico.DistanciaPercentual > 50)
					sentido = ESentido.Ida;
				else if (historico.DistanciaPercentual <= 50 && historico.DistanciaPercentual >= 0)
					sentido = ESentido.Volta;
			}
			else
			{
				sentido = terminalAtual.SENTIDO == "I" ? ESentido.Ida : ESentido.Volta;
			}			
		   
		   Thread_AcumulaHistoricoBrabeLix.Instance.RecebeHistoricoBrabeLix(linhaAtual.CodigoVeiculo, linhaAtual.IdentificadorVeiculo, historico.Latitude, historico.Longitude, historico.DataHora, historico.Direcao, historico.IdentificadorLinha, historico.Velocidade, imei, sentido);
		}	

		#endregion

	}
}
