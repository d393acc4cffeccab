/*
 * Business rules shared by the server threads, working on the in-memory FCVs in Comp_LinhasTabelas
 * and the loaded tables in Comp_ConfiguracoesPadroes. The itinerary methods find where a GPS point
 * lies on a terminal's route and precompute each route point's expected time. The FCV and VOR
 * methods count trips, close or evict FCVs, mark skipped terminals, and open or close vehicle
 * operations. A state change is written through DAOProcessamento or the load DAO, then pushed to
 * ContainerEventos and AcumulaEventosCarga so WCF clients and the Redis/MQ side see it. None of
 * these methods takes SecaoCriticaLinhaTabela itself. Only EnviarComandoPleds and GerarAlarme
 * catch their exceptions.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using DataAcces.DAO;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Comando;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using Dalnolia.Core.Utils.Methods;
using Dalnolia.Core.Utils.Extensions;
using Dalnolia.Core.ConnectionMQ;
using LogBusNet.log;
using ServicoLinhasTempoReal;
using ServidorBusNet.Config;
using ServidorBusNet.Threads.Alarmes;
using TempoRealEventos;

namespace ServidorBusNet.Compartilhados.Metodos
{
    /// <summary>
    /// Métodos de regra de negócio compartilhados pelas threads do servidor.
    /// </summary>
    public static class Comp_Metodos
    {
        /// <summary>
        /// File logger for methods that get no logger from their caller.
        /// </summary>
        private static Logger LogMetodos = new Logger(new FileLogger("Metodos"), "LogMetodos");

        #region Veículos
        /// <summary>
        /// IMEI do dispositivo do veículo, pelos veículos e dispositivos carregados; "" se não há.
        /// </summary>
        public static string GetImei(int codigoVeiculo, Logger log)
        {
            // Takes the first vehicle with the code, then the first linked device with a non-empty
            // IMEI. A vehicle with several devices therefore returns the earliest one in
            // VeiculosDispositivos order.
            var veiculo = Comp_ConfiguracoesPadroes.ListaVeiculos.FirstOrDefault(v => v.CODIGO == codigoVeiculo);
            var dispositivo = veiculo == null ? null : veiculo.VeiculosDispositivos
                .Select(vd => vd.Dispositivo).FirstOrDefault(d => d != null && !string.IsNullOrEmpty(d.IMEI));
            if (dispositivo != null) return dispositivo.IMEI;

            // A missing vehicle and a vehicle with no usable device both end here with the empty
            // string, so callers cannot tell the two cases apart.
            log.Debug("GetImei - veículo " + codigoVeiculo + " sem dispositivo carregado");
            return "";
        }
        #endregion

        #region Terminais e itinerário
        public static GLatLng GetLatLngTerminalLinha(Linha linha, int codigoGrupoEntidade)
        {
            return LatLngTerminalLinha.GetLatLngTerminalLinha(linha, codigoGrupoEntidade);
        }

        /// <summary>Posição do terminal (grupo de entidade) na linha de código dado entre as linhas da FCV; {0,0} sem a linha.</summary>
        public static GLatLng GetLatLngTerminalListaLinha(List<Linha> linhas, int codigoGrupoEntidade, int codigoLinha)
        {
            // The first line with the code is used. A null list is handled like a missing line.
            Linha linha = linhas == null ? null : linhas.FirstOrDefault(l => l.CODIGO == codigoLinha);
            return linha == null ? new GLatLng() : GetLatLngTerminalLinha(linha, codigoGrupoEntidade);
        }

        /// <summary>
        /// Localiza o ponto no itinerário do enlace do terminal do itinerário vigente: primeiro no vigente (principal = 0
        /// ou um desvio), a partir da última posição conhecida, depois no principal e nos desvios, no raio de afastamento
        /// do enlace (ou da empresa). Dentro de uma entidade de exclusão do enlace o itinerário não é validado.
        /// Com atualizarControlador, guarda o itinerário vigente e a posição no terminal.
        /// </summary>
        public static TItinerarioResult GetItinerariosPonto(HistoricoBusNet ponto, LinhaTabela fcv, bool atualizarControlador)
        {
            ControladorLinha controlador = fcv.ControladorLinha;
            // IndiceRegTerminalItinerario picks the terminal whose route is being followed. It
            // must be a valid index into LinhasTerminais, or this line throws.
            LinhaTerminal terminal = fcv.LinhasTerminais[controlador.IndiceRegTerminalItinerario];
            LinhasEnlaceItinerarios enlace = terminal.LinhasEnlaceItinerarios;
            // The defaults mean "not on any route": both positions are -1 and DentroItinerario is
            // left unset. The coordinate list falls back to the main route or an empty list, so
            // callers can always iterate it.
            TItinerarioResult resultado = new TItinerarioResult
            {
                PosicaoItinerario = -1,
                PosicaoItinerarioReal = -1,
                CodigoGrupoEntidade = terminal.CODIGO_GRUPO_ENTIDADE,
                CodigoGrupoEntidadeProximo = terminal.CodigoGrupoEntidadeProximo,
                ListaItinerariosCoordenadas = enlace == null ? new List<LinhasEnlaceItinerariosCoordenadas>() : enlace.linhasEnlaceItinerariosCoordenadas
            };
            // Without an enlace there is no route to test. The result keeps the defaults above and
            // ValidarItinerario stays unset.
            if (enlace == null) return resultado;

            resultado.NumeroPontosEnlacesItinerarios = enlace.linhasEnlaceItinerariosCoordenadas.Count;
            // Validation is switched off as soon as the point lies inside a shape of any loaded
            // entity whose group is one of the enlace's exclusion groups. Entities with no shapes
            // or a null GForma never exclude.
            resultado.ValidarItinerario = !enlace.LINHAS_ENLACES_EXCLUSAO.Any(exclusao => Comp_ConfiguracoesPadroes.ListaEntidades.Any(e => e.CODIGO_GRUPO == exclusao.CODIGO_GRUPO
                && e.EntidadesFormas != null && e.EntidadesFormas.Any(f => f.GForma != null && f.GForma.Contem(ponto.PontoGLatLng))));

            // Candidate routes are keyed by code: 0 for the main route, and the desvio CODIGO for
            // each detour. This is the same key that ItinerarioVigente holds.
            var itinerarios = new List<KeyValuePair<int, List<LinhasEnlaceItinerariosCoordenadas>>>();
            itinerarios.Add(new KeyValuePair<int, List<LinhasEnlaceItinerariosCoordenadas>>(0, enlace.linhasEnlaceItinerariosCoordenadas));
            foreach (LinhasEnlacesDesvios desvio in enlace.LINHAS_ENLACES_DESVIOS)
                itinerarios.Add(new KeyValuePair<int, List<LinhasEnlaceItinerariosCoordenadas>>(desvio.CODIGO, (desvio.LINHAS_ENL_DESV_PONTOS ?? new List<LinhasEnlacesDesviosPontos>())
                    .OrderBy(p => p.SEQUENCIA).Select(p => new LinhasEnlaceItinerariosCoordenadas
                    {
                        LATITUDE = p.LATITUDE ?? 0, LONGITUDE = p.LONGITUDE ?? 0, DISTANCIA = p.DISTANCIA ?? 0, DISTANCIAPERCENTUAL = (float)p.DISTANCIA_PERCENTUAL.GetValueOrDefault(),
                        SEQUENCIA = p.SEQUENCIA ?? 0, CODIGOROTOGRAMA = p.CODIGO_ROTOGRAMA, LINHAS_ROTOGRAMAS = p.LINHAS_ROTOGRAMAS, CALCULA_TEMPO = p.CALCULA_TEMPO, TempoPercPrev = p.TempoPercPrev
                    }).ToList()));

            // Search radius: the enlace's DISTANCIA_AFASTAMENTO, else the company's
            // BUS_ITINERARIO_DISTANCIA, else 100. Example: enlace null and company 150 gives 150;
            // both null gives 100.
            int raio = enlace.DISTANCIA_AFASTAMENTO ?? (fcv.ConfiguracoesPadroes == null ? null : fcv.ConfiguracoesPadroes.BUS_ITINERARIO_DISTANCIA) ?? 100;
            // OrderBy is stable, so the route in ItinerarioVigente is tried first and the rest
            // keep main-then-detours order. The first route that contains the point wins.
            foreach (var itinerario in itinerarios.OrderBy(i => i.Key == controlador.ItinerarioVigente ? 0 : 1))
            {
                // A route with fewer than two points cannot be searched, so it is skipped.
                if (itinerario.Value.Count < 2) continue;
                int posicao = -1;
                TDistanciaItinerario distancia = new TDistanciaItinerario();
                // Only the current route resumes from this terminal's last known position. Other
                // routes are searched from their start, so a switch to a detour is not held back
                // by progress made on the old route.
                int posicaoAnterior = itinerario.Key == controlador.ItinerarioVigente ? terminal.PosicaoItinerarioUltima : 0;
                // A match needs both a true return and a non-negative position; otherwise the next
                // candidate is tried.
                if (!new GArrayLatLng(itinerario.Value).ContemItinerario(ponto.PontoGLatLng, raio, ref posicao, posicaoAnterior, ref distancia) || posicao < 0)
                    continue;

                // Both positions are set equal here, and the coordinate list becomes the matched
                // route, so the positions index into the list that is returned.
                resultado.DentroItinerario = true;
                resultado.PosicaoItinerario = posicao;
                resultado.PosicaoItinerarioReal = posicao;
                resultado.DistanciaIti = distancia;
                resultado.CodigoItinerario = itinerario.Key;
                resultado.ListaItinerariosCoordenadas = itinerario.Value;
                // Without atualizarControlador the search changes no state, so a point can be
                // probed without moving the vehicle's progress or its current route.
                if (atualizarControlador)
                {
                    controlador.ItinerarioVigente = itinerario.Key;
                    terminal.PosicaoItinerarioUltima = posicao;
                }
                break;
            }
            return resultado;
        }

        /// <summary>
        /// Tempo previsto (segundos) de cada ponto do itinerário do terminal até o terminal seguinte. Com a previsão
        /// percentual da FCV, interpola os tempos dela pela distância percentual restante; sem ela, distribui o tempo
        /// planejado do trecho (saída deste terminal até a chegada do próximo) pelos pontos que calculam tempo.
        /// </summary>
        public static void MontaItinerarioTempo(LinhaTerminal terminal, Logger log)
        {
            LinhasEnlaceItinerarios enlace = terminal.LinhasEnlaceItinerarios;
            if (enlace == null) return;

            // Forecast rows are sorted by DISTANCIA_PERCENTUAL in descending order; Interpolar
            // relies on that order to pick its neighbours.
            List<LinhasFcvsPercentualPrevisaoIti> previsao = terminal.FcvPercentualPrevisao == null || terminal.FcvPercentualPrevisao.ListaFcvsPercPrevIti == null ? null
                : terminal.FcvPercentualPrevisao.ListaFcvsPercPrevIti.OrderByDescending(x => x.DISTANCIA_PERCENTUAL).ToList();
            if (previsao != null && previsao.Count > 0)
            {
                // Main-route points use only the rows with no CODIGO_DESVIO. If there are none,
                // Interpolar gives every point 0.
                foreach (LinhasEnlaceItinerariosCoordenadas ponto in enlace.linhasEnlaceItinerariosCoordenadas)
                    ponto.TempoPercPrev = Interpolar(previsao.Where(x => x.CODIGO_DESVIO == null).ToList(), ponto.DISTANCIAPERCENTUAL);
                foreach (LinhasEnlacesDesvios desvio in enlace.LINHAS_ENLACES_DESVIOS)
                {
                    // A detour uses its own rows when it has any, otherwise the whole forecast,
                    // including other detours' rows.
                    List<LinhasFcvsPercentualPrevisaoIti> previsaoDesvio = previsao.Where(x => x.CODIGO_DESVIO == desvio.CODIGO).ToList();
                    foreach (LinhasEnlacesDesviosPontos ponto in desvio.LINHAS_ENL_DESV_PONTOS ?? new List<LinhasEnlacesDesviosPontos>())
                        ponto.TempoPercPrev = Interpolar(previsaoDesvio.Count > 0 ? previsaoDesvio : previsao, ponto.DISTANCIA_PERCENTUAL.GetValueOrDefault());
                }
                // PrevisaoCalculada is set only on this path. The planned-time fallback below
                // leaves it as it was.
                enlace.PrevisaoCalculada = true;
                log.Log("MontaItinerarioTempo - terminal " + terminal.CODIGO + " pela previsão " + terminal.FcvPercentualPrevisao.CODIGO);
                return;
            }

            // The fallback needs the next terminal of the same FCV, at terminal.Indice + 1. An
            // unknown FCV, the last terminal, or a missing planned time leaves every point's time
            // unchanged.
            LinhaTabela fcv = Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == terminal.CODIGO_LINHAS_TABELAS);
            LinhaTerminal proximo = fcv == null || terminal.Indice + 1 >= fcv.LinhasTerminais.Count ? null : fcv.LinhasTerminais[terminal.Indice + 1];
            if (proximo == null || !terminal.HORA_PREVISTA_SAIDA.HasValue || !proximo.HORA_PREVISTA_CHEGADA.HasValue) return;

            // Example: departure 08:00 and next arrival 08:40 give 2400 s, so a point at
            // DISTANCIAPERCENTUAL 25 gets 600. Points with CALCULA_TEMPO "F" keep their previous
            // value.
            double segundos = (proximo.HORA_PREVISTA_CHEGADA.Value - terminal.HORA_PREVISTA_SAIDA.Value).TotalSeconds;
            foreach (LinhasEnlaceItinerariosCoordenadas ponto in enlace.linhasEnlaceItinerariosCoordenadas.Where(x => x.CALCULA_TEMPO != "F"))
                ponto.TempoPercPrev = (int)(segundos * ponto.DISTANCIAPERCENTUAL / 100);
            log.Log("MontaItinerarioTempo - terminal " + terminal.CODIGO + " pelo horário planejado, " + segundos + " s");
        }

        /// <summary>Tempo na distância percentual, entre os dois pontos da previsão que a cercam.</summary>
        private static int Interpolar(List<LinhasFcvsPercentualPrevisaoIti> previsao, double distanciaPercentual)
        {
            if (previsao.Count == 0) return 0;
            // Because the list is descending, acima is the nearest row at or above the percentage
            // and abaixo the nearest at or below. Outside the covered range both fall to the same
            // end row, and its time is returned as is.
            LinhasFcvsPercentualPrevisaoIti acima = previsao.LastOrDefault(x => x.DISTANCIA_PERCENTUAL >= distanciaPercentual) ?? previsao.First();
            LinhasFcvsPercentualPrevisaoIti abaixo = previsao.FirstOrDefault(x => x.DISTANCIA_PERCENTUAL <= distanciaPercentual) ?? previsao.Last();
            if (acima.DISTANCIA_PERCENTUAL == abaixo.DISTANCIA_PERCENTUAL) return acima.TEMPO;
            // Example: rows (80%, 400 s) and (40%, 200 s) at 50% give fator (50−40)/(80−40) =
            // 0.25, so the result is 200 + 200·0.25 = 250 s.
            double fator = (distanciaPercentual - abaixo.DISTANCIA_PERCENTUAL) / (acima.DISTANCIA_PERCENTUAL - abaixo.DISTANCIA_PERCENTUAL);
            return (int)Math.Round(abaixo.TEMPO + (acima.TEMPO - abaixo.TEMPO) * fator);
        }
        #endregion

        #region FCV
        /// <summary>
        /// Viagens previstas até agora e viagens realizadas da FCV, em proporção aos trechos entre terminais
        /// (previstas: chegada planejada já passou; realizadas: chegada registrada). Grava só quando mudam.
        /// No tempo real, "agora" é o último ponto processado da FCV.
        /// </summary>
        public static void AtualizarViagensPrevRealizadas(int codigoLinhaTabela, bool tempoReal)
        {
            LinhaTabela fcv = Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == codigoLinhaTabela);
            // With fewer than two terminals there is no leg to count.
            if (fcv == null || fcv.LinhasTerminais.Count < 2) return;

            // When tempoReal is set but the FCV has no processed point yet, the clock is used.
            DateTime agora = tempoReal ? fcv.ControladorLinha.UltimaDataHora ?? DateTime.Now : DateTime.Now;
            // The first terminal is the start, so each terminal after it closes one leg.
            List<LinhaTerminal> trechos = fcv.LinhasTerminais.Skip(1).ToList();
            // VIAGENS is spread evenly over the legs, and a null VIAGENS counts one trip per leg.
            // Example: 4 trips over 3 terminals (2 legs) gives 2 per leg, so one registered
            // arrival yields 2 realizadas.
            double viagensPorTrecho = fcv.VIAGENS.GetValueOrDefault(trechos.Count) / trechos.Count;
            // A leg with no planned arrival compares false and is not counted as foreseen.
            double previstas = Math.Round(trechos.Count(x => x.HORA_PREVISTA_CHEGADA <= agora) * viagensPorTrecho, 2);
            double realizadas = Math.Round(trechos.Count(x => x.HORA_REALIZADA_CHEGADA.HasValue) * viagensPorTrecho, 2);
            // The write is skipped when both values are unchanged, so calling this on every point
            // does not update the database each time.
            if (previstas == fcv.VIAGENS_PREVISTAS_REAL && realizadas == fcv.VIAGENS_REALIZADAS) return;

            fcv.VIAGENS_PREVISTAS_REAL = previstas;
            fcv.VIAGENS_REALIZADAS = realizadas;
            DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = fcv.CODIGO, VIAGENS_PREVISTAS_REAL = previstas, VIAGENS_REALIZADAS = realizadas }, !tempoReal);
        }

        /// <summary>
        /// Encerra a FCV: grava o fim realizado, fecha as operações do veículo em aberto (no horário GMT) e avisa os clientes.
        /// </summary>
        public static void FinalizarFcv(LinhaTabela fcv, DateTime dataHoraFim, DateTime dataHoraFimGmt, int tipoFimRealizado)
        {
            fcv.DATA_HORA_FIM_REALIZADO = dataHoraFim;
            fcv.TIPO_FIM_REALIZADO = tipoFimRealizado;
            // Memory is updated before the database write and the notices.
            fcv.ControladorLinha.FinalizouFcv = true;
            DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = fcv.CODIGO, DATA_HORA_FIM_REALIZADO = dataHoraFim, TIPO_FIM_REALIZADO = tipoFimRealizado });

            // Every open operation of the FCV is closed at the GMT end time. The list is cleared
            // after the loop, not during it, so it is never changed while being iterated.
            foreach (VeiculosOperacaoRealizada operacao in fcv.ControladorLinha.ListaVeiculosOperacaoRealizada)
                FecharOperacao(operacao, dataHoraFimGmt);
            fcv.ControladorLinha.ListaVeiculosOperacaoRealizada.Clear();

            // Clients are notified only after the FCV and its operations hold their final values.
            ContainerEventos.AddLinhaTabelaAtualizacao(fcv);
            AcumulaEventosCarga.Instance.AddRecargaFcvCarga(fcv);
        }

        /// <summary>
        /// Quebra de planejamento: o veículo foi do terminal planejado ao realizado pulando os terminais entre eles, que ficam
        /// com chegada e saída em quebra de planejamento; com incluiPlanejado (o planejado nem foi visitado) e incluiRealizado,
        /// também esses. Com gravar, grava em LINHAS_TERMINAIS.
        /// </summary>
        public static void SetRegisrosTerminaisQuebraPlanejamento(int codigoTerminalPlanejado, int codigoTerminalRealizado, LinhaTabela fcv,
            bool incluiPlanejado, bool incluiRealizado, bool gravar)
        {
            // Both indexes come from FindIndex and are -1 for a code not in this FCV.
            int planejado = fcv.LinhasTerminais.FindIndex(x => x.CODIGO == codigoTerminalPlanejado);
            int realizado = fcv.LinhasTerminais.FindIndex(x => x.CODIGO == codigoTerminalRealizado);
            // Example: planejado at 2 and realizado at 5 with no flags mark terminals 3 and 4;
            // with both flags they mark 2 through 5. If realizado comes before planejado, nothing
            // is marked.
            for (int i = planejado + (incluiPlanejado ? 0 : 1); i < realizado + (incluiRealizado ? 1 : 0); i++)
            {
                LinhaTerminal terminal = fcv.LinhasTerminais[i];
                terminal.ChegadaQuebraPlanejamento = terminal.SaidaQuebraPlanejamento = true;
                // The in-memory booleans and the string columns are set together so they stay in
                // step.
                terminal.CHEGADA_QUEBRA_PLANEJAMENTO = terminal.SAIDA_QUEBRA_PLANEJAMENTO = true.ToBString();
                if (gravar)
                    DAOProcessamento.AtualizarLinhaTabelaTerminais(new { terminal.CODIGO, terminal.CHEGADA_QUEBRA_PLANEJAMENTO, terminal.SAIDA_QUEBRA_PLANEJAMENTO });
            }
            // This flag is raised even when the range was empty and no terminal was marked.
            fcv.ControladorLinha.LinhaTabelaAtualizada = true;
        }

        /// <summary>
        /// Encerra à força as FCVs que passaram do fim previsto mais o tempo de fechamento forçado da linha e tira da
        /// memória as encerradas há mais que o tempo de fechamento da linha (avisando Redis/MQ e os clientes WCF).
        /// Chamado pela carga, sob a trava das FCVs.
        /// </summary>
        public static void DeletaLinhasTabelasFinalizadasTimer()
        {
            DateTime agora = DateTime.Now;
            // The loop runs over a copy because it removes FCVs from the shared list.
            foreach (LinhaTabela fcv in Comp_LinhasTabelas.ListaLinhasTabelas.ToList())
            {
                // The line's own minutes override the Cfg defaults, and an FCV with no LINHA uses
                // the defaults.
                int fechar = fcv.LINHA == null ? Cfg.FecharLinhaMinutos : fcv.LINHA.FECHAR_LINHA_MINUTOS ?? Cfg.FecharLinhaMinutos;
                int fecharForcada = fcv.LINHA == null ? Cfg.FecharLinhaForcadaMinutos : fcv.LINHA.FECHAR_LINHA_FORCADA_MINUTOS ?? Cfg.FecharLinhaForcadaMinutos;

                // Example: fim previsto 10:00 with 30 forced minutes closes the FCV on the first
                // run after 10:30, with end type 2 and the current time.
                if (!fcv.DATA_HORA_FIM_REALIZADO.HasValue && fcv.DATA_HORA_FIM_PREVISTO.HasValue && fcv.DATA_HORA_FIM_PREVISTO.Value.AddMinutes(fecharForcada) < agora)
                {
                    LogMetodos.Log("DeletaLinhasTabelasFinalizadasTimer - encerrando FCV " + fcv.CODIGO + " (fim previsto " + fcv.DATA_HORA_FIM_PREVISTO + ")");
                    FinalizarFcv(fcv, agora, agora.ToUniversalTime(), 2);
                }

                // An FCV closed just above now has DATA_HORA_FIM_REALIZADO equal to agora, so it
                // is evicted in the same pass only if fechar is negative. Otherwise a later run
                // removes it.
                if (fcv.DATA_HORA_FIM_REALIZADO.HasValue && fcv.DATA_HORA_FIM_REALIZADO.Value.AddMinutes(fechar) < agora)
                {
                    LogMetodos.Log("DeletaLinhasTabelasFinalizadasTimer - removendo da memória a FCV " + fcv.CODIGO);
                    // The controller is flagged before removal, so any code still holding this FCV
                    // can see that it left memory.
                    fcv.ControladorLinha.FinalizadoLiberadoMemoria = true;
                    Comp_LinhasTabelas.ListaLinhasTabelas.Remove(fcv);
                    AcumulaEventosCarga.Instance.RemFcv(fcv);
                    ContainerEventos.SetarLinhaTabelaDelAdd(true);
                }
            }
        }
        #endregion

        #region Operações realizadas (VOR)
        /// <summary>
        /// Fecha a operação realizada da FCV na operação do terminal dado: fim e última atualização, fora da lista da FCV,
        /// avisa os clientes; no reprocesso, pede o reprocessamento da VOR.
        /// </summary>
        public static void FechaVeiculoOperacaoRealizada(LinhaTabela fcv, int indiceTerminal, DateTime dataHoraGmt, bool reprocesso)
        {
            // indiceTerminal must be a valid index into LinhasTerminais. All open operations with
            // that terminal's CODIGO_OPERACAO are closed, not just the first one.
            int? codigoOperacao = fcv.LinhasTerminais[indiceTerminal].CODIGO_OPERACAO;
            // The matches are copied with ToList because the loop removes them from the
            // controller's list.
            foreach (VeiculosOperacaoRealizada operacao in fcv.ControladorLinha.ListaVeiculosOperacaoRealizada.Where(x => x.CODIGO_OPERACAO == codigoOperacao).ToList())
            {
                FecharOperacao(operacao, dataHoraGmt);
                fcv.ControladorLinha.ListaVeiculosOperacaoRealizada.Remove(operacao);
                if (reprocesso)
                    ReprocessaVor(operacao.CODIGO);
            }
        }

        /// <summary>Fim e última atualização da operação realizada, gravados e avisados aos clientes.</summary>
        private static void FecharOperacao(VeiculosOperacaoRealizada operacao, DateTime dataHoraFim)
        {
            // End and last update get the same instant, and only those two columns are written.
            operacao.DATA_HORA_FIM = operacao.DATA_HORA_ULTIMA_ATUALIZACAO = dataHoraFim;
            DAOProcessamento.AtualizaVeiculosOperacaoRealizada(new { operacao.CODIGO, operacao.DATA_HORA_FIM, operacao.DATA_HORA_ULTIMA_ATUALIZACAO });
            ContainerEventos.AddVeiOpRealizada(operacao);
            AcumulaEventosCarga.Instance.AddVeiculosOpRealizadasAtu(operacao);
        }

        /// <summary>
        /// Abre a operação realizada de deslocamento (sem FCV) do veículo, na operação de deslocamento da empresa ou,
        /// sem ela, na operação do veículo.
        /// </summary>
        public static void IniciaVeiOpRealizadaDeslocamento(DateTime dataHoraIniGmt, int codigoVeiculo)
        {
            Veiculo veiculo = Comp_ConfiguracoesPadroes.ListaVeiculos.FirstOrDefault(v => v.CODIGO == codigoVeiculo);
            // The company configuration is looked up only when the vehicle is loaded and the
            // company list exists, since that list is null until the first load.
            ConfiguracoesPadroesEmpresa empresa = veiculo == null || Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa == null ? null
                : Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.FirstOrDefault(x => x.CODIGO == veiculo.CODIGOEMPRESA);
            // Falls back to the vehicle's own operation from the load DAO when there is no company
            // or its CODIGO_OPERACAO_DESLOCAMENTO is null.
            int codigoOperacao = (empresa == null ? null : empresa.CODIGO_OPERACAO_DESLOCAMENTO) ?? Comp_DaoCarregamento.daoCarregamento.GetCodigoOperacaoVeiculo(codigoVeiculo);
            // Zero is taken as "no operation", so nothing is inserted, listed or announced.
            if (codigoOperacao == 0)
            {
                LogMetodos.Log("IniciaVeiOpRealizadaDeslocamento - veículo " + codigoVeiculo + " sem operação de deslocamento");
                return;
            }

            var operacao = new VeiculosOperacaoRealizada
            {
                CODIGO_VEICULO = codigoVeiculo,
                CODIGO_OPERACAO = codigoOperacao,
                DATA_HORA_INI = dataHoraIniGmt,
                DATA_HORA_ULTIMA_ATUALIZACAO = dataHoraIniGmt,
                APAGADO = "F"
            };
            // The record is inserted in the database before it joins the displacement list and is
            // announced.
            DAOProcessamento.InserirVeiculosOperacaoRealizada(operacao);
            Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Add(operacao);
            ContainerEventos.AddVeiOpRealizada(operacao);
            AcumulaEventosCarga.Instance.AddVeiculosOpRealizadasAtu(operacao);
        }

        public static void ReprocessaVor(int codigoVor)
        {
            // Queues the VOR for reprocessing by inserting a request with PROCESSADO "F".
            DAOProcessamento.InserirVeiculosOpRealReproc(new VeiculosOpRealReproc { CODIGO_VEICULOS_OP_REAL = codigoVor, PROCESSADO = "F" });
        }
        #endregion

        #region Comandos PLEDS
        /// <summary>
        /// Comando para o painel de LEDs (PLEDS) do veículo: pelo modelo carregado (parâmetros na ordem de POSICAO; o
        /// parâmetro sem valor fixo recebe o comando), com a chave de VIEW_BUS_NET_NEXT_PK_COMANDO, entregue em JSON ao
        /// lado dos dispositivos no tópico do ActiveMQ ActiveMQ_ComandosPleds, pela conexão feita na partida. Comando de
        /// um ponto mais antigo que o tempo máximo, ou com o ActiveMQ fora do ar, é descartado.
        /// </summary>
        public static void EnviarComandoPleds(int codigoVeiculo, int codigoDispositivo, string comando, string numeroSerie, DateTime dataHora)
        {
            try
            {
                DispositivosComandos modelo = Comp_DispositivosComandos.DispositivoComandoPleds;
                ConnectionGuard conexao = Comp_DispositivosComandos.ConexaoComandosPleds;
                // A missing guard counts as offline.
                bool online = conexao != null && conexao.IsOnline;
                // Age is DateTime.Now minus dataHora, so dataHora is compared as local time. A
                // dataHora in the future gives a negative age and is never dropped by this test.
                if (modelo == null || !online || (DateTime.Now - dataHora).TotalSeconds > Cfg.Pleds.TempoMaximoAtrasadoAdiantadoComandoPledsSec)
                {
                    LogMetodos.Log("EnviarComandoPleds - comando " + comando + " do ponto de " + dataHora + " descartado, veículo " + codigoVeiculo + (modelo == null ? ", sem modelo de comando PLEDS" : !online ? ", ActiveMQ fora do ar" : ""));
                    return;
                }

                // The key is fetched only after every discard check has passed. Parameters keep
                // the non-deleted entries (APAGADO other than "T") in POSICAO order, and every
                // entry with an empty VALORFIXO receives the command text. Example: fixed "A",
                // empty, fixed "B" with comando "X" gives A;X;B.
                var mensagem = new
                {
                    Codigo = Comp_DaoCarregamento.daoCarregamento.GetProximoPkComandosDispositivos().CODIGO,
                    CodigoVeiculo = codigoVeiculo,
                    CodigoDispositivo = codigoDispositivo,
                    NumeroSerie = numeroSerie,
                    DataHora = dataHora,
                    CodigoComando = modelo.CODIGO,
                    Identificador = modelo.IDENTIFICADOR,
                    Parametros = modelo.DISPOSITIVOS_COMANDOS_PARAM.Where(p => p.APAGADO != "T").OrderBy(p => p.POSICAO)
                        .Select(p => string.IsNullOrEmpty(p.VALORFIXO) ? comando : p.VALORFIXO).ToList()
                };
                // A producer is created for each command and disposed after one send. The topic
                // name is read from the application settings.
                using (MQProducer produtor = conexao.newProducerMQTopic(ConfigurationManager.AppSettings["ActiveMQ_ComandosPleds"]))
                    produtor.SendMessage(mensagem);
                LogMetodos.Log("EnviarComandoPleds - comando " + mensagem.Codigo + " veículo " + codigoVeiculo + ": " + string.Join(";", mensagem.Parametros));
            }
            catch (Exception ex)
            {
                // Any failure, including the key fetch or the send, is logged and swallowed so the
                // calling thread goes on.
                LogMetodos.Error(ex, "EnviarComandoPleds veículo " + codigoVeiculo);
            }
        }
        #endregion

        #region Alarmes
        /// <summary>
        /// Gera o alarme da regra se a operação tem a regra ativa para o veículo e ainda não há alarme igual
        /// (mesma FCV, terminal e regra): grava em VEICULOS_ALARMES com as informações adicionais e avisa os
        /// clientes WCF e o Redis/MQ.
        /// </summary>
        public static void GerarAlarme(int regraOrigem, int codigoLinhaTabela, int codigoRegistroTerminal, int codigoRegistroTerminalOcorrencia,
            int latitude, int longitude, int velocidade, int codigoEmpresa, int codigoVeiculo, int codigoOperacao, int codigoDispositivo,
            DateTime dataHora, List<string> adicionais, DateTime dataHoraFim, DateTime dataHoraGmt, DateTime dataHoraFimGmt)
        {
            try
            {
                // The configuration is found step by step: the operation by code, then its first
                // alarm config whose flag for this rule is on, then the vehicle's entry for that
                // alarm. A miss at any step ends in the log below.
                AlarmeOperacao operacao = TControleRegrasAlarmes.ListaAlarmeOperacao.FirstOrDefault(x => x.Codigo == codigoOperacao);
                AlarmeConfigAlarme config = operacao == null ? null : operacao.ListaConfigAlarmes.FirstOrDefault(x => RegraAtiva(x, regraOrigem));
                AlarmeVeiculoRegra veiculo = config == null ? null
                    : operacao.ListaVeiculoRegra.FirstOrDefault(x => x.Codigo_Veiculo == codigoVeiculo && x.Codigo_Alarme == config.CodigoAlarme);
                if (veiculo == null)
                {
                    LogMetodos.Log("GerarAlarme - regra " + regraOrigem + " sem configuração para operação " + codigoOperacao + " e veículo " + codigoVeiculo);
                    return;
                }
                // The duplicate check queries the database, not memory. Any stored alarm for this
                // FCV, terminal and rule blocks a new one, and this return writes no log.
                if (Comp_DaoCarregamento.daoCarregamento.GetAlarmes(codigoLinhaTabela, codigoRegistroTerminal, regraOrigem).Count > 0)
                    return;

                var alarme = new VeiculoAlarme
                {
                    CODIGOVEICULO = codigoVeiculo,
                    CODIGODISPOSITIVO = codigoDispositivo,
                    CODIGOALARMEEVENTO = config.CodigoAlarme,
                    CODIGOEMPRESA = codigoEmpresa,
                    DATAHORA_ALARME = dataHora,
                    DATAHORA_FIM = dataHoraFim,
                    DATAHORA_GMT = dataHoraGmt,
                    DATAHORA_FIM_GMT = dataHoraFimGmt,
                    EVENTO_SINCRONIZADO = "F",
                    LATITUDE = latitude,
                    LONGITUDE = longitude,
                    VELOCIDADE = velocidade,
                    STATUS = "N",
                    REGRA_ORIGEM = regraOrigem,
                    CODIGOLINHA = codigoLinhaTabela,
                    CODIGOREGISTROTERMINAL = codigoRegistroTerminal,
                    CODIGOREGISTROTERMINAL_OCORRENC = codigoRegistroTerminalOcorrencia,
                    UF = "--",
                    CODIGO_OPERACAO = codigoOperacao,
                };
                // A null list of extras adds no information rows, and the notice below carries an
                // empty Adicionais.
                foreach (string adicional in adicionais ?? new List<string>())
                    alarme.LISTA_VEICULOALARMEINFDIM.Add(new VeiculoAlarmeInfDin { INFORMACAO = adicional });
                Comp_DaoCarregamento.daoCarregamento.InserirAlarmes(alarme);

                var aviso = new List<TAvisoNovosAlarmes>
                {
                    new TAvisoNovosAlarmes
                    {
                        // alarme.CODIGO is read after InserirAlarmes, so the notice carries
                        // whatever key the insert left on the object.
                        CodigoAlarmeVeiculo = alarme.CODIGO, CodigoAlarmeEvento = config.CodigoAlarme, CodigoVeiculo = codigoVeiculo,
                        CodigoDispositivo = codigoDispositivo, CodigoEmpresa = codigoEmpresa, CodigoOperacao = codigoOperacao,
                        Latitude = latitude, Longitude = longitude, Velocidade = velocidade, DataHora = dataHora, DataHoraFim = dataHoraFim,
                        DataHora_Gmt = dataHoraGmt, DataHoraFim_Gmt = dataHoraFimGmt, Status = alarme.STATUS, NivelAcesso = config.NivelUsuario,
                        Identificador = veiculo.Identificador, Placa = veiculo.Placa, DescricaoAlarme = config.Descricao, Operacao = operacao.Descricao,
                        CodigoLinha = codigoLinhaTabela, RegraOrigem = regraOrigem, CodigoRegistroTerminal = codigoRegistroTerminal,
                        CodigoRegistroTerminalOcorrencia = codigoRegistroTerminalOcorrencia, Adicionais = adicionais ?? new List<string>()
                    }
                };
                // The same one-item notice goes to the WCF clients and to the load accumulator.
                ContainerEventos.AddAlarmesBusAtualizacao(aviso);
                AcumulaEventosCarga.Instance.AddInconformidades(aviso);
                LogMetodos.Log("GerarAlarme - regra " + regraOrigem + " FCV " + codigoLinhaTabela + " alarme " + alarme.CODIGO);
            }
            catch (Exception ex)
            {
                LogMetodos.Error(ex, "GerarAlarme regra " + regraOrigem + " FCV " + codigoLinhaTabela);
            }
        }

        private static bool RegraAtiva(AlarmeConfigAlarme config, int regraOrigem)
        {
            // Maps the rule code to its flag on the config. Comboio and FormacaoComboio share one
            // flag, and any unlisted code counts as inactive, so GerarAlarme logs and stops.
            switch ((ERegraOrigem)regraOrigem)
            {
                case ERegraOrigem.QuebraItinerario: return config.QuebraItinerario;
                case ERegraOrigem.ChegadaAdiantada: return config.ChegadaAdiantada;
                case ERegraOrigem.ChegadaAtrasada: return config.ChegadaAtrasada;
                case ERegraOrigem.SaidaAdiantada: return config.SaidaAdiantada;
                case ERegraOrigem.SaidaAtrasada: return config.SaidaAtrasada;
                case ERegraOrigem.Comboio:
                case ERegraOrigem.FormacaoComboio: return config.Comboio;
                case ERegraOrigem.SupressaoDeViagem: return config.SupressaoViagem;
                case ERegraOrigem.RotogramaVelociadeComChuva: return config.RotoExcessoVelocidadeComChuva;
                case ERegraOrigem.RotogramaVelociadeSemChuva: return config.RotoExcessoVelocidadeSemChuva;
                case ERegraOrigem.RotogramaParadaIndevida: return config.RotoParadaIndevida;
                case ERegraOrigem.RotogramaRestricaoDeHorario: return config.RotoRestricaoHorario;
                case ERegraOrigem.QuebraDePlanejamento: return config.QuebraPlanejamento;
                case ERegraOrigem.AtrasoOperacao: return config.AtrasoOperacao;
                case ERegraOrigem.SaidaNaoRealizada: return config.SaidaNaoRealizada;
                default: return false;
            }
        }
        #endregion
    }
}
