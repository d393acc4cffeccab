/*
 * Buffers converted TR records for Redis and ActiveMQ in two stages. The public Add, RemFcv and
 * ConferirFcvsMemoriaQtd methods append to per-kind lists. CopyEstruturaExterna moves every list
 * into its matching queue and starts a new list, and PrepararEnvioAtualizacoes drains the queues.
 * Draining happens only when Redis and the ActiveMQ guard both report ready; otherwise most queues
 * are discarded. Most drains write an item to Redis hashes inside one transaction and, once it
 * commits, publish a small notice to a configured topic. Callers run Add methods, then
 * CopyEstruturaExterna, then PrepararEnvioAtualizacoes, all on the one instance from Instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using Dalnolia.Core.ConnectionMQ;
using Dalnolia.Core.Persistence.Redis;
using LogBusNet.log;
using Newtonsoft.Json;
using ServidorBusNet.Config;
using TempoRealEventos.Entities.Cadastro;
using TempoRealEventos.Entities.EventSend;
using TempoRealEventos.Entities.Fcvs;

namespace TempoRealEventos
{
    public class AcumulaEventosCargaController : IAcumulaEventosCargaController
    {
        /// <summary>
        /// Single shared instance, created lazily by Instance while holding s_LockInstancia.
        /// </summary>
        static AcumulaEventosCargaController s_RedisController;
        static Object s_LockInstancia = new object();

        Logger _log;
        IPersistenceRedis _redis;
        ConnectionGuard _connGuard;

        /// <summary>
        /// Returns the shared instance and creates it on the first call. The log argument is used
        /// only on that first call; later calls ignore it. The constructor runs inside the lock, so
        /// its four-second sleep also holds back any other thread calling Instance at the same
        /// time.
        /// </summary>
        public static AcumulaEventosCargaController Instance(Logger log)
        {
            lock (s_LockInstancia)
            {
                if (s_RedisController == null)
                    s_RedisController = new AcumulaEventosCargaController(log);
                return s_RedisController;
            }
        }

        /// <summary>
        /// Each kind of record has a pair. The Ext list is what the public Add methods append to.
        /// The Int queue is what CopyEstruturaExterna fills from that list and what the Send
        /// methods drain. Items reach Redis or ActiveMQ only after passing through both.
        /// </summary>
        List<LinhaTabelaTR> _listaFcvsEvCargaExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvsEvCargaInt = new Queue<LinhaTabelaTR>();

        List<LinhaTabelaTR> _listaFcvsRecargaEvCargaExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvsRecargaEvCargaInt = new Queue<LinhaTabelaTR>();

        List<LinhasHistoricoAtualizacaoTR> _listaHistoricoAtualizacaoExt = new List<LinhasHistoricoAtualizacaoTR>();
        Queue<LinhasHistoricoAtualizacaoTR> _filaHistoricoAtualizacaoInt = new Queue<LinhasHistoricoAtualizacaoTR>();

        List<VeiculosOpRealizadasTR> _listaVorCargaTRExt = new List<VeiculosOpRealizadasTR>();
        Queue<VeiculosOpRealizadasTR> _filaVorCargaTRInt = new Queue<VeiculosOpRealizadasTR>();

        List<VeiculosOpRealizadasTR> _listaVorAtualizacaoTRExt = new List<VeiculosOpRealizadasTR>();
        Queue<VeiculosOpRealizadasTR> _filaVorAtualizacaoTRInt = new Queue<VeiculosOpRealizadasTR>();

        List<LinhaTabelaTR> _listaFcvAtuTrocaEnlaceExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvAtuTrocaEnlaceInt = new Queue<LinhaTabelaTR>();

        List<LinhaTerminalPontoOnibusTR> _listaPtoBusAtuExt = new List<LinhaTerminalPontoOnibusTR>();
        Queue<LinhaTerminalPontoOnibusTR> _filaPtoBusAtuInt = new Queue<LinhaTerminalPontoOnibusTR>();

        List<LinhaTabelaTR> _listaFcvAtuPisouForaTermExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvAtuPisouForaTermInt = new Queue<LinhaTabelaTR>();

        List<LinhaTabelaTR> _listaFcvAtuPisouDentroTermExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvAtuPisouDentroTermInt = new Queue<LinhaTabelaTR>();

        List<LinhaTabelaTR> _listaFcvAtuSaiuTermExt = new List<LinhaTabelaTR>();
        Queue<LinhaTabelaTR> _filaFcvAtuSaiuTermInt = new Queue<LinhaTabelaTR>();

        List<InconformidadesTR> _listaInconformidadesExt = new List<InconformidadesTR>();
        Queue<InconformidadesTR> _filaInconformidadesInt = new Queue<InconformidadesTR>();

        List<FcvsPksCarregamentoTR> _listaFcvsPksCarregamentoExt = new List<FcvsPksCarregamentoTR>();
        Queue<FcvsPksCarregamentoTR> _filaFcvsPksCarregamentoInt = new Queue<FcvsPksCarregamentoTR>();

        /// <summary>
        /// Removal requests take the same list-to-queue path, but _filaFCvsRemover is also fed
        /// directly by ControlarControleQtdRedisMem during a send cycle.
        /// </summary>
        List<FcvRemover> _listaFCvsRemover = new List<FcvRemover>();
        Queue<FcvRemover> _filaFCvsRemover = new Queue<FcvRemover>();

        /// <summary>
        /// Integer codes passed to ConferirFcvsMemoriaQtd. EnviarAtualizacoes compares them with
        /// the keys of the Fcv hash in Redis. Unlike the other queues, ApagarFilas does not reset
        /// this one.
        /// </summary>
        List<int> _listaFCVsControleQtd = new List<int>();
        Queue<int> _filaFCVsControleQtd = new Queue<int>();

        /// <summary>
        /// Private, so Instance is the only way to build the controller.
        /// </summary>
        AcumulaEventosCargaController(Logger log)
        {
            _log = log;
            // A failure to create the Redis client is logged and leaves _redis null. RedisIsOk
            // then returns false for the life of this instance, so every PrepararEnvioAtualizacoes
            // call takes the discard path.
            try
            {
                _redis = new PersistenceRedis();
            }
            catch (Exception e)
            {
                _log.Error(e);
            }

            // Takes the connection guard for the configured ActiveMQ URL. ActiveMqIsOk later reads
            // its IsOnline flag before sends.
            _connGuard = ConnectionGuard.Instance(Cfg.ActiveMq.UrlActiveMQ);
            // Blocks the constructing thread for four seconds before the instance is returned.
            Thread.Sleep(4000);
        }

        /// <summary>
        /// Converts the alarm and adds it to the Ext list. A conversion error is logged and the
        /// alarm is dropped, so callers never see an exception. Every public Add method in this
        /// class follows the same catch-and-log rule.
        /// </summary>
        public void AddInconformidades(TAvisoNovosAlarmes alarm)
        {
            try
            {
                InconformidadesTR itr = MapEntities.ConverterInconformidades(alarm);
                _listaInconformidadesExt.Add(itr);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds the record with ConverterLtTrocaEnlace, unlike the three terminal methods below,
        /// which use ConverterLt. It then fills the terminal fields the same way they do. Only
        /// records from this method are later written together with their FcvAtualizacao value.
        /// </summary>
        public void AddFcvTrocaEnlace(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcvTR = AddFcvAtualizacao(lt);
                // True if either the panel flag or the line controller flag is set. If
                // ControladorLinha is null the access throws, the catch logs it, and nothing is
                // queued.
                fcvTR.DentroTerminal = lt.PainelInfoDentroTerminal || lt.ControladorLinha.DentroTerminal;
                fcvTR.CodigoTerminalVigente = lt.PainelInfoDentroTerminalCodigo;
                fcvTR.CodigoProximoTerminal = lt.PainelInfoDentroTerminalCodigoProximo;
                // Terminals are converted without their bus-stop lists, and
                // SendRedisMQFcvAtualizaTerminal writes only the terminal entries.
                fcvTR.Terminais = AddTerminaisAtualizacao(lt.LinhasTerminais);
                _listaFcvAtuTrocaEnlaceExt.Add(fcvTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Converts a single terminal bus stop with the same distance lookup used during full
        /// loads. A stop updated on its own therefore gets the same DistanciaPercentual as one
        /// loaded with its table.
        /// </summary>
        public void AddLinhaTerminalPontoOnibus(LinhaTerminal linhaTerminal, LinhaTerminalPontoOnibus ltPontoOnibus)
        {
            try
            {
                LinhaTerminalPontoOnibusTR _ltPontoOnibusTR = TerminalPtoBusCarga(linhaTerminal, ltPontoOnibus);
                _listaPtoBusAtuExt.Add(_ltPontoOnibusTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Same field mapping as AddFcvAtuPisouDentroTerm and AddFcvAtuSaiuTerm. The three differ
        /// only in which list they feed, and that list later decides the ActiveMQ topic.
        /// </summary>
        public void AddFcvAtuPisouForaTerm(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcvTR = MapEntities.ConverterLt(lt);
                fcvTR.DentroTerminal = lt.PainelInfoDentroTerminal || lt.ControladorLinha.DentroTerminal;
                fcvTR.CodigoTerminalVigente = lt.PainelInfoDentroTerminalCodigo;
                fcvTR.CodigoProximoTerminal = lt.PainelInfoDentroTerminalCodigoProximo;
                fcvTR.Terminais = AddTerminaisAtualizacao(lt.LinhasTerminais);
                _listaFcvAtuPisouForaTermExt.Add(fcvTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public void AddFcvAtuPisouDentroTerm(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcvTR = MapEntities.ConverterLt(lt);
                fcvTR.DentroTerminal = lt.PainelInfoDentroTerminal || lt.ControladorLinha.DentroTerminal;
                fcvTR.CodigoTerminalVigente = lt.PainelInfoDentroTerminalCodigo;
                fcvTR.CodigoProximoTerminal = lt.PainelInfoDentroTerminalCodigoProximo;
                fcvTR.Terminais = AddTerminaisAtualizacao(lt.LinhasTerminais);
                _listaFcvAtuPisouDentroTermExt.Add(fcvTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        public void AddFcvAtuSaiuTerm(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcvTR = MapEntities.ConverterLt(lt);
                fcvTR.DentroTerminal = lt.PainelInfoDentroTerminal || lt.ControladorLinha.DentroTerminal;
                fcvTR.CodigoTerminalVigente = lt.PainelInfoDentroTerminalCodigo;
                fcvTR.CodigoProximoTerminal = lt.PainelInfoDentroTerminalCodigoProximo;
                fcvTR.Terminais = AddTerminaisAtualizacao(lt.LinhasTerminais);
                _listaFcvAtuSaiuTermExt.Add(fcvTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Queues a history record for table code codigoLT. SendRedisMQHistoricoAtualizacao stores
        /// it in one hash field per table code, so a later record for the same code replaces the
        /// earlier one in Redis.
        /// </summary>
        public void AddFcvHistoricoAtualizacao(int codigoLT, HistoricoBusNet hist)
        {
            try
            {
                LinhasHistoricoAtualizacaoTR histAtuTR = MapEntities.ConverterHistoricoAtualizacao(codigoLT, hist);
                _listaHistoricoAtualizacaoExt.Add(histAtuTR);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Converts a whole batch. If one conversion throws, the items converted before it stay in
        /// the list and the rest of the batch is skipped; the error is logged. A null list throws
        /// and is logged the same way.
        /// </summary>
        public void AddVeiculosOpRealizadasCarga(List<VeiculosOperacaoRealizada> vors)
        {
            try
            {
                vors.ForEach(x =>
                {
                    VeiculosOpRealizadasTR _vor = MapEntities.ConverterVor(x);
                    _listaVorCargaTRExt.Add(_vor);
                });
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Single-vehicle update. Unlike the batch path, it is sent as one transaction and one
        /// message per item.
        /// </summary>
        public void AddVeiculosOpRealizadasAtu(VeiculosOperacaoRealizada vor)
        {
            try
            {
                VeiculosOpRealizadasTR _vor = MapEntities.ConverterVor(vor);
                _listaVorAtualizacaoTRExt.Add(_vor);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Thin wrapper over ConverterLtTrocaEnlace, used only by AddFcvTrocaEnlace.
        /// </summary>
        private LinhaTabelaTR AddFcvAtualizacao(LinhaTabela lt)
        {
            LinhaTabelaTR fcv = MapEntities.ConverterLtTrocaEnlace(lt);
            return fcv;
        }

        /// <summary>
        /// Maps each terminal to its TR form without bus stops and keeps the input order. A null
        /// list throws, and the calling Add method logs it.
        /// </summary>
        private List<LinhasTerminaisTR> AddTerminaisAtualizacao(List<LinhaTerminal> terms)
        {
            List<LinhasTerminaisTR> lt = new List<LinhasTerminaisTR>();
            terms.ForEach(x =>
            {
                LinhasTerminaisTR t = MapEntities.ConverterTerminais(x);
                lt.Add(t);
            });

            return lt;
        }

        /// <summary>
        /// Full-load record. AddLinhaTabela builds it with all its child collections, and the
        /// SendRedisMQFcv path both stores it and announces it on the ActiveMQ_NovaFcv topic.
        /// </summary>
        public void AddItemFcvCarga(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcv = AddLinhaTabela(lt);
                _listaFcvsEvCargaExt.Add(fcv);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Builds the same full record as AddItemFcvCarga but feeds the recarga queue. The sender
        /// for that queue stores the record in Redis without publishing any message.
        /// </summary>
        public void AddFcvRecargaCarga(LinhaTabela lt)
        {
            try
            {
                LinhaTabelaTR fcv = AddLinhaTabela(lt);
                _listaFcvsRecargaEvCargaExt.Add(fcv);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Assembles a complete record from the table and its terminals, with each child collection
        /// coming from a helper below. A null collection anywhere makes a helper throw. The calling
        /// Add method catches that, so a partly built record is never queued.
        /// </summary>
        private LinhaTabelaTR AddLinhaTabela(LinhaTabela lt)
        {
            LinhaTabelaTR fcv = MapEntities.ConverterLt(lt);
            // Only terminals whose FcvPercentualPrevisao is set contribute. With three terminals
            // where one has none, two percentage entries result.
            List<LinhasFcvsPercentualPrevisao> pper = lt.LinhasTerminais
                .Select(x => x.FcvPercentualPrevisao)
                .Where(l => l != null)
                .ToList();
            fcv.PercentualPrevisao = AddPercPrevisao(pper);
            fcv.Terminais = AddLinhaTerminal(lt.LinhasTerminais);
            fcv.LinhaMotorista = AddLinhaMotorista(lt.LinhaMotorista);
            fcv.LinhaCobrador = AddLinhaCobrador(lt.LinhaCobrador);
            fcv.LinhaVeiculo = AddLinhaVeiculo(lt.LINHAS_TABELAS_VEICULOS);

            List<Linha> lin = lt.LinhasTerminais.Select(x => x.LINHA).ToList();
            fcv.Linhas = AddLinha(lin);

            // Distinct here drops only repeated references to the same enlace object.
            // AddLinhaEnlace then also drops separate objects that share a CODIGO.
            List<LinhasEnlaceItinerarios> LinhasEnlaceItinerarios =
                lt.LinhasTerminais.Select(x => x.LinhasEnlaceItinerarios).Distinct().ToList();
            fcv.Enlaces = AddLinhaEnlace(LinhasEnlaceItinerarios);

            return fcv;
        }

        /// <summary>
        /// Copies the code and distance percentage of each enlace bus stop into the TR form,
        /// keeping order.
        /// </summary>
        private List<LinhasEnlacesPontosOnibusTR> AddListaLinhasEnlacesPontosOnibus(
            List<LinhasEnlacesPontosOnibus> LINHAS_ENLACES_PONTOS_ONIBUS)
        {
            List<LinhasEnlacesPontosOnibusTR> lepo = new List<LinhasEnlacesPontosOnibusTR>();
            foreach (LinhasEnlacesPontosOnibus l in LINHAS_ENLACES_PONTOS_ONIBUS)
            {
                lepo.Add(new LinhasEnlacesPontosOnibusTR() {Codigo = l.CODIGO, DistanciaPercentual = l.DISTANCIA_PERCENTUAL});
            }

            return lepo;
        }

        /// <summary>
        /// Converts a stop and overwrites its table code and distance with the given values. The
        /// distance may stay null here, unlike in TerminalPtoBusCarga, which turns a missing value
        /// into 0.
        /// </summary>
        private LinhaTerminalPontoOnibusTR AddLinhaTerminalPontoOnibus(LinhaTerminalPontoOnibus ltPtoBus, int codigoLinhaTabela,
            double? distanciaPercentual)
        {
            LinhaTerminalPontoOnibusTR _ltPtoBus = MapEntities.ConverteLinhaTerminalPontoOnibus(ltPtoBus);
            _ltPtoBus.CodigoLinhaTabela = codigoLinhaTabela;
            _ltPtoBus.DistanciaPercentual = distanciaPercentual;
            return _ltPtoBus;
        }

        /// <summary>
        /// Maps each vehicle link one to one and keeps order. A null input list throws into the
        /// caller's catch.
        /// </summary>
        private List<VeiculosLinhasTabelasTR> AddLinhaVeiculo(List<LinhaTabelaVeiculo> linhaVeiculo)
        {
            List<VeiculosLinhasTabelasTR> lst = new List<VeiculosLinhasTabelasTR>();
            linhaVeiculo.ForEach(x =>
            {
                VeiculosLinhasTabelasTR veiculo = MapEntities.ConverterVeiculo(x);
                lst.Add(veiculo);
            });
            return lst;
        }

        /// <summary>
        /// Maps each motorista link one to one and keeps order. A null input list throws into the
        /// caller's catch.
        /// </summary>
        private List<LinhasMotoristaTR> AddLinhaMotorista(List<LinhaMotorista> linhaMotorista)
        {
            List<LinhasMotoristaTR> lst = new List<LinhasMotoristaTR>();
            linhaMotorista.ForEach(x =>
            {
                LinhasMotoristaTR motorista = MapEntities.ConverterMotorista(x);
                lst.Add(motorista);
            });
            return lst;
        }

        /// <summary>
        /// Maps each cobrador link one to one and keeps order. A null input list throws into the
        /// caller's catch.
        /// </summary>
        private List<LinhasCobradoresTR> AddLinhaCobrador(List<LinhaCobrador> linhaCobrador)
        {
            List<LinhasCobradoresTR> lst = new List<LinhasCobradoresTR>();
            linhaCobrador.ForEach(x =>
            {
                LinhasCobradoresTR cobrador = MapEntities.ConverterCobradores(x);
                lst.Add(cobrador);
            });
            return lst;
        }

        /// <summary>
        /// Each percentage entry is converted and given its own converted itinerary list from
        /// ListaFcvsPercPrevIti. Entries and itinerary items keep a one-to-one, order-preserving
        /// mapping.
        /// </summary>
        private List<PercentualPrevisaoFcvTR> AddPercPrevisao(List<LinhasFcvsPercentualPrevisao> percPrev)
        {
            List<PercentualPrevisaoFcvTR> ppr = new List<PercentualPrevisaoFcvTR>();
            PercentualPrevisaoFcvTR _ppr;
            foreach (LinhasFcvsPercentualPrevisao p in percPrev)
            {
                _ppr = MapEntities.ConverterPercentPrev(p);
                _ppr.PercentualPrevisaoFcvIti =
                    p.ListaFcvsPercPrevIti.Select(x => MapEntities.ConverterPercentPrevIti(x)).ToList();
                ppr.Add(_ppr);
            }

            return ppr;
        }

        /// <summary>
        /// Unlike AddTerminaisAtualizacao, this attaches each terminal's bus stops, each with the
        /// distance taken from the terminal's enlace via TerminalPtoBusCarga. PersistenceRedisFcv
        /// later stores those stops in their own hash.
        /// </summary>
        private List<LinhasTerminaisTR> AddLinhaTerminal(List<LinhaTerminal> terms)
        {
            List<LinhasTerminaisTR> lt = new List<LinhasTerminaisTR>();
            terms.ForEach(ltTerminal =>
            {
                LinhasTerminaisTR ltm = MapEntities.ConverterTerminais(ltTerminal);
                // Starts from a new empty list, replacing whatever the conversion produced, so the
                // stop list is never null when the loop adds to it.
                ltm.ListaLinhaTerminalPontoOnibus = new List<LinhaTerminalPontoOnibusTR>();
                ltTerminal.ListaLinhasTerminaisPontoOnibus.ForEach(ltPtoBus =>
                {
                    LinhaTerminalPontoOnibusTR _ltPontoBus = TerminalPtoBusCarga(ltTerminal, ltPtoBus);
                    ltm.ListaLinhaTerminalPontoOnibus.Add(_ltPontoBus);
                });

                lt.Add(ltm);
            });

            return lt;
        }

        /// <summary>
        /// Looks up the enlace stop whose CODIGO matches the stop's CODIGO_LINHA_ENL_PONTO_ONIBUS
        /// and uses its DISTANCIA_PERCENTUAL.
        /// </summary>
        private LinhaTerminalPontoOnibusTR TerminalPtoBusCarga(LinhaTerminal ltTerminal, LinhaTerminalPontoOnibus ltPtoBus)
        {
            LinhasEnlacesPontosOnibus _linhaEnlacesPontoOnibus = ltTerminal.LinhasEnlaceItinerarios.LINHAS_ENLACES_PONTOS_ONIBUS.Where(
                l => l.CODIGO == ltPtoBus.CODIGO_LINHA_ENL_PONTO_ONIBUS).FirstOrDefault();
            double distanciaPercentual;
            // A missing match and a null distance both give 0. For enlace stops {5: 40.0, 6:
            // null}, stop code 5 gives 40.0, code 6 gives 0 and code 8 gives 0.
            if (_linhaEnlacesPontoOnibus != null)
                distanciaPercentual = _linhaEnlacesPontoOnibus.DISTANCIA_PERCENTUAL ?? 0;
            else
                distanciaPercentual = 0;
            LinhaTerminalPontoOnibusTR _ltPontoBus = MapEntities.ConverteLinhaTerminalPontoOnibus(ltPtoBus);
            // The table code is taken from the terminal, not the stop.
            // SendRedisMQPtoBusAtualizacao uses it as the first part of the stop's Redis hash
            // name.
            _ltPontoBus.CodigoLinhaTabela = ltTerminal.CODIGO_LINHAS_TABELAS;
            _ltPontoBus.DistanciaPercentual = distanciaPercentual;
            return _ltPontoBus;
        }

        /// <summary>
        /// Deduplicates by code with a linear Exists check per item, keeping the first occurrence
        /// and the input order.
        /// </summary>
        private List<LinhaTR> AddLinha(List<Linha> linhas)
        {
            List<LinhaTR> res = new List<LinhaTR>();
            foreach (Linha l in linhas)
            {
                if (!res.Exists(x => x.Codigo == l.CODIGO))
                {
                    LinhaTR lin = MapEntities.ConvertLinha(l);
                    res.Add(lin);
                }
            }

            return res;
        }

        /// <summary>
        /// Converts each enlace once per CODIGO, with the first occurrence winning, and attaches
        /// its itinerary coordinates, bus stops and detours.
        /// </summary>
        private List<LinhaEnlaceTR> AddLinhaEnlace(List<LinhasEnlaceItinerarios> enlaces)
        {
            List<LinhaEnlaceTR> lt = new List<LinhaEnlaceTR>();
            foreach (LinhasEnlaceItinerarios e in enlaces)
            {
                if (!lt.Exists(x => x.Codigo == e.CODIGO))
                {
                    LinhaEnlaceTR le = MapEntities.ConverterEnlace(e);
                    // Detours are collected fresh for each enlace, each with its own converted
                    // point list from LINHAS_ENL_DESV_PONTOS.
                    le.LinhaEnlaceDesvios = new List<LinhaEnlaceDesvioTR>();

                    List<LinhaEnlaceItinerarioTR> iti = e.linhasEnlaceItinerariosCoordenadas.Select(coo => MapEntities.ConverterIti(coo))
                        .ToList();
                    List<LinhaEnlacePontoOnibusTR> pon = e.LINHAS_ENLACES_PONTOS_ONIBUS.Select(x => MapEntities.ConverterPtoOnibus(x))
                        .ToList();
                    foreach (LinhasEnlacesDesvios d in e.LINHAS_ENLACES_DESVIOS)
                    {
                        LinhaEnlaceDesvioTR _d = MapEntities.ConverterDesvio(d);
                        List<LinhaEnlaceDesvioItiTR> _dti =
                            d.LINHAS_ENL_DESV_PONTOS.Select(x => MapEntities.ConverterDesvioIti(x)).ToList();
                        _d.LinhaEnlaceDesvioIti = _dti;
                        le.LinhaEnlaceDesvios.Add(_d);
                    }

                    // Itinerary and stop lists are assigned after the detour loop. If any
                    // conversion throws, the whole AddLinhaTabela call fails and its caller logs
                    // it.
                    le.LinhasEnlaceItinerarios = iti;
                    le.LinhaEnlacePontoOnibus = pon;

                    lt.Add(le);
                }
            }

            return lt;
        }

        /// <summary>
        /// Queued carregamento records are later published as they are, with no Redis write.
        /// </summary>
        public void AddFcvCarregamento(FcvsPksCarregamento fcv)
        {
            try
            {
                FcvsPksCarregamentoTR _fcv = MapEntities.ConvertFcvPksCarregamento(fcv);
                _listaFcvsPksCarregamentoExt.Add(_fcv);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Converts the table into a removal request. SendRedisFcvRemover later deletes its Redis
        /// entries by code and by vehicle identifier.
        /// </summary>
        public void RemFcv(LinhaTabela fcv)
        {
            try
            {
                FcvRemover _fcv = MapEntities.ConvertFcvRemover(fcv);
                _listaFCvsRemover.Add(_fcv);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Adds the codes to the control list. The comparison with Redis runs only after
        /// CopyEstruturaExterna has moved them and a send cycle has found Redis and ActiveMQ ready.
        /// </summary>
        public void ConferirFcvsMemoriaQtd(List<int> fcvs)
        {
            try
            {
                _listaFCVsControleQtd.AddRange(fcvs);
            }
            catch (Exception ex)
            {
                _log.Error(ex);
            }
        }

        /// <summary>
        /// Moves every Ext list into its Int queue. Each helper enqueues the list's items in order
        /// and then points the field at a new empty list, so the old list object is dropped rather
        /// than cleared. Items left in a queue from an earlier cycle stay ahead of the new ones.
        /// </summary>
        public void CopyEstruturaExterna()
        {
            CopyFcvsEvRecargaCargaExt();
            CopyFcvsEvCargaExt();
            HistoricoAtuExt();
            VorCargaExt();
            VorAtuExt();
            PtoBusAtuExt();
            FcvAtuTrocaEnlaceExt();
            FcvAtuPisouForaTermExt();
            FcvAtuPisouDentroTermExt();
            FcvAtuSaiuTermExt();
            InconformidadesExt();
            FcvsPksCarregamentoExt();
            FcvsRemoverExt();
            // Logging runs after most moves, so the Ext counts normally read 0 and the Int counts
            // show what the next send will process. The control-count list and queue are not
            // logged, and that list is moved only after this line.
            LogarListasEFilas();
            FcvsMemoriaQtde();
        }

        /// <summary>
        /// Writes one count line for each of the thirteen lists and each of the thirteen queues it
        /// names.
        /// </summary>
        private void LogarListasEFilas()
        {            
            _log.Log("_listaFcvsEvCargaExt.Count = " + _listaFcvsEvCargaExt.Count);
            _log.Log("_listaFcvsRecargaEvCargaExt.Count = " + _listaFcvsRecargaEvCargaExt.Count);
            _log.Log("_listaHistoricoAtualizacaoExt.Count = " + _listaHistoricoAtualizacaoExt.Count);
            _log.Log("_listaVorCargaTRExt.Count = " + _listaVorCargaTRExt.Count);
            _log.Log("_listaVorAtualizacaoTRExt.Count = " + _listaVorAtualizacaoTRExt.Count);
            _log.Log("_listaFcvAtuTrocaEnlaceExt.Count = " + _listaFcvAtuTrocaEnlaceExt.Count);
            _log.Log("_listaPtoBusAtuExt.Count = " + _listaPtoBusAtuExt.Count);
            _log.Log("_listaFcvAtuPisouForaTermExt.Count = " + _listaFcvAtuPisouForaTermExt.Count);
            _log.Log("_listaFcvAtuPisouDentroTermExt.Count = " + _listaFcvAtuPisouDentroTermExt.Count);
            _log.Log("_listaFcvAtuSaiuTermExt.Count = " + _listaFcvAtuSaiuTermExt.Count);
            _log.Log("_listaInconformidadesExt.Count = " + _listaInconformidadesExt.Count);
            _log.Log("_listaFcvsPksCarregamentoExt.Count = " + _listaFcvsPksCarregamentoExt.Count);
            _log.Log("_listaFCvsRemover.Count = " + _listaFCvsRemover.Count);
            
            _log.Log("_filaFcvsEvCargaInt.Count = " + _filaFcvsEvCargaInt.Count);
            _log.Log("_filaFcvsRecargaEvCargaInt.Count = " + _filaFcvsRecargaEvCargaInt.Count);
            _log.Log("_filaHistoricoAtualizacaoInt.Count = " + _filaHistoricoAtualizacaoInt.Count);
            _log.Log("_filaVorCargaTRInt.Count = " + _filaVorCargaTRInt.Count);
            _log.Log("_filaVorAtualizacaoTRInt.Count = " + _filaVorAtualizacaoTRInt.Count);
            _log.Log("_filaFcvAtuTrocaEnlaceInt.Count = " + _filaFcvAtuTrocaEnlaceInt.Count);
            _log.Log("_filaPtoBusAtuInt.Count = " + _filaPtoBusAtuInt.Count);
            _log.Log("_filaFcvAtuPisouForaTermInt.Count = " + _filaFcvAtuPisouForaTermInt.Count);
            _log.Log("_filaFcvAtuPisouDentroTermInt.Count = " + _filaFcvAtuPisouDentroTermInt.Count);
            _log.Log("_filaFcvAtuSaiuTermInt.Count = " + _filaFcvAtuSaiuTermInt.Count);
            _log.Log("_filaInconformidadesInt.Count = " + _filaInconformidadesInt.Count);
            _log.Log("_filaFcvsPksCarregamentoInt.Count = " + _filaFcvsPksCarregamentoInt.Count);
            _log.Log("_filaFCvsRemover.Count = " + _filaFCvsRemover.Count);
        }

        /// <summary>
        /// Same move pattern as the other helpers: enqueue in order, then replace the list.
        /// </summary>
        private void FcvsRemoverExt()
        {
            _listaFCvsRemover.ForEach(x =>
            {
                _filaFCvsRemover.Enqueue(x);
            });

            _listaFCvsRemover = new List<FcvRemover>();
        }
        /// <summary>
        /// Codes are moved like the other kinds. Duplicates are kept, but they matter only as
        /// membership when compared with Redis.
        /// </summary>
        private void FcvsMemoriaQtde()
        {
            _listaFCVsControleQtd.ForEach(x =>
            {
                _filaFCVsControleQtd.Enqueue(x);
            });

            _listaFCVsControleQtd = new List<int>();
        }

        private void FcvsPksCarregamentoExt()
        {
            _listaFcvsPksCarregamentoExt.ForEach(x =>
            {
                _filaFcvsPksCarregamentoInt.Enqueue(x);
            });

            _listaFcvsPksCarregamentoExt = new List<FcvsPksCarregamentoTR>();
        }

        private void InconformidadesExt()
        {
            _listaInconformidadesExt.ForEach(x =>
            {
                _filaInconformidadesInt.Enqueue(x);
            });

            _listaInconformidadesExt = new List<InconformidadesTR>();
        }

        private void PtoBusAtuExt()
        {
            _listaPtoBusAtuExt.ForEach(x =>
            {
                _filaPtoBusAtuInt.Enqueue(x);
            });

            _listaPtoBusAtuExt = new List<LinhaTerminalPontoOnibusTR>();
        }

        private void VorAtuExt()
        {
            _listaVorAtualizacaoTRExt.ForEach(x =>
            {
                _filaVorAtualizacaoTRInt.Enqueue(x);
            });

            _listaVorAtualizacaoTRExt = new List<VeiculosOpRealizadasTR>();
        }

        private void VorCargaExt()
        {
            _listaVorCargaTRExt.ForEach(x =>
            {
                _filaVorCargaTRInt.Enqueue(x);
            });

            _listaVorCargaTRExt = new List<VeiculosOpRealizadasTR>();
        }

        private void HistoricoAtuExt()
        {
            _listaHistoricoAtualizacaoExt.ForEach(x =>
            {
                _filaHistoricoAtualizacaoInt.Enqueue(x);
            });

            _listaHistoricoAtualizacaoExt = new List<LinhasHistoricoAtualizacaoTR>();
        }

        private void FcvAtuTrocaEnlaceExt()
        {
            _listaFcvAtuTrocaEnlaceExt.ForEach(x =>
            {
                _filaFcvAtuTrocaEnlaceInt.Enqueue(x);
            });

            _listaFcvAtuTrocaEnlaceExt = new List<LinhaTabelaTR>();
        }

        private void FcvAtuPisouForaTermExt()
        {
            _listaFcvAtuPisouForaTermExt.ForEach(x =>
            {
                _filaFcvAtuPisouForaTermInt.Enqueue(x);
            });

            _listaFcvAtuPisouForaTermExt = new List<LinhaTabelaTR>();
        }

        private void FcvAtuPisouDentroTermExt()
        {
            _listaFcvAtuPisouDentroTermExt.ForEach(x =>
            {
                _filaFcvAtuPisouDentroTermInt.Enqueue(x);
            });

            _listaFcvAtuPisouDentroTermExt = new List<LinhaTabelaTR>();
        }

        private void FcvAtuSaiuTermExt()
        {
            _listaFcvAtuSaiuTermExt.ForEach(x =>
            {
                _filaFcvAtuSaiuTermInt.Enqueue(x);
            });

            _listaFcvAtuSaiuTermExt = new List<LinhaTabelaTR>();
        }

        private void CopyFcvsEvRecargaCargaExt()
        {
            _listaFcvsRecargaEvCargaExt.ForEach(x =>
            {
                _filaFcvsRecargaEvCargaInt.Enqueue(x);
            });

            _listaFcvsRecargaEvCargaExt = new List<LinhaTabelaTR>();
        }

        private void CopyFcvsEvCargaExt()
        {
            _listaFcvsEvCargaExt.ForEach(x =>
            {
                _filaFcvsEvCargaInt.Enqueue(x);
            });

            _listaFcvsEvCargaExt = new List<LinhaTabelaTR>();
        }

        /// <summary>
        /// Ready only when the client exists and reports a connection. A null client left by a
        /// failed constructor counts as not ready.
        /// </summary>
        private bool RedisIsOk()
        {
            return (_redis != null) && (_redis.IsConnected);
        }

        /// <summary>
        /// Also checked again before each publish. If the guard goes offline mid-cycle, messages
        /// are skipped while Redis writes continue.
        /// </summary>
        private bool ActiveMqIsOk()
        {
            return _connGuard != null && _connGuard.IsOnline;
        }

        /// <summary>
        /// Entry point for a send cycle. With both connections ready, every non-empty queue is
        /// drained. Otherwise the state of each connection is logged and the queues are discarded,
        /// not kept for a retry.
        /// </summary>
        public void PrepararEnvioAtualizacoes()
        {
            if (RedisIsOk() && ActiveMqIsOk())
            {
                _log.Log("EnviarAtualizacoes ok");
                EnviarAtualizacoes();
            }
            else
            {
                _log.Log("EnviarAtualizacoes - RedisIsOk = " + RedisIsOk() + " - ActiveMqIsOk = " + ActiveMqIsOk());
                // Items already moved into queues are lost here. Anything still in the Ext lists
                // survives until the next CopyEstruturaExterna.
                ApagarFilas();
            }
        }

        /// <summary>
        /// Resets the queues by assigning new empty ones. _filaFCVsControleQtd is not among them,
        /// so its codes stay until a cycle reaches ControlarControleQtdRedisMem.
        /// </summary>
        private void ApagarFilas()
        {
            _filaFcvsEvCargaInt = new Queue<LinhaTabelaTR>();
            _filaFcvsRecargaEvCargaInt = new Queue<LinhaTabelaTR>();
            _filaHistoricoAtualizacaoInt = new Queue<LinhasHistoricoAtualizacaoTR>();
            _filaVorCargaTRInt = new Queue<VeiculosOpRealizadasTR>();
            _filaVorAtualizacaoTRInt = new Queue<VeiculosOpRealizadasTR>();
            _filaFcvAtuTrocaEnlaceInt = new Queue<LinhaTabelaTR>();
            _filaPtoBusAtuInt = new Queue<LinhaTerminalPontoOnibusTR>();
            _filaFcvAtuPisouForaTermInt = new Queue<LinhaTabelaTR>();
            _filaFcvAtuPisouDentroTermInt = new Queue<LinhaTabelaTR>();
            _filaFcvAtuSaiuTermInt = new Queue<LinhaTabelaTR>();
            _filaInconformidadesInt = new Queue<InconformidadesTR>();
            _filaFcvsPksCarregamentoInt = new Queue<FcvsPksCarregamentoTR>();
            _filaFCvsRemover = new Queue<FcvRemover>();
        }

        /// <summary>
        /// Drains the queues in a fixed order: new and reloaded records first, then history, stops,
        /// vehicle operations, terminal changes, inconformidades, carregamento notices and
        /// removals. Removals come after inserts, so a record added and removed in the same cycle
        /// ends up deleted once its removal commits.
        /// </summary>
        private void EnviarAtualizacoes()
        {
            if (_filaFcvsEvCargaInt.Count > 0)
            {
                _log.Log("_filaFcvsEvCargaInt.Count = " + _filaFcvsEvCargaInt.Count);
                SendRedisMQFcv();
            }

            if (_filaFcvsRecargaEvCargaInt.Count > 0)
            {
                _log.Log("_filaFcvsRecargaEvCargaInt.Count = " + _filaFcvsRecargaEvCargaInt.Count);
                SendRedisFcv();
            }

            if (_filaHistoricoAtualizacaoInt.Count > 0)
            {
                _log.Log("_filaHistoricoAtualizacaoInt.Count = " + _filaHistoricoAtualizacaoInt.Count);
                SendRedisMQHistoricoAtualizacao();
            }

            if (_filaPtoBusAtuInt.Count > 0)
            {
                _log.Log("_filaPtoBusAtuInt.Count = " + _filaPtoBusAtuInt.Count);
                SendRedisMQPtoBusAtualizacao();
            }

            if (_filaVorCargaTRInt.Count > 0)
            {
                _log.Log("_filaVorCargaTRInt.Count = " + _filaVorCargaTRInt.Count);
                SendRedisMQVorCarga();
            }

            if (_filaVorAtualizacaoTRInt.Count > 0)
            {
                _log.Log("_filaVorAtualizacaoTRInt.Count = " + _filaVorAtualizacaoTRInt.Count);
                SendRedisMQVorAtu();
            }

            if (_filaFcvAtuTrocaEnlaceInt.Count > 0)
            {
                _log.Log("_filaFcvAtuTrocaEnlaceInt.Count = " + _filaFcvAtuTrocaEnlaceInt.Count);
                SendRedisMQFcvAtualizaTerminal(_filaFcvAtuTrocaEnlaceInt,
                    Cfg.ActiveMq.ActiveMQ_TrocaRegistroTerminal, true);
            }

            if (_filaFcvAtuPisouForaTermInt.Count > 0)
            {
                _log.Log("_filaFcvAtuPisouForaTermInt.Count = " + _filaFcvAtuPisouForaTermInt.Count);
                SendRedisMQFcvAtualizaTerminal(_filaFcvAtuPisouForaTermInt,
                    Cfg.ActiveMq.ActiveMQ_PisouForaRegistroTerminal, false);
            }

            if (_filaFcvAtuPisouDentroTermInt.Count > 0)
            {
                _log.Log("_filaFcvAtuPisouDentroTermInt.Count = " + _filaFcvAtuPisouDentroTermInt.Count);
                SendRedisMQFcvAtualizaTerminal(_filaFcvAtuPisouDentroTermInt,
                    Cfg.ActiveMq.ActiveMQ_PisouDentroRegistroTerminal, false);
            }

            if (_filaFcvAtuSaiuTermInt.Count > 0)
            {
                _log.Log("_filaFcvAtuSaiuTermInt.Count = " + _filaFcvAtuSaiuTermInt.Count);
                SendRedisMQFcvAtualizaTerminal(_filaFcvAtuSaiuTermInt, Cfg.ActiveMq.ActiveMQ_SaiuRegistroTerminal,
                    false);
            }

            if (_filaInconformidadesInt.Count > 0)
            {
                _log.Log("_filaInconformidadesInt.Count = " + _filaInconformidadesInt.Count);
                SendRedisInconformidades();
            }

            if (_filaFcvsPksCarregamentoInt.Count > 0)
            {
                _log.Log("_filaFcvsPksCarregamentoInt.Count = " + _filaFcvsPksCarregamentoInt.Count);
                SendFcvsPksCaregamento();
            }

            if (_filaFCvsRemover.Count > 0)
            {
                _log.Log("_filaFCvsRemover.Count = " + _filaFCvsRemover.Count);
                SendRedisFcvRemover();
            }
            
            // The control check runs last. Removal requests it produces land in _filaFCvsRemover
            // after that queue has already been drained, so they are deleted on the next cycle.
            if (_filaFCVsControleQtd.Count > 0)
            {
                _log.Log("_filaFCVsControleQtd.Count = " + _filaFCVsControleQtd.Count);
                ControlarControleQtdRedisMem();
            }
        }

        /// <summary>
        /// Finds codes stored in the Fcv hash that were not reported through ConferirFcvsMemoriaQtd
        /// and queues a removal request for each.
        /// </summary>
        private void ControlarControleQtdRedisMem()
        {
            try
            {
                // Every hash key is parsed as an int. A non-numeric key throws, the whole check is
                // abandoned and logged, and the finally block still clears the queue.
                List<int> fcvsRedis = _redis.GetAllHashKeys(RedisNameSpace.Fcv)
                    .Select(x => int.Parse(x))
                    .ToList();
                _log.Log("--> ControlarControleQtdRedisMem - qtd fcvs redis = " + fcvsRedis.Count);
                List<int> fcvsmem = _filaFCVsControleQtd.ToList();
                // Keeps only the Redis codes absent from the reported set. With Redis keys 10, 11
                // and 12 and reported codes 10 and 12, only 11 remains and gets a removal request.
                fcvsRedis.RemoveAll(r => fcvsmem.Any(m => m == r));
                if (fcvsRedis.Count > 0)
                {
                    List<string> r = _redis.GetValueFromHashKeys(RedisNameSpace.Fcv, fcvsRedis
                        .Select(x => x.ToString())
                        .ToArray());
                    // The stored Fcv values are read back as FcvControleMemRedis, and only Codigo
                    // and IdentificadorVeiculo are used, which is what a removal request needs.
                    List<FcvControleMemRedis> fcvsControle = r.Select(x => JsonConvert.DeserializeObject<FcvControleMemRedis>(x))
                        .ToList();
                    
                    List<FcvRemover> fcvRemover = fcvsControle.Select(x => new FcvRemover()
                    {
                        CodigoFcv = x.Codigo, IdentificadorVeiculo = x.IdentificadorVeiculo
                    }).ToList();
                    fcvRemover.ForEach(x => _filaFCvsRemover.Enqueue(x));
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex, "ControlarControleQtdRedisMem");
            }
            finally
            {
                // Clears the reported codes whether or not the check succeeded, so each cycle
                // compares against a fresh set.
                _filaFCVsControleQtd.Clear();
            }
        }

        /// <summary>
        /// Publishes one message on a topic with a producer created for this call and disposed
        /// after it. When the guard is offline, the message is skipped without error, even if the
        /// Redis transaction before it committed.
        /// </summary>
        private void NewProducerTopicAndSendMsg<T>(string destino, T msg)
        {
            if (ActiveMqIsOk())
            {
                using (MQProducer send = _connGuard.newProducerMQTopic(destino))
                {
                    send.SendMessage<T>(msg);
                }
            }
        }

        /// <summary>
        /// Writes a full record and all its children in one Redis transaction and returns whether
        /// it committed. The record goes into the Fcv hash under its code. Percentages, terminals
        /// and enlaces go into hashes whose names end with the record, table or line code. Lines go
        /// into one shared Linha hash. Motoristas, cobradores and vehicles are stored as whole
        /// lists under the record code.
        /// </summary>
        private bool PersistenceRedisFcv(LinhaTabelaTR fcvInt)
        {
            try
            {
                RedisTransaction tran = _redis.GetTransaction();
                _log.Log("--> add redis fvc codigo = " + fcvInt.Codigo);
                // ToList on a null child collection throws before any write is added. The catch
                // logs it and returns false, so nothing from this record is stored.
                List<LinhasTerminaisTR> lt = fcvInt.Terminais.ToList();
                List<PercentualPrevisaoFcvTR> ppr = fcvInt.PercentualPrevisao.ToList();
                List<LinhaTR> lin = fcvInt.Linhas.ToList();
                List<LinhaEnlaceTR> enlace = fcvInt.Enlaces.ToList();
                List<LinhasMotoristaTR> lmot = fcvInt.LinhaMotorista.ToList();
                List<LinhasCobradoresTR> lcob = fcvInt.LinhaCobrador.ToList();
                List<VeiculosLinhasTabelasTR> lvei = fcvInt.LinhaVeiculo.ToList();

                // A one-element link from this record to its vehicle, stored in the hash named
                // FcvsVeiculo plus the vehicle identifier, with the record code as field.
                List<LinhaTabelaVeiculosTR> lv = new List<LinhaTabelaVeiculosTR> { new LinhaTabelaVeiculosTR()
                {
                    CodigoFcv = fcvInt.Codigo, CodigoVeiculo = fcvInt.CodigoVeiculo, IdentificadorVeiculo = fcvInt.IdentificadorVeiculo
                } };

                tran.HashSetAsync(RedisNameSpace.Fcv, fcvInt.Codigo.ToString(), fcvInt);

                ppr.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.PercentualPrevisao + fcvInt.Codigo, x.Codigo.ToString(), x);
                });

                lv.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.FcvsVeiculo + x.IdentificadorVeiculo, x.CodigoFcv.ToString(), x);
                });

                lt.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.TerminaisFcv + x.CodigoLinhasTabelas, x.Codigo.ToString(), x);
                    // Stops go into a hash named from both the table code and the terminal code,
                    // with the stop code as field. A null stop list is skipped.
                    if (x.ListaLinhaTerminalPontoOnibus != null)
                        x.ListaLinhaTerminalPontoOnibus.ForEach(y =>
                        {
                            tran.HashSetAsync(RedisNameSpace.PontoOnibusTerminaisFcv(x.CodigoLinhasTabelas, x.Codigo),
                                y.Codigo.ToString(), y);
                        });
                });

                // Lines are written to one shared hash keyed by line code. For a line shared by
                // several records, the last record written determines the stored value.
                lin.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.Linha, x.Codigo.ToString(), x);
                });

                enlace.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.Enlace + x.CodigoLinha, x.Codigo.ToString(), x);
                });

                tran.HashSetAsync(RedisNameSpace.FcvsMotoristas, fcvInt.Codigo.ToString(), lmot);
                tran.HashSetAsync(RedisNameSpace.FcvsCobradores, fcvInt.Codigo.ToString(), lcob);
                tran.HashSetAsync(RedisNameSpace.FcvsVeiculoFcv, fcvInt.Codigo.ToString(), lvei);

                // SendRedisMQFcv uses the returned flag to decide whether to announce the record;
                // SendRedisFcv ignores it.
                bool commited = tran.ExecuteTransaction();
                _log.Log("<-- add redis fvc codigo = " + fcvInt.Codigo);
                return commited;
            }
            catch (Exception ex)
            {
                _log.Error(ex, "PersistenceRedisFcv - ltInt");
                return false;
            }
        }

        /// <summary>
        /// Stores each reloaded record in Redis without publishing anything.
        /// </summary>
        private void SendRedisFcv()
        {
            // The count is taken once, so only items present now are processed. Each item is
            // peeked, handled, and dequeued in finally, so a failing item is still removed and
            // never retried. Most senders below use the same pattern.
            int qtd = _filaFcvsRecargaEvCargaInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    LinhaTabelaTR fcvInt = _filaFcvsRecargaEvCargaInt.Peek();
                    PersistenceRedisFcv(fcvInt);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisFcv - ltInt");
                }
                finally
                {
                    _filaFcvsRecargaEvCargaInt.Dequeue();
                }
            }
        }

        private void SendRedisMQFcv()
        {
            int qtd = _filaFcvsEvCargaInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    LinhaTabelaTR fcvInt = _filaFcvsEvCargaInt.Peek();
                    // Only a committed record is announced, and the message carries only its code.
                    bool commited = PersistenceRedisFcv(fcvInt);
                    if (commited)
                    {
                        NewProducerTopicAndSendMsg<FcvSend>(Cfg.ActiveMq.ActiveMQ_NovaFcv, new FcvSend()
                        {
                            Codigo = fcvInt.Codigo
                        });
                    }
                    _log.Log("<-- add redis fvc codigo = " + fcvInt.Codigo);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisMQFcv - ltInt");
                }
                finally
                {
                    _filaFcvsEvCargaInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Stores each history record in the HistoricoAtualizacao hash with the table code as
        /// field. On commit it publishes that code as CodigoFcv.
        /// </summary>
        private void SendRedisMQHistoricoAtualizacao()
        {
            int qtd = _filaHistoricoAtualizacaoInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    LinhasHistoricoAtualizacaoTR h = _filaHistoricoAtualizacaoInt.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> add redis historico Atualizacao CodigoLinhaTabela = " + h.CodigoLinhaTabela);
                    tran.HashSetAsync(RedisNameSpace.HistoricoAtualizacao, h.CodigoLinhaTabela.ToString(), h);
                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {
                        NewProducerTopicAndSendMsg<HistoricoAtuSend>(Cfg.ActiveMq.ActiveMQ_AtualizacaoHistorico, new HistoricoAtuSend()
                        {
                            CodigoFcv = h.CodigoLinhaTabela
                        });
                    }

                    _log.Log("<-- add redis historico Atualizacao CodigoLinhaTabela = " + h.CodigoLinhaTabela);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisMQHistoricoAtualizacao");
                }
                finally
                {
                    _filaHistoricoAtualizacaoInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Sends the whole batch in one transaction with at most one message, whose body is an
        /// empty string. Items sharing a CodigoVeiculo write the same field, so the last of them in
        /// the queue is what stays in Redis.
        /// </summary>
        private void SendRedisMQVorCarga()
        {
            try
            {
                
                RedisTransaction tran = _redis.GetTransaction();
                List<VeiculosOpRealizadasTR> vors = _filaVorCargaTRInt.ToList();
                _log.Log("--> add redis vor carga count = " + vors.Count);

                vors.ForEach(x =>
                {
                    tran.HashSetAsync(RedisNameSpace.VeiculosOperacoes, x.CodigoVeiculo.ToString(), x);
                });

                bool commited = tran.ExecuteTransaction();
                if (commited)
                {
                    this.NewProducerTopicAndSendMsg<string>(Cfg.ActiveMq.ActiveMQ_VeiculosOperacoesCarga, "");
                }

                _log.Log("<-- add redis vor carga count = " + vors.Count);
            }
            catch (Exception ex)
            {
                _log.Error(ex, "SendRedisMQVorCarga");
            }
            finally
            {
                // The queue is cleared whether the transaction committed, failed or threw, so the
                // batch is not retried.
                _filaVorCargaTRInt.Clear();
            }
        }

        /// <summary>
        /// Per-vehicle update using the same VeiculosOperacoes hash as the batch load, so it
        /// overwrites that vehicle's entry. On commit the vehicle code is published.
        /// </summary>
        private void SendRedisMQVorAtu()
        {
            int qtd = _filaVorAtualizacaoTRInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    VeiculosOpRealizadasTR _vorTR = _filaVorAtualizacaoTRInt.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> add redis vor Atua CodigoVeiculo = " + _vorTR.CodigoVeiculo);
                    tran.HashSetAsync(RedisNameSpace.VeiculosOperacoes, _vorTR.CodigoVeiculo.ToString(), _vorTR);
                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {                        
                        NewProducerTopicAndSendMsg<VeiculoOperacaoSend>(Cfg.ActiveMq.ActiveMQ_VeiculosOperacoesAtu, new VeiculoOperacaoSend()
                        {
                            CodigoVeiculo = _vorTR.CodigoVeiculo
                        });
                    }
                    _log.Log("<-- add redis vor Atua CodigoVeiculo = " + _vorTR.CodigoVeiculo);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisMQVorAtu");
                }
                finally
                {
                    _filaVorAtualizacaoTRInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Writes a single stop into the hash named from its table and terminal codes, the same
        /// hash that PersistenceRedisFcv fills during a full load. The update replaces that stop's
        /// field when the codes match.
        /// </summary>
        private void SendRedisMQPtoBusAtualizacao()
        {
            int qtd = _filaPtoBusAtuInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    LinhaTerminalPontoOnibusTR ltPto = _filaPtoBusAtuInt.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> add redis ptoBus Atualizacao CodigoLinhaTabela = " + ltPto.CodigoLinhaTabela);
                    tran.HashSetAsync(RedisNameSpace.PontoOnibusTerminaisFcv(ltPto.CodigoLinhaTabela, ltPto.CodigoLinhaTerminal),
                        ltPto.Codigo.ToString(), ltPto);
                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {
                        // The message carries the table, terminal and stop codes, which identify
                        // the hash and field just written.
                        PtoBusAtuSend ptoBusAtualiza = new PtoBusAtuSend()
                        {
                            CodigoFcv = ltPto.CodigoLinhaTabela, CodigoTerminal = ltPto.CodigoLinhaTerminal, Codigo = ltPto.Codigo
                        };
                        NewProducerTopicAndSendMsg<PtoBusAtuSend>(Cfg.ActiveMq.ActiveMQ_AtualizacaoPtoBus, ptoBusAtualiza);
                    }
                    _log.Log("<-- add redis ptoBus Atualizacao CodigoLinhaTabela  = " + ltPto.CodigoLinhaTabela);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisMQPtoBusAtualizacao");
                }
                finally
                {
                    _filaPtoBusAtuInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Shared sender for the four terminal-change queues. Each record overwrites its Fcv entry
        /// and its terminal entries, and on commit the record code and its CodigoTerminalVigente
        /// are published on TopicoMQ. Bus stops, lines and enlaces in Redis are left as they are.
        /// </summary>
        private void SendRedisMQFcvAtualizaTerminal(Queue<LinhaTabelaTR> _fila, string TopicoMQ, bool FcvAtualizacao)
        {
            int qtd = _fila.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    LinhaTabelaTR fcvInt = _fila.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> add redis fvc Atualizacao codigo = " + fcvInt.Codigo);
                    List<LinhasTerminaisTR> lt = fcvInt.Terminais.ToList();

                    tran.HashSetAsync(RedisNameSpace.Fcv, fcvInt.Codigo.ToString(), fcvInt);
                    // Only the troca enlace queue passes true, which adds the record's
                    // FcvAtualizacao value to its own hash under the record code.
                    if (FcvAtualizacao)
                        tran.HashSetAsync(RedisNameSpace.FcvAtualizacao, fcvInt.Codigo.ToString(), fcvInt.FcvAtualizacao);

                    lt.ForEach(x =>
                    {
                        tran.HashSetAsync(RedisNameSpace.TerminaisFcv + x.CodigoLinhasTabelas, x.Codigo.ToString(), x);
                    });

                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {
                        TrocaRegistroTerminalSend _t = new TrocaRegistroTerminalSend()
                        {
                            CodigoFcv = fcvInt.Codigo, CodigoTerminal = fcvInt.CodigoTerminalVigente
                        };
                        this.NewProducerTopicAndSendMsg<TrocaRegistroTerminalSend>(TopicoMQ, _t);
                    }

                    _log.Log("<-- add redis fvc Atualizacao codigo = " + fcvInt.Codigo);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisFcvAtualizacao");
                }
                finally
                {
                    // Dequeues from the queue object passed in, which is the same object the field
                    // holds, so the field's queue is drained.
                    _fila.Dequeue();
                }
            }
        }

        /// <summary>
        /// Stores each inconformidade in a hash named from its CodigoLinha, with
        /// CodigoAlarmeVeiculo as field. On commit both codes are published, with CodigoLinha sent
        /// as CodigoFcv.
        /// </summary>
        private void SendRedisInconformidades()
        {
            int qtd = _filaInconformidadesInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    InconformidadesTR inconf = _filaInconformidadesInt.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> add redis inconformidades codigo = " + inconf.CodigoAlarmeVeiculo);
                    tran.HashSetAsync(RedisNameSpace.InconformidadesFcv + inconf.CodigoLinha, inconf.CodigoAlarmeVeiculo.ToString(),
                        inconf);
                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {
                        this.NewProducerTopicAndSendMsg<InconformidadeSend>(Cfg.ActiveMq.ActiveMQ_NovaInconformidade, new InconformidadeSend()
                        {
                            Codigo = inconf.CodigoAlarmeVeiculo, CodigoFcv = inconf.CodigoLinha
                        });
                    }

                    _log.Log("<-- add redis inconformidades codigo = " + inconf.CodigoAlarmeVeiculo);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisInconformidades");
                }
                finally
                {
                    _filaInconformidadesInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Despite its log text, this sender does not touch Redis. It logs both code lists and
        /// publishes the whole record on the carregamento topic.
        /// </summary>
        private void SendFcvsPksCaregamento()
        {
            int qtd = _filaFcvsPksCarregamentoInt.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    FcvsPksCarregamentoTR fcv = _filaFcvsPksCarregamentoInt.Peek();
                    _log.Log("--> add redis FcvsPksCarregamentoInt");
                    _log.Log("fcv.Carregadas = " + string.Join(", ", fcv.Carregadas));
                    _log.Log("fcv.Atualizadas = " + string.Join(", ", fcv.Atualizadas));
                    this.NewProducerTopicAndSendMsg<FcvsPksCarregamentoTR>(Cfg.ActiveMq.ActiveMQ_FcvsPksCarregamento, fcv);
                    _log.Log("<-- add redis FcvsPksCarregamentoInt");
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendFcvsPksCaregamento");
                }
                finally
                {
                    _filaFcvsPksCarregamentoInt.Dequeue();
                }
            }
        }

        /// <summary>
        /// Deletes a record's Redis entries in one transaction and, on commit, republishes the
        /// removal request on the ActiveMQ_RemoverFcv topic.
        /// </summary>
        private void SendRedisFcvRemover()
        {
            int qtd = _filaFCvsRemover.Count;
            for (int i = 0; i < qtd; i++)
            {
                try
                {
                    FcvRemover fcvremo = _filaFCvsRemover.Peek();
                    RedisTransaction tran = _redis.GetTransaction();
                    _log.Log("--> remover redis fcv codigo = " + fcvremo.CodigoFcv);
                    // Fields under the record code are removed from the Fcv, cobradores,
                    // motoristas, vehicle and FcvAtualizacao hashes. Whole hashes named with the
                    // code are dropped for terminals, percentages and inconformidades.
                    tran.HashDeleteAsync(RedisNameSpace.Fcv, fcvremo.CodigoFcv.ToString());
                    tran.HashDeleteAsync(RedisNameSpace.FcvsCobradores, fcvremo.CodigoFcv.ToString());
                    tran.HashDeleteAsync(RedisNameSpace.FcvsMotoristas, fcvremo.CodigoFcv.ToString());
                    tran.HashDeleteAsync(RedisNameSpace.FcvsVeiculoFcv, fcvremo.CodigoFcv.ToString());
                    tran.HashDeleteAsync(RedisNameSpace.FcvAtualizacao, fcvremo.CodigoFcv.ToString());
                    tran.KeyDeleteAsync(RedisNameSpace.TerminaisFcv + fcvremo.CodigoFcv);
                    tran.KeyDeleteAsync(RedisNameSpace.PercentualPrevisao + fcvremo.CodigoFcv);
                    tran.KeyDeleteAsync(RedisNameSpace.InconformidadesFcv + fcvremo.CodigoFcv);
                    // The vehicle link is removed from the hash named by the vehicle identifier;
                    // this is the only delete that uses that identifier. Line, enlace and stop
                    // hashes are not touched here.
                    tran.HashDeleteAsync(RedisNameSpace.FcvsVeiculo + fcvremo.IdentificadorVeiculo, fcvremo.CodigoFcv.ToString());
                    bool commited = tran.ExecuteTransaction();
                    if (commited)
                    {
                        this.NewProducerTopicAndSendMsg<FcvRemover>(Cfg.ActiveMq.ActiveMQ_RemoverFcv, fcvremo);
                    }

                    _log.Log("<-- remover redis fcv codigo = " + fcvremo.CodigoFcv);
                }
                catch (Exception ex)
                {
                    _log.Error(ex, "SendRedisFcvRemover");
                }
                finally
                {
                    _filaFCvsRemover.Dequeue();
                }
            }
        }
    }
}
