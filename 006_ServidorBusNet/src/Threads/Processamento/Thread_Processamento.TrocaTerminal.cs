/*
 * Moves a timetable line's controller to the terminal record a vehicle has just reached, and first
 * queues an itinerary request for the stretch between the old and new terminals when that stretch
 * has no coordinates yet. TrocarRegistroTerminalVigente calls VerificaItinerarioPendente while the
 * controller still points at the old terminal. It then shifts the current terminal into the
 * previous slot, loads the next terminal or -1 markers, rebuilds the current terminal's times and
 * raises change flags. The pending list in Comp_ConfiguracoesPadroes is shared state: a link code
 * is not queued again while an entry with that code is in it.
 */
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using LogBusNet.log;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Data;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Compartilhados;

namespace ServidorBusNet.Threads.Processamento
{
    public partial class Thread_Processamento
    {
        /// <summary>
        /// Applies a terminal change for one vehicle on one timetable line by rewriting the line
        /// controller's current, previous and next terminal fields from the reached point.
        /// </summary>
        public void TrocarRegistroTerminalVigente(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, VeiculoBusNet Veiculo)
        {
            // Any exception is logged and swallowed, and controller fields assigned before the
            // failure keep their new values.
            try
            {
                /* Gerar itinerario pendente, caso o veículo esteja saindo de um terminal Inicio*/
                VerificaItinerarioPendente(Ponto, pLinhaTabela, Veiculo);

                pLinhaTabela.ControladorLinha.DentroTerminal = true;
                // Restarts the exit counter for the terminal being entered.
                pLinhaTabela.ControladorLinha.ContadorTerminal.Saida = 0;
                // With no current terminal yet (code 0 or less), the previous index falls back to
                // IndiceRegistroTerminal instead of the still-unset current index.
                pLinhaTabela.ControladorLinha.IndiceTerminalVigenteAnterior = pLinhaTabela.ControladorLinha.CodigoTerminalVigente > 0 ? pLinhaTabela.ControladorLinha.IndiceTerminalVigente : pLinhaTabela.ControladorLinha.IndiceRegistroTerminal;
                pLinhaTabela.ControladorLinha.CodigoTerminalVigenteAnterior = pLinhaTabela.ControladorLinha.CodigoTerminalVigente;
                pLinhaTabela.ControladorLinha.CodigoTerminalVigente = Ponto.CodigoRegistroTerminal;
                pLinhaTabela.ControladorLinha.IndiceTerminalVigente = Ponto.IndiceRegistroTerminal;
                pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeVigente = Ponto.CodigoGrupoEntidade;
                // The itinerary state restarts at the new terminal, and its last itinerary
                // position is cleared below.
                pLinhaTabela.ControladorLinha.ItinerarioVigente = 0;

                pLinhaTabela.ControladorLinha.CodigoRegTerminalItinerario = Ponto.CodigoRegistroTerminal;
                pLinhaTabela.ControladorLinha.IndiceRegTerminalItinerario = Ponto.IndiceRegistroTerminal;
                pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].PosicaoItinerarioUltima = 0;
                pLinhaTabela.ControladorLinha.AguardandoPontoRFID = false;

                /// Obarigatório reexecutar montagem de itinerario, pois "HORA_PREVISTA_SAIDA" pode ter mudado em MontaItinerarioTabela quando troca DataTabela
                if ((Ponto.IndiceRegistroTerminal + 1) < pLinhaTabela.LinhasTerminais.Count)
                {
                    // The next terminal is the entry right after the reached one. With 5
                    // terminals, reaching index 3 loads index 4, while reaching index 4 takes the
                    // else branch.
                    pLinhaTabela.ControladorLinha.CodigoTerminalProximo = pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal + 1].CODIGO;
                    pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeProximo = pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal + 1].CODIGO_GRUPO_ENTIDADE;
                    pLinhaTabela.ControladorLinha.CodigoSentidoEntidadeProximo = pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal + 1].CodigoGrupoEntidadeProximo;
                    pLinhaTabela.ControladorLinha.IndiceTerminalProximo = pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal + 1].Indice;
                    LogProcessamento.Log("TrocarRegistroTerminalVigente - MontaItinerarioTempo - linha terminal codigo = " + pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO.ToString() + " - linha terminal HORA_PREVISTA_SAIDA = " + pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_PREVISTA_SAIDA.ToString());
                    // Rebuilds the times of the terminal just made current, since
                    // IndiceTerminalVigente now equals the point's index. This only happens when a
                    // next terminal exists.
                    Comp_Metodos.MontaItinerarioTempo(pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente], LogProcessamento);
                }
                else
                {
                    // -1 in all four fields marks that the reached terminal is the last one in the
                    // list.
                    pLinhaTabela.ControladorLinha.CodigoTerminalProximo = -1;
                    pLinhaTabela.ControladorLinha.CodigoGrupoEntidadeProximo = -1;
                    pLinhaTabela.ControladorLinha.CodigoSentidoEntidadeProximo = -1;
                    pLinhaTabela.ControladorLinha.IndiceTerminalProximo = -1;
                }
                // Flags the line as updated and as having changed terminal.
                pLinhaTabela.ControladorLinha.LinhaTabelaAtualizada = true;
                pLinhaTabela.ControladorLinha.LinhaTabelaAtuTrocouTerminal = true;
                // Clears the time of the last arrival-forecast update by setting it to
                // DateTime.MinValue.
                pLinhaTabela.ControladorLinha.HistAtualizacaoDataHoraPrevisaoChegada = DateTime.MinValue;
            }
            catch(Exception ex)
            {
                LogProcessamento.Error(ex, "Erro ValidarSaida");
            }
        }

        /// <summary>
        /// Queues one pending link itinerary, in the database and in the shared list, only when
        /// every nested condition holds. Otherwise it returns without changes.
        /// </summary>
        public void VerificaItinerarioPendente(HistoricoBusNet Ponto, LinhaTabela pLinhaTabela, VeiculoBusNet Veiculo)
        {
            try
            {
                // Index 0 is the first terminal, so no earlier terminal exists to link from.
                if (Ponto.IndiceRegistroTerminal > 0)
                {
                    // Lines whose BUS_CRIAR_ITINERARIO is anything other than "T" never queue
                    // itineraries.
                    if (pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].LINHA.BUS_CRIAR_ITINERARIO != "T")
                        return;

                    // The departure from the terminal being left must not be a planning break,
                    // suppressed or annulled.
                    if (
                            (!pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaQuebraPlanejamento &&
                             !pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaSuprimida) &&
                             !pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].SaidaAnulada)
                    {
                        // Only a step to the adjacent terminal counts. Going from 2 to 3
                        // continues, but going from 2 to 4 queues nothing.
                        if ((Ponto.IndiceRegistroTerminal - pLinhaTabela.ControladorLinha.IndiceTerminalVigente) == 1)
                        {
                            if (!(
                                    (pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].ChegadaQuebraPlanejamento ||
                                    pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].ChegadaSuprimida)
                                    || pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].ChegadaAnulada))
                            {
                                // The terminal being left needs a link record with a positive
                                // code.
                                if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios != null && pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios.CODIGO > 0)
                                {
                                    // A request is only needed while that link has no coordinates,
                                    // whether the list is null or empty.
                                    if (pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas == null ||
                                        pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios.linhasEnlaceItinerariosCoordenadas.Count == 0)
                                    {
                                        // Duplicates are detected by CODIGO_ENLACE alone, so one
                                        // pending entry covers that link for every timetable line
                                        // and vehicle.
                                        if (Enumerable.ToList<DataAcces.Entidades.RegraNegocio.EnlaceItinerarioPendente>(
                                            Enumerable.Where<DataAcces.Entidades.RegraNegocio.EnlaceItinerarioPendente>(Comp_ConfiguracoesPadroes.ListaEnlaceItinerarioPendente,
                                            l => l.CODIGO_ENLACE == pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios.CODIGO)).Count == 0)
                                        {
                                            EnlaceItinerarioPendente item = new EnlaceItinerarioPendente();
                                            item.CODIGO_LINHA_TABELA = pLinhaTabela.CODIGO;
                                            item.CODIGO_LINHA_TERMINAL_INICIAL = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO;
                                            item.CODIGO_LINHA_TERMINAL_FINAL = pLinhaTabela.LinhasTerminais[Ponto.IndiceRegistroTerminal].CODIGO;
                                            item.CODIGO_ENLACE = pLinhaTabela.LinhasTerminais[pLinhaTabela.ControladorLinha.IndiceTerminalVigente].LinhasEnlaceItinerarios.CODIGO;
                                            item.CODIGO_VEICULO = pLinhaTabela.CodigoVeiculo;
                                            item.PROCESSADO = "F"; // Indica item para processar
                                            // The database insert happens before the list add. If
                                            // the insert throws, the list stays unchanged and a
                                            // later pass can queue the link again.
                                            DAOProcessamento.InserirLinhaTabelaEnlaceItinerarioPendente(item, true);
                                            Comp_ConfiguracoesPadroes.ListaEnlaceItinerarioPendente.Add(item);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so TrocarRegistroTerminalVigente still goes on
                // with the terminal change.
                LogProcessamento.Error(ex, "Erro VerificaItinerarioPendente");
            }
        }
    }
}
