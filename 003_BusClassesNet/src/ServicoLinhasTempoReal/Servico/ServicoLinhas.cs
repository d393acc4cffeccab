/*
 * Exposes line/table data and accumulated real-time updates to WCF clients. The load operations
 * pass one of the private Transform methods to the host returned by HostServico.Instancia. The
 * host applies that delegate to each entity and hands back plain objects, which are cast to the
 * carrier type the contract returns. CarregarEventos takes a different path: it records an access
 * on the host singleton, reads the accumulated updates from ContainerEventos and writes every
 * field to the instance's log file before returning them. One service object handles all calls one
 * at a time, so the logger field is shared across every request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using BusClassesNet.Entidades;
using BusClassesNet.Entidades.Atualizacao;
using BusClassesNet.Entidades.Carga;
using DataAcces.Entidades.RegraNegocio;
using Dalnolia.Core.Utils.Extensions;
using ServicoLinhasTempoReal.Contrato;
using ServicoLinhasTempoReal.Host;
using ServicoLinhasTempoReal.Entidade.Carga;
using LogBusNet.log;
using System.Net;

namespace ServicoLinhasTempoReal.Servico
{
    /// <summary>
    /// With InstanceContextMode.Single and ConcurrencyMode.Single, WCF routes every client to one
    /// object and lets only one call run at a time. Calls therefore queue, and the shared logger
    /// never sees interleaved Start/End blocks. There is no parameterless constructor, so the
    /// instance has to be built with its address and type and handed to the service host.
    /// </summary>
    [ServiceBehavior(ConcurrencyMode = ConcurrencyMode.Single, InstanceContextMode = InstanceContextMode.Single)]
    internal class ServicoLinhas : IServicoLinhas
    {
        /// <summary>
        /// Created once in the constructor and reused by every call. Because the service is a
        /// singleton, all requests write to the same log file.
        /// </summary>
        private Logger LogServicoLinhasTempoReal;

        public ServicoLinhas(IPAddress Address, string Tipo)
        {
            this.LogServicoLinhasTempoReal = new Logger(new FileLogger(string.Format("logServicoLinhasTempoReal_{0}_{1}", Tipo, Address)), "LogServicoLinhasTempoReal");                       
        }

        /// <summary>
        /// Reads the host from the HostServico singleton on every access instead of storing it.
        /// Each call therefore uses whichever host the singleton holds at that moment.
        /// </summary>
        private IHostLinhas HostLinhas { get { return HostServico.Instancia.HostLinhas; } }

        /// <summary>
        /// Returns the full projection of every line/table the host loads. The host calls
        /// TransformDados once per entity, so each element built here carries its terminals, crew,
        /// vehicles and latest history entry.
        /// </summary>
        public List<LinhaTabelaCarga> CarregarLinhas()
        {
            // TransformDados is passed as a method group. The host decides which entities to visit
            // and when to invoke it.
            var dados = HostLinhas.CarregarLinhas(TransformDados);

            var cargas = new List<LinhaTabelaCarga>();

            // Each element arrives typed as object. The cast holds because TransformDados always
            // returns a LinhaTabelaCarga; a null element passes through the cast as null.
            foreach (var carga in dados)
                cargas.Add((LinhaTabelaCarga)carga);

            return cargas;
        }

        /// <summary>
        /// Loads one line/table by its code with the same full projection as CarregarLinhas. If the
        /// host returns null, the reference cast passes null on to the caller instead of throwing.
        /// </summary>
        public LinhaTabelaCarga CarregarLinha(int codigoLinha)
        {            
            var dados = HostLinhas.CarregarLinha(codigoLinha, TransformDados);

            return (LinhaTabelaCarga)dados;
        }

        /// <summary>
        /// Uses the same host enumeration as CarregarLinhas but projects through TransformGuid.
        /// Each element therefore holds only the code and the GUID text, a much smaller payload
        /// than the full projection.
        /// </summary>
        public List<LinhaTabelaGuid> CarregarChaves()
        {
            var dados = HostLinhas.CarregarLinhas(TransformGuid);

            var cargas = new List<LinhaTabelaGuid>();
            
            // The cast relies on TransformGuid returning a LinhaTabelaGuid for each entity.
            foreach (var carga in dados)
                cargas.Add((LinhaTabelaGuid)carga);
            
            return cargas;
        }

        /// <summary>
        /// Merges two host queries into one list, both projected by the same two-field transform.
        /// The deslocamento query comes first and the line query second. No duplicates are removed,
        /// so a vehicle/operation pair returned by both appears twice.
        /// </summary>
        public List<VeiculosOpRealizadasCarga> CarregarVeiOpRealizada()
        {
            var dados = HostLinhas.CarregarVeiOpRealizadasDesloc(TransformaVeiOpRealizadaDesloc);

            var cargas = new List<VeiculosOpRealizadasCarga>();

            foreach (var carga in dados)
                cargas.Add((VeiculosOpRealizadasCarga)carga);

            // This second query is appended after the first. A caller that depends on order sees
            // the deslocamento entries before the line entries.
            var dadosLinha = HostLinhas.CarregarVeiOpRealizadasLinha(TransformaVeiOpRealizadaDesloc);

            foreach (var carga in dadosLinha)
                cargas.Add((VeiculosOpRealizadasCarga)carga);

            return cargas;
        }

        /// <summary>
        /// Keeps only the vehicle and operation codes. Serves as the delegate for both host queries
        /// in CarregarVeiOpRealizada.
        /// </summary>
        private object TransformaVeiOpRealizadaDesloc(VeiculosOperacaoRealizada VeiOp)
        {

            VeiculosOpRealizadasCarga veiOpCarga = new VeiculosOpRealizadasCarga
            {
                CodigoVeiculo = VeiOp.CODIGO_VEICULO,
                CodigoOperacao = VeiOp.CODIGO_OPERACAO
            };

            return veiOpCarga;
        }

        /// <summary>
        /// The steps run in a fixed order. The access is recorded on the host before the updates
        /// are read, and the updates are logged before they are returned. An exception raised while
        /// logging propagates out of this call, and the caller does not receive the updates.
        /// </summary>
        public AcumulaAtualizacoes CarregarEventos()
        {
            // Runs before anything else, so the access is registered even if reading or logging
            // the updates later throws.
            HostServico.Instancia.AtualizarAcesso();

            // The accumulated updates come from the static ContainerEventos rather than from the
            // host.
            var acumulaAtualizacoes = ContainerEventos.RetonaAcumulaAtualizacoesBus();

            // Logging uses the same object that is returned, so the log shows exactly what the
            // client received.
            LogarAtualizacoes(acumulaAtualizacoes);

            return acumulaAtualizacoes;
        }


        /// <summary>
        /// Writes every list in the update object as field = value lines, one block per element.
        /// Each block opens and closes with an index marker line, so blocks can be matched in the
        /// file. Start and End bracket the whole dump. A null Atua produces only the bracket with
        /// no field lines.
        /// </summary>
        private void LogarAtualizacoes(AcumulaAtualizacoes Atua)
        {
            LogServicoLinhasTempoReal.Start("Buscou Eventos");

            // There is no catch. An exception from any ToString or from a null list ends the dump
            // and propagates, while the finally block still closes the bracket.
            try
            {
                if (Atua != null)
                {
                    // Each list on Atua is read through Count with no null check, so all five
                    // lists must be non-null whenever Atua itself is not.
                    LogServicoLinhasTempoReal.Log("Atua.linhasTabelas_Del_Add = " + Atua.linhasTabelas_Del_Add.ToString());

                    LogServicoLinhasTempoReal.Log("Atua.listaLinhasTabelas.Count = " + Atua.listaLinhasTabelas.Count.ToString());

                    // For each line/table entry, its own fields are written between a pair of
                    // identical index markers. Its terminal updates follow after the closing
                    // marker.
                    for (int i = 0; i < Atua.listaLinhasTabelas.Count; i++) {
                        LogServicoLinhasTempoReal.Log(" --- listaLinhasTabelas indice = " + i.ToString() + " -----------");

                        // Value-type fields go through ToString, and the result follows the
                        // current culture for dates and decimals. Fields concatenated without
                        // ToString, like the identifiers, become empty text when null.
                        LogServicoLinhasTempoReal.Log("Codigo = " + Atua.listaLinhasTabelas[i].Codigo.ToString());
                        LogServicoLinhasTempoReal.Log("CodigoVeiculo = " + Atua.listaLinhasTabelas[i].CodigoVeiculo.ToString());
                        LogServicoLinhasTempoReal.Log("IdentificadorVeiculo = " + Atua.listaLinhasTabelas[i].IdentificadorVeiculo);
                        LogServicoLinhasTempoReal.Log("CodigoLinha = " + Atua.listaLinhasTabelas[i].CodigoLinha.ToString());
                        LogServicoLinhasTempoReal.Log("IdentificadorLinha = " + Atua.listaLinhasTabelas[i].IdentificadorLinha);
                        LogServicoLinhasTempoReal.Log("IdentificadorTabela = " + Atua.listaLinhasTabelas[i].IdentificadorTabela);
                        LogServicoLinhasTempoReal.Log("IdentificadorJornada = " + Atua.listaLinhasTabelas[i].IdentificadorJornada);
                        LogServicoLinhasTempoReal.Log("DescricaoLinha = " + Atua.listaLinhasTabelas[i].DescricaoLinha);
                        LogServicoLinhasTempoReal.Log("DataExecucao = " + Atua.listaLinhasTabelas[i].DataExecucao.ToString());
                        LogServicoLinhasTempoReal.Log("DataHoraAtivacao = " + Atua.listaLinhasTabelas[i].DataHoraAtivacao.ToString());
                        LogServicoLinhasTempoReal.Log("CodigoTerminalVigente = " + Atua.listaLinhasTabelas[i].CodigoTerminalVigente.ToString());
                        LogServicoLinhasTempoReal.Log("DataHoraInicio = " + Atua.listaLinhasTabelas[i].DataHoraInicio.ToString());
                        LogServicoLinhasTempoReal.Log("DataHoraFimRealizado = " + Atua.listaLinhasTabelas[i].DataHoraFimRealizado.ToString());
                        LogServicoLinhasTempoReal.Log("LinhaTabelaGuid = " + Atua.listaLinhasTabelas[i].LinhaTabelaGuid.ToString());
                        LogServicoLinhasTempoReal.Log("ViagensPrevistaReal = " + Atua.listaLinhasTabelas[i].ViagensPrevistaReal.ToString());
                        LogServicoLinhasTempoReal.Log("ViagensRealizada = " + Atua.listaLinhasTabelas[i].ViagensRealizada.ToString());
                        LogServicoLinhasTempoReal.Log("PainelInfoDentroTerminal = " + Atua.listaLinhasTabelas[i].PainelInfoDentroTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("PainelInfoDentroTerminalCodigo = " + Atua.listaLinhasTabelas[i].PainelInfoDentroTerminalCodigo.ToString());
                        LogServicoLinhasTempoReal.Log("DataHoraInsercao = " + Atua.listaLinhasTabelas[i].DataHoraInsercao.ToString());
                        LogServicoLinhasTempoReal.Log("Viagens = " + Atua.listaLinhasTabelas[i].Viagens.ToString());
                        LogServicoLinhasTempoReal.Log("LinhaAtivaQuadroSinotico = " + Atua.listaLinhasTabelas[i].LinhaAtivaQuadroSinotico.ToString());
                        LogServicoLinhasTempoReal.Log("DentroTerminal = " + Atua.listaLinhasTabelas[i].DentroTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("CodigoProximoTerminal = " + Atua.listaLinhasTabelas[i].CodigoProximoTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("CodigoOperacao = " + Atua.listaLinhasTabelas[i].CodigoOperacao.ToString());
                        LogServicoLinhasTempoReal.Log("StatusIntegracao = " + Atua.listaLinhasTabelas[i].StatusIntegracao.ToString());

                        LogServicoLinhasTempoReal.Log(" --- listaLinhasTabelas indice = " + i.ToString() + " -----------");
                        
                        // The nested loop writes every terminal update that belongs to entry i.
                        // Its markers use the inner index ii, so the first terminal of each entry
                        // is logged as index 0.
                        for (int ii = 0; ii < Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao.Count; ii++)
                        {
                            LogServicoLinhasTempoReal.Log(" --- LinhasTerminaisAtualizacao indice = " + ii.ToString() + " -----------");

                            LogServicoLinhasTempoReal.Log("Codigo = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].Codigo.ToString());
                            LogServicoLinhasTempoReal.Log("CodigoLinhasTabelas = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].CodigoLinhasTabelas.ToString());
                            LogServicoLinhasTempoReal.Log("HoraPrevistaChegada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].HoraPrevistaChegada.ToString());
                            LogServicoLinhasTempoReal.Log("HoraPrevistaSaida = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].HoraPrevistaSaida.ToString());
                            LogServicoLinhasTempoReal.Log("HoraRealizadaChegada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].HoraRealizadaChegada.ToString());
                            LogServicoLinhasTempoReal.Log("HoraRealizadaSaida = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].HoraRealizadaSaida.ToString());
                            LogServicoLinhasTempoReal.Log("DescricaoTerminal = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].DescricaoTerminal);
                            LogServicoLinhasTempoReal.Log("IdentificadorTerminal = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].IdentificadorTerminal);
                            LogServicoLinhasTempoReal.Log("IdentificadorProximoTerminal = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].IdentificadorProximoTerminal);
                            LogServicoLinhasTempoReal.Log("CodigoGrupoEntidade = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].CodigoGrupoEntidade.ToString());
                            LogServicoLinhasTempoReal.Log("IdentificadorItinerario = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].IdentificadorItinerario);
                            LogServicoLinhasTempoReal.Log("chegadaAdiantada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].chegadaAdiantada.ToString());
                            LogServicoLinhasTempoReal.Log("chegadaAtrasada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].chegadaAtrasada.ToString());
                            LogServicoLinhasTempoReal.Log("saidaAdiantada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].saidaAdiantada.ToString());
                            LogServicoLinhasTempoReal.Log("saidaAtrasada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].saidaAtrasada.ToString());
                            LogServicoLinhasTempoReal.Log("ChegadaAnulada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].ChegadaAnulada.ToString());
                            LogServicoLinhasTempoReal.Log("SaidaAnulada = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].SaidaAnulada.ToString());
                            LogServicoLinhasTempoReal.Log("ChegadaSuprimida = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].ChegadaSuprimida.ToString());
                            LogServicoLinhasTempoReal.Log("SaidaSuprimida = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].SaidaSuprimida.ToString());
                            LogServicoLinhasTempoReal.Log("ChegadaQuebraPlanejamento = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].ChegadaQuebraPlanejamento.ToString());
                            LogServicoLinhasTempoReal.Log("SaidaQuebraPlanejamento = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].SaidaQuebraPlanejamento.ToString());
                            LogServicoLinhasTempoReal.Log("CodigoLinha = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].CodigoLinha.ToString());
                            LogServicoLinhasTempoReal.Log("IdentificadorLinha = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].IdentificadorLinha);
                            LogServicoLinhasTempoReal.Log("CodigoOperacao = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].CodigoOperacao.ToString());
                            LogServicoLinhasTempoReal.Log("TerminalAvulso = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].TerminalAvulso.ToString());
                            LogServicoLinhasTempoReal.Log("DescricaoLinha = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].DescricaoLinha);
                            LogServicoLinhasTempoReal.Log("DistanciaEnlace = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].DistanciaEnlace.ToString());
                            // The log label copies the property name exactly as it is spelled, so
                            // searches on the log must use that spelling.
                            LogServicoLinhasTempoReal.Log("VelociadeMedia = " + Atua.listaLinhasTabelas[i].LinhasTerminaisAtualizacao[ii].VelociadeMedia.ToString());

                            LogServicoLinhasTempoReal.Log(" --- LinhasTerminaisAtualizacao indice = " + ii.ToString() + " -----------");
                        }
                    }
                    
                    // History entries are logged after all line/table entries, each inside its own
                    // marker pair.
                    for (int i = 0; i < Atua.ListaHistorico.Count; i++)
                    {
                        LogServicoLinhasTempoReal.Log(" --- ListaHistorico indice = " + i.ToString() + " -----------");

                        LogServicoLinhasTempoReal.Log("Historico - CodigoLinhaTabela = " + Atua.ListaHistorico[i].CodigoLinhaTabela.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - DataHora = " + Atua.ListaHistorico[i].DataHora.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - Latitude = " + Atua.ListaHistorico[i].Latitude.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - Longitude = " + Atua.ListaHistorico[i].Longitude.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - Velocidade = " + Atua.ListaHistorico[i].Velocidade.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - CodigoRegistroTerminal = " + Atua.ListaHistorico[i].CodigoRegistroTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - CodigoPontoOnibus = " + Atua.ListaHistorico[i].CodigoPontoOnibus.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - DistanciaPercentual = " + Atua.ListaHistorico[i].DistanciaPercentual.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - DataHoraPrevisaoChegada = " + Atua.ListaHistorico[i].DataHoraPrevisaoChegada.ToString());
                        LogServicoLinhasTempoReal.Log("Historico - InconformidadePrevisaoChegada = " + Atua.ListaHistorico[i].InconformidadePrevisaoChegada.ToString());

                        LogServicoLinhasTempoReal.Log(" --- ListaHistorico indice = " + i.ToString() + " -----------");
                    }

                    // Vehicle/operation pairs are logged with their two codes only.
                    for (int i = 0; i < Atua.ListaVeiculosOpRealizadasAtualizacao.Count; i++)
                    {
                        LogServicoLinhasTempoReal.Log(" --- ListaVeiculosOpRealizadasAtualizacao indice = " + i.ToString() + " -----------");

                        LogServicoLinhasTempoReal.Log("ListaVeiculosOpRealizadasAtualizacao - CodigoVeiculo = " + Atua.ListaVeiculosOpRealizadasAtualizacao[i].CodigoVeiculo.ToString());
                        LogServicoLinhasTempoReal.Log("ListaVeiculosOpRealizadasAtualizacao - CodigoOperacao = " + Atua.ListaVeiculosOpRealizadasAtualizacao[i].CodigoOperacao.ToString());

                        LogServicoLinhasTempoReal.Log(" --- ListaVeiculosOpRealizadasAtualizacao indice = " + i.ToString() + " -----------");
                    }

                    // Stop-passage updates are logged with the line/table, terminal and stop-link
                    // codes and the two realised times.
                    for (int i = 0; i < Atua.ListaLinhaTerminalPontoOnibusAtualizacao.Count; i++)
                    {
                        LogServicoLinhasTempoReal.Log(" --- ListaLinhaTerminalPontoOnibusAtualizacao indice = " + i.ToString() + " -----------");

                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - Codigo = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].Codigo.ToString());
                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - CodigoLinhaTabela = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].CodigoLinhaTabela.ToString());
                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - CodigoLinhaTerminal = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].CodigoLinhaTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - CodigoLinhaEnlacePtoOnibus = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].CodigoLinhaEnlacePtoOnibus.ToString());
                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - DataHoraRealizadaPassagem = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].DataHoraRealizadaPassagem.ToString());
                        LogServicoLinhasTempoReal.Log("ltPontoOnibus - DataHoraRealizadaParada = " + Atua.ListaLinhaTerminalPontoOnibusAtualizacao[i].DataHoraRealizadaParada.ToString());

                        LogServicoLinhasTempoReal.Log(" --- ListaLinhaTerminalPontoOnibusAtualizacao indice = " + i.ToString() + " -----------");
                    }

                    // Alarms are the last list written before End closes the bracket.
                    for (int i = 0; i < Atua.ListaAlarmesBus.Count; i++)
                    {
                        LogServicoLinhasTempoReal.Log(" --- ListaAlarmesBus indice = " + i.ToString() + " -----------");

                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoAlarmeVeiculo = " + Atua.ListaAlarmesBus[i].CodigoAlarmeVeiculo.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoAlarmeEvento = " + Atua.ListaAlarmesBus[i].CodigoAlarmeEvento.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoDispositivo = " + Atua.ListaAlarmesBus[i].CodigoDispositivo.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoEmpresa = " + Atua.ListaAlarmesBus[i].CodigoEmpresa.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoVeiculo = " + Atua.ListaAlarmesBus[i].CodigoVeiculo.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - Velocidade = " + Atua.ListaAlarmesBus[i].Velocidade.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - Latitude = " + Atua.ListaAlarmesBus[i].Latitude.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - Longitude = " + Atua.ListaAlarmesBus[i].Longitude.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - DataHora = " + Atua.ListaAlarmesBus[i].DataHora.ToString());
                        // Status and DescricaoAlarme are concatenated directly without ToString,
                        // so a null value appears as nothing after the equals sign.
                        LogServicoLinhasTempoReal.Log("AlarmesBus - Status = " + Atua.ListaAlarmesBus[i].Status);
                        LogServicoLinhasTempoReal.Log("AlarmesBus - DescricaoAlarme = " + Atua.ListaAlarmesBus[i].DescricaoAlarme);
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoLinha = " + Atua.ListaAlarmesBus[i].CodigoLinha.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoRegistroTerminal = " + Atua.ListaAlarmesBus[i].CodigoRegistroTerminal.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - CodigoRegistroTerminalOcorrencia = " + Atua.ListaAlarmesBus[i].CodigoRegistroTerminalOcorrencia.ToString());
                        LogServicoLinhasTempoReal.Log("AlarmesBus - RegraOrigem = " + Atua.ListaAlarmesBus[i].RegraOrigem.ToString());
                        // The additional values are joined with " - " on one line. For example,
                        // three items "a", "b" and "c" give "a - b - c".
                        LogServicoLinhasTempoReal.Log("AlarmesBus - Adicionais = " + string.Join(" - ", Atua.ListaAlarmesBus[i].Adicionais));

                        LogServicoLinhasTempoReal.Log(" --- ListaAlarmesBus indice = " + i.ToString() + " -----------");
                    }
                }
            }
            finally
            {
                // Runs even when a field throws, so the Start block is always closed for the next
                // call.
                LogServicoLinhasTempoReal.End();
            }
            
        }

        /// <summary>
        /// Returns true unconditionally. A caller learns only that the service answered, not the
        /// state of the host or the event container.
        /// </summary>
        public bool IsAlive()
        {
            return true;    
        }

        #region Métodos Utilizados no Transform

        /// <summary>
        /// Projection used by CarregarChaves. The GUID is sent as text through ToString rather than
        /// in its own type.
        /// </summary>
        private object TransformGuid(LinhaTabela linha)
        {
            LinhaTabelaGuid carga = new LinhaTabelaGuid
            {
                Codigo = linha.CODIGO,
                Guid = linha.LinhaTabelaGuid.ToString()
            };

            return carga;
        }

        /// <summary>
        /// Full projection of one line/table. DATA_EXECUCAO, DATA_HORA_FIM_PREVISTO,
        /// DATA_HORA_INICIO and ControladorLinha must all be set, because .Value on an empty
        /// nullable throws InvalidOperationException and the controller is dereferenced without a
        /// check. The child lists are built by the Converter helpers below, which walk each related
        /// collection.
        /// </summary>
        private object TransformDados(LinhaTabela linha)
        {
            var carga = new LinhaTabelaCarga();

            carga.Codigo = linha.CODIGO;
            // A missing line code becomes 0 rather than failing the whole conversion.
            carga.CodigoLinha = linha.CODIGO_LINHA.GetValueOrDefault();
            carga.CodigoTerminalVigente = linha.ControladorLinha.CodigoTerminalVigente;
            carga.CodigoProximoTerminal = linha.ControladorLinha.CodigoTerminalProximo;
            carga.CodigoVeiculo = linha.CodigoVeiculo;
            // Unlike the optional codes above, this date uses .Value, so a line/table without an
            // execution date stops the whole load with an exception.
            carga.DataExecucao = linha.DATA_EXECUCAO.Value;
            carga.DataHoraAtivacao = linha.DATA_HORA_ATIVACAO;
            carga.DataHoraFimPrevisto = linha.DATA_HORA_FIM_PREVISTO.Value;
            carga.DataHoraFimRealizado = linha.DATA_HORA_FIM_REALIZADO;
            carga.DataHoraInicio = linha.DATA_HORA_INICIO.Value;
            carga.DataHoraInsercao = linha.DATA_HORA_INSERCAO;
            carga.DentroTerminal = linha.ControladorLinha.DentroTerminal;
            carga.DescricaoLinha = linha.DESCRICAO_LINHA;
            carga.IdentificadorJornada = linha.IDENTIFICADOR_JORNADA;
            carga.IdentificadorLinha = linha.IDENTIFICADOR_LINHA;
            carga.IdentificadorTabela = linha.IDENTIFICADOR_TABELA;
            carga.IdentificadorVeiculo = linha.IdentificadorVeiculo;
            // Holds null when the controller has no convoy history; see ConverterHistorico.
            carga.LinhasHistorico = ConverterHistorico(linha);
            carga.LinhasTerminais = ConverterTerminais(linha);
            carga.LinhaTabelaGuid = linha.LinhaTabelaGuid;
            carga.ListaCobradores = ConverterCobradores(linha);
            carga.ListaMotoristas = ConverterMotoristas(linha);
            carga.ListaVeiculos = ConverterVeiculos(linha);
            carga.PainelInfoDentroTerminal = linha.PainelInfoDentroTerminal;
            carga.PainelInfoDentroTerminalCodigo = linha.PainelInfoDentroTerminalCodigoGrupoEntidade;
            // The three trip counters map a null value to 0, the same result GetValueOrDefault
            // would give. For example, a null VIAGENS_REALIZADAS is sent as 0 trips.
            carga.Viagens = linha.VIAGENS.HasValue ? linha.VIAGENS.Value : 0;
            carga.ViagensPrevistaReal = linha.VIAGENS_PREVISTAS_REAL.HasValue ? linha.VIAGENS_PREVISTAS_REAL.Value : 0;
            carga.ViagensRealizada = linha.VIAGENS_REALIZADAS.HasValue ? linha.VIAGENS_REALIZADAS.Value : 0;
            carga.LinhaAtivaQuadroSinotico = linha.LinhaAtivaQuadroSinotico;
            carga.CodigoOperacao = linha.CODIGO_OPERACAO;
            carga.StatusIntegracao = linha.STATUS_INTEGRACAO;

            return carga;
        }

        /// <summary>
        /// Copies each vehicle assignment one to one in the source order. An empty collection
        /// yields an empty list, never null.
        /// </summary>
        private List<VeiculosLinhasTabelas> ConverterVeiculos(LinhaTabela linha)
        {
            var lista = new List<VeiculosLinhasTabelas>();

            // The collection is enumerated directly, so it must be non-null.
            foreach (var item in linha.LINHAS_TABELAS_VEICULOS)
            {
                var veiculos = new VeiculosLinhasTabelas();

                veiculos.Codigo = item.CODIGO;
                veiculos.CodigoLinhaTabela = item.CODIGO_LINHA_TABELA;
                veiculos.CodigoVeiculo = item.CODIGO_VEICULO;
                veiculos.DataHoraInicio = item.DATA_HORA_INICIO;
                veiculos.DataHoraFim = item.DATA_HORA_FIM;
                veiculos.IdentificadorVeiculo = item.IDENTIFICADOR_VEICULO;

                lista.Add(veiculos);
            }

            return lista;
        }

        /// <summary>
        /// Copies each driver. A missing planned entry or exit time becomes the default value of
        /// its underlying type instead of throwing.
        /// </summary>
        private List<LinhasMotorista> ConverterMotoristas(LinhaTabela linha)
        {
            var lista = new List<LinhasMotorista>();

            foreach (var item in linha.LinhaMotorista)
            {
                var motorista = new LinhasMotorista();

                motorista.CodigoLinhaTabela = item.CODIGO_LINHAS_TABELAS;
                motorista.DescricaoMotorista = item.DESCRICAO_MOTORISTA;
                motorista.EntradaPrevista = item.ENTRADA_PREVISTA.GetValueOrDefault();
                motorista.Identificador = item.IDENTIFICADOR_MOTORISTA;
                motorista.SaidaPrevista = item.SAIDA_PREVISTA.GetValueOrDefault();

                lista.Add(motorista);
            }

            return lista;
        }

        /// <summary>
        /// Copies each fare collector with the same null handling as the drivers: absent planned
        /// times fall back to their default value.
        /// </summary>
        private List<LinhasCobradores> ConverterCobradores(LinhaTabela linha)
        {
            var lista = new List<LinhasCobradores>();

            foreach (var item in linha.LinhaCobrador)
            {
                var cobrador = new LinhasCobradores();

                cobrador.CodigoLinhaTabela = item.CODIGO_LINHAS_TABELAS;
                cobrador.DescricaoCobrador = item.DESCRICAO_COBRADOR;
                cobrador.EntradaPrevista = item.ENTRADA_PREVISTA.GetValueOrDefault();
                cobrador.Identificador = item.IDENTIFICADOR_COBRADOR;
                cobrador.SaidaPrevista = item.SAIDA_PREVISTA.GetValueOrDefault();

                lista.Add(cobrador);
            }

            return lista;
        }

        /// <summary>
        /// Builds one entry per terminal of the line, in source order. Each entry carries the
        /// arrival/exit status flags converted with ToSBool, the planned and realised times, its
        /// itinerary, the line fields and its stop-passage list.
        /// </summary>
        private List<LinhasTerminais> ConverterTerminais(LinhaTabela linha)
        {
            var lista = new List<LinhasTerminais>();

            foreach (var item in linha.LinhasTerminais)
            {
                var linhasTerminal = new LinhasTerminais();

                linhasTerminal.ChegadaAdiantada = item.CHEGADA_ADIANTADA.ToSBool();
                linhasTerminal.ChegadaAnulada = item.CHEGADA_ANULADA.ToSBool();
                linhasTerminal.ChegadaAtrasada = item.CHEGADA_ATRASADA.ToSBool();
                linhasTerminal.ChegadaQuebraPlanejamento = item.CHEGADA_QUEBRA_PLANEJAMENTO.ToSBool();
                linhasTerminal.ChegadaSuprimida = item.CHEGADA_SUPRIMIDA.ToSBool();
                linhasTerminal.Codigo = item.CODIGO;
                linhasTerminal.CodigoGrupoEntidade = item.CODIGO_GRUPO_ENTIDADE;
                linhasTerminal.CodigoLinhasTabelas = item.CODIGO_LINHAS_TABELAS;
                linhasTerminal.DescricaoTerminal = item.DESCRICAO_TERMINAL;
                linhasTerminal.HoraPrevistaChegada = item.HORA_PREVISTA_CHEGADA;
                linhasTerminal.HoraPrevistaSaida = item.HORA_PREVISTA_SAIDA;
                linhasTerminal.HoraRealizadaChegada = item.HORA_REALIZADA_CHEGADA;
                linhasTerminal.HoraRealizadaSaida = item.HORA_REALIZADA_SAIDA;
                linhasTerminal.IdentificadorItinerario = item.IDENTIFICADOR_ITINERARIO;
                linhasTerminal.IdentificadorProximoTerminal = item.IDENTIFICADOR_PROXIMO_TERMINAL;
                linhasTerminal.IdentificadorTerminal = item.IDENTIFICADOR_TERMINAL;
                // Each terminal gets its own itinerary object, built from that terminal's
                // LinhasEnlaceItinerarios.
                linhasTerminal.LinhasEnlacesItinerario = ConverterItinerario(linha, item);
                linhasTerminal.SaidaAdiantada = item.SAIDA_ADIANTADA.ToSBool();
                linhasTerminal.SaidaAnulada = item.SAIDA_ANULADA.ToSBool();
                linhasTerminal.SaidaAtrasada = item.SAIDA_ATRASADA.ToSBool();
                linhasTerminal.SaidaQuebraPlanejamento = item.SAIDA_QUEBRA_PLANEJAMENTO.ToSBool();
                linhasTerminal.SaidaSuprimida = item.SAIDA_SUPRIMIDA.ToSBool();

                // Objeto Linha

                linhasTerminal.CodigoLinha = item.CODIGO_LINHA;
                linhasTerminal.CodigoOperacao = item.CODIGO_OPERACAO;
                linhasTerminal.IdentificadorLinha = item.IDENTIFICADOR_LINHA;
                linhasTerminal.TerminalAvulso = item.TERMINAL_AVULSO.ToSBool();
                linhasTerminal.DescricaoLinha = item.DESCRICAO_LINHA;
                linhasTerminal.DistanciaEnlace = item.DISTANCIA_ENLACE;
                linhasTerminal.VelociadeMedia = item.VELOCIDADE_MEDIA;

                // The stop passages come from this terminal's own records, so each terminal lists
                // only the stops it owns.
                linhasTerminal.ListaLinhaTerminalPontoOnibus = ConverterLinhaTerminalPontoOnibus(item);
                
                lista.Add(linhasTerminal);
            }

            return lista;
        }
        
        /// <summary>
        /// Builds one carrier per stop-passage record of the terminal. The line/table code is taken
        /// from the parent terminal, not from the stop record. The distance percentage is then
        /// looked up among the itinerary's stop links.
        /// </summary>
        private List<ServicoLinhasTempoReal.Entidade.Carga.LinhaTerminalPontoOnibus> ConverterLinhaTerminalPontoOnibus(DataAcces.Entidades.RegraNegocio.LinhaTerminal terminal)
        {
            var lista = new List<ServicoLinhasTempoReal.Entidade.Carga.LinhaTerminalPontoOnibus>();
            
            foreach (var ltPontoOnibus in terminal.ListaLinhasTerminaisPontoOnibus)
            {
                // The realised passage and stop times fall back to their default value when
                // absent, so an unvisited stop is sent with that default instead of null.
                var itemTr = new ServicoLinhasTempoReal.Entidade.Carga.LinhaTerminalPontoOnibus
                {
                    Codigo = ltPontoOnibus.CODIGO,
                    CodigoLinhaTabela = terminal.CODIGO_LINHAS_TABELAS,
                    CodigoLinhaTerminal = ltPontoOnibus.CODIGO_LINHA_TERMINAL,
                    CodigoLinhaEnlacePtoOnibus = ltPontoOnibus.CODIGO_LINHA_ENL_PONTO_ONIBUS,
                    DataHoraRealizadaPassagem = ltPontoOnibus.HORA_REALIZADA_PASSAGEM.GetValueOrDefault(),
                    DataHoraRealizadaParada = ltPontoOnibus.HORA_REALIZADA_PARADA.GetValueOrDefault(),
                };

                // Distância percentual
                var linhasEnlacesPontoOnibus = terminal.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS
                        .Where(l => l.CODIGO == ltPontoOnibus.CODIGO_LINHA_ENL_PONTO_ONIBUS)
                        .FirstOrDefault();

                // The match is on the link code, and the first match wins. For example, a stop
                // with link code 42 against links 41, 42 and 43 takes the percentage of link 42.
                // With no match, DistanciaPercentual keeps its default value. The search scans
                // every link for every stop.
                if (linhasEnlacesPontoOnibus != null)
                {
                    // A link whose percentage is null is also sent as the default value, the same
                    // as a stop with no matching link.
                    itemTr.DistanciaPercentual = linhasEnlacesPontoOnibus.DISTANCIA_PERCENTUAL.GetValueOrDefault();
                }

                lista.Add(itemTr);
            }
            
            return lista;
        }

        /// <summary>
        /// Copies the terminal's itinerary. LinhasEnlaceItinerarios must be non-null, and its line
        /// code, start and end terminals and total distance must be set, because .Value throws on
        /// an empty nullable. The tolerance fields are copied as they are.
        /// </summary>
        private LinhasEnlacesItinerarios ConverterItinerario(LinhaTabela linha, DataAcces.Entidades.RegraNegocio.LinhaTerminal terminal)
        {
            var itinerario = new LinhasEnlacesItinerarios();

            itinerario.Codigo = terminal.LinhasEnlaceItinerarios.CODIGO;
            itinerario.CodigoLinha = terminal.LinhasEnlaceItinerarios.CODIGOLINHA.Value;
            itinerario.CodigoTerminalFim = terminal.LinhasEnlaceItinerarios.CodigoTerminalFim.Value;
            itinerario.CodigoTerminalInicio = terminal.LinhasEnlaceItinerarios.CodigoTerminalInicio.Value;
            itinerario.Descricao = terminal.LinhasEnlaceItinerarios.DESCRICAO;
            itinerario.DistanciaTotalMetros = terminal.LinhasEnlaceItinerarios.DistanciaTotalMetros.Value;
            itinerario.Identificador = terminal.LinhasEnlaceItinerarios.IDENTIFICADOR;
            itinerario.Plataforma = terminal.LinhasEnlaceItinerarios.PLATAFORMA;
            itinerario.ToleranciaChegadaAdiantada = terminal.LinhasEnlaceItinerarios.TOLERANCIA_CHEG_ADIANTADA;
            itinerario.ToleranciaChegadaAtrasada = terminal.LinhasEnlaceItinerarios.TOLERANCIA_CHEG_ATRASADA;
            itinerario.ToleranciaSaidaAdiantada = terminal.LinhasEnlaceItinerarios.TOLERANCIA_SAIDA_ADIANTADA;
            itinerario.ToleranciaSaidaAtrasada = terminal.LinhasEnlaceItinerarios.TOLERANCIA_SAIDA_ATRASADA;

            return itinerario;
        }

        /// <summary>
        /// Sends only the most recent convoy history entry, as the last element of the controller's
        /// list. For example, a list of three entries yields a copy of the third. A null or empty
        /// list returns null, so the caller gets no history object at all.
        /// </summary>
        private LinhasHistoricoAtualizacao ConverterHistorico(LinhaTabela linha)
        {
            // The null check comes before Count, so a missing list and an empty list both take the
            // null branch rather than throwing.
            if ((linha.ControladorLinha.LinhasHistoricosComboio != null) && (linha.ControladorLinha.LinhasHistoricosComboio.Count > 0))
            {
                var historico = new LinhasHistoricoAtualizacao();

                // Last() relies on list order to pick the most recent entry. Nothing here sorts by
                // DATA_HORA.
                var historicoLinha = linha.ControladorLinha.LinhasHistoricosComboio.Last();

                // The line/table code comes from the parent line rather than from the history
                // entry.
                historico.CodigoLinhaTabela = linha.CODIGO;
                historico.CodigoPontoOnibus = historicoLinha.CODIGO_PONTO_ONIBUS;
                historico.CodigoRegistroTerminal = historicoLinha.CODIGO_REGISTRO_TERMINAL;
                historico.DataHora = historicoLinha.DATA_HORA;
                historico.DataHoraPrevisaoChegada = historicoLinha.DATA_HORA_PREVISAO_CHEGADA;
                historico.DistanciaPercentual = historicoLinha.DISTANCIA_PERCENTUAL;
                historico.InconformidadePrevisaoChegada = historicoLinha.INCONFORMIDADE_PREVISAO_CHEGADA;
                historico.Latitude = historicoLinha.LATITUDE;
                historico.Longitude = historicoLinha.LONGITUDE;

                return historico;
            }
            else return null;
        }

        #endregion
    }
}
