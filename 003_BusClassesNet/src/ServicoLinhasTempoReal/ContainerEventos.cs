/*
 * Collects real-time updates (alarms, vehicle-operation pairs, position history, stop passages,
 * line-table snapshots and two reload flags) into one shared AcumulaAtualizacoes batch, converting
 * each data-access entity into its update type as it is added. Every mutator and the hand-off take
 * the same lock object, so producers on different threads change the batch one at a time.
 * RetonaAcumulaAtualizacoesBus swaps the batch for an empty one and returns the old one, so a
 * consumer gets everything gathered since its previous call. The flags live on the batch too, so
 * after each hand-off they are whatever a new AcumulaAtualizacoes starts with.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BusClassesNet.Entidades;
using ServicoLinhasTempoReal.Entidade;
using ServicoLinhasTempoReal.Entidade.Carga;
using BusClassesNet.Entidades.Carga;
using BusClassesNet.Entidades.Atualizacao;
using ServicoLinhasTempoReal.Entidade.Atualizacao;
using Dalnolia.Core.Utils.Extensions;

namespace ServicoLinhasTempoReal
{
    public static class ContainerEventos
    {
        /// <summary>
        /// The batch currently being filled; it is replaced, never cleared, on each hand-off, so a
        /// batch already returned is no longer touched by this class.
        /// </summary>
        private static AcumulaAtualizacoes AcumulaAtualizacoesBus;
        /// <summary>
        /// Guards every read and write of AcumulaAtualizacoesBus here; because its getter is
        /// public, other code can lock on the same object to hold off both the producers and the
        /// hand-off.
        /// </summary>
        public static object SessaoCriticaAtualizacoes { get; private set; }

        /// <summary>
        /// Runs once before the class is first used, so the batch and the lock object exist before
        /// any method locks on them; lock on a null object would throw.
        /// </summary>
        static ContainerEventos()
        {
            AcumulaAtualizacoesBus = new AcumulaAtualizacoes();
            SessaoCriticaAtualizacoes = new object();
        }

        /// <summary>
        /// Reads the current batch and installs a new one in a single locked step, so no add can
        /// land between the read and the replacement and be lost. Example: three alarms are added,
        /// this is called, then one more alarm is added; this call returns the three and the next
        /// call returns the one.
        /// </summary>
        public static AcumulaAtualizacoes RetonaAcumulaAtualizacoesBus()
        {
            lock (SessaoCriticaAtualizacoes)
            {
                AcumulaAtualizacoes AcumulaTemp = AcumulaAtualizacoesBus;
                AcumulaAtualizacoesBus = new AcumulaAtualizacoes();
                return AcumulaTemp;
            }
        }

        /// <summary>
        /// Overwrites instead of combining, so the last call before a hand-off wins: setting true
        /// and then false leaves false in that batch.
        /// </summary>
        public static void SetarLinhaTabelaDelAdd(Boolean Param)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                AcumulaAtualizacoesBus.linhasTabelas_Del_Add = Param;
            }
        }

        /// <summary>
        /// Same last-write-wins rule as SetarLinhaTabelaDelAdd, applied to the vehicle-operation
        /// reload flag of the current batch.
        /// </summary>
        public static void SetarVeiculosOpRealizadasRecarregar(Boolean Param)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                AcumulaAtualizacoesBus.VeiculosOpRealizadasRecaregar = Param;
            }
        }

        /// <summary>
        /// Copies each alarm field by field into a new AvisoNovosAlarmesBus and appends it in input
        /// order. The whole list goes in under one lock, so a hand-off cannot split it across two
        /// batches. An empty list adds nothing, and repeated alarms are appended again.
        /// </summary>
        public static void AddAlarmesBusAtualizacao(List<DataAcces.Entidades.Alarme.TAvisoNovosAlarmes> ListaTAvisoNovosAlarmes)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                foreach (DataAcces.Entidades.Alarme.TAvisoNovosAlarmes itemTAvisoNovosAlarmes in ListaTAvisoNovosAlarmes)
                {
                    AvisoNovosAlarmesBus AvisoNovosAlarmesBusTmp = new AvisoNovosAlarmesBus();
                    AvisoNovosAlarmesBusTmp.CodigoAlarmeVeiculo = itemTAvisoNovosAlarmes.CodigoAlarmeVeiculo;
                    AvisoNovosAlarmesBusTmp.CodigoAlarmeEvento = itemTAvisoNovosAlarmes.CodigoAlarmeEvento;
                    AvisoNovosAlarmesBusTmp.CodigoDispositivo = itemTAvisoNovosAlarmes.CodigoDispositivo;
                    AvisoNovosAlarmesBusTmp.CodigoEmpresa = itemTAvisoNovosAlarmes.CodigoEmpresa;
                    AvisoNovosAlarmesBusTmp.CodigoVeiculo = itemTAvisoNovosAlarmes.CodigoVeiculo;
                    AvisoNovosAlarmesBusTmp.Latitude = itemTAvisoNovosAlarmes.Latitude;
                    AvisoNovosAlarmesBusTmp.Longitude = itemTAvisoNovosAlarmes.Longitude;
                    AvisoNovosAlarmesBusTmp.DataHora = itemTAvisoNovosAlarmes.DataHora;
                    AvisoNovosAlarmesBusTmp.Status = itemTAvisoNovosAlarmes.Status;
                    AvisoNovosAlarmesBusTmp.DescricaoAlarme = itemTAvisoNovosAlarmes.DescricaoAlarme;
                    AvisoNovosAlarmesBusTmp.CodigoLinha = itemTAvisoNovosAlarmes.CodigoLinha;
                    AvisoNovosAlarmesBusTmp.CodigoRegistroTerminal = itemTAvisoNovosAlarmes.CodigoRegistroTerminal;
                    AvisoNovosAlarmesBusTmp.CodigoRegistroTerminalOcorrencia = itemTAvisoNovosAlarmes.CodigoRegistroTerminalOcorrencia;
                    AvisoNovosAlarmesBusTmp.RegraOrigem = itemTAvisoNovosAlarmes.RegraOrigem;
                    AvisoNovosAlarmesBusTmp.Adicionais = itemTAvisoNovosAlarmes.Adicionais;
                    AvisoNovosAlarmesBusTmp.Velocidade = itemTAvisoNovosAlarmes.Velocidade;

                    AcumulaAtualizacoesBus.ListaAlarmesBus.Add(AvisoNovosAlarmesBusTmp);
                }
            }
        }

        /// <summary>
        /// Keeps only the vehicle and operation codes; every call appends a new entry, with no
        /// check for pairs already present.
        /// </summary>
        public static void AddVeiOpRealizada(DataAcces.Entidades.RegraNegocio.VeiculosOperacaoRealizada VeiOp)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                VeiculosOpRealizadasAtualizacao VeiOpRealizadaTemp = new VeiculosOpRealizadasAtualizacao();
                VeiOpRealizadaTemp.CodigoVeiculo = VeiOp.CODIGO_VEICULO;
                VeiOpRealizadaTemp.CodigoOperacao = VeiOp.CODIGO_OPERACAO;
                AcumulaAtualizacoesBus.ListaVeiculosOpRealizadasAtualizacao.Add(VeiOpRealizadaTemp);
            }
        }

        /// <summary>
        /// The line-table code stored with the entry comes from the parameter, not from the history
        /// record; the rest is copied from the record.
        /// </summary>
        public static void AddHistoricoAtualizacao(DataAcces.Entidades.Historico.HistoricoBusNet historico, Int32 codigoLinhaTabela)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                LinhasHistoricoAtualizacao LinhasHistoricoAtu = new LinhasHistoricoAtualizacao();
                LinhasHistoricoAtu.CodigoLinhaTabela = codigoLinhaTabela;
                LinhasHistoricoAtu.DataHora = historico.DataHora;
                LinhasHistoricoAtu.Latitude = historico.Latitude;
                LinhasHistoricoAtu.Longitude = historico.Longitude;
                LinhasHistoricoAtu.Velocidade = historico.Velocidade;
                LinhasHistoricoAtu.CodigoRegistroTerminal = historico.CodigoRegistroTerminal;
                LinhasHistoricoAtu.CodigoPontoOnibus = historico.CodigoPontoOnibus;
                LinhasHistoricoAtu.DistanciaPercentual = historico.DistanciaPercentual;
                LinhasHistoricoAtu.DataHoraPrevisaoChegada = historico.DataHoraPrevisaoChegada;
                LinhasHistoricoAtu.InconformidadePrevisaoChegada = historico.InconformidadePrevisaoChegada;

                AcumulaAtualizacoesBus.ListaHistorico.Add(LinhasHistoricoAtu);
            }
        }

        /// <summary>
        /// Same pattern for a stop passage: the entry's own code, terminal and link codes and the
        /// two realized times come from the entity, and the line-table code from the parameter.
        /// </summary>
        public static void AddLinhaTerminalPontoOnibus(DataAcces.Entidades.RegraNegocio.LinhaTerminalPontoOnibus ltPontoOnibus, Int32 codigoLinhaTabela)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                LinhaTerminalPontoOnibusAtualizacao ltPontoOnibusAtualizacao = new LinhaTerminalPontoOnibusAtualizacao();

                ltPontoOnibusAtualizacao.Codigo = ltPontoOnibus.CODIGO;
                ltPontoOnibusAtualizacao.CodigoLinhaTabela = codigoLinhaTabela;
                ltPontoOnibusAtualizacao.CodigoLinhaTerminal = ltPontoOnibus.CODIGO_LINHA_TERMINAL;
                ltPontoOnibusAtualizacao.CodigoLinhaEnlacePtoOnibus = ltPontoOnibus.CODIGO_LINHA_ENL_PONTO_ONIBUS;
                ltPontoOnibusAtualizacao.DataHoraRealizadaPassagem = ltPontoOnibus.HORA_REALIZADA_PASSAGEM;
                ltPontoOnibusAtualizacao.DataHoraRealizadaParada = ltPontoOnibus.HORA_REALIZADA_PARADA;
                AcumulaAtualizacoesBus.ListaLinhaTerminalPontoOnibusAtualizacao.Add(ltPontoOnibusAtualizacao);
            }
        }

        /// <summary>
        /// Snapshots a line table into a LinhaTabelaAtualizacao and appends it. Nullable source
        /// values pass through GetValueOrDefault, so a missing CODIGO_LINHA arrives as 0 and a
        /// missing date as DateTime.MinValue. The three terminal fields depend on
        /// AtualizacaoProcTempoReal, which defaults to true.
        /// </summary>
        public static void AddLinhaTabelaAtualizacao(DataAcces.Entidades.RegraNegocio.LinhaTabela Linha, Boolean AtualizacaoProcTempoReal = true)
        {
            lock (SessaoCriticaAtualizacoes)
            {
                LinhaTabelaAtualizacao LinhaAtualizacao = new LinhaTabelaAtualizacao();
                LinhaAtualizacao.Codigo = Linha.CODIGO;
                LinhaAtualizacao.CodigoVeiculo = Linha.CodigoVeiculo;
                LinhaAtualizacao.IdentificadorVeiculo = Linha.IdentificadorVeiculo;
				LinhaAtualizacao.CodigoLinha = Linha.CODIGO_LINHA.GetValueOrDefault();
                LinhaAtualizacao.IdentificadorLinha = Linha.IDENTIFICADOR_LINHA;
                LinhaAtualizacao.IdentificadorTabela = Linha.IDENTIFICADOR_TABELA;
                LinhaAtualizacao.IdentificadorJornada = Linha.IDENTIFICADOR_JORNADA;
                LinhaAtualizacao.DescricaoLinha = Linha.DESCRICAO_LINHA;
                LinhaAtualizacao.DataExecucao = Linha.DATA_EXECUCAO.GetValueOrDefault();
				LinhaAtualizacao.DataHoraAtivacao = Linha.DATA_HORA_ATIVACAO.GetValueOrDefault();
                LinhaAtualizacao.DataHoraInsercao = Linha.DATA_HORA_INSERCAO;
                // In this mode the terminal codes come from the panel information, and the
                // controller can only add to DentroTerminal.
                if (AtualizacaoProcTempoReal)
                {
                    // The || short-circuits: when PainelInfoDentroTerminal is true,
                    // ControladorLinha is not read, so it may be null on this path. With panel
                    // false and controller true, the result is still true.
                    LinhaAtualizacao.DentroTerminal = Linha.PainelInfoDentroTerminal || Linha.ControladorLinha.DentroTerminal;
                    LinhaAtualizacao.CodigoTerminalVigente = Linha.PainelInfoDentroTerminalCodigo;

                    LinhaAtualizacao.CodigoProximoTerminal = Linha.PainelInfoDentroTerminalCodigoProximo;
                }
                else
                {
                    // Here ControladorLinha is always read, so it must be non-null, and all three
                    // terminal fields come from it alone.
                    LinhaAtualizacao.DentroTerminal = Linha.ControladorLinha.DentroTerminal;
                    LinhaAtualizacao.CodigoTerminalVigente = Linha.ControladorLinha.CodigoTerminalVigente;

                    LinhaAtualizacao.CodigoProximoTerminal = Linha.ControladorLinha.CodigoTerminalProximo;
                }
                LinhaAtualizacao.DataHoraInicio = Linha.DATA_HORA_INICIO.GetValueOrDefault();
                LinhaAtualizacao.DataHoraFimRealizado = Linha.DATA_HORA_FIM_REALIZADO.GetValueOrDefault();
                LinhaAtualizacao.LinhaTabelaGuid = Linha.LinhaTabelaGuid;
                LinhaAtualizacao.ViagensPrevistaReal = Linha.VIAGENS_PREVISTAS_REAL.GetValueOrDefault();
                LinhaAtualizacao.ViagensRealizada = Linha.VIAGENS_REALIZADAS.GetValueOrDefault();
                LinhaAtualizacao.PainelInfoDentroTerminal = Linha.PainelInfoDentroTerminal;
                LinhaAtualizacao.PainelInfoDentroTerminalCodigo = Linha.PainelInfoDentroTerminalCodigoGrupoEntidade;
                // Runs while the lock is still held; LinhasTerminais must be non-null because it
                // is enumerated, and each terminal becomes a new entry in a fresh list.
                LinhaAtualizacao.LinhasTerminaisAtualizacao = carregarLinhasTerminaisAtua(Linha.LinhasTerminais);
                LinhaAtualizacao.Viagens = Linha.VIAGENS.GetValueOrDefault();
                LinhaAtualizacao.LinhaAtivaQuadroSinotico = Linha.LinhaAtivaQuadroSinotico;
                LinhaAtualizacao.CodigoOperacao = Linha.CODIGO_OPERACAO;
                LinhaAtualizacao.StatusIntegracao = Linha.STATUS_INTEGRACAO;

                AcumulaAtualizacoesBus.listaLinhasTabelas.Add(LinhaAtualizacao);
            }
        }

        /// <summary>
        /// Converts each line-terminal entity into a LinhasTerminaisAtualizacao in input order and
        /// returns an empty list for an empty input; the four nullable HORA_ times become
        /// DateTime.MinValue when absent.
        /// </summary>
        private static List<LinhasTerminaisAtualizacao> carregarLinhasTerminaisAtua(List<DataAcces.Entidades.RegraNegocio.LinhaTerminal> LinhaTermEnt)
        {
            List<LinhasTerminaisAtualizacao> ListaLinhasTerminaisTemp = new List<LinhasTerminaisAtualizacao>();
            foreach (DataAcces.Entidades.RegraNegocio.LinhaTerminal itemTermEnt in LinhaTermEnt)
            {
                LinhasTerminaisAtualizacao LinhasTerminaisTemp = new LinhasTerminaisAtualizacao();
                LinhasTerminaisTemp.Codigo = itemTermEnt.CODIGO;
                LinhasTerminaisTemp.CodigoLinhasTabelas = itemTermEnt.CODIGO_LINHAS_TABELAS;
                LinhasTerminaisTemp.HoraPrevistaChegada = itemTermEnt.HORA_PREVISTA_CHEGADA.GetValueOrDefault();
                LinhasTerminaisTemp.HoraPrevistaSaida = itemTermEnt.HORA_PREVISTA_SAIDA.GetValueOrDefault();
                LinhasTerminaisTemp.HoraRealizadaChegada = itemTermEnt.HORA_REALIZADA_CHEGADA.GetValueOrDefault();
                LinhasTerminaisTemp.HoraRealizadaSaida = itemTermEnt.HORA_REALIZADA_SAIDA.GetValueOrDefault();
                LinhasTerminaisTemp.DescricaoTerminal = itemTermEnt.DESCRICAO_TERMINAL;
                LinhasTerminaisTemp.IdentificadorTerminal = itemTermEnt.IDENTIFICADOR_TERMINAL;
                LinhasTerminaisTemp.IdentificadorProximoTerminal = itemTermEnt.IDENTIFICADOR_PROXIMO_TERMINAL;
                LinhasTerminaisTemp.CodigoGrupoEntidade = itemTermEnt.CODIGO_GRUPO_ENTIDADE;
                LinhasTerminaisTemp.IdentificadorItinerario = itemTermEnt.IDENTIFICADOR_ITINERARIO;
                LinhasTerminaisTemp.chegadaAdiantada = itemTermEnt.ChegadaAdiantada;
                LinhasTerminaisTemp.chegadaAtrasada = itemTermEnt.ChegadaAtrasada;
                LinhasTerminaisTemp.saidaAdiantada = itemTermEnt.SaidaAdiantada;
                LinhasTerminaisTemp.saidaAtrasada = itemTermEnt.SaidaAtrasada;
                LinhasTerminaisTemp.ChegadaAnulada = itemTermEnt.ChegadaAnulada;
                LinhasTerminaisTemp.SaidaAnulada = itemTermEnt.SaidaAnulada;
                LinhasTerminaisTemp.ChegadaSuprimida = itemTermEnt.ChegadaSuprimida;
                LinhasTerminaisTemp.SaidaSuprimida = itemTermEnt.SaidaSuprimida;
                LinhasTerminaisTemp.ChegadaQuebraPlanejamento = itemTermEnt.ChegadaQuebraPlanejamento;
                LinhasTerminaisTemp.SaidaQuebraPlanejamento = itemTermEnt.SaidaQuebraPlanejamento;
                LinhasTerminaisTemp.CodigoLinha = itemTermEnt.CODIGO_LINHA;
                LinhasTerminaisTemp.CodigoOperacao = itemTermEnt.CODIGO_OPERACAO;
                LinhasTerminaisTemp.TerminalAvulso = itemTermEnt.TERMINAL_AVULSO.ToSBool();
                LinhasTerminaisTemp.IdentificadorLinha = itemTermEnt.IDENTIFICADOR_LINHA;
                LinhasTerminaisTemp.DescricaoLinha = itemTermEnt.DESCRICAO_LINHA;
                LinhasTerminaisTemp.DistanciaEnlace = itemTermEnt.DISTANCIA_ENLACE;
                LinhasTerminaisTemp.VelociadeMedia = itemTermEnt.VELOCIDADE_MEDIA;

                ListaLinhasTerminaisTemp.Add(LinhasTerminaisTemp);
            }
            return ListaLinhasTerminaisTemp;
        }
    }
}
