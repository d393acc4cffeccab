/*
 * Handles door-open events from a vehicle history record. The GPS point is first matched to a stop
 * already linked to the line's itinerary link, and a stop visit is recorded. When no stop matches
 * and the line allows stop creation, an imported or server-created stop entity near the point is
 * linked to the itinerary and line. Failing that, a "learning" candidate is counted per day until
 * its total reaches a threshold and it is released for conversion. The direction used to match
 * created stops is the bearing from an earlier history point, at least a configured distance away,
 * to the current point. In-memory lists on LTerm and Linha, the static lists in
 * Comp_ConfiguracoesPadroes and the DAO writes are updated together so that later records see what
 * earlier ones created.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using LogBusNet.log;
using DataAcces.DAO;
using ServidorBusNet.Compartilhados;
using CInsert = ServidorBusNet.Compartilhados.Comp_Entidades_PontoOnibus;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Main path for a record without RFID. It may set historico.CodigoPontoOnibus, add links
        /// to LTerm and Linha, append to shared static lists and write rows through the DAO.
        /// </summary>
        private void ProcessaSemRFID(HistoricoBusNet historico, VeiculoBusNet Veiculo, DataAcces.Entidades.RegraNegocio.LinhaTerminal LTerm, DataAcces.Entidades.RegraNegocio.LinhaTabela Linha)
        {
            // Only records flagged "T" for door opening are handled; for any other value the
            // method returns without touching historico.
            if (historico.AberturaPorta == "T")
            {
                //Achar o ponto de ônibus com os dados retornados no historico.PontoGLatLng
                DataAcces.Entidades.RegraNegocio.LinhasEnlacesPontosOnibus EnlacePontoProximo = LTerm.GetEntidadePontoOnibusEnlace(historico.PontoGLatLng);

                // Zero means no known stop; it stays zero when the lookup returns null or a link
                // with no entity.
                int CodigoPontoOnibus = 0;

                // Both checks are needed because a link can come back without an entity, and
                // CODIGO_GRUPO is read from that entity.
                if (EnlacePontoProximo != null && EnlacePontoProximo.entidade != null)
                {
                    //Achar o código grupo desse ponto
                    CodigoPontoOnibus = EnlacePontoProximo.entidade.CODIGO_GRUPO;
                }


                //Grava o código do ponto bus no histórico
                historico.CodigoPontoOnibus = CodigoPontoOnibus;

                //Verificar se encontrou o ponto de ônibus
                if (CodigoPontoOnibus > 0)
                {
                    //Registra a parada no ponto de ônibus
                    RegistrarParadaPontoOnibus(LTerm, EnlacePontoProximo.CODIGO, historico.DataHora);
                }

                //*****CRIAÇÃO DE PONTO DE ÔNIBUS
                bool ItinerarioDentroExclusao = ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ExclusaoCriarPontoBus.PontoDentro(historico.PontoGLatLng);

                // Creation needs every condition: the line flag is "T", no stop was matched, the
                // record is inside the itinerary, PosicaoItinerarioReal is a valid index into the
                // coordinate list, the point is outside the exclusion area, and the line
                // controller is not waiting to reload its planning. If any is false, nothing is
                // created.
                if ((LTerm.LINHA.BUS_CRIAR_PONTO_ONIBUS == "T") && (CodigoPontoOnibus <= 0)
                    && (historico.DentroItinerario)  && (historico.PosicaoItinerarioReal >= 0 && historico.PosicaoItinerarioReal < LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count)
                    && (!ItinerarioDentroExclusao) && !Linha.ControladorLinha.RecarregarPlanejamento)
                {
                    // Logs each creation attempt with the line code and record time.
                    LogProcessamento.Log(string.Format("Tentando Criar ponto de ônibus Fcv = ({0}) -  DataHoraHist = ({1}) ", Linha.CODIGO, historico.DataHora));

                    // A result of 0 is what GetSentidoPontoAberturaPorta returns when no reference
                    // point was found. It is checked below before comparing directions.
                    double Sentido = GetSentidoPontoAberturaPorta(historico, Veiculo, Linha);

                    //Buscar sentido cardeal
                    string SentidoPontoBuscaBanco = ServidorBusNet.Compartilhados.Comp_SentidoCardeal.ToCardinalMark(Sentido).ToString();

                    //busca entidade importada
                    Entidade Ponto = BuscaPontoOnibusEntidades(historico.PontoGLatLng, ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusImportados);

                    // Imported entities are searched first and accepted without any direction
                    // test. Server-created entities are only tried when no imported one is near
                    // the point.
                    if (Ponto == null)
                    {
                        //busca entidade criado pelo Servidor
                        Entidade PontoCriados = BuscaPontoOnibusEntidades(historico.PontoGLatLng, ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaEntidadesPontoOnibusCriados);

                        // A server-created stop is only reused when the direction is known and its
                        // cardinal mark equals the one stored on its first shape.
                        if (PontoCriados != null)
                        {
                            //Verificar se o ponto possui o mesmo sentido setado para a entidade
                            // primeira verificação: Indica que não achou o sentido no historico do hardware
                            if (Sentido == 0)
                            {
                                // Unknown direction discards the created stop, so this record
                                // falls through to the learning branch below.
                                PontoCriados = null;
                            }
                            else
                            {
                                // Compares the cardinal mark string derived from the bearing with
                                // PTO_ONIBUS_SENTIDO of the entity's first shape. Any difference
                                // discards the stop.
                                if (SentidoPontoBuscaBanco != PontoCriados.EntidadesFormas[0].Forma.PTO_ONIBUS_SENTIDO )
                                {
                                    PontoCriados = null;
                                }
                            }

                            // Ponto ends up either as the direction-matched created stop or null.
                            Ponto = PontoCriados;
                        }
                    }


                    // From here Ponto is either an imported entity or a direction-matched created
                    // one.
                    if (Ponto != null)
                    {
                        // Starts at -1. The check below treats any negative value as no nearby
                        // stop.
                        int distCalcule = -1;

                        // The distance check uses the entity's own position, not the vehicle's GPS
                        // point.
                        GLatLng PontoTeste = Ponto.EntidadesFormas[0].Forma.Get_GLatLng();

                        // Only the out distance is used; the returned link is discarded.
                        LTerm.BuscaPontoOnibusProximo(PontoTeste, out distCalcule);

                        bool LongeProximoPonto;
                        // A negative distance or a link with no stops yet counts as far. For
                        // example, with a minimum of 200 a distance of 150 adds nothing, while 250
                        // adds the stop.
                        if ((distCalcule < 0) || (LTerm.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS.Count == 0))
                        {
                            // Nothing nearby to compare with, so insertion goes ahead.
                            LongeProximoPonto = true;
                        }
                        else
                        {
                            // Strictly greater: a distance equal to the configured minimum counts
                            // as too close.
                            LongeProximoPonto = distCalcule > ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_DistanciaMinimaProximoPonto;
                        }

                        // When the entity is too close to an existing stop, nothing is linked and
                        // no visit is recorded.
                        if (LongeProximoPonto)
                        {

                            // Filled by GetDistanciaInserirPontoOnibus from the entity centre.
                            // They give the index in the itinerary coordinates and the distance
                            // along it where the stop is placed.
                            int PosicaoItinerarioPonto = 0;
                            float DistanciaPontoNoItinerario = 0;

                            // The centre latitude and longitude are read with .Value, so the
                            // entity shape must have both set.
                            CInsert.GetDistanciaInserirPontoOnibus(LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas
                                                                , Ponto.EntidadesFormas[0].Forma.CENTRO_LATITUDE.Value
                                                                , Ponto.EntidadesFormas[0].Forma.CENTRO_LONGITUDE.Value
                                                                , historico.PosicaoItinerario - 1 //HistoricoPosicao - 1 -> Não existe uma validação pra verificar se o veículo está no ponto correto
                                                                , out PosicaoItinerarioPonto
                                                                , out DistanciaPontoNoItinerario
                                                                , LogProcessamento);


                            //Independente se for criado ou reaproveitado o ponto será associado ao enlace
                            LinhasEnlacesPontosOnibus EnlacesPontosOnibus = CInsert.MontaInsereLinhaEnlacePontoOnibus(LTerm.LinhasEnlaceItinerarios.CODIGO, PosicaoItinerarioPonto, DistanciaPontoNoItinerario, Ponto);
                            // Keeps the in-memory link in step with the inserted row, so the
                            // empty-list check above no longer applies to this link.
                            LTerm.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS.Add(EnlacesPontosOnibus);

                            //Relaciona o ponto importado com a linha
                            LinhasEntidades LinhasEntidades = CInsert.MontaInsereLinhaEntidadePontoOnibus(LTerm.LINHA.CODIGO, 2, Ponto);
                            // The same line-entity record is added to both the shared static list
                            // and this line's own list.
                            ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaLinhasEntidades.Add(LinhasEntidades);
                            Linha.LinhasEntidades.Add(LinhasEntidades);

                            // The visit is recorded at once against the new link's code, with the
                            // record's timestamp.
                            RegistrarParadaPontoOnibus(LTerm, EnlacesPontosOnibus.CODIGO, historico.DataHora);
                        }
                    }
                    else if (LTerm.LINHA.PTOBUS_CRIAR_APRENDIZADO == "T")
                    {
                        //Verifica se o primeiro ponto dentro é o ponto procurado.
                        int distCalcule = -1;
                        // The learning branch measures from the vehicle's GPS point, since there
                        // is no entity position to use.
                        LTerm.BuscaPontoOnibusProximo(historico.PontoGLatLng, out distCalcule);

                        // Same rule as the entity branch: a negative distance or no stops counts
                        // as far, otherwise the distance must exceed the configured minimum.
                        bool LongeProximoPonto;
                        if ((distCalcule < 0) || (LTerm.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS.Count == 0))
                        {
                            LongeProximoPonto = true;
                        }
                        else
                        {
                            LongeProximoPonto = distCalcule > ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_DistanciaMinimaProximoPonto;
                        }

                        // Only door openings away from existing stops feed the learning counters.
                        if (LongeProximoPonto)
                        {
                            //Verifica se o Ponto Existe
                            //Retorna o modelo apenas se o GLatLng informado estiver contido, desconsidera as quantidades de pontos
                            LinhasEnlacesPontosOnibusCriados PtoDentro = GetPontoCriadoEnlace_HistoricoDentro(LTerm.LinhasEnlaceItinerarios.CodigoTerminalInicio.GetValueOrDefault(), LTerm.LinhasEnlaceItinerarios.CodigoTerminalFim.GetValueOrDefault(), LTerm.IDENTIFICADOR_ITINERARIO, historico.PontoGLatLng, LTerm.CODIGO_LINHA.GetValueOrDefault());

                            // A candidate already exists for this link, itinerary and line, and
                            // its first point lies within the default radius.
                            if (PtoDentro != null)
                            {
                                // Candidates already released ("T") are no longer counted or
                                // rechecked.
                                if (PtoDentro.LIBERADO_CONVERSAO == "F")
                                {
                                    //verificar se existe no objeto um registro do dia
                                    LinhasEnlacesPontosOnibusCriadosQtd ptoQtd = PtoDentro.ListaLinhasEnlacesPontosOnibusCriadosQtd.Where(x => x.DIA == Linha.DATA_EXECUCAO.Value.Date).FirstOrDefault();

                                    //se existir altera adiciona mais uma posição e atuliza no banco
                                    if (ptoQtd != null)
                                    {
                                        // Logs the code and current count of today's record.
                                        LogProcessamento.Log("ptoQtd.CODIGO = " + ptoQtd.CODIGO.ToString());
                                        // Logs the count before any increment.
                                        LogProcessamento.Log("ptoQtd.QUANTIDADE = " + ptoQtd.QUANTIDADE.ToString());

                                        // Takes the latest position of the day by ordering on
                                        // DATA_HORA and taking the last one.
                                        LinhasEnlacesPontosOnibusCriadosPosicao ptoPosValidacao = ptoQtd.ListaLinhasEnlacesPontosOnibusCriadosPosicao.OrderBy(x => x.DATA_HORA).LastOrDefault();
                                        // A day record with no positions is never incremented
                                        // here.
                                        if (ptoPosValidacao != null)
                                        {
                                            // Logs the time of the last counted opening.
                                            LogProcessamento.Log("ptoPosValidacao.DATA_HORA = " + ptoPosValidacao.DATA_HORA.ToString());
                                            // Three-minute debounce. If the last opening was at
                                            // 10:00, one at 10:02 is ignored and one at 10:04 is
                                            // counted. One at exactly 10:03 is not counted,
                                            // because the test is strictly greater.
                                            DateTime DataHoraTempMinimo = ptoPosValidacao.DATA_HORA.AddMinutes(3);
                                            if (historico.DataHora > DataHoraTempMinimo)
                                            {
                                                // The increment also persists the count and the new
                                                // position.
                                                Incrementa_AtualizaPtoQtdAbertura(ptoQtd, historico.Latitude, historico.Longitude, historico.DataHora, Veiculo.Codigo);
                                            }
                                        }
                                    }
                                    //se não existir cria um novo.
                                    else
                                    {
                                        //cria dia novo para esse ponto.
                                        CriaDiaQuantidadeNovo(PtoDentro, Linha.DATA_EXECUCAO.GetValueOrDefault(), historico.Latitude, historico.Longitude, historico.DataHora, Veiculo.Codigo);
                                    }

                                    // The threshold is checked after every counting attempt,
                                    // including ones the debounce skipped.
                                    VerificaRegraTransformaPtoBus(PtoDentro);
                                }
                            }
                            else
                            {
                                // No candidate is near the point, so a new one is created with a
                                // count of 1 for the day.
                                LinhasEnlacesPontosOnibusCriados PontoDentro = CriaInserePontoCriado(Linha, LTerm, historico, Veiculo.Codigo);

                                // Checked at once, so a threshold of 1 releases the new candidate
                                // right away.
                                VerificaRegraTransformaPtoBus(PontoDentro);
                            }
                        }
                    }
                }

            }
        }



        /// <summary>
        /// Returns the bearing from a reference point to the current point, or 0 when no reference
        /// point exists at the required distance.
        /// </summary>
        public double GetSentidoPontoAberturaPorta(HistoricoBusNet historico, VeiculoBusNet Veiculo, DataAcces.Entidades.RegraNegocio.LinhaTabela Fcv)
        {
            // Takes only this vehicle's records strictly earlier than the current one; records
            // with the same timestamp are left out.
            List<HistoricoBusNet> HistoricosAnteriores = Veiculo.ListaHistoricosBus.Where(x => (x.DataHora < historico.DataHora)).ToList();

            GLatLng PontoSelecionado;

            //se a busca do ponto anterior falhar retorna o valor false
            if (TryPontoHistoricoDistancia(historico, HistoricosAnteriores, ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_DistanciaDefinirSentidoCardeal, out PontoSelecionado, Fcv))
            {
                //se encontrar o ponto anterior em uma distância x (definida em CFG)
                double Brg = Comp_SentidoCardeal.Bearing(PontoSelecionado, historico.PontoGLatLng);

                // The bearing runs from the earlier point to the current one, so it follows the
                // vehicle's direction of travel.
                return Brg;
            }
            else
            {
                // Zero is the marker that the caller tests for an unknown direction.
                return 0;
            }
        }

        /// <summary>
        /// Searches the vehicle's recent records newest first, then the line's stored history
        /// before this time, also newest first. The first point at least paranDistancia away wins.
        /// Returns false, with a default point, if neither source has one.
        /// </summary>
        public bool TryPontoHistoricoDistancia(HistoricoBusNet historico, List<HistoricoBusNet> ListaHistTempoReal, int paranDistancia, out GLatLng PontoComparacao, DataAcces.Entidades.RegraNegocio.LinhaTabela Fcv)
        {
            //Através do método abaixo buscar a primeira posição anterior com a distância maior que o verificar de distância (setado no cfg.cs)
            foreach (HistoricoBusNet Histo in ListaHistTempoReal.OrderByDescending(x => x.DataHora).ToList())
            {

                //Tenta achar pontos a uma distância verificar
                if (TryDistanciaHistorico(Histo.Latitude, Histo.Longitude, historico.PontoGLatLng, paranDistancia, out PontoComparacao))
                {
                    // Logs the time of the record chosen from the live list.
                    LogProcessamento.Log("TryPontoHistoricoDistancia - Lista histórico tempo real - ponto datahora = " + Histo.DataHora.ToString());
                    // A match in the live list stops the search before the stored history is read.
                    return true;
                }
            }

            //Busca no histórico armazenado da linha para pegar o sentido em uma outra volta.
            List<DataAcces.Entidades.RegraNegocio.LinhasHistorico> ListaHistoricoVeiculo = Fcv.ControladorLinha.LinhasHistoricosPontoOnibus.Where(x => x.DATA_HORA < historico.DataHora).OrderByDescending(x => x.DATA_HORA).ToList();

            // Falls back to earlier passes of the line, which helps when the vehicle has just
            // started sending data.
            foreach (DataAcces.Entidades.RegraNegocio.LinhasHistorico Histo in ListaHistoricoVeiculo)
            {

                //Tenta achar pontos a uma distância verificar
                if (TryDistanciaHistorico(Histo.LATITUDE, Histo.LONGITUDE, historico.PontoGLatLng, paranDistancia, out PontoComparacao))
                {
                    // Logs the time of the record chosen from stored history.
                    LogProcessamento.Log("TryPontoHistoricoDistancia - Lista histórico armazenado - ponto datahora = " + Histo.DATA_HORA.ToString());
                    return true;
                }
            }

            // não encontrou nas duas opções de busca
            PontoComparacao = new GLatLng();
            // PontoComparacao is set to a default point on failure because an out parameter must
            // be assigned.
            return false;
        }

        /// <summary>
        /// Verifica se o histórico está na distância indicada do ponto
        /// </summary>
        /// <param name="Lat">latitude do historico</param>
        /// <param name="Lng">longitude do historico</param>
        /// <param name="PontoReferencia">ponto a verificar se está no raio</param>
        /// <param name="paranDistancia">distância do raio de busca</param>
        /// <param name="PontoComparacao">Ponto para ser converido na buscar de Sentido</param>
        /// <returns>verdadeiro = o ponto está na distância desejada. falso = o ponto está fora da distância / ponto esta fora do limite de busca</returns>
        private bool TryDistanciaHistorico(Int32 Lat, Int32 Lng, GLatLng PontoReferencia, int paranDistancia, out GLatLng PontoComparacao)
        {
            // Builds a point from integer coordinates stored in millionths of a degree.
            GLatLng LatLngTest = new GLatLng();

            // For example, -23550000 becomes -23.55.
            LatLngTest.Lat = (Lat / 1000000.0);
            LatLngTest.Lng = (Lng / 1000000.0);

            // Distance is measured from the reference point to the history point, in the units
            // Utils.DistanciaLatLng returns.
            double Dist = Utils.DistanciaLatLng(PontoReferencia, LatLngTest);

            // Inclusive: a point exactly at paranDistancia is accepted.
            if (Dist >= paranDistancia)
            {
                // Returns the converted point for the bearing calculation.
                PontoComparacao = LatLngTest;
                LogProcessamento.Log("TryDistanciaHistorico - Distancia = " + Dist.ToString());
                return true;
            }
            else
            {
                // The out value is reset to a default point when the distance is too short.
                PontoComparacao = new GLatLng();
                return false;
            }
        }

        /// <summary>
        /// Sums the counts of every day record of the candidate and releases it once the sum
        /// reaches its threshold.
        /// </summary>
        private void VerificaRegraTransformaPtoBus(LinhasEnlacesPontosOnibusCriados PtoDentro)
        {
            //Verificar se a quantidade de aberturas é maior que o valor de configuração
            int qteTotal = PtoDentro.ListaLinhasEnlacesPontosOnibusCriadosQtd.Sum(x => x.QUANTIDADE);

            // Logs each day-record code that goes into the sum.
            PtoDentro.ListaLinhasEnlacesPontosOnibusCriadosQtd.ForEach(x => LogProcessamento.Log("PtoDentro.ListaLinhasEnlacesPontosOnibusCriadosQtd.codigo = " + x.CODIGO.ToString()));
            LogProcessamento.Log("qtePontoTotal = " + qteTotal.ToString());

            // A stored threshold of zero or less is replaced by the configured default, and the
            // result is written back onto the candidate.
            PtoDentro.QUANTIDADE_ABERTURA_PORTA = PtoDentro.QUANTIDADE_ABERTURA_PORTA > 0 ? PtoDentro.QUANTIDADE_ABERTURA_PORTA : ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_QantidadeAberturaPorta;

            LogProcessamento.Log("PtoDentro.QUANTIDADE_ABERTURA_PORTA = " + PtoDentro.QUANTIDADE_ABERTURA_PORTA.ToString());

            // Moves the flag from "F" to "T" only once. For example, with a threshold of 5, day
            // counts of 2 and 3 release the candidate.
            if ((qteTotal >= PtoDentro.QUANTIDADE_ABERTURA_PORTA) && (PtoDentro.LIBERADO_CONVERSAO == "F"))
            {
                PtoDentro.LIBERADO_CONVERSAO = "T";

                // Updates only the code and the flag in the database.
                DAOProcessamento.AtualizarPontosOnibusCriados(new { CODIGO = PtoDentro.CODIGO, LIBERADO_CONVERSAO = "T" });
            }
        }

        /// <summary>
        /// When the summed count reaches the configured threshold, this inserts a notable-point
        /// entity at the candidate's first point. It then links that entity to the itinerary link
        /// and the line, marks the candidate converted and records a visit.
        /// </summary>
        private void VerificaRegraTransformaPtoBus_old(LinhasEnlacesPontosOnibusCriados PtoDentro, DataAcces.Entidades.RegraNegocio.LinhaTabela Linha, DataAcces.Entidades.RegraNegocio.LinhaTerminal LTerm, HistoricoBusNet historico)
        {
            //Verificar se a quantidade de aberturas é maior que o valor de configuração
            int qte = PtoDentro.ListaLinhasEnlacesPontosOnibusCriadosQtd.Sum(x => x.QUANTIDADE);

            // Uses the configured threshold directly rather than the candidate's own
            // QUANTIDADE_ABERTURA_PORTA.
            if (qte >= ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_QantidadeAberturaPorta)
            {
                // The entity is placed at the candidate's first point with its stored radius.
                Entidade NovoOnibusCriado = CInsert.InserirPontoNotavel(Linha.CODIGO_EMPRESA.GetValueOrDefault(), Linha.ConfiguracoesPadroes.BUS_TABELA_CRIA_PONTO_ONIBUS.GetValueOrDefault(), Linha.ConfiguracoesPadroes.BUS_DESCRICAO_TAB_PONTO_ONIBUS.GetValueOrDefault(), String.Empty, Linha.ConfiguracoesPadroes.BUS_IDENT_TAB_PONTO_ONIBUS.GetValueOrDefault(), String.Empty, LTerm.LINHA.CODIGO
                                                                            , PtoDentro.LATITUDE_PRIMEIRO_PONTO
                                                                            , PtoDentro.LONGITUDE_PRIMEIRO_PONTO
                                                                            , PtoDentro.RAIO_PRIMEIRO_PONTO, LogProcessamento, null, 0);

                // Filled by GetDistanciaInserirPontoOnibus with the insertion index and the
                // distance along the itinerary.
                int PosicaoItinerarioPonto = 0;
                float DistanciaPontoNoItinerario = 0;

                CInsert.GetDistanciaInserirPontoOnibus(LTerm.LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas
                                                        , PtoDentro.LATITUDE_PRIMEIRO_PONTO
                                                        , PtoDentro.LONGITUDE_PRIMEIRO_PONTO
                                                        , historico.PosicaoItinerario - 1 //HistoricoPosicao - 1 -> Não existe uma validação pra verificar se o veículo está no ponto correto
                                                        , out PosicaoItinerarioPonto
                                                        , out DistanciaPontoNoItinerario
                                                        , LogProcessamento);

                //Independente se for criado ou reaproveitado o ponto será associado ao enlace
                LinhasEnlacesPontosOnibus LinhasEnlacesPontosOnibus = CInsert.MontaInsereLinhaEnlacePontoOnibus(LTerm.LinhasEnlaceItinerarios.CODIGO, PosicaoItinerarioPonto, DistanciaPontoNoItinerario, NovoOnibusCriado);


                //Relaciona o ponto importado com a linha
                CInsert.MontaInsereLinhaEntidadePontoOnibus(LTerm.LINHA.CODIGO, 2, NovoOnibusCriado);



                //Converte o ponto como "TRUE" liberado para conversão
                SetaPontoOnibusCriadoConvertido(PtoDentro, "T");

                // The visit is recorded against the link built for the new entity.
                RegistrarParadaPontoOnibus(LTerm, LinhasEnlacesPontosOnibus.CODIGO, historico.DataHora);
            }


        }

        /// <summary>
        /// Filters the shared candidate list by start and end terminal, itinerary identifier and
        /// line. Returns the first candidate whose first-point shape contains the point within the
        /// default radius, or null. When shapes overlap, list order decides which one wins.
        /// </summary>
        private LinhasEnlacesPontosOnibusCriados GetPontoCriadoEnlace_HistoricoDentro(int CodigoGrupoIni, int CodigoGrupoFim, string IdentificadorItinerario, GLatLng ponto, int CodigoLinha)
        {
            // Stays null when no candidate matches.
            LinhasEnlacesPontosOnibusCriados Retorno = null;

            // This empty list is replaced at once by the filtered result.
            List<LinhasEnlacesPontosOnibusCriados> ListaPtos = new List<LinhasEnlacesPontosOnibusCriados>();

            //Troca de banco de dados tem que ser feita a busca a partir do servidor (Tempo Real)
            ListaPtos = Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.Where(x => (x.ENLACE_GRUPO_INI == CodigoGrupoIni) &&
                                                                            (x.ENLACE_GRUPO_FIM == CodigoGrupoFim) &&
                                                                            (x.ENLACE_IDENTIFICADOR_ITINERARIO == IdentificadorItinerario) &&
                                                                            (x.CODIGO_LINHA == CodigoLinha)).ToList();



            // Goes through the filtered candidates in list order.
            foreach (LinhasEnlacesPontosOnibusCriados Pto in ListaPtos)
            {
                // Candidates without a shape are skipped.
                if (Pto.GFormaPrimeiroPonto != null)
                    if (Pto.GFormaPrimeiroPonto.Contem(ponto, ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_RaioPadrao_Metros))
                    {
                        // The first containing candidate is kept and the loop stops.
                        Retorno = Pto;
                        break;
                    }
            }

            // Returns the matching candidate or null.
            return Retorno;
        }

        /// <summary>
        /// Increments the day count, saves it, inserts a position row and appends that row in
        /// memory. The appended position is what the next debounce check reads.
        /// </summary>
        private void Incrementa_AtualizaPtoQtdAbertura(LinhasEnlacesPontosOnibusCriadosQtd ptoQtd, int lat, int lng, DateTime dataHora, int CodigoVeiculo)
        {
            //incrementa no objeto a quantidade de aberturas do dia.
            ptoQtd.QUANTIDADE += 1;

            //Salva na quantidade de aberturas
            DAOProcessamento.AtualizarPontosOnibusCriadosQtd(new { CODIGO = ptoQtd.CODIGO, QUANTIDADE = ptoQtd.QUANTIDADE });

            //altera o registro no banco.
            LinhasEnlacesPontosOnibusCriadosPosicao ptoQtdPosicao = new LinhasEnlacesPontosOnibusCriadosPosicao();

            // The position is tied to its day record through the day record's code.
            ptoQtdPosicao.CODIGO_ENLACE_PTO_CRIADOS_QT = ptoQtd.CODIGO;
            // Latitude and longitude are kept as raw integer values.
            ptoQtdPosicao.LATITUDE = lat;
            ptoQtdPosicao.LONGITUDE = lng;
            // This timestamp becomes the reference for the next three-minute check.
            ptoQtdPosicao.DATA_HORA = dataHora;
            // Records which vehicle made the opening.
            ptoQtdPosicao.CODIGO_VEICULO = CodigoVeiculo;

            // The position row is inserted after the count update.
            DAOProcessamento.InserirPontosOnibusCriadosPosicao(ptoQtdPosicao);

            //Insere na lista indepedente da hora que foi a verificação.
            ptoQtd.ListaLinhasEnlacesPontosOnibusCriadosPosicao.Add(ptoQtdPosicao);
        }

        /// <summary>
        /// Sets the converted flag on the object and persists only the code and the flag.
        /// </summary>
        private void SetaPontoOnibusCriadoConvertido(LinhasEnlacesPontosOnibusCriados pto, string Convertido)
        {
            // The in-memory flag is set before the database update.
            pto.CONVERTIDO = Convertido;

            // Updates only the code and CONVERTIDO.
            DAOProcessamento.AtualizarPontosOnibusCriados(new { CODIGO = pto.CODIGO, CONVERTIDO = pto.CONVERTIDO });
        }

        /// <summary>
        /// Starts a day record with a count of 1 and its first position. It is added in memory,
        /// then inserted through the DAO.
        /// </summary>
        private void CriaDiaQuantidadeNovo(LinhasEnlacesPontosOnibusCriados PontoCriado, DateTime Dia, int lat, int lng, DateTime dataHora, int CodigoVeiculo)
        {
            // The new day record belongs to the given candidate.
            LinhasEnlacesPontosOnibusCriadosQtd ptoQtd = new LinhasEnlacesPontosOnibusCriadosQtd();
            // Links the day record to its candidate by code.
            ptoQtd.CODIGO_ENLACE_PTO_CRIADOS = PontoCriado.CODIGO;
            // Starts at 1 because this opening is the first of the day.
            ptoQtd.QUANTIDADE = 1;
            // Truncated to the date so the DIA comparison in ProcessaSemRFID matches it on later
            // openings that day.
            ptoQtd.DIA = Dia.Date;

            // The first position of the day.
            LinhasEnlacesPontosOnibusCriadosPosicao ptoQtdPosicao = new LinhasEnlacesPontosOnibusCriadosPosicao();

            ptoQtdPosicao.LATITUDE = lat;
            ptoQtdPosicao.LONGITUDE = lng;
            ptoQtdPosicao.DATA_HORA = dataHora;
            ptoQtdPosicao.CODIGO_VEICULO = CodigoVeiculo;

            // The position is attached to the day record before the insert.
            ptoQtd.ListaLinhasEnlacesPontosOnibusCriadosPosicao.Add(ptoQtdPosicao);

            // Added in memory first, so the next threshold sum includes this day.
            PontoCriado.ListaLinhasEnlacesPontosOnibusCriadosQtd.Add(ptoQtd);

            // Inserts the day record after the in-memory lists are updated.
            DAOProcessamento.InserirPontosOnibusCriadosQtd(ptoQtd);

        }


        /// <summary>
        /// Builds a learning candidate from the record, saves it and adds it to the shared list so
        /// later openings can find it through GetPontoCriadoEnlace_HistoricoDentro. The link,
        /// itinerary and line keys set here are the same ones that method filters on.
        /// </summary>
        private LinhasEnlacesPontosOnibusCriados CriaInserePontoCriado(DataAcces.Entidades.RegraNegocio.LinhaTabela Linha, DataAcces.Entidades.RegraNegocio.LinhaTerminal LTerm, HistoricoBusNet historico, int CodigoVeiculo)
        {
            // The candidate starts with the default radius and the record's raw coordinates as its
            // first point.
            LinhasEnlacesPontosOnibusCriados PontoCriado = new LinhasEnlacesPontosOnibusCriados();
            // Uses the same default radius that the lookup uses for containment.
            PontoCriado.RAIO_PRIMEIRO_PONTO = ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_RaioPadrao_Metros;
            // The first point uses the record's raw integer coordinates.
            PontoCriado.LATITUDE_PRIMEIRO_PONTO = historico.Latitude;
            PontoCriado.LONGITUDE_PRIMEIRO_PONTO = historico.Longitude;
            // Not converted yet.
            PontoCriado.CONVERTIDO = "F";
            // Records when the candidate was first seen.
            PontoCriado.DATAHORA_PRIMEIRO_PONTO = historico.DataHora;
            // Not released; the released flag is only set to "T" once the threshold is reached.
            PontoCriado.LIBERADO_CONVERSAO = "F";
            // Not processed yet.
            PontoCriado.PROCESSADO = "F";
            // A missing start terminal becomes 0 through GetValueOrDefault.
            PontoCriado.ENLACE_GRUPO_INI = LTerm.LinhasEnlaceItinerarios.CodigoTerminalInicio.GetValueOrDefault();
            // A missing end terminal becomes 0 in the same way.
            PontoCriado.ENLACE_GRUPO_FIM = LTerm.LinhasEnlaceItinerarios.CodigoTerminalFim.GetValueOrDefault();
            // Itinerary identifier used by the lookup filter.
            PontoCriado.ENLACE_IDENTIFICADOR_ITINERARIO = LTerm.IDENTIFICADOR_ITINERARIO;
            // A missing line code becomes 0.
            PontoCriado.CODIGO_LINHA = LTerm.CODIGO_LINHA.GetValueOrDefault();

            // A per-line value greater than 0 overrides the configured number of days.
            PontoCriado.NUMERO_DIAS_ACUMULA_ABERTURA = LTerm.LINHA.PTOBUS_N_DIAS_ACUMULA_ABERTURA.GetValueOrDefault() > 0 ? LTerm.LINHA.PTOBUS_N_DIAS_ACUMULA_ABERTURA.GetValueOrDefault() : ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta;
            // A per-line value greater than 0 overrides the configured opening threshold.
            PontoCriado.QUANTIDADE_ABERTURA_PORTA = LTerm.LINHA.PTOBUS_QTDE_ABERTURA_PORTA.GetValueOrDefault() > 0 ? LTerm.LINHA.PTOBUS_QTDE_ABERTURA_PORTA.GetValueOrDefault() : ServidorBusNet.Config.Cfg.CriaPO.CriaPontoOnibus_QantidadeAberturaPorta;

            //Cria GFormaPrimeiroPonto
            PontoCriado.CriarGForma();

            //Cria dia novo para esse ponto.
            LinhasEnlacesPontosOnibusCriadosQtd NovoDiaPtoCriado = new LinhasEnlacesPontosOnibusCriadosQtd();
            // The day is the line's execution date, not the record's timestamp, which matches the
            // DIA lookup in ProcessaSemRFID.
            NovoDiaPtoCriado.DIA = Linha.DATA_EXECUCAO.GetValueOrDefault().Date;

            // Starts at 1 because this opening creates the candidate.
            NovoDiaPtoCriado.QUANTIDADE = 1;

            // Holds the first opening's position and time for later debounce checks.
            LinhasEnlacesPontosOnibusCriadosPosicao NovaPosicao = new LinhasEnlacesPontosOnibusCriadosPosicao();

            // Latitude and longitude stay as raw integers.
            NovaPosicao.LATITUDE = historico.Latitude;
            NovaPosicao.LONGITUDE = historico.Longitude;
            NovaPosicao.DATA_HORA = historico.DataHora;
            // Records the vehicle that triggered the candidate.
            NovaPosicao.CODIGO_VEICULO = CodigoVeiculo;

            // The position is attached to the day record before saving.
            NovoDiaPtoCriado.ListaLinhasEnlacesPontosOnibusCriadosPosicao.Add(NovaPosicao);

            // The day record is attached to the candidate.
            PontoCriado.ListaLinhasEnlacesPontosOnibusCriadosQtd.Add(NovoDiaPtoCriado);

            // The candidate is inserted first and then added to the shared list, so the next
            // record in this process finds it.
            DAOProcessamento.InserirPontosOnibusCriados(PontoCriado);
            ServidorBusNet.Compartilhados.Comp_ConfiguracoesPadroes.ListaLinhasEnlacesPontosOnibusCriados.Add(PontoCriado);

            // Returned so the caller can run the threshold check on it.
            return PontoCriado;
        }
    }
}
