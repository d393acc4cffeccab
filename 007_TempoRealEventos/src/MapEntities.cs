/*
 * Turns data-access entities for the real-time module into their "TR" counterparts. The entities
 * include line tables, terminals, enlaces with their itinerary points, bus stops and detours,
 * forecast percentages, vehicles, crew, alarms and FCV load records. Each method takes one source
 * object and returns a newly built target. The methods share no state, so they can be called in
 * any order and from any thread. Nullable source fields are handled in one of two ways: `.Value`
 * requires the field to be set and throws `InvalidOperationException` when it is empty, while
 * `GetValueOrDefault()` silently substitutes the type's default, such as 0.
 */
using DataAcces.Entidades.Alarme;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using Dalnolia.Core.Utils.Extensions;
using Dalnolia.Core.Utils.Methods;
using System;
using System.Collections.Generic;
using TempoRealEventos.Entities.Cadastro;
using TempoRealEventos.Entities.Fcvs;

namespace TempoRealEventos
{
    public static class MapEntities
    {
        /// <summary>
        /// Builds a LinhaTabelaTR from a LinhaTabela, copying scheduling, vehicle, trip-count and
        /// terminal data. DATA_EXECUCAO, DATA_HORA_FIM_PREVISTO and DATA_HORA_INICIO must be set,
        /// because they are read with `.Value`. `linha.ControladorLinha` must be non-null, because
        /// three fields are read from it. Missing trip counts become 0, and a missing CODIGO_LINHA
        /// becomes 0.
        /// </summary>
        public static LinhaTabelaTR ConverterLt(LinhaTabela linha)
        {
            LinhaTabelaTR lt = new LinhaTabelaTR();
            lt.Codigo = linha.CODIGO;
            lt.CodigoLinha = linha.CODIGO_LINHA.GetValueOrDefault();
            lt.CodigoVeiculo = linha.CodigoVeiculo;
            lt.DataExecucao = linha.DATA_EXECUCAO.Value;
            lt.DataHoraAtivacao = linha.DATA_HORA_ATIVACAO;
            lt.DataHoraFimPrevisto = linha.DATA_HORA_FIM_PREVISTO.Value;
            lt.DataHoraFimRealizado = linha.DATA_HORA_FIM_REALIZADO;
            lt.DataHoraInicio = linha.DATA_HORA_INICIO.Value;
            lt.DescricaoLinha = linha.DESCRICAO_LINHA;
            lt.IdentificadorJornada = linha.IDENTIFICADOR_JORNADA;
            lt.IdentificadorLinha = linha.IDENTIFICADOR_LINHA;
            lt.IdentificadorTabela = linha.IDENTIFICADOR_TABELA;
            lt.IdentificadorVeiculo = linha.IdentificadorVeiculo;
            // A null VIAGENS yields 0. For example, a line table with no trip count shows Viagens
            // = 0 rather than failing.
            lt.Viagens = linha.VIAGENS.HasValue ? linha.VIAGENS.Value : 0;
            lt.ViagensPrevistaReal = linha.VIAGENS_PREVISTAS_REAL.HasValue ? linha.VIAGENS_PREVISTAS_REAL.Value : 0;
            lt.ViagensRealizada = linha.VIAGENS_REALIZADAS.HasValue ? linha.VIAGENS_REALIZADAS.Value : 0;
            lt.TipoVeiculo = linha.TIPO_VEICULO;
            lt.IdentificadorVeiculo = linha.IdentificadorVeiculo;
            // The current terminal, the inside-terminal flag and the next terminal all come from
            // the ControladorLinha navigation object rather than from LinhaTabela columns, so that
            // object has to be loaded before conversion.
            lt.CodigoTerminalVigente = linha.ControladorLinha.CodigoTerminalVigente;
            lt.LinhaTabelaGuid = linha.LinhaTabelaGuid;
            lt.ViagensPrevistaReal = linha.VIAGENS_PREVISTAS_REAL.GetValueOrDefault();
            lt.ViagensRealizada = linha.VIAGENS_REALIZADAS.GetValueOrDefault();
            lt.PainelInfoDentroTerminal = linha.PainelInfoDentroTerminal;
            lt.PainelInfoDentroTerminalCodigo = linha.PainelInfoDentroTerminalCodigoGrupoEntidade;
            lt.DataHoraInsercao = linha.DATA_HORA_INSERCAO;
            lt.LinhaAtivaQuadroSinotico = linha.LinhaAtivaQuadroSinotico;
            lt.DentroTerminal = linha.ControladorLinha.DentroTerminal;
            lt.CodigoProximoTerminal = linha.ControladorLinha.CodigoTerminalProximo;

            lt.CodigoOperacao = linha.CODIGO_OPERACAO;
            lt.StatusIntegracao = linha.STATUS_INTEGRACAO;

            return lt;
        }

        /// <summary>
        /// Produces the same result as ConverterLt and also attaches a LinhaTabelaAtualizacaoTR.
        /// That object carries only the current terminal code, which is the same value already
        /// placed in `lt.CodigoTerminalVigente`. The method inherits all of ConverterLt's
        /// preconditions.
        /// </summary>
        public static LinhaTabelaTR ConverterLtTrocaEnlace(LinhaTabela linha)
        {
            LinhaTabelaTR lt = ConverterLt(linha);            
            lt.FcvAtualizacao = new LinhaTabelaAtualizacaoTR() { CodigoTerminalVigente = linha.ControladorLinha.CodigoTerminalVigente };
            return lt;
        }

        /// <summary>
        /// Maps a LinhaTerminal to LinhasTerminaisTR, including planned and actual arrival and
        /// departure times, early, late, annulled, suppressed and planning-break flags, and the
        /// enlace code. Latitude and longitude are not read from the terminal record itself. They
        /// come from a lookup keyed by the terminal's LINHA and CODIGO_GRUPO_ENTIDADE.
        /// </summary>
        public static LinhasTerminaisTR ConverterTerminais(LinhaTerminal terminal)
        {
            // The lookup runs before the object initializer, so its result is available for the
            // Latitude and Longitude properties at the end of the initializer.
            GLatLng point = LatLngTerminalLinha.GetLatLngTerminalLinha(terminal.LINHA, terminal.CODIGO_GRUPO_ENTIDADE);
            LinhasTerminaisTR trm = new LinhasTerminaisTR()
                {
                    Codigo = terminal.CODIGO,
                    CodigoGrupoEntidade = terminal.CODIGO_GRUPO_ENTIDADE,
                    CodigoLinhasTabelas = terminal.CODIGO_LINHAS_TABELAS,
                    DescricaoTerminal = terminal.DESCRICAO_TERMINAL,
                    HoraPrevistaChegada = terminal.HORA_PREVISTA_CHEGADA,
                    HoraPrevistaSaida = terminal.HORA_PREVISTA_SAIDA,
                    HoraRealizadaChegada = terminal.HORA_REALIZADA_CHEGADA,
                    HoraRealizadaSaida = terminal.HORA_REALIZADA_SAIDA,
                    IdentificadorItinerario = terminal.IDENTIFICADOR_ITINERARIO,
                    IdentificadorProximoTerminal = terminal.IDENTIFICADOR_PROXIMO_TERMINAL,
                    IdentificadorTerminal = terminal.IDENTIFICADOR_TERMINAL,
                    CodigoLinha = terminal.CODIGO_LINHA,
                    IdentificadorLinha = terminal.IDENTIFICADOR_LINHA,
                    DescricaoLinha = terminal.DESCRICAO_LINHA,
                    DistanciaEnlace = terminal.DISTANCIA_ENLACE,
                    chegadaAdiantada = terminal.ChegadaAdiantada,
                    chegadaAtrasada = terminal.ChegadaAtrasada,
                    saidaAdiantada = terminal.SaidaAdiantada,
                    saidaAtrasada = terminal.SaidaAtrasada,
                    ChegadaAnulada = terminal.ChegadaAnulada,
                    SaidaAnulada = terminal.SaidaAnulada,
                    ChegadaSuprimida = terminal.ChegadaSuprimida,
                    SaidaSuprimida = terminal.SaidaSuprimida,
                    ChegadaQuebraPlanejamento = terminal.ChegadaQuebraPlanejamento,
                    SaidaQuebraPlanejamento = terminal.SaidaQuebraPlanejamento,
                    CodigoOperacao = terminal.CODIGO_OPERACAO,
                    TerminalAvulso = terminal.TERMINAL_AVULSO.ToSBool(),
                    VelociadeMedia = terminal.VELOCIDADE_MEDIA,
                    CodigoLinhaEnlace = terminal.LinhasEnlaceItinerarios.CODIGO,
                    Latitude = point.Lat,
                    Longitude = point.Lng
                };
            return trm;
        }

        /// <summary>
        /// Copies only the code, description and identifier of a Linha into a LinhaTR.
        /// </summary>
        public static LinhaTR ConvertLinha(Linha l)
        {
            LinhaTR linha = new LinhaTR()
            {
                Codigo = l.CODIGO,
                Descricao = l.DESCRICAO,
                Identificador = l.IDENTIFICADOR,
            };
            return linha;
        }

        /// <summary>
        /// Maps an enlace to LinhaEnlaceTR. CODIGOLINHA, the start and end terminal codes and
        /// DistanciaTotalMetros are read with `.Value`, so they must all be set. The four early and
        /// late arrival and departure tolerances fall back to 0 when null.
        /// </summary>
        public static LinhaEnlaceTR ConverterEnlace(LinhasEnlaceItinerarios enl)
        {
            LinhaEnlaceTR enlace = new LinhaEnlaceTR()
            {
                Codigo = enl.CODIGO,
                CodigoLinha = enl.CODIGOLINHA.Value,
                CodigoTerminalFim = enl.CodigoTerminalFim.Value,
                CodigoTerminalInicio = enl.CodigoTerminalInicio.Value,
                Descricao = enl.DESCRICAO,
                DistanciaTotalMetros = enl.DistanciaTotalMetros.Value,
                Identificador = enl.IDENTIFICADOR,
                Plataforma = enl.PLATAFORMA,
                ToleranciaChegadaAdiantada = enl.TOLERANCIA_CHEG_ADIANTADA.GetValueOrDefault(),
                ToleranciaChegadaAtrasada = enl.TOLERANCIA_CHEG_ATRASADA.GetValueOrDefault(),
                ToleranciaSaidaAdiantada = enl.TOLERANCIA_SAIDA_ADIANTADA.GetValueOrDefault(),
                ToleranciaSaidaAtrasada = enl.TOLERANCIA_SAIDA_ATRASADA.GetValueOrDefault()
            };
            return enlace;
        }

        /// <summary>
        /// Keeps only the operation code and vehicle code of a VeiculosOperacaoRealizada.
        /// </summary>
        public static VeiculosOpRealizadasTR ConverterVor(VeiculosOperacaoRealizada vor)
        {
            VeiculosOpRealizadasTR vorREl = new VeiculosOpRealizadasTR()
            {
                CodigoOperacao = vor.CODIGO_OPERACAO,
                CodigoVeiculo = vor.CODIGO_VEICULO
            };
            return vorREl;
        }

        /// <summary>
        /// Builds a history update entry for a line table. The line-table code is supplied by the
        /// caller rather than read from `historico`. Position, speed, terminal and stop references,
        /// percentage distance and the arrival forecast with its inconformity are copied from the
        /// HistoricoBusNet record.
        /// </summary>
        public static LinhasHistoricoAtualizacaoTR ConverterHistoricoAtualizacao(Int32 codigoLinhaTabela, HistoricoBusNet historico)
        {
            LinhasHistoricoAtualizacaoTR novoHistorico = new LinhasHistoricoAtualizacaoTR()
            {
                CodigoLinhaTabela = codigoLinhaTabela,
                DataHora = historico.DataHora,
                Latitude = historico.Latitude,
                Longitude = historico.Longitude,
                Velocidade = historico.Velocidade,
                CodigoRegistroTerminal = historico.CodigoRegistroTerminal,
                CodigoPontoOnibus = historico.CodigoPontoOnibus,
                DistanciaPercentual = historico.DistanciaPercentual,
                DataHoraPrevisaoChegada = historico.DataHoraPrevisaoChegada,
                InconformidadePrevisaoChegada = historico.InconformidadePrevisaoChegada
            };

            return novoHistorico;
        }

        /// <summary>
        /// Maps one itinerary coordinate of an enlace. Every field except DistanciaPercentual is
        /// copied unchanged.
        /// </summary>
        public static LinhaEnlaceItinerarioTR ConverterIti(LinhasEnlaceItinerariosCoordenadas it)
        {
            LinhaEnlaceItinerarioTR itinerario = new LinhaEnlaceItinerarioTR()
            {
                Codigo = it.CODIGO,
                CodigoEnlace = it.CODIGOENLACE,
                Latitude = it.LATITUDE,
                Longitude = it.LONGITUDE,
                Distancia = it.DISTANCIA,
                DistanciaPercentual = System.Math.Round((double)it.DISTANCIAPERCENTUAL, 3),
                Sequencia = it.SEQUENCIA,
                CalculaTempo = it.CALCULA_TEMPO

            };
            return itinerario;
        }

        /// <summary>
        /// Maps a bus stop on an enlace. The description is taken from the related entity's
        /// VALOR_STRING, so `pto.entidade` must be loaded. A null distance or sequence becomes 0,
        /// and a null percentage is treated as 0 before rounding to 3 decimals.
        /// </summary>
        public static LinhaEnlacePontoOnibusTR ConverterPtoOnibus(LinhasEnlacesPontosOnibus pto)
        {
            LinhaEnlacePontoOnibusTR ptoOnibus = new LinhaEnlacePontoOnibusTR()
            {
                Codigo = pto.CODIGO,
                CodigoEnlace = pto.CODIGOENLACE,
                CodigoGrupoEntidade = pto.CODIGOGRUPOENTIDADE,
                Descricao = pto.entidade.VALOR_STRING,
                Distancia = pto.DISTANCIA.GetValueOrDefault(),
                DistanciaPercentual = System.Math.Round(pto.DISTANCIA_PERCENTUAL.GetValueOrDefault(), 3),
                Sequencia = pto.SEQUENCIA.GetValueOrDefault()
            };
            return ptoOnibus;
        }

        /// <summary>
        /// Maps a detour on an enlace. A null start or end point code becomes 0, so a result of 0
        /// cannot be told apart from a detour with no point recorded.
        /// </summary>
        public static LinhaEnlaceDesvioTR ConverterDesvio(LinhasEnlacesDesvios desv)
        {
            LinhaEnlaceDesvioTR desvio = new LinhaEnlaceDesvioTR()
            {
                Codigo = desv.CODIGO,
                CodigoEnlace = desv.CODIGO_ENLACE,
                CodigoPontoInicial = desv.CODIGO_PONTO_INICIAL.GetValueOrDefault(),
                CodigoPontoFinal = desv.CODIGO_PONTO_FINAL.GetValueOrDefault()
            };
            return desvio;
        }

        /// <summary>
        /// Maps one point of a detour route. Null coordinates, distance and sequence become 0. The
        /// percentage distance is rounded to 3 decimals, as in ConverterIti and ConverterPtoOnibus.
        /// </summary>
        public static LinhaEnlaceDesvioItiTR ConverterDesvioIti(LinhasEnlacesDesviosPontos desvpto)
        {
            LinhaEnlaceDesvioItiTR desvioIti = new LinhaEnlaceDesvioItiTR()
            {
                Codigo = desvpto.CODIGO,
                CodigoDesvio = desvpto.CODIGO_DESVIO.GetValueOrDefault(),
                Latitude = desvpto.LATITUDE.GetValueOrDefault(),
                Longitude = desvpto.LONGITUDE.GetValueOrDefault(),
                Distancia = desvpto.DISTANCIA.GetValueOrDefault(),
                DistanciaPercentual = System.Math.Round(desvpto.DISTANCIA_PERCENTUAL.GetValueOrDefault(), 3),
                Sequencia = desvpto.SEQUENCIA.GetValueOrDefault(),
                CalculaTempo = desvpto.CALCULA_TEMPO
            };
            return desvioIti;
        }

        /// <summary>
        /// Maps a forecast-percentage record keyed by line, table and journey IDs together with the
        /// enlace code and the origin and destination groups. A null planned departure, planned
        /// arrival or last-used time is replaced by the default value of its type.
        /// </summary>
        public static PercentualPrevisaoFcvTR ConverterPercentPrev(LinhasFcvsPercentualPrevisao percprev)
        {
            PercentualPrevisaoFcvTR fcv = new PercentualPrevisaoFcvTR()
            {
                Codigo = percprev.CODIGO,
                IdLinha = percprev.ID_LINHA,
                IdTabela = percprev.ID_TABELA,
                IdJornada = percprev.ID_JORNADA,
                CodigoEnlace = percprev.CODIGO_ENLACE,
                EnlaceOrigemGrupo = percprev.ENLACE_ORIGEM_GRUPO,
                EnlaceDestinoGrupo = percprev.ENLACE_DESTINO_GRUPO,
                EnlaceIdentificador = percprev.ENLACE_IDENTIFICADOR,
                TermOrigemHoraSaidaPrev = percprev.TERM_ORIGEM_HORA_SAIDA_PREV.GetValueOrDefault(),
                TermDestinoHoraChegadaPrev = percprev.TERM_DESTINO_HORA_CHEGADA_PREV.GetValueOrDefault(),
                TempoUltimoUtilizado = percprev.TEMPO_ULTIMO_UTILIZADO.GetValueOrDefault()
            };
            return fcv;
        }

        /// <summary>
        /// Links a line terminal to an enlace bus stop. A null realized passage or stop time yields
        /// the default value of the type instead of null.
        /// </summary>
        public static LinhaTerminalPontoOnibusTR ConverteLinhaTerminalPontoOnibus(LinhaTerminalPontoOnibus x)
        {
            LinhaTerminalPontoOnibusTR i = new LinhaTerminalPontoOnibusTR()
            {
                Codigo = x.CODIGO,
                CodigoLinhaTerminal = x.CODIGO_LINHA_TERMINAL,
                CodigoLinhaEnlacePtoOnibus = x.CODIGO_LINHA_ENL_PONTO_ONIBUS,
                DataHoraRealizadaPassagem = x.HORA_REALIZADA_PASSAGEM.GetValueOrDefault(),
                DataHoraRealizadaParada = x.HORA_REALIZADA_PARADA.GetValueOrDefault()
            };
            return i;
        }

        /// <summary>
        /// Copies a vehicle assignment to a line table. DATA_HORA_INICIO and DATA_HORA_FIM are
        /// assigned directly, without defaulting.
        /// </summary>
        public static VeiculosLinhasTabelasTR ConverterVeiculo(LinhaTabelaVeiculo x)
        {
            VeiculosLinhasTabelasTR veiculo = new VeiculosLinhasTabelasTR()
            {
                Codigo = x.CODIGO,
                CodigoVeiculo = x.CODIGO_VEICULO,
                CodigoLinhaTabela = x.CODIGO_LINHA_TABELA,
                IdentificadorVeiculo = x.IDENTIFICADOR_VEICULO,
                DataHoraFim = x.DATA_HORA_FIM,
                DataHoraInicio = x.DATA_HORA_INICIO
            };
            return veiculo;
        }

        /// <summary>
        /// Maps the collector assigned to a line table. A null planned entry or exit time is
        /// replaced by the type's default.
        /// </summary>
        public static LinhasCobradoresTR ConverterCobradores(LinhaCobrador x)
        {
            LinhasCobradoresTR c = new LinhasCobradoresTR()
            {
                CodigoLinhaTabela = x.CODIGO_LINHAS_TABELAS,
                Identificador = x.IDENTIFICADOR_COBRADOR,
                EntradaPrevista = x.ENTRADA_PREVISTA.GetValueOrDefault(),
                DescricaoCobrador = x.DESCRICAO_COBRADOR,
                SaidaPrevista = x.SAIDA_PREVISTA.GetValueOrDefault()
            };
            return c;
        }

        /// <summary>
        /// Same mapping as ConverterCobradores but for the driver, using the
        /// IDENTIFICADOR_MOTORISTA and DESCRICAO_MOTORISTA fields.
        /// </summary>
        public static LinhasMotoristaTR ConverterMotorista(LinhaMotorista x)
        {
            LinhasMotoristaTR m = new LinhasMotoristaTR()
            {
                CodigoLinhaTabela = x.CODIGO_LINHAS_TABELAS,
                Identificador = x.IDENTIFICADOR_MOTORISTA,
                EntradaPrevista = x.ENTRADA_PREVISTA.GetValueOrDefault(),
                DescricaoMotorista = x.DESCRICAO_MOTORISTA,
                SaidaPrevista = x.SAIDA_PREVISTA.GetValueOrDefault()               
            };
            return m;
        }

        /// <summary>
        /// Maps a forecast itinerary entry. A null enlace or detour code becomes 0, and a null hour
        /// takes the default value of its type. Unlike the itinerary and detour converters,
        /// DISTANCIA_PERCENTUAL is copied without rounding.
        /// </summary>
        public static PercentualPrevisaoFcvItinararioTR ConverterPercentPrevIti(LinhasFcvsPercentualPrevisaoIti iti)
        {
            PercentualPrevisaoFcvItinararioTR fi = new PercentualPrevisaoFcvItinararioTR();
            fi.Codigo = iti.CODIGO;
            fi.CodigoEnlace = iti.CODIGO_ENLACE.GetValueOrDefault();
            fi.CodigoDesvio = iti.CODIGO_DESVIO.GetValueOrDefault();
            fi.DistanciaPercentual = iti.DISTANCIA_PERCENTUAL;
            fi.CodigoLinhasFCVs = iti.CODIGO_LINHAS_FCVS;
            fi.Hora = iti.HORA.GetValueOrDefault();
            fi.Tempo = iti.TEMPO;
            return fi;
        }

        /// <summary>
        /// Copies an alarm notice field by field into InconformidadesTR, including its Adicionais
        /// and its originating rule, with no defaulting or conversion.
        /// </summary>
        public static InconformidadesTR ConverterInconformidades(TAvisoNovosAlarmes alarm){
            InconformidadesTR i = new InconformidadesTR(){
                CodigoAlarmeVeiculo = alarm.CodigoAlarmeVeiculo,
                DescricaoAlarme = alarm.DescricaoAlarme,
                DataHora = alarm.DataHora,
                Latitude = alarm.Latitude,
                Longitude = alarm.Longitude,
                CodigoLinha = alarm.CodigoLinha,
                CodigoAlarmeEvento = alarm.CodigoAlarmeEvento,
                CodigoDispositivo = alarm.CodigoDispositivo,
                CodigoEmpresa = alarm.CodigoEmpresa,
                CodigoVeiculo = alarm.CodigoVeiculo,
                Velocidade = alarm.Velocidade,
                Status = alarm.Status,
                CodigoRegistroTerminal = alarm.CodigoRegistroTerminal,
                CodigoRegistroTerminalOcorrencia = alarm.CodigoRegistroTerminalOcorrencia,
                RegraOrigem = alarm.RegraOrigem,
                Adicionais = alarm.Adicionais
            };
            return i;
        }

        /// <summary>
        /// Creates an empty FcvsPksCarregamentoTR and appends the elements of the source's
        /// Carregadas and Atualizadas collections. The target collections must already exist after
        /// construction, or the AddRange calls fail.
        /// </summary>
        public static FcvsPksCarregamentoTR ConvertFcvPksCarregamento(FcvsPksCarregamento fcvs)
        {
            FcvsPksCarregamentoTR entidade = new FcvsPksCarregamentoTR();
            entidade.Carregadas.AddRange(fcvs.Carregadas);
            entidade.Atualizadas.AddRange(fcvs.Atualizadas);
            return entidade;
        }

        /// <summary>
        /// Reduces a LinhaTabela to only its code and vehicle identifier, the two values an
        /// FcvRemover carries.
        /// </summary>
        public static FcvRemover ConvertFcvRemover(LinhaTabela fcv)
        {
            FcvRemover entidade = new FcvRemover();
            entidade.CodigoFcv = fcv.CODIGO;
            entidade.IdentificadorVeiculo = fcv.IdentificadorVeiculo;
            return entidade;
        }

        /// <summary>
        /// Takes the same two values as ConvertFcvRemover, the LinhaTabela code and vehicle
        /// identifier, but places them in a FcvControleMemRedis object.
        /// </summary>
        public static FcvControleMemRedis ConvertFcvControleMemRedis(LinhaTabela fcv)
        {
            FcvControleMemRedis entidade = new FcvControleMemRedis();
            entidade.Codigo = fcv.CODIGO;
            entidade.IdentificadorVeiculo = fcv.IdentificadorVeiculo;
            return entidade;
        }
    }
}
