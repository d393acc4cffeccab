/*
 * Keeps an in-memory set of FCVs (LinhaTabela objects in Comp_LinhasTabelas.ListaLinhasTabelas)
 * built from database data, so the processing side can work on them. The singleton constructor
 * does a first load synchronously through GetLinhasTabelas, and Iniciar then starts a background
 * thread that repeats that load on a fixed interval until Parar is called. CarregarLinhaTabela
 * builds a new FCV in a fixed order. The vehicle comes first, then the company configuration and
 * the controller, then the terminals, the geographic entities and the planning, and last the crew
 * and open operations. The Recarregar* methods instead patch an FCV already in memory with fresh
 * database rows, keeping the same objects. The per-cycle caches are shared by all loads in one
 * pass, so a line or entity read once is reused by later FCVs in the same cycle.
 */
using AutoMapper;
using DataAcces.DAO;
using LogBusNet.log;
using ServidorBusNet.Compartilhados;
using DataAcces.Entidades.RegraNegocio;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using ServidorBusNet.Compartilhados.Metodos;
using DataAcces.Entidades.Auxiliares.ENum;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio.ProjetosExclusao;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using DataAcces.Entidades;

namespace ServidorBusNet.Threads.Carregamento
{
    // 
    // aqui dentro a gente estrutura todos os dados
    // estrutura que a gente constroi .. com base na APP != [web ou windows]
    // esses dados vem do banco, e eu tenho que estrutrurar isso aqui dentro,
    // do lado do processamento
    // 
    public partial class Thread_Carregamento
    {
        /// <summary>
        /// Single instance, created lazily by Instance under s_LockInstancia.
        /// </summary>
        private static Thread_Carregamento s_Thread_Carregamento;
        /// <summary>
        /// Background thread running executar; created once by Iniciar.
        /// </summary>
        private System.Threading.Thread Thread_CarregamentoBanco;
        private Logger LogCarregamento;
        /// <summary>
        /// Same DAO object published in Comp_DaoCarregamento by the constructor, so other code
        /// shares this connection layer.
        /// </summary>
        private DAOCarregamento daoCarregamento;

        /// <summary>Verdadeiro só durante a carga inicial, feita no construtor.</summary>
        private bool CargaInicial;

        // Caches de um ciclo de carga (refeitos a cada ciclo)
        private List<LinhasEntidades> Cache_Thread_LinhasEntidades;
        /// <summary>
        /// The caches below are replaced with empty lists before and after each pass in executar,
        /// so a lookup only reuses data read during the current pass.
        /// </summary>
        private List<LinhasEnlaceItinerarios> Cache_Thread_LinhasEnlacesItinerarios;
        private List<Entidade> Cache_Thread_Entidade;
        private List<Linha> Cache_Thread_Linha;
        private List<Operacao> Cache_Thread_Operacao;
        private List<Projetos> Cache_Thread_Projetos;
        private List<LinhasFcvsPercentualPrevisao> Cache_LinhasFcvsPercentualPrevisao;

        /// <summary>
        /// Set only when the constructor's initial GetLinhasTabelas call returns true.
        /// </summary>
        private bool CarregouLinhasTabelasCarga = false;

        /// <summary>
        /// Written by Parar from another thread and read by the loop in executar; volatile so the
        /// loop sees the change without a lock.
        /// </summary>
        private volatile bool parar = false;

        /// <summary>
        /// Guards Iniciar so a second call does not start a second thread.
        /// </summary>
        private bool Iniciado = false;

        /// <summary>
        /// Timing accumulators: each stage in CarregarLinhaTabela adds its elapsed time with +=, so
        /// a value is the total over every FCV loaded, not the last one.
        /// </summary>
        TimeSpan TimeSpan_CarregarLinhasTerminais = new TimeSpan();
        TimeSpan TimeSpan_SetaCodigoLinhaTodosTerminais = new TimeSpan();
        TimeSpan TimeSpan_MontarLinhaTerminal = new TimeSpan();
        TimeSpan TimeSpan_CarregarLinhaTabela = new TimeSpan();
        TimeSpan TimeSpan_AtualizarViagensPrevRealizadas = new TimeSpan();
        TimeSpan TimeSpan_Caches = new TimeSpan();
        TimeSpan TimeSpan_CarregarLinhaTabelaVeiculos = new TimeSpan();
        TimeSpan TimeSpan_ControladorLinha = new TimeSpan();
        TimeSpan TimeSpan_MontarLinhasTerminais = new TimeSpan();
        TimeSpan TimeSpan_CriaEntidadesGeograficas = new TimeSpan();
        TimeSpan TimeSpan_CarregarLinhasTerminaisPlanejamento = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_GetLinhaTerminalEnlacesConfigEmpresa = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas = new TimeSpan();
        TimeSpan TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosPontosOnibus = new TimeSpan();
        TimeSpan TimeSpan_carregarLinhasMotorista = new TimeSpan();
        TimeSpan TimeSpan_carregarLinhaCobrador = new TimeSpan();
        TimeSpan TimeSpan_CarregarVeiculosOperacaoRealizada = new TimeSpan();

        TimeSpan TimeSpan_CarregarLinhasTabelasAberturaPorta = new TimeSpan();

        DateTime DateTime_Ini_Teste_Performance = new DateTime();

        DateTime DateTime_Ini_CarregarLinhaTabela = new DateTime();
        DateTime DateTime_Ini_Teste_Planejamento = new DateTime();

        // metodo privado de recarga apenas da vigente
        // ele vai pra banco, carrega os novos
        private void RecarregarLinhasTerminais(LinhaTabela LinhaParam)
        {
            // A code matching several in-memory FCVs triggers one database read per match.
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaParam.CODIGO)
                {

                    // Fresh terminal rows for this FCV code. Only rows whose CODIGO matches an
                    // in-memory terminal are used. New rows are ignored, and in-memory terminals
                    // missing from the result are left unchanged.
                    List<LinhaTerminal> _ListaLinhasTerminais = daoCarregamento.GetLinhaTerminal(LinhaParam.CODIGO);

                    foreach (LinhaTerminal _LinhaTerminalNovo in _ListaLinhasTerminais)
                        foreach (LinhaTerminal _LinhaTerminalAXT in _LinhaTabela.LinhasTerminais)
                            if (_LinhaTerminalNovo.CODIGO == _LinhaTerminalAXT.CODIGO)
                            {
                                //Array de Memoria Auxiliar
                                _LinhaTerminalAXT.CHEGADA_ANULADA = _LinhaTerminalNovo.CHEGADA_ANULADA;
                                // Fields are copied into the existing terminal object instead of
                                // replacing it, so controllers and itineraries holding this
                                // reference see the realized times and flags without being
                                // rebuilt.
                                _LinhaTerminalAXT.SAIDA_ANULADA = _LinhaTerminalNovo.SAIDA_ANULADA;
                                _LinhaTerminalAXT.HORA_REALIZADA_CHEGADA = _LinhaTerminalNovo.HORA_REALIZADA_CHEGADA;
                                _LinhaTerminalAXT.HORA_REALIZADA_SAIDA = _LinhaTerminalNovo.HORA_REALIZADA_SAIDA;
                                _LinhaTerminalAXT.EXCLUIDO_OPERADOR = _LinhaTerminalNovo.EXCLUIDO_OPERADOR;
                                _LinhaTerminalAXT.CHEGADA_ATRASADA = _LinhaTerminalNovo.CHEGADA_ATRASADA;
                                _LinhaTerminalAXT.CHEGADA_ADIANTADA = _LinhaTerminalNovo.CHEGADA_ADIANTADA;
                                _LinhaTerminalAXT.SAIDA_ATRASADA = _LinhaTerminalNovo.SAIDA_ATRASADA;
                                _LinhaTerminalAXT.SAIDA_ADIANTADA = _LinhaTerminalNovo.SAIDA_ADIANTADA;
                                _LinhaTerminalAXT.CHEGADA_SUPRIMIDA = _LinhaTerminalNovo.CHEGADA_SUPRIMIDA;
                                _LinhaTerminalAXT.SAIDA_SUPRIMIDA = _LinhaTerminalNovo.SAIDA_SUPRIMIDA;
                                _LinhaTerminalAXT.CHEGADA_QUEBRA_PLANEJAMENTO = _LinhaTerminalNovo.CHEGADA_QUEBRA_PLANEJAMENTO;
                                _LinhaTerminalAXT.SAIDA_QUEBRA_PLANEJAMENTO = _LinhaTerminalNovo.SAIDA_QUEBRA_PLANEJAMENTO;
                                _LinhaTerminalAXT.CODIGO_LINHA = _LinhaTerminalNovo.CODIGO_LINHA;
                                _LinhaTerminalAXT.IDENTIFICADOR_LINHA = _LinhaTerminalNovo.IDENTIFICADOR_LINHA;
                                _LinhaTerminalAXT.CODIGO_OPERACAO = _LinhaTerminalNovo.CODIGO_OPERACAO;
                                _LinhaTerminalAXT.DESCRICAO_LINHA = _LinhaTerminalNovo.DESCRICAO_LINHA;
                            }
                }
        }

        /// <summary>
        /// Copia para a FCV em memória os campos da FCV recarregada do banco (inclusive a troca de veículo).
        /// </summary>
        private void RecarregarCamposLinhasTabelas(LinhaTabela LinhaParam)
        {
            // Only the first FCV with this code is updated; with no match the reloaded data is
            // dropped.
            LinhaTabela memoria = Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == LinhaParam.CODIGO);
            if (memoria == null)
                return;

            memoria.IDENTIFICADOR_LINHA = LinhaParam.IDENTIFICADOR_LINHA;
            memoria.IDENTIFICADOR_TABELA = LinhaParam.IDENTIFICADOR_TABELA;
            memoria.IDENTIFICADOR_JORNADA = LinhaParam.IDENTIFICADOR_JORNADA;
            memoria.DESCRICAO_LINHA = LinhaParam.DESCRICAO_LINHA;
            memoria.CODIGO_LINHA = LinhaParam.CODIGO_LINHA;
            memoria.CODIGO_OPERACAO = LinhaParam.CODIGO_OPERACAO;
            memoria.DATA_EXECUCAO = LinhaParam.DATA_EXECUCAO;
            memoria.DATA_HORA_INICIO = LinhaParam.DATA_HORA_INICIO;
            memoria.DATA_HORA_INICIO_GMT = LinhaParam.DATA_HORA_INICIO_GMT;
            memoria.DATA_HORA_FIM_PREVISTO = LinhaParam.DATA_HORA_FIM_PREVISTO;
            memoria.DATA_HORA_FIM_PREVISTO_GMT = LinhaParam.DATA_HORA_FIM_PREVISTO_GMT;
            memoria.DATA_HORA_FIM_REALIZADO = LinhaParam.DATA_HORA_FIM_REALIZADO;
            memoria.TIPO_FIM_REALIZADO = LinhaParam.TIPO_FIM_REALIZADO;
            memoria.DATA_HORA_ATIVACAO = LinhaParam.DATA_HORA_ATIVACAO;
            memoria.FcvGmt = LinhaParam.FcvGmt;
            memoria.VIAGENS = LinhaParam.VIAGENS;
            memoria.CANCELADO = LinhaParam.CANCELADO;
            memoria.TROCA = LinhaParam.TROCA;
            memoria.GERAR_OP_REAL_FIMFCV = LinhaParam.GERAR_OP_REAL_FIMFCV;
            memoria.OP_REAL_FIMFCV_DATALIMITE = LinhaParam.OP_REAL_FIMFCV_DATALIMITE;
            // The vehicle list is replaced before CarregarLinhaTabelaVeiculos runs, so the vehicle
            // data is derived from the reloaded rows, including a vehicle swap.
            memoria.LINHAS_TABELAS_VEICULOS = LinhaParam.LINHAS_TABELAS_VEICULOS;

            // Must follow the field copies above, because it reads LINHAS_TABELAS_VEICULOS from
            // memoria.
            CarregarLinhaTabelaVeiculos(memoria);
            // New identifier, as CarregarLinhaTabela also assigns after a full load.
            memoria.LinhaTabelaGuid = Guid.NewGuid();
        }

        /// <summary>
        /// Replaces the driver and conductor lists of every in-memory FCV with this code with the
        /// lists read now from the database.
        /// </summary>
        private void RecarregarMotoristasCobradores(LinhaTabela LinhaParam)
        {
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaParam.CODIGO)
                {
                    _LinhaTabela.LinhaMotorista = daoCarregamento.GetLinhaMotorista(LinhaParam.CODIGO);
                    _LinhaTabela.LinhaCobrador = daoCarregamento.GetLinhaCobrador(LinhaParam.CODIGO);
                }
        }


        /// <summary>
        /// Rebuilds the planning of an FCV already in memory: open operations, terminal enlaces and
        /// itineraries, entities, forecast percentages and the time itinerary of the current
        /// terminal.
        /// </summary>
        private void ReCarregarPlanejamentoLinhaTabela(LinhaTabela LinhaTabelaParam)
        {
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaTabelaParam.CODIGO)
                {
                    // Uses the FCV's current vehicle, so a vehicle copied in by
                    // RecarregarCamposLinhasTabelas is already reflected here.
                    _LinhaTabela.ControladorLinha.ListaVeiculosOperacaoRealizada = CarregarVeiculosOperacaoRealizada(_LinhaTabela.CodigoVeiculo, _LinhaTabela.CODIGO);
                    CarregarLinhasTerminaisPlanejamento(_LinhaTabela.CODIGO_LINHA, _LinhaTabela.LinhasTerminais, true, _LinhaTabela);
                    CarregarEntidades(_LinhaTabela, true);

                    // Indexes LinhasTerminais with IndiceTerminalVigente, so the FCV is expected
                    // to have at least one terminal. IniciarControladorTerminais sets that index
                    // to 0 when none has arrived.
                    LogCarregamento.Log("ReCarregarPlanejamentoLinhaTabela - MontaItinerarioTempo - linha terminal codigo = " + _LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO.ToString() + " - linha terminal HORA_PREVISTA_SAIDA = " + _LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_PREVISTA_SAIDA.ToString());
                    // The percentages must be attached before MontaItinerarioTempo builds the
                    // times of the current terminal.
                    AssociaPercPrecisao_LinhaTerminal(_LinhaTabela);
                    Comp_Metodos.MontaItinerarioTempo(_LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente], LogCarregamento);
                }
        }

        #region Montar FCV
        /// <summary>
        /// Monta a FCV nova: veículo, configuração da empresa, controlador, linhas dos terminais, entidades
        /// geográficas, planejamento (enlaces e itinerários), motoristas, cobradores e operações em aberto.
        /// Só vai para a lista principal (CarregaListaPrincipal) se todos os terminais tiverem linha e enlace.
        /// </summary>
        private void CarregarLinhaTabela(LinhaTabela fLinhaTabela)
        {
            // Start pairs with End in the finally block, so every exit, including the early return
            // and an exception, closes the log section.
            LogCarregamento.Start(this, "CarregarLinhaTabela codigo = " + fLinhaTabela.CODIGO);
            // Any exception is logged and swallowed. The FCV stays partly built, and
            // CarregaListaPrincipal keeps whatever value it had before this call.
            try
            {
                DateTime inicio = DateTime.Now;
                CarregarLinhaTabelaVeiculos(fLinhaTabela);
                TimeSpan_CarregarLinhaTabelaVeiculos += DateTime.Now - inicio;

                // Looks up the company configuration first by CodigoEmpresa and, if none matches,
                // by CODIGO_EMPRESA.
                fLinhaTabela.ConfiguracoesPadroes = Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.FirstOrDefault(x => x.CODIGO == fLinhaTabela.CodigoEmpresa)
                    ?? Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.FirstOrDefault(x => x.CODIGO == fLinhaTabela.CODIGO_EMPRESA);
                // Without a configuration the FCV is abandoned before the controller or terminals
                // are built, and CarregaListaPrincipal is not set here.
                if (fLinhaTabela.ConfiguracoesPadroes == null)
                {
                    LogCarregamento.Log("FCV sem configuração de empresa, não carregada: " + fLinhaTabela.CODIGO);
                    return;
                }
                // Falls back to 3 packets when the company leaves the value null.
                fLinhaTabela.NumeroPacotesAcumular = fLinhaTabela.ConfiguracoesPadroes.BUS_NUM_PACOTES_ACUMULAR_TEMP_R ?? 3;
                // Sem a thread de reprocessamento, que liberaria as FCVs uma a uma, todas vão direto para o tempo real
                fLinhaTabela.ProcessarTempoReal = Comp_ListaVeiculos.TodosVeiculos;

                // Order matters: the controller must exist before the steps below fill its lists
                // and IniciarControladorTerminais sets its indices, and the terminals must be
                // built before entities and planning read them.
                inicio = DateTime.Now;
                carregarControladorLinha(fLinhaTabela);
                TimeSpan_ControladorLinha += DateTime.Now - inicio;

                inicio = DateTime.Now;
                MontarLinhasTerminais(fLinhaTabela);
                TimeSpan_MontarLinhasTerminais += DateTime.Now - inicio;

                inicio = DateTime.Now;
                CriarEntidadesGeograficas(fLinhaTabela);
                TimeSpan_CriaEntidadesGeograficas += DateTime.Now - inicio;

                inicio = DateTime.Now;
                CarregarLinhasTerminaisPlanejamento(fLinhaTabela.CODIGO_LINHA, fLinhaTabela.LinhasTerminais, true, fLinhaTabela);
                TimeSpan_CarregarLinhasTerminaisPlanejamento += DateTime.Now - inicio;

                inicio = DateTime.Now;
                // Null results become empty lists, so later code can iterate the crew and
                // operation lists without null checks.
                fLinhaTabela.LinhaMotorista = carregarLinhasMotorista(fLinhaTabela.CODIGO) ?? new List<LinhaMotorista>();
                TimeSpan_carregarLinhasMotorista += DateTime.Now - inicio;

                inicio = DateTime.Now;
                fLinhaTabela.LinhaCobrador = carregarLinhaCobrador(fLinhaTabela.CODIGO) ?? new List<LinhaCobrador>();
                TimeSpan_carregarLinhaCobrador += DateTime.Now - inicio;

                inicio = DateTime.Now;
                fLinhaTabela.ControladorLinha.ListaVeiculosOperacaoRealizada = CarregarVeiculosOperacaoRealizada(fLinhaTabela.CodigoVeiculo, fLinhaTabela.CODIGO) ?? new List<VeiculosOperacaoRealizada>();
                TimeSpan_CarregarVeiculosOperacaoRealizada += DateTime.Now - inicio;

                inicio = DateTime.Now;
                // Stored as returned, with no empty-list fallback like the lines above.
                fLinhaTabela.ControladorLinha.RFIDPontoHistoricoAberturaPorta = CarregarLinhasTabelasAberturaPorta(fLinhaTabela.CODIGO);
                TimeSpan_CarregarLinhasTabelasAberturaPorta += DateTime.Now - inicio;

                fLinhaTabela.LinhaTabelaGuid = Guid.NewGuid();
                // Needs the final LinhasTerminais order, so it runs after every step that builds
                // or fills terminals.
                IniciarControladorTerminais(fLinhaTabela);

                // All is true on an empty terminal list, so an FCV with no terminals still
                // qualifies. One terminal without a line (MontarLinhaTerminal found none) or
                // without itinerary enlaces keeps the FCV out.
                fLinhaTabela.CarregaListaPrincipal = fLinhaTabela.LinhasTerminais.All(x => x.LINHA != null && x.LinhasEnlaceItinerarios != null);
                LogCarregamento.Log("CarregarLinhaTabela codigo = " + fLinhaTabela.CODIGO + " - CarregaListaPrincipal = " + fLinhaTabela.CarregaListaPrincipal);
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
            }
            finally
            {
                LogCarregamento.End();
            }
        }

        /// <summary>
        /// Entidades geográficas da FCV: as das suas linhas (Todas) e as dos seus terminais.
        /// </summary>
        private void CriarEntidadesGeograficas(LinhaTabela fLinhaTabela)
        {
            // Flattens the entities of every line of the FCV, dropping rows whose Entidade is
            // null.
            fLinhaTabela.LinhasEntidades = fLinhaTabela.ListaLinhas.SelectMany(l => l.LinhasEntidades).Where(le => le.Entidade != null).ToList();
            fLinhaTabela.LinhasEntidadesGLinhaTodas = MontarGLinha(fLinhaTabela.LinhasEntidades);
            // The second GLinha keeps only entities whose group appears on some terminal of this
            // FCV. For terminals in groups 10 and 20, an entity in group 30 is in the "Todas"
            // GLinha but not in this one.
            List<int> gruposTerminais = fLinhaTabela.LinhasTerminais.Select(x => x.CODIGO_GRUPO_ENTIDADE).ToList();
            fLinhaTabela.LinhasEntidadesGLinha = MontarGLinha(fLinhaTabela.LinhasEntidades.Where(le => gruposTerminais.Contains(le.CODIGOGRUPOENTIDADE)));
        }

        /// <summary>
        /// Builds a GLinha with one GEntidade per row that has an Entidade. An empty input gives an
        /// empty GLinha, not null.
        /// </summary>
        private static GLinha MontarGLinha(IEnumerable<LinhasEntidades> linhasEntidades)
        {
            var gLinha = new GLinha();
            foreach (LinhasEntidades linhaEntidade in linhasEntidades.Where(le => le.Entidade != null))
                gLinha.AddEntidade(new GEntidade(linhaEntidade));
            return gLinha;
        }

        /// <summary>
        /// Terminal vigente inicial: o último terminal com chegada realizada (FCV recarregada em andamento)
        /// ou nenhum, com o primeiro terminal como próximo. A FCV ativada antes (servidor reiniciado) volta ativada.
        /// </summary>
        private static void IniciarControladorTerminais(LinhaTabela fLinhaTabela)
        {
            ControladorLinha controlador = fLinhaTabela.ControladorLinha;
            // Index of the last terminal with a realized arrival, or -1 when none has one. Example
            // with 4 terminals where terminals 0 and 1 have arrivals: vigente = 1, proximo = 2.
            int vigente = fLinhaTabela.LinhasTerminais.FindLastIndex(x => x.HORA_REALIZADA_CHEGADA.HasValue);
            int proximo = vigente + 1;

            // With no arrival the index is clamped to 0 while the codes below become 0, so the
            // first terminal is both the current index and the next.
            controlador.IndiceTerminalVigente = Math.Max(vigente, 0);
            controlador.CodigoTerminalVigente = vigente >= 0 ? fLinhaTabela.LinhasTerminais[vigente].CODIGO : 0;
            controlador.CodigoGrupoEntidadeVigente = vigente >= 0 ? fLinhaTabela.LinhasTerminais[vigente].CODIGO_GRUPO_ENTIDADE : 0;
            controlador.IndiceRegTerminalItinerario = controlador.IndiceTerminalVigente;
            controlador.CodigoRegTerminalItinerario = controlador.CodigoTerminalVigente;
            // When the last terminal already has an arrival (vigente = 3 of 4, proximo = 4), there
            // is no next terminal and the next fields are set to -1.
            bool haProximo = proximo < fLinhaTabela.LinhasTerminais.Count;
            controlador.IndiceTerminalProximo = haProximo ? proximo : -1;
            controlador.CodigoTerminalProximo = haProximo ? fLinhaTabela.LinhasTerminais[proximo].CODIGO : -1;
            controlador.CodigoGrupoEntidadeProximo = haProximo ? fLinhaTabela.LinhasTerminais[proximo].CODIGO_GRUPO_ENTIDADE : -1;
            controlador.CodigoSentidoEntidadeProximo = haProximo ? fLinhaTabela.LinhasTerminais[proximo].CodigoGrupoEntidadeProximo : -1;
            // An FCV with DATA_HORA_ATIVACAO set comes back active, so it is not activated again.
            controlador.LinhaAtivacao = fLinhaTabela.DATA_HORA_ATIVACAO.HasValue ? ELinhaAtivacao.stAtivada : ELinhaAtivacao.stInativa;
            fLinhaTabela.LinhaJaFoiAtivada = fLinhaTabela.DATA_HORA_ATIVACAO.HasValue;
            if (vigente >= 0) fLinhaTabela.LinhasTerminais.Last().PermiteEntradaTerminal = true; // a primeira chegada já a liberou
        }

        /// <summary>
        /// Liga o terminal à sua linha (da lista da FCV, do cache do ciclo ou do banco), com as entidades da linha.
        /// Sem a linha no banco, o terminal fica sem LINHA.
        /// </summary>
        private void MontarLinhaTerminal(LinhaTerminal pLinhaTerminal, List<Linha> ListaLinhas)
        {
            // A null CODIGO_LINHA is treated as 0.
            int codigoLinha = pLinhaTerminal.CODIGO_LINHA ?? 0;
            // Search order: this FCV's lines, then lines already loaded in this cycle, then the
            // database below.
            Linha linha = ListaLinhas.FirstOrDefault(l => l.CODIGO == codigoLinha) ?? Cache_Thread_Linha.FirstOrDefault(l => l.CODIGO == codigoLinha);
            if (linha == null)
            {
                // The database read only confirms the line exists and gives its company. The line
                // object itself comes from CarregarLinha.
                Linha linhaBanco = daoCarregamento.GetLinha(codigoLinha);
                if (linhaBanco == null)
                {
                    LogCarregamento.Log("MontarLinhaTerminal - linha não encontrada = " + codigoLinha);
                    return;
                }
                // The new line gets its entities and its GLinha before being cached, so later
                // terminals reusing it from Cache_Thread_Linha get a complete object.
                linha = CarregarLinha(codigoLinha, linhaBanco.CODIGOEMPRESA);
                linha.LinhasEntidades = CarregarLinhasEntidades_Cache(codigoLinha, true) ?? new List<LinhasEntidades>();
                linha.LinhaEntidadesGLinha = MontarGLinha(linha.LinhasEntidades);
                Cache_Thread_Linha.Add(linha);
            }
            // Overwritten by each terminal that uses this line, so on a shared line object it
            // holds the identifier of the last terminal processed.
            linha.IdentificadorLinha_LinhasTerminais = pLinhaTerminal.IDENTIFICADOR_LINHA;
            // Adds the line once, so CriarEntidadesGeograficas does not count a line's entities
            // twice.
            if (!ListaLinhas.Contains(linha))
                ListaLinhas.Add(linha);

            pLinhaTerminal.LINHA = linha;
            // Runs after the line is in ListaLinhas, because the terminal's entity is searched in
            // that list by line code and entity group.
            pLinhaTerminal.LinhaEntidade = CarregarLinhaEntidadeTerminal(codigoLinha, ListaLinhas, pLinhaTerminal.CODIGO_GRUPO_ENTIDADE);
        }
        #endregion

        public static Thread_Carregamento Instance
        {
            get
            {
                // Creation happens under the lock, so concurrent first callers get one instance.
                // The first caller also waits for the whole initial load done in the constructor.
                lock (s_LockInstancia)
                {
                    if (s_Thread_Carregamento == null)
                        s_Thread_Carregamento = new Thread_Carregamento();

                    return s_Thread_Carregamento;
                }
            }
        }

        private Thread_Carregamento()
        {
            CarregouLinhasTabelasCarga = false;
            // The logger and the caches must exist before GetLinhasTabelas runs below, since the
            // load writes to both.
            LogCarregamento = new Logger(new FileLogger("Carregamento"), "LogCarregamento");

            Cache_Thread_LinhasEntidades = new List<LinhasEntidades>();
            Cache_Thread_LinhasEnlacesItinerarios = new List<LinhasEnlaceItinerarios>();
            Cache_Thread_Entidade = new List<Entidade>();
            Cache_Thread_Linha = new List<Linha>();
            Cache_Thread_Operacao = new List<Operacao>();
            Cache_Thread_Projetos = new List<Projetos>();
            Cache_LinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();


            // AutoMapper's static configuration is set here, so it covers every mapping made
            // during the initial load and the later cycles.
            Mapper.Initialize(cfg => {
            cfg.CreateMap<TabVertRepositorio, Entidade>();
            cfg.CreateMap<TabVertRepositorio, EntidadeValores>();
            cfg.CreateMap<ConfiguracoesPadroesEmpresa, ConfiguracoesPadroesEmpresa>(); });

            // Published in the shared holder before the load, so code reached from
            // GetLinhasTabelas through Comp_DaoCarregamento sees the same DAO.
            Comp_DaoCarregamento.daoCarregamento = new DAOCarregamento();
            daoCarregamento = Compartilhados.Comp_DaoCarregamento.daoCarregamento;

            DateTime _datetime_ini = DateTime.Now;

            // CargaInicial is true only while this initial load runs. Loads from the background
            // thread see false.
            CargaInicial = true;

            if (GetLinhasTabelas())
                CarregouLinhasTabelasCarga = true;

            CargaInicial = false;

            TimeSpan _carregarMemoriaIni = _datetime_ini.Subtract(DateTime.Now);

        }

        public void Iniciar()
        {

            // Uses the same lock as Instance. Only the first call creates and starts the thread;
            // later calls return at once.
            lock (s_LockInstancia)
            {
                if (Iniciado)
                    return;

                Iniciado = true;

                this.Thread_CarregamentoBanco = new System.Threading.Thread(executar);

                parar = false;

                this.Thread_CarregamentoBanco.Name = "Thread_CarregamentoBanco";

                this.Thread_CarregamentoBanco.Start();
            }
        }

        /// <summary>
        /// Only raises the flag. The thread finishes its current sleep and load pass before the
        /// loop sees it.
        /// </summary>
        public void Parar()
        {
            this.parar = true;
        }

        private void executar()
        {
            LogCarregamento.Init("Thread_Carregamento");

            LogCarregamento.Log("Configuracao.TempoBuscaLinhasTabelasSec = " + ServidorBusNet.Config.Cfg.TempoBuscaLinhasTabelasSec);

            while (this.parar == false)
            {
                // The wait comes before each pass, because the constructor already did the first
                // load. With TempoBuscaLinhasTabelasSec = 30 the thread sleeps 30000 ms between
                // passes.
                Thread.Sleep(ServidorBusNet.Config.Cfg.TempoBuscaLinhasTabelasSec * 1000); // o tempo que a busca novas horas pode ser diferente do tempoAguardarAtualizacaoMil                

                LogCarregamento.Log("Configuracao.TempoBuscaLinhasTabelasSec = " + ServidorBusNet.Config.Cfg.TempoBuscaLinhasTabelasSec);

                // Fresh caches for the pass, so lines, entities and projects changed in the
                // database since the last pass are read again.
                Cache_Thread_LinhasEntidades = new List<LinhasEntidades>();
                Cache_Thread_LinhasEnlacesItinerarios = new List<LinhasEnlaceItinerarios>();
                Cache_Thread_Entidade = new List<Entidade>();
                Cache_Thread_Linha = new List<Linha>();
                Cache_Thread_Operacao = new List<Operacao>();
                Cache_Thread_Projetos = new List<Projetos>();
                Cache_LinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();

                // The return value is ignored here, unlike in the constructor. A failed pass is
                // simply retried after the next sleep.
                GetLinhasTabelas();

                // Emptied again after the pass so the lists hold no objects during the sleep.
                Cache_Thread_LinhasEntidades = new List<LinhasEntidades>();
                Cache_Thread_LinhasEnlacesItinerarios = new List<LinhasEnlaceItinerarios>();
                Cache_Thread_Entidade = new List<Entidade>();
                Cache_Thread_Linha = new List<Linha>();
                Cache_Thread_Operacao = new List<Operacao>();
                Cache_Thread_Projetos = new List<Projetos>();
                Cache_LinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();

            }
        }


    }
}
