/*
 * Loads and prepares the terminal rows of one line table (LinhaTabela) and the data that hangs off
 * them. Terminal rows come from daoCarregamento, and each row's Operacao is resolved through
 * Cache_Thread_Operacao, which is filled from the database on a miss.
 * CarregarLinhasTerminaisPlanejamento chains each terminal to the group-entity codes of its
 * neighbours and attaches LinhasEnlaceItinerarios. AssociaPercPrecisao_LinhaTerminal skips
 * terminals with no LinhasEnlaceItinerarios, so it has an effect only after those are attached; it
 * looks up prediction-percentage records through Cache_LinhasFcvsPercentualPrevisao. Most methods
 * catch and log exceptions instead of rethrowing, so callers may get null or partly filled
 * results.
 */
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using Dalnolia.Core.ConnectionMQ;
using Dalnolia.Core.Utils;
using LogBusNet.log;
using ServidorBusNet.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {
        /// <summary>
        /// Reads Cfg.FcvsNaoReprocessar as a semicolon-separated list and returns its cleaned
        /// entries; for example "A;\r\n B ;;" yields ["A", "B"].
        /// </summary>
        private List<string> CarregaFcvsNaoReprocessar()
        {
            //Carregar Fcvs que não serão reprocessadas (Hard Code), separados por ;
            string FcvsNaoReprocessarHardCode = Cfg.FcvsNaoReprocessar;

            List<string> LFcvsNaoReprocessarHardCode = new List<string>();

            //Converter string para Lista
            LFcvsNaoReprocessarHardCode = FcvsNaoReprocessarHardCode.Split(new Char[] { ';' }).ToList();

            //Remover "\n", "\r", " " na string
            for (int i = 0; i < LFcvsNaoReprocessarHardCode.Count; i++)
            {
                // CR and LF are removed anywhere inside an entry, not just at its ends, and Trim
                // then strips outer spaces; entries left blank are dropped afterwards by
                // RemoveAll.
                LFcvsNaoReprocessarHardCode[i] = LFcvsNaoReprocessarHardCode[i].Replace("\n", "");
                LFcvsNaoReprocessarHardCode[i] = LFcvsNaoReprocessarHardCode[i].Replace("\r", "");
                LFcvsNaoReprocessarHardCode[i] = LFcvsNaoReprocessarHardCode[i].Trim();
            }

            //Removeo itens vazios
            LFcvsNaoReprocessarHardCode.RemoveAll(x => x == string.Empty);

            return LFcvsNaoReprocessarHardCode;
        }

        /// <summary>
        /// Marks as deleted ("D") the alarms of line table codigoLT that were raised on each
        /// annulled terminal, matched through CODIGOREGISTROTERMINAL_OCORRENC == term.CODIGO. All
        /// alarms are read once up front and then filtered per terminal. Any exception stops the
        /// loop and is only logged, so alarms already updated stay deleted.
        /// </summary>
        private void ValidarTerminaisAnulados(int codigoLT, List<LinhaTerminal> terminaisAnulados)
        {
            try
            {
                // Fetched once for the whole list so each terminal filters in memory instead of
                // querying again.
                List<VeiculoAlarme> VeiculosAlarmes = daoCarregamento.GetAlarmes(codigoLT);

                foreach (LinhaTerminal term in terminaisAnulados)
                {
                    List<VeiculoAlarme> VeiculosAlarmesTerminal = new List<VeiculoAlarme>();

                    // Only arrival annulled: every alarm of the terminal is deleted except
                    // departure-rule alarms (SaidaAdiantada, SaidaAtrasada), which still apply.
                    if (term.CHEGADA_ANULADA == "T" && term.SAIDA_ANULADA == "F")
                    {
                        List<int> AlarmesSaida = new List<int>() { (int)ERegraOrigem.SaidaAdiantada, (int)ERegraOrigem.SaidaAtrasada };
                        VeiculosAlarmesTerminal = VeiculosAlarmes.Where(x => x.CODIGOREGISTROTERMINAL_OCORRENC == term.CODIGO).ToList();
                        VeiculosAlarmesTerminal = VeiculosAlarmesTerminal.Where(x => AlarmesSaida.Contains(x.REGRA_ORIGEM.Value) == false).ToList();
                    }
                    else if (term.CHEGADA_ANULADA == "T" && term.SAIDA_ANULADA == "T")
                    {
                        // Both arrival and departure annulled: every alarm of this terminal is
                        // deleted, whatever its rule.
                        VeiculosAlarmesTerminal = VeiculosAlarmes.Where(x => x.CODIGOREGISTROTERMINAL_OCORRENC == term.CODIGO).ToList();
                    }
                    else if (term.CHEGADA_ANULADA == "F" && term.SAIDA_ANULADA == "T")
                    {
                        // Only departure annulled: the mirror case, keeping arrival-rule alarms
                        // (ChegadaAdiantada, ChegadaAtrasada).
                        List<int> AlarmesChegada = new List<int>() { (int)ERegraOrigem.ChegadaAdiantada, (int)ERegraOrigem.ChegadaAtrasada };
                        VeiculosAlarmesTerminal = VeiculosAlarmes.Where(x => x.CODIGOREGISTROTERMINAL_OCORRENC == term.CODIGO).ToList();
                        VeiculosAlarmesTerminal = VeiculosAlarmesTerminal.Where(x => AlarmesChegada.Contains(x.REGRA_ORIGEM.Value) == false).ToList();
                    }

                    // Flag pairs other than the three handled above, such as both "F", leave the
                    // list empty, so nothing is deleted for that terminal.
                    foreach (VeiculoAlarme f in VeiculosAlarmesTerminal)
                    {
                        //Atualizar status para "Deletado"
                        DAOProcessamento.AtualizarVeiculosAlarmes(new { CODIGO = f.CODIGO, STATUS = "D" }, true);
                        LogCarregamento.Log("Setou Deletado para o alarme = " + f.CODIGO);
                    }
                }
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
        }

        /// <summary>
        /// For each terminal that has LinhasEnlaceItinerarios, sets FcvPercentualPrevisao to the
        /// record matching the table's line, table and journey identifiers, the weekday of
        /// DATA_EXECUCAO, the terminal's planned departure time and the enlace code. A match is
        /// found only when GetPercPrecisao_LinhaTerminal returns one.
        /// </summary>
        private void AssociaPercPrecisao_LinhaTerminal(LinhaTabela fLinhaTabela)
        {
            LogCarregamento.Log("AssociaPercPrecisao_LinhaTerminal");

            //Percorrer itens da tabela LinhaTerminal
            for (int i = 0; i < fLinhaTabela.LinhasTerminais.Count; i++)
            {
                LogCarregamento.Log("fLinhaTabela.LinhasTerminais[i].CODIGO = " + fLinhaTabela.LinhasTerminais[i].CODIGO);

                //Verificar se na tabela LinhasTerminais existe LinhasEnlaceItinerarios
                if (fLinhaTabela.LinhasTerminais[i].LinhasEnlaceItinerarios != null)
                {
                    // The skip happens before the reset below, so a terminal with no planned
                    // departure, or a table with no execution date, keeps whatever
                    // FcvPercentualPrevisao it already had.
                    if (!fLinhaTabela.DATA_EXECUCAO.HasValue || !fLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_SAIDA.HasValue)
                        continue;

                    LogCarregamento.Log(string.Format("LinhasEnlaceItinerarios.CODIGO = {0} ", fLinhaTabela.LinhasTerminais[i].LinhasEnlaceItinerarios.CODIGO));

                    // Cleared first so that a failed lookup leaves null instead of a record from
                    // an earlier pass.
                    fLinhaTabela.LinhasTerminais[i].FcvPercentualPrevisao = null;

                    // The DayOfWeek cast gives 0 for Sunday through 6 for Saturday; stored
                    // DIA_SEMANA values must use that numbering to match.
                    LinhasFcvsPercentualPrevisao percTerminal = GetPercPrecisao_LinhaTerminal(
                                                fLinhaTabela.IDENTIFICADOR_LINHA,
                                                fLinhaTabela.IDENTIFICADOR_TABELA,
                                                fLinhaTabela.IDENTIFICADOR_JORNADA,
                                                (int)fLinhaTabela.DATA_EXECUCAO.Value.DayOfWeek,
                                                fLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_SAIDA.Value,
                                                fLinhaTabela.LinhasTerminais[i].LinhasEnlaceItinerarios.CODIGO
                                            );

                    //Sempre que encontrar um FCV com percetual de previsão, associar a linha terminal
                    if (percTerminal != null)
                    {
                        fLinhaTabela.LinhasTerminais[i].FcvPercentualPrevisao = percTerminal;

                        LogCarregamento.Log("Associou fcv = " + fLinhaTabela.CODIGO +
                                            " - LinhasTerminal.CODIGO = " + fLinhaTabela.LinhasTerminais[i].CODIGO +
                                            " - LinhasTerminal.HORA_PREVISTA_CHEGADA = " + fLinhaTabela.LinhasTerminais[i].HORA_PREVISTA_SAIDA.ToString() +
                                            " - FcvPercPrev.CODIGO = " + percTerminal.CODIGO +
                                            " - FcvPercPrev.TERM_ORIGEM_HORA_SAIDA_PREV = " + percTerminal.TERM_ORIGEM_HORA_SAIDA_PREV);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the prediction-percentage record for the given keys, or null. The shared cache
        /// is checked first against all six keys. On a miss, every record for the weekday and
        /// enlace is loaded, new ones are cached, and the first record matching line, table,
        /// journey and departure time is picked from that result. Because a whole weekday/enlace
        /// set is cached at once, later terminals with the same enlace usually hit the cache.
        /// </summary>
        private LinhasFcvsPercentualPrevisao GetPercPrecisao_LinhaTerminal(string idLinha, string idTabela, string idJornada, int diaSemana, DateTime horaSaida, int codigoEnlace)
        {
            // Stays null when neither the cache nor the database has a match; a miss that finds
            // nothing queries the database again on the next call.
            LinhasFcvsPercentualPrevisao percTerminal = null;

            //Carregar da cache dos ultimos itens usados, verificar linha percent previsão por linha terminal
            var PercCache = Cache_LinhasFcvsPercentualPrevisao.FirstOrDefault(x =>
                                                                x.ID_LINHA == idLinha &&
                                                                x.ID_TABELA == idTabela &&
                                                                x.ID_JORNADA == idJornada &&
                                                                x.DIA_SEMANA == diaSemana &&
                                                                x.TERM_ORIGEM_HORA_SAIDA_PREV.Value.TimeOfDay == horaSaida.TimeOfDay &&
                                                                x.CODIGO_ENLACE == codigoEnlace);

            // Times are compared only by TimeOfDay, so a departure planned at 07:30 on any date
            // matches a record whose TERM_ORIGEM_HORA_SAIDA_PREV is 07:30 on any other date.
            if (PercCache == null)
            {
                //Carregar todos os dados da tabela LinhasFcvsPercentualPrevisao por dia da semana e enlace
                //para popular a cache
                List<LinhasFcvsPercentualPrevisao> percDb = daoCarregamento.GetLinhasFcvsPercentualPrevisaoEnlace
                                                                (diaSemana, codigoEnlace);

                LogCarregamento.Log("retornou percDb.Count = " + percDb.Count);

                // The query already filtered by weekday and enlace, so the selection below checks
                // only the remaining four keys.
                if (percDb != null && percDb.Count > 0)
                {
                    //Carregar os dados da consulta do banco de dados para a cache
                    foreach (var PercDb in percDb)
                    {
                        //Verificar se o item não existe na cache
                        if (!Cache_LinhasFcvsPercentualPrevisao.Exists(x => x.CODIGO == PercDb.CODIGO))
                            Cache_LinhasFcvsPercentualPrevisao.Add(PercDb);
                    }

                    //Carregar dados da FcvPercentualPrevisao pela linha, tabela, jornada e hora da saída do terminal
                    percTerminal = percDb.Where(x =>
                                                x.ID_LINHA == idLinha &&
                                                x.ID_TABELA == idTabela &&
                                                x.ID_JORNADA == idJornada &&
                                                x.TERM_ORIGEM_HORA_SAIDA_PREV.Value.TimeOfDay == horaSaida.TimeOfDay).FirstOrDefault();
                }
            }
            else //Carregar da cache
            {
                // The cache hit already matched all six keys, so it is returned as is.
                percTerminal = PercCache;
            }

            return percTerminal;
        }

        private void CarregarEntidades(LinhaTabela fLinhaTabela, bool CarregarPlanejamento)
        {
            LogCarregamento.Start(this, "CarregarEntidades Código linha tabela = " + fLinhaTabela.CODIGO);
            try
            {
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Returns the DAO's LinhaCobrador list for the given line table code, or null if the query
        /// throws (the error is logged).
        /// </summary>
        private List<LinhaCobrador> carregarLinhaCobrador(int CodigoLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarLinhaCobrador = " + CodigoLinhaTabela);
            List<LinhaCobrador> liscobrador = null;
            try
            {
                liscobrador = daoCarregamento.GetLinhaCobrador(CodigoLinhaTabela);
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }
            return liscobrador;
        }

        /// <summary>
        /// Same pattern for LinhaMotorista: the DAO result, or null after a logged exception.
        /// </summary>
        private List<LinhaMotorista> carregarLinhasMotorista(int CodigoLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarLinhasMotorista");
            List<LinhaMotorista> linMotorista = null;
            try
            {
                linMotorista = daoCarregamento.GetLinhaMotorista(CodigoLinhaTabela);
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }
            return linMotorista;
        }

        /// <summary>
        /// Resets the runtime state kept in fLinhaTabela.ControladorLinha. It gives fresh terminal,
        /// compression and itinerary counters with Entrada and Saida at 0, and zeroes the with-rain
        /// and without-rain maximum speeds, rotogram codes and point counts. It replaces the
        /// first-point markers with new HistoricoBusNet objects and clears the consolidation and
        /// first-point flags. ControladorLinha must already exist; if it is null the exception is
        /// logged and nothing is reset.
        /// </summary>
        private void carregarControladorLinha(LinhaTabela fLinhaTabela)
        {
            LogCarregamento.Start(this, "carregarControladorLinha");

            try
            {
                fLinhaTabela.ControladorLinha.ContadorTerminal = new Contadores();
                fLinhaTabela.ControladorLinha.ContadorTerminal.Entrada = 0;
                fLinhaTabela.ControladorLinha.ContadorTerminal.Saida = 0;

                fLinhaTabela.ControladorLinha.ContadorCompressao = new Contadores();
                fLinhaTabela.ControladorLinha.ContadorCompressao.Entrada = 0;
                fLinhaTabela.ControladorLinha.ContadorCompressao.Saida = 0;

                fLinhaTabela.ControladorLinha.ContadorItinerario = new Contadores();
                fLinhaTabela.ControladorLinha.ContadorItinerario.Entrada = 0;
                fLinhaTabela.ControladorLinha.ContadorItinerario.Saida = 0;

                fLinhaTabela.ControladorLinha.ConsolidouSaidaItinerario = false;

                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.Velocidade = 0;
                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaxima.CodigoRotograma = 0;
                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaRotogramaAnalisado = 0;
                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaQtdPonto = 0;
                fLinhaTabela.ControladorLinha.VelocidadeSemChuvaMaximaPrimeiroPonto = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaRotogramaAnalisado = 0;
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.Velocidade = 0;
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaMaxima.CodigoRotograma = 0;
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaQtdPonto = 0;
                fLinhaTabela.ControladorLinha.VelocidadeComChuvaMaximaPrimeiroPonto = new HistoricoBusNet();

                fLinhaTabela.ControladorLinha.AlarmeRestricaoHorarioCodigoRotograma = 0;

                fLinhaTabela.ControladorLinha.ConsolidandoEntrada = false;
                // FCVAlterada is the only flag this reset sets to true; every other flag here is
                // set to false.
                fLinhaTabela.ControladorLinha.FCVAlterada = true;

                fLinhaTabela.ControladorLinha.PrimeiroPontoFora = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.PrimeiroPonto = false;

                fLinhaTabela.ControladorLinha.RegistroTerminal_ApagarComboioQIti = 0;

                fLinhaTabela.ControladorLinha.PrimeiroPontoDepoisParada = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.PrimeiroPontoDepoisAberturaPorta = new HistoricoBusNet();
                fLinhaTabela.ControladorLinha.PrimeiroPontoDepoisFechamentoPorta = new HistoricoBusNet();
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }

        }

        /// <summary>
        /// Reads the terminal rows of pLinhaTabela.CODIGO and attaches an Operacao to each. If the
        /// query throws, null is returned; a failure later in the loop returns the list with only
        /// the earlier rows processed.
        /// </summary>
        private List<LinhaTerminal> CarregarLinhasTerminais(LinhaTabela pLinhaTabela)
        {
            LogCarregamento.Start(this, "CarregarLinhasTerminais");

            List<LinhaTerminal> retorno = null;
            try
            {
                //Busca no banco de dados
                retorno = daoCarregamento.GetLinhaTerminal(pLinhaTabela.CODIGO);

                //Formatar dados
                for (int i = 0; i < retorno.Count; i++)
                {
                    //se o itinerario não possuir alarme operação, resgata o alarme do veiculo
                    if (retorno[i].CODIGO_OPERACAO.GetValueOrDefault() == 0)
                        retorno[i].CODIGO_OPERACAO = daoCarregamento.GetCodigoOperacaoVeiculo(pLinhaTabela.LINHAS_TABELAS_VEICULOS[0].CODIGO_VEICULO);

                    // verifica na cache
                    Operacao alarmeOperacao = Cache_Thread_Operacao.Where(l => l.CODIGO == (retorno[i].CODIGO_OPERACAO ?? 0)).FirstOrDefault();

                    //segunda opção verifica no banco
                    if (alarmeOperacao != null)
                    {
                        // A cache hit avoids one database query per terminal.
                        retorno[i].OPERACAO = alarmeOperacao;
                    }
                    else
                    {
                        // bsuca no banco e adiciona a cache
                        Operacao alarmeOperacaoBanco = daoCarregamento.GetAlarmeOperacao(retorno[i].CODIGO_OPERACAO ?? 0);

                        // Se encontrar adiciona a cache
                        if (alarmeOperacaoBanco != null)
                        {
                            retorno[i].OPERACAO = alarmeOperacaoBanco;
                            // Caching the database result lets later terminals, and later line
                            // tables handled by this thread, skip the query for the same code;
                            // when nothing is found, OPERACAO is left unset and nothing is cached.
                            Cache_Thread_Operacao.Add(alarmeOperacaoBanco);
                        }

                    }

                }


            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }

            return retorno;
        }

        /// <summary>
        /// Walks the terminals in order. It sets each terminal's Indice, calls calcular, links it
        /// to the group-entity codes of its neighbours, and loads its LinhasEnlaceItinerarios
        /// through the cache. The neighbour links rely on this exact order of assignments across
        /// consecutive iterations.
        /// </summary>
        private void CarregarLinhasTerminaisPlanejamento(int? LinhaTabela_CodigoLinha, List<LinhaTerminal> LinhasTerminais, bool CarregarPlanejamento, LinhaTabela fLinhaTabela)
        {
            LogCarregamento.Start(this, "CarregarLinhasTerminaisPlanejamento");

            int codigoLinha = 0;
            // True when fLinhaTabela.LinhasTerminais, rather than the LinhasTerminais parameter,
            // holds more than one distinct CODIGO_LINHA, null counting as a value of its own. It
            // is computed outside the try, so a null list throws to the caller.
            bool HaFCVLigada = (from x
                               in fLinhaTabela.LinhasTerminais
                                select x.CODIGO_LINHA
                                ).Distinct().ToList().Count > 1;
            try
            {
                for (int i = 0; i < LinhasTerminais.Count; i++)
                {
                    LinhasTerminais[i].Indice = i;
                    // A null CODIGO_LINHA is passed on to the enlace lookup as 0.
                    codigoLinha = LinhasTerminais[i].CODIGO_LINHA ?? 0;
                    LinhasTerminais[i].calcular();

                    // atribui valores aos terminais até 2 ponto de parada
                    if (i < LinhasTerminais.Count - 1)
                    {
                        // CodigoGrupoEntidadeSentidoProximo first takes the next terminal's old
                        // CodigoGrupoEntidadeProximo, and the next iteration then overwrites it
                        // with the value it has just computed. With groups 10, 20, 30, the result
                        // is T0 (20, 30), T1 (30, 0) and T2 (0, 0).
                        LinhasTerminais[i].CodigoGrupoEntidadeProximo = LinhasTerminais[i + 1].CODIGO_GRUPO_ENTIDADE;
                        LinhasTerminais[i].CodigoGrupoEntidadeSentidoProximo = LinhasTerminais[i + 1].CodigoGrupoEntidadeProximo;
                    }
                    else
                    {
                        // The last terminal has no successor, so both forward codes are 0; the
                        // line further down then copies that 0 into the previous terminal's
                        // SentidoProximo.
                        LinhasTerminais[i].CodigoGrupoEntidadeProximo = 0;
                        LinhasTerminais[i].CodigoGrupoEntidadeSentidoProximo = 0;
                    }

                    // atribui valores a o terminal anterior
                    if (i > 0 && i < LinhasTerminais.Count)
                    {
                        // Gives terminal i-1 the group two steps ahead of it, now that terminal
                        // i's CodigoGrupoEntidadeProximo holds its value for this pass.
                        LinhasTerminais[i - 1].CodigoGrupoEntidadeSentidoProximo = LinhasTerminais[i].CodigoGrupoEntidadeProximo;
                    }

                    // atribui valores aos terminais a partir de 2 ponto de parada
                    if (i > 0)
                    {
                        // The first terminal's CodigoGrupoEntidadeAnterior is never assigned here
                        // and keeps whatever value it already had.
                        LinhasTerminais[i].CodigoGrupoEntidadeAnterior = LinhasTerminais[i - 1].CODIGO_GRUPO_ENTIDADE;
                    }

                    // Needs the neighbour codes and calcular above to have run for this terminal
                    // first, since the terminal object is passed in whole.
                    LinhasTerminais[i].LinhasEnlaceItinerarios = CarregarLinhasEnlaceItinerarios_Cache(codigoLinha, LinhasTerminais[i], HaFCVLigada, CarregarPlanejamento, fLinhaTabela);


                }
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }

        }

        /// <summary>
        /// Finds the Linha whose CODIGO equals LinhaTabela_CodigoLinha and returns its first
        /// LinhasEntidades with the given group-entity code. If no line matches, the result is the
        /// new empty object created below. If the line matches but no entity does, the result is
        /// null.
        /// </summary>
        private LinhasEntidades CarregarLinhaEntidadeTerminal(int LinhaTabela_CodigoLinha, List<Linha> ListaLinhas, int CodigoGrupoEntidade)
        {
            LogCarregamento.Start(this, "CarregarLinhaEntidadeTerminal");
            LinhasEntidades retorno = new LinhasEntidades();
            try
            {
                foreach (Linha l in ListaLinhas)
                {
                    if (l.CODIGO == LinhaTabela_CodigoLinha)
                    {
                        // Only the first matching line is searched, because of the break; the Cast
                        // throws if an element is not a LinhasEntidades, and the catch then
                        // returns the initial empty object.
                        retorno = l.LinhasEntidades.Cast<LinhasEntidades>().Where(l1 => l1.CODIGOGRUPOENTIDADE == CodigoGrupoEntidade).FirstOrDefault();
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                LogCarregamento.Error(exc);
            }
            finally
            {
                LogCarregamento.End();
            }
            return retorno;
        }
    }
}
