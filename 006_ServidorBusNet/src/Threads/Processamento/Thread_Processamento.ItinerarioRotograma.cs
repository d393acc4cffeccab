/*
 * Places each buffered GPS reading of a vehicle on the directional itinerary of its line, records
 * the position result on the reading, and applies the roadbook checks for speed without rain,
 * speed with rain, forbidden stops and time restriction. GeoreferenciamentoItinerarios walks the
 * readings in order and drives the other methods. State shared across readings and calls lives in
 * pLinhaTabela.ControladorLinha: entry and exit counters with the inside-itinerary flag, plus one
 * open speed violation per rain condition. A speed violation collects the fastest over-limit
 * reading and raises a single alarm when speed falls back under the limit or the roadbook section
 * changes.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Alarme;

using ServidorBusNet.Compartilhados.Metodos;
using DataAcces.DAO;
using ENum = DataAcces.Entidades.Auxiliares.ENum;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Returns at once unless the line is activated by ItinerarioPontoTerminal. Readings are
        /// handled strictly in list order, because the entry and exit counters and the speed
        /// trackers carry over from one reading to the next. An exception stops the remaining
        /// readings and is only logged.
        /// </summary>
        private void GeoreferenciamentoItinerarios(VeiculoBusNet Veiculo, LinhaTabela pLinhaTabela)
        {
            try
            {
                // leitura holds the itinerary index from GetItinerariosPonto. The roadbook checks
                // use DistanciaIti.PosicaoPerto instead.
                int leitura = 0, numPontosEnlaces;
                bool validarItinerario, dentroItinerario;

                GArrayLatLng listaPontosGPSAnteriores = new GArrayLatLng();
                List<string> Mensagem = new List<string>();

                double distancia, distanciaProximo, DistanciaPercentual;

                // This is reassigned from each reading's result. The fallback branch with no link
                // points never indexes it.
                List<LinhasEnlaceItinerariosCoordenadas> listaItinerariosCoordenadas=null;

                TItinerarioResult itinRes = new TItinerarioResult();

                // O veículo BusNet tem itinerário direcional?
                if (pLinhaTabela.ControladorLinha.LinhaAtivacao != ENum.ELinhaAtivacao.ItinerarioPontoTerminal)
                    return;

                // Each reading is processed fully, including any alarms and database update,
                // before the next one starts.
                for (int i = 0; i < Veiculo.ListaHistoricosBus.Count; i++)
                {
                    // -1 marks "no percentage computed". It stays -1 when the reading is inside a
                    // terminal, when itinerary validation is off, when the vehicle is off the
                    // itinerary, or when a fallback distance check skips the reading.
                    Veiculo.ListaHistoricosBus[i].DistanciaPercentual = -1;

                    //variável da leitura de itinerario vigente anterior
                    var itinerarioVigenteAnterior = pLinhaTabela.ControladorLinha.ItinerarioVigente;

                    // The current itinerary was saved just before this call, because the call can
                    // change ControladorLinha.ItinerarioVigente. The comparison below depends on
                    // that snapshot.
                    itinRes = Comp_Metodos.GetItinerariosPonto(Veiculo.ListaHistoricosBus[i], pLinhaTabela, true);

                    //Se está dentro do desvio e mudou o itinerario, gera desvio falso
                    if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario].DESVIO == "F" &&
                        itinerarioVigenteAnterior != pLinhaTabela.ControladorLinha.ItinerarioVigente)
                    {
                        //Atualiza a lista de terminais
                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario].DESVIO="T";

                        // This runs only while the terminal record's DESVIO reads "F" and the
                        // current itinerary changed during the lookup. It sets the flag to "T" in
                        // memory and then persists CODIGO and DESVIO. Because the flag is now "T",
                        // later readings in the same deviation do not repeat the update.
                        DAOProcessamento.AtualizarLinhaTabelaTerminais(new
                        {
                            pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario].CODIGO,
                            pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario].DESVIO
                        }, true);
                    }

                    // These three results decide every branch below. numPontosEnlaces chooses
                    // between the link-based path and the straight-line fallback.
                    numPontosEnlaces = itinRes.NumeroPontosEnlacesItinerarios;
                    dentroItinerario = itinRes.DentroItinerario;
                    validarItinerario = itinRes.ValidarItinerario;
                    
                    //Verifica se esta no itinerario 1 ou 2
                    leitura = itinRes.PosicaoItinerario;

                    //Retorna a posição do itinerario e indica as posições latitude e longitude do ponto
                    int codGrupoEntidade = itinRes.CodigoGrupoEntidade;
                    // The current and next entity-group codes are used only by the fallback that
                    // measures distance to the terminals.
                    int codGrupoEntidadeProximo = itinRes.CodigoGrupoEntidadeProximo;

                    listaItinerariosCoordenadas = itinRes.ListaItinerariosCoordenadas;

                    // These position fields are written on every reading, whatever the validation
                    // outcome.
                    Veiculo.ListaHistoricosBus[i].PosicaoItinerarioReal = itinRes.PosicaoItinerarioReal;
                    Veiculo.ListaHistoricosBus[i].DistanciaIti = itinRes.DistanciaIti;
                    Veiculo.ListaHistoricosBus[i].PosicaoItinerario = leitura;
                    Veiculo.ListaHistoricosBus[i].DentroItinerario = dentroItinerario;

                    //Se esta próximo do percurso, valida se pode ignorar a proximidade do terminal
                    LinhaTerminal LinhaTerminal = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario];

                    // This is a latch. Once the nearest itinerary index reaches
                    // ProximoTerminalVisivelIti_Posicao, the permission becomes true and is never
                    // re-evaluated here. A negative position disables it. Example: with Posicao
                    // 40, a reading at PosicaoPerto 38 leaves it false, and a reading at 41 sets
                    // it true for good.
                    if (LinhaTerminal.LinhasEnlaceItinerarios.ProximoTerminalVisivelIti_Posicao >= 0 && !LinhaTerminal.ProximoTerminalVisivelIti_Permitido)
                        LinhaTerminal.ProximoTerminalVisivelIti_Permitido = (Veiculo.ListaHistoricosBus[i].DistanciaIti.PosicaoPerto >= LinhaTerminal.LinhasEnlaceItinerarios.ProximoTerminalVisivelIti_Posicao);

                    //Analise de velocidade direcinal
                    if (validarItinerario && dentroItinerario)
                    {
                        // The roadbook checks need link points, a non-negative itinerary index and
                        // a non-empty coordinate list. Otherwise none of the four validators runs
                        // for this reading.
                        if (numPontosEnlaces > 0 && leitura >= 0 && listaItinerariosCoordenadas.Count > 0)
                        {
                            // Skips a reading whose nearest point is index 0 and is classified as
                            // the initial point, so nothing is checked at the very start of the
                            // itinerary.
                            if (!((Veiculo.ListaHistoricosBus[i].DistanciaIti.PosicaoPerto == 0) && (Veiculo.ListaHistoricosBus[i].DistanciaIti.PontoProximoITI == ETipoPontoProximoITI.PontoIni)))
                            {
                                // PosicaoPerto, not leitura, is the index every roadbook validator
                                // reads from the coordinate list.
                                int posicaoItinerario = Veiculo.ListaHistoricosBus[i].DistanciaIti.PosicaoPerto;

                                //Analise de velocidade direcional
                                ValidaRotogramaVelSemChuva(Veiculo.ListaHistoricosBus[i], pLinhaTabela, posicaoItinerario, listaItinerariosCoordenadas);
                                // The rain and no-rain checks run on every qualifying reading.
                                // Each one acts only when the reading's Chuva flag matches its own
                                // condition, so at most one of them accumulates a violation per
                                // reading. Each shown validator catches and logs its own
                                // exceptions, so a failure in one does not stop the others.
                                ValidaRotogramaVelComChuva(Veiculo.ListaHistoricosBus[i], pLinhaTabela, posicaoItinerario, listaItinerariosCoordenadas);

                                //Analise parada direcional
                                ValidaRotogramaParadaPermitida(Veiculo.ListaHistoricosBus[i], pLinhaTabela, posicaoItinerario, listaItinerariosCoordenadas);

                                //Analise restrição de horário direcional
                                ValidaRotogramaRestricaoHorario(Veiculo.ListaHistoricosBus[i], pLinhaTabela, posicaoItinerario, listaItinerariosCoordenadas);
                            }
                            
                        }
                    }

                    // While the reading is inside a terminal, both counters are zeroed and the
                    // inside flag is forced true. No exit alarm can fire, and counting starts
                    // fresh once the vehicle leaves.
                    if (Veiculo.ListaHistoricosBus[i].DentroTerminal == "T")
                    {
                        pLinhaTabela.ControladorLinha.ContadorItinerario.Entrada = 0;
                        pLinhaTabela.ControladorLinha.ContadorItinerario.Saida = 0;

                        pLinhaTabela.ControladorLinha.DentroItinerario = true; // faz com que o veículo esteja sempre dentro do itinerario, desde que permaneça no terminal
                    }
                    else
                    {
                        // With ValidarItinerario false, a reading outside a terminal gets no
                        // percentage and leaves the entry and exit state untouched.
                        if (validarItinerario)
                        {
                            if (numPontosEnlaces > 0)
                            {
                                // dentroItinerario comes from the lookup and covers either
                                // direction of the itinerary. The else branch is the wrong-way or
                                // off-route case.
                                if (dentroItinerario) //No itinerario 1 ou 2
                                {
                                    //Percentual da linha percorrida
                                    Veiculo.ListaHistoricosBus[i].DistanciaPercentual = (double)listaItinerariosCoordenadas[leitura].DISTANCIAPERCENTUAL;
                                    
                                    // Receives the itinerary index (leitura), not PosicaoPerto.
                                    ValidarPontosCalculoPrevisaoChegada(Veiculo.ListaHistoricosBus[i], pLinhaTabela, leitura, listaItinerariosCoordenadas);

                                    // The predicted time is overwritten only by a positive value,
                                    // so a zero or negative entry keeps the reading's previous
                                    // value.
                                    if (listaItinerariosCoordenadas[leitura].TempoPercPrev > 0)
                                        Veiculo.ListaHistoricosBus[i].TempoPrevistoItinerario = listaItinerariosCoordenadas[leitura].TempoPercPrev;

                                    #region Saida/Entrada Itinerario

                                    // Entry hysteresis. While the state is "outside", each
                                    // on-itinerary reading adds to Entrada. Example: with
                                    // BUS_ITINERARIO_ENTRADA = 3, the third such reading in a row
                                    // flips the state to inside and zeroes the counter.
                                    if (pLinhaTabela.ControladorLinha.DentroItinerario)
                                    {
                                        // An on-itinerary reading while already inside cancels any
                                        // partial exit count, so only uninterrupted off-route
                                        // readings lead to an exit.
                                        pLinhaTabela.ControladorLinha.ContadorItinerario.Saida = 0;
                                    }
                                    else
                                    {
                                        pLinhaTabela.ControladorLinha.ContadorItinerario.Entrada += 1;

                                        // The comparison uses >=, so a threshold of 0 or 1 flips
                                        // the state on the first on-itinerary reading.
                                        if (pLinhaTabela.ControladorLinha.ContadorItinerario.Entrada >= pLinhaTabela.ConfiguracoesPadroes.BUS_ITINERARIO_ENTRADA)
                                        {
                                            pLinhaTabela.ControladorLinha.DentroItinerario = true;
                                            pLinhaTabela.ControladorLinha.ContadorItinerario.Entrada = 0;
                                        }
                                    }
                                    #endregion
                                }
                                else //Na contramão
                                {
                                    // Exit hysteresis mirrors entry. Only readings taken while the
                                    // state is "inside" count toward leaving.
                                    if (pLinhaTabela.ControladorLinha.DentroItinerario)
                                    {
                                        pLinhaTabela.ControladorLinha.ContadorItinerario.Saida += 1;

                                        // Example: with BUS_ITINERARIO_SAIDA = 3, the third
                                        // consecutive off-route reading flips the state to
                                        // outside, zeroes the counter and may raise the exit
                                        // alarm.
                                        if (pLinhaTabela.ControladorLinha.ContadorItinerario.Saida >= pLinhaTabela.ConfiguracoesPadroes.BUS_ITINERARIO_SAIDA)
                                        {
                                            pLinhaTabela.ControladorLinha.ContadorItinerario.Saida = 0;
                                            pLinhaTabela.ControladorLinha.DentroItinerario = false;

                                            //Gerar alerta saida de itinerario somente se não estiver anulada a saida da linha
                                            if (!pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaAnulada)
                                            {
                                                // The alarm is skipped when the current terminal's
                                                // exit is annulled. The loop walks back from the
                                                // current reading to pick the reading the alarm
                                                // reports. Exactly one of the two branches fires. If
                                                // i < SAIDA, it reaches j = 0 and uses the current
                                                // reading. Otherwise it stops at j = i − SAIDA.
                                                for (int j = i; j >= 0; j--)
                                                {
                                                    // This branch covers batches that start too late to
                                                    // hold SAIDA earlier readings. Example: SAIDA 3, i =
                                                    // 1 gives j = 0 with i − j = 1, so the alarm carries
                                                    // reading 1's position and time.
                                                    if (j == 0 && (i - j) < pLinhaTabela.ConfiguracoesPadroes.BUS_ITINERARIO_SAIDA)
                                                    {
                                                        //Alarme de saída de itinerário
                                                        Mensagem = new List<string>();
                                                        // The message carries only the line code.
                                                        Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                        // The alarm spans one second, from the reading's
                                                        // local and GMT time to one second later.
                                                        Comp_Metodos.GerarAlarme((int)ERegraOrigem.QuebraItinerario, pLinhaTabela.CODIGO,
                                                                              Veiculo.ListaHistoricosBus[i].CodigoRegistroTerminal, Veiculo.ListaHistoricosBus[i].CodigoRegistroTerminal,
                                                            Veiculo.ListaHistoricosBus[i].Latitude, Veiculo.ListaHistoricosBus[i].Longitude,
                                                            Veiculo.ListaHistoricosBus[i].Velocidade, pLinhaTabela.CodigoEmpresa,
                                                            pLinhaTabela.CodigoVeiculo, pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0, pLinhaTabela.CodigoDispositivo,
                                                            Veiculo.ListaHistoricosBus[i].DataHora, Mensagem,
                                                            Veiculo.ListaHistoricosBus[i].DataHora.AddSeconds(1d), Veiculo.ListaHistoricosBus[i].DataHora_Gmt, Veiculo.ListaHistoricosBus[i].DataHora_Gmt.AddSeconds(1d));
                                                    }
                                                    // Example: SAIDA 3, i = 5 stops at j = 2. The alarm
                                                    // uses reading 2's position, speed and time, with
                                                    // reading 5's terminal record as the first terminal
                                                    // argument.
                                                    if ((i - j) == pLinhaTabela.ConfiguracoesPadroes.BUS_ITINERARIO_SAIDA)
                                                    {
                                                        //Alarme de saída de itinerário
                                                        Mensagem = new List<string>();
                                                        Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                                                        Comp_Metodos.GerarAlarme((int)ERegraOrigem.QuebraItinerario, pLinhaTabela.CODIGO,
                                                                              Veiculo.ListaHistoricosBus[i].CodigoRegistroTerminal, Veiculo.ListaHistoricosBus[j].CodigoRegistroTerminal,
                                                            Veiculo.ListaHistoricosBus[j].Latitude, Veiculo.ListaHistoricosBus[j].Longitude,
                                                            Veiculo.ListaHistoricosBus[j].Velocidade, pLinhaTabela.CodigoEmpresa,
                                                            pLinhaTabela.CodigoVeiculo, pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0, pLinhaTabela.CodigoDispositivo,
                                                            Veiculo.ListaHistoricosBus[j].DataHora, Mensagem,
                                                            Veiculo.ListaHistoricosBus[j].DataHora.AddSeconds(1d), Veiculo.ListaHistoricosBus[j].DataHora_Gmt, Veiculo.ListaHistoricosBus[j].DataHora_Gmt.AddSeconds(1d));
                                                        // The break ends the backward walk once the
                                                        // reference reading is found, so only one alarm is
                                                        // raised.
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // An off-route reading while already outside zeroes
                                        // Entrada, so entry requires an uninterrupted run of
                                        // on-itinerary readings.
                                        pLinhaTabela.ControladorLinha.ContadorItinerario.Entrada = 0;
                                    }
                                }
                            }
                            else
                            {
                                // Nao ha calculo, pois esta fora do rastreamento dos pontos coleta dos enlaces, esta linha nao tem RAT ainda
                                if (pLinhaTabela.ControladorLinha.IndiceTerminalProximo > 0)
                                {
                                    // Fallback when the line has no link points. The percentage is
                                    // estimated from straight-line distances to the current and
                                    // next terminals. It runs only when IndiceTerminalProximo is
                                    // above 0.
                                    GLatLng PontoGPSAtual = new GLatLng();
                                    // Coordinates are divided by 1,000,000 to convert to decimal
                                    // degrees before measuring distance.
                                    PontoGPSAtual.Lat = Veiculo.ListaHistoricosBus[i].Latitude / 1000000.0;
                                    PontoGPSAtual.Lng = Veiculo.ListaHistoricosBus[i].Longitude / 1000000.0;

                                    // A latitude of 0 is treated as "terminal not found". The
                                    // reading is skipped and keeps DistanciaPercentual -1.
                                    GLatLng TerminalAtual = Comp_Metodos.GetLatLngTerminalListaLinha(pLinhaTabela.ListaLinhas, codGrupoEntidade, pLinhaTabela.LINHA.CODIGO);
                                    //Calcula a distância do terminal ao ponto atual
                                    if (TerminalAtual.Lat == 0) continue;

                                    // DistanciaPontosGPS takes longitude before latitude for both
                                    // points.
                                    distancia = DistanciaGPS.DistanciaPontosGPS(PontoGPSAtual.Lng, PontoGPSAtual.Lat, TerminalAtual.Lng,
                                                                                     TerminalAtual.Lat);

                                    // A zero distance would make the ratio meaningless at the
                                    // terminal itself, so such readings are skipped.
                                    if (distancia <= 0)
                                        continue;

                                    // The next terminal is looked up with the line code of the
                                    // terminal record at IndiceTerminalProximo, which can differ
                                    // from the current line code.
                                    GLatLng TerminalProximo = Comp_Metodos.GetLatLngTerminalListaLinha(pLinhaTabela.ListaLinhas, codGrupoEntidadeProximo, pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalProximo].LINHA.CODIGO);
                                    //Calcula a distância do terminal ao ponto atual
                                    if (TerminalProximo.Lat == 0) continue;
                                    distanciaProximo = DistanciaGPS.DistanciaPontosGPS(PontoGPSAtual.Lng, PontoGPSAtual.Lat, TerminalProximo.Lng,
                                                                                     TerminalProximo.Lat);

                                    if (distanciaProximo <= 0)
                                        continue;

                                    // Both distances are positive here, so the result lies
                                    // strictly between 0 and 100. Example: distancia 2 and
                                    // distanciaProximo 6 give 100 − (2 / 8 × 100) = 75.
                                    DistanciaPercentual = 100 - (distancia / (distancia + distanciaProximo) * 100);

                                    //Percentual da linha percorrida
                                    Veiculo.ListaHistoricosBus[i].DistanciaPercentual = DistanciaPercentual;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. Readings after the failing one are not processed
                // in this call.
                LogProcessamento.Error(ex, "Erro GeoreferenciamentoItinerarios");
            }
        }

        #region Validações Rotograma

        //Validar Velociade Sem Chuva Rotograma
        private void ValidaRotogramaVelSemChuva(HistoricoBusNet Ponto, LinhaTabela Linha, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            // Tracks one open speed violation for readings without rain. The roadbook section is
            // compared with the section of the fastest reading stored so far, and a change of
            // section closes any open violation.
            try
            {
                // An index past the end of the list skips the check with no state change.
                if (posicaoItinerario > ListaItinerariosCoordenadas.Count - 1) return;

                int CodRotograma = 0;

                // CodRotograma stays 0 at the last index, or when the segment endpoints PosicaoIni
                // and PosicaoFim fall in different roadbook sections. A reading straddling a
                // section boundary therefore counts as outside any section. A null section code
                // also becomes 0.
                if (posicaoItinerario < ListaItinerariosCoordenadas.Count - 1)
                {
                    if (ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoIni].CODIGOROTOGRAMA == ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoFim].CODIGOROTOGRAMA)
                        CodRotograma = ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA ?? 0;
                }

                // A section different from the open violation's section means the vehicle left the
                // section or entered a new one.
                if (CodRotograma != Linha.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma)
                {
                    if (Linha.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma > 0)
                    {
                        // The violation is closed with the current reading's time as its end. The
                        // current reading itself is not checked for speed on this call.
                        GerarAlarmeVelocidadeSemChuva(Linha, Ponto.DataHora, Ponto.DataHora_Gmt);
                    }
                    else
                    {
                        // With no open violation, readings in the same section are counted. The
                        // count restarts at 1 whenever the section changes. Example: sections 7
                        // then 7 give counts 1 and 2, and the second reading is the first one
                        // speed-checked.
                        Linha.ControladorLinha.VelocidadeSemChuvaQtdPonto++;

                        if (Linha.ControladorLinha.VelocidadeSemChuvaRotogramaAnalisado != CodRotograma)
                            Linha.ControladorLinha.VelocidadeSemChuvaQtdPonto = 1;

                        Linha.ControladorLinha.VelocidadeSemChuvaRotogramaAnalisado = CodRotograma;

                        // Requiring more than one reading in a section keeps a single reading on
                        // entering a section from opening a violation.
                        if (Linha.ControladorLinha.VelocidadeSemChuvaQtdPonto > 1)
                            ValidaVelocidadeSemChuva(Ponto, Linha, posicaoItinerario, ListaItinerariosCoordenadas);
                    }
                }
                else
                {
                    // Equal codes mean either both are 0 (nothing open, outside any section),
                    // which resets the counter, or both are positive, which means the vehicle is
                    // still in the violation's section.
                    if (CodRotograma == 0 && Linha.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma == 0)
                    {
                        Linha.ControladorLinha.VelocidadeSemChuvaQtdPonto = 0;
                        Linha.ControladorLinha.VelocidadeSemChuvaRotogramaAnalisado = 0;
                    }
                    if (CodRotograma > 0 && Linha.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma > 0)
                    {
                        ValidaVelocidadeSemChuva(Ponto, Linha, posicaoItinerario, ListaItinerariosCoordenadas);
                    }
                }

            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro validaRotogramaVelSemChuva");
            }
        }

        /// <summary>
        /// Acts only when the section has a positive no-rain limit and the reading is flagged Chuva
        /// "F". Readings flagged as rainy leave the open violation untouched.
        /// </summary>
        private void ValidaVelocidadeSemChuva(HistoricoBusNet Ponto, LinhaTabela Linha, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            if (ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_SEMCHUVA > 0)
            {
                if (Ponto.Chuva.Trim() == "F")
                {
                    if (Ponto.Velocidade > ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_SEMCHUVA)
                    {
                        // Only a new maximum replaces the stored reading, so the alarm reports the
                        // peak speed. Example: limit 60 and readings 65, 72, 68 keep the 72
                        // reading as the maximum.
                        if (Ponto.Velocidade > Linha.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade)
                        {
                            // A stored speed of 0 means no violation is open, so this reading is
                            // recorded as the violation's start.
                            if (Linha.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade == 0)
                                Linha.ControladorLinha.VelocidadeSemChuvaMaximaPrimeiroPonto = Ponto;

                            Linha.ControladorLinha.VelocidadeSemChuvaMaxima = Ponto;
                            // The stored maximum carries the section code that later checks
                            // compare against.
                            Linha.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma = ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA ?? 0;
                        }
                    }
                    else
                    {
                        // A reading back at or under the limit closes the open violation. Example:
                        // after 65, 72, 68, a reading of 55 raises one alarm from the 65 reading's
                        // time to the 55 reading's time, reporting 72.
                        if (Linha.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade > 0)
                        {
                            if (Ponto.Velocidade <= ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_SEMCHUVA)
                            {
                                //Gerar Alarmes Velocidade Maxima Rotograma Sem Chuva
                                GerarAlarmeVelocidadeSemChuva(Linha, Ponto.DataHora, Ponto.DataHora_Gmt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds and raises the alarm from the stored maximum and first readings, then clears all
        /// four tracking fields so the next violation starts fresh.
        /// </summary>
        private void GerarAlarmeVelocidadeSemChuva(LinhaTabela pLinhaTabela, DateTime DataHora_Fim, DateTime DataHoraFim_Gmt)
        {
            List<string> Mensagem = new List<string>();

            // Message order is section code, line code, then peak speed.
            Mensagem.Add(pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma.ToString());
            Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
            Mensagem.Add(pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade.ToString());

            // Position, speed and terminal record come from the fastest reading. The start time
            // comes from the first over-limit reading, and the end time from the caller's reading.
            Comp_Metodos.GerarAlarme((int)ERegraOrigem.RotogramaVelociadeSemChuva, pLinhaTabela.CODIGO,
                                                                      pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRegistroTerminalVigente,
                                                                      pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRegistroTerminalVigente,
                                                                      pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.Latitude,
                                                                      pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.Longitude,
                                                                      pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade, 
                                                                      pLinhaTabela.CodigoEmpresa,
                                                                     pLinhaTabela.CodigoVeiculo, 
                                                                     pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0, 
                                                                     pLinhaTabela.CodigoDispositivo,
                                                                   pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaximaPrimeiroPonto.DataHora, Mensagem,
                                                                   DataHora_Fim, pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaximaPrimeiroPonto.DataHora_Gmt, DataHoraFim_Gmt);
            // Atualiza a variavel
            pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima = new HistoricoBusNet();
            // Replacing both stored readings with empty ones sets the speed and section code back
            // to their defaults. The checks above read those zero values as "no violation open".
            pLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaximaPrimeiroPonto = new HistoricoBusNet();

            // The section counter also restarts, so the next section again needs two readings
            // before any speed check.
            pLinhaTabela.ControladorLinha.VelocidadeSemChuvaQtdPonto = 0;
            pLinhaTabela.ControladorLinha.VelocidadeSemChuvaRotogramaAnalisado = 0;
        }

        //Validar Velociade Com Chuva Rotograma
        private void ValidaRotogramaVelComChuva(HistoricoBusNet Ponto, LinhaTabela Linha, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            // Same flow as the no-rain check, but it uses its own tracking fields. A rainy
            // violation and a no-rain violation can therefore be open at the same time without
            // affecting each other.
            try
            {
                if (posicaoItinerario > ListaItinerariosCoordenadas.Count - 1) return;

                int CodRotograma = 0;

                // The section code is resolved exactly as in the no-rain check: 0 at the last
                // index or across a section boundary.
                if (posicaoItinerario < ListaItinerariosCoordenadas.Count - 1)
                {
                    if (ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoIni].CODIGOROTOGRAMA == ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoFim].CODIGOROTOGRAMA)
                        CodRotograma = ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA ?? 0;
                }

                // A section change closes any open rainy violation. Otherwise the two-reading
                // entry count applies.
                if (CodRotograma != Linha.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma)
                {
                    if (Linha.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma > 0)
                    {
                        GerarAlarmeVelocidadeComChuva(Linha, Ponto.DataHora, Ponto.DataHora_Gmt);
                    }
                    else
                    {
                        Linha.ControladorLinha.VelocidadeComChuvaQtdPonto++;

                        if (Linha.ControladorLinha.VelocidadeComChuvaRotogramaAnalisado != CodRotograma)
                            Linha.ControladorLinha.VelocidadeComChuvaQtdPonto = 1;

                        Linha.ControladorLinha.VelocidadeComChuvaRotogramaAnalisado = CodRotograma;

                        if (Linha.ControladorLinha.VelocidadeComChuvaQtdPonto > 1)
                            ValidaVelocidadeComChuva(Ponto, Linha, posicaoItinerario, ListaItinerariosCoordenadas);
                    }
                }
                else
                {
                    // The counter resets only when both the current and the tracked section are 0.
                    if (CodRotograma == 0 && Linha.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma == 0)
                    {
                        Linha.ControladorLinha.VelocidadeComChuvaQtdPonto = 0;
                        Linha.ControladorLinha.VelocidadeComChuvaRotogramaAnalisado = 0;
                    }

                    if (CodRotograma > 0 && Linha.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma > 0)
                    {
                        ValidaVelocidadeComChuva(Ponto, Linha, posicaoItinerario, ListaItinerariosCoordenadas);
                    }
                }


            }
            catch (Exception ex)
            {
                LogProcessamento.Error(ex, "Erro validaRotogramaVelComChuva");
            }
        }

        //Validar Velocidade Com Chuva Rotograma
        private void ValidaVelocidadeComChuva(HistoricoBusNet Ponto, LinhaTabela Linha, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            // Acts only on a positive rainy limit and readings flagged Chuva "T". Readings without
            // rain leave the rainy violation as it is.
            if (ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_COMCHUVA > 0)
            {
                if (Ponto.Chuva.Trim() == "T")
                {
                    if (Ponto.Velocidade > ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_COMCHUVA)
                    {
                        // Only a new peak replaces the stored reading, and the first over-limit
                        // reading marks the start time.
                        if (Ponto.Velocidade > Linha.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade)
                        {
                            if (Linha.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade == 0)
                                Linha.ControladorLinha.VelocidadeComChuvaMaximaPrimeiroPonto = Ponto;

                            Linha.ControladorLinha.VelocidadeComChuvaMaxima = Ponto;
                            Linha.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma = ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA ?? 0;
                        }
                    }
                    else
                    {
                        // A reading back within the rainy limit closes the open violation with an
                        // alarm.
                        if (Linha.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade > 0)
                        {
                            if (Ponto.Velocidade <= ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.VELOCIDADEMAXIMA_COMCHUVA)
                            {
                                //Gerar Alarmes Velocidade Maxima Rotograma Com Chuva
                                GerarAlarmeVelocidadeComChuva(Linha, Ponto.DataHora, Ponto.DataHora_Gmt);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the rainy-speed alarm from the stored peak and first readings, then clears the
        /// rainy tracking state.
        /// </summary>
        private void GerarAlarmeVelocidadeComChuva(LinhaTabela pLinhaTabela, DateTime DataHoraFim, DateTime DataHoraFim_Gmt)
        {
            List<string> Mensagem = new List<string>();

            // The message holds section code, line code and peak speed, in that order.
            Mensagem.Add(pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma.ToString());
            Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
            Mensagem.Add(pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade.ToString());

            Comp_Metodos.GerarAlarme((int)ERegraOrigem.RotogramaVelociadeComChuva, pLinhaTabela.CODIGO,
                                                                        pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRegistroTerminalVigente,
                                                                        pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRegistroTerminalVigente,
                                                                        pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.Latitude,
                                                                        pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.Longitude,
                                                                        pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade,
                                                                        pLinhaTabela.CodigoEmpresa,
                                                                       pLinhaTabela.CodigoVeiculo, 
                                                                       pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0,
                                                                       pLinhaTabela.CodigoDispositivo,
                                                                   pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaximaPrimeiroPonto.DataHora, Mensagem,
                                                                   DataHoraFim, pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaximaPrimeiroPonto.DataHora_Gmt, DataHoraFim_Gmt);
            //Atualiza a variavel
            pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima = new HistoricoBusNet();
            // After this reset the stored speed is zero, which the rainy checks read as "no
            // violation open".
            pLinhaTabela.ControladorLinha.VelocidadeComChuvaMaximaPrimeiroPonto = new HistoricoBusNet();

            pLinhaTabela.ControladorLinha.VelocidadeComChuvaQtdPonto = 0;
            pLinhaTabela.ControladorLinha.VelocidadeComChuvaRotogramaAnalisado = 0;
        }

        //Validar Parada Permitida no Rotograma
        private void ValidaRotogramaParadaPermitida(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, int posicaoItinerario, List<LinhasEnlaceItinerariosCoordenadas> ListaItinerariosCoordenadas)
        {
            // Raises an alarm for a stop in a roadbook section where stopping is not allowed.
            // Nothing is accumulated, so every stopped reading that qualifies raises its own
            // alarm.
            try
            {
                if (posicaoItinerario > ListaItinerariosCoordenadas.Count - 1) return;

                List<string> Mensagem = new List<string>();

                //Valida se o ITI está dentro de um rotograma e se esta parado não permitido
                if (ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA > 0
                    && ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoIni].CODIGOROTOGRAMA > 0
                    && ListaItinerariosCoordenadas[Ponto.DistanciaIti.PosicaoFim].CODIGOROTOGRAMA > 0)
                {
                    if (!ListaItinerariosCoordenadas[posicaoItinerario].LINHAS_ROTOGRAMAS.ParadaPermitida)
                    {
                        // Only readings flagged Parado "T" count as stopped.
                        if (Ponto.Parado.Trim() == "T")
                        {
                            // The message holds the section code and the line code.
                            Mensagem.Add(ListaItinerariosCoordenadas[posicaoItinerario].CODIGOROTOGRAMA.ToString());
                            Mensagem.Add(pLinhaTabela.CODIGO_LINHA.ToString());
                            // Both terminal arguments use the line's current terminal code. The
                            // alarm spans one second from the reading's local and GMT time.
                            Comp_Metodos.GerarAlarme((int)ERegraOrigem.RotogramaParadaIndevida, pLinhaTabela.CODIGO, 
                                pLinhaTabela.ControladorLinha.CodigoTerminalVigente,
                                pLinhaTabela.ControladorLinha.CodigoTerminalVigente, Ponto.Latitude,
                                Ponto.Longitude, Ponto.Velocidade,
                                pLinhaTabela.CodigoEmpresa,
                                pLinhaTabela.CodigoVeiculo, 
                                pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO_OPERACAO ?? 0, 
                                pLinhaTabela.CodigoDispositivo, Ponto.DataHora, Mensagem, Ponto.DataHora.AddSeconds(1d), Ponto.DataHora_Gmt, Ponto.DataHora_Gmt.AddSeconds(1d));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged, and the remaining validators for the reading still
                // run.
                LogProcessamento.Error(ex, ("Erro validaRotogramaParadaPermitida"));
            }
        }

        #endregion

    }
}
