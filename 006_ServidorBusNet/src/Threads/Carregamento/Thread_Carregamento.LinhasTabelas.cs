using System;
using System.Collections.Generic;
using System.Linq;

using DataAcces.Entidades.RegraNegocio;
using DataAcces.DAO;
using DataAcces.Entidades;
using DataAcces.Entidades.Alarme;
using Dalnolia.Core.Utils;

using LogBusNet.log;

using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Config;
using ServidorBusNet.Threads.SaidaNaoRealizada;

using AutoMapper;

using TempoRealEventos;


namespace ServidorBusNet.Threads.Carregamento
{
    public partial class Thread_Carregamento
    {
        /// <summary>
        /// Busca as linhas existentes no dia atual do sistema e chama a função para setar e montar todos os campos e listas
        /// </summary>
        private Boolean GetLinhasTabelas()
        {
            // Loads today's FCVs into memory or refreshes them, and publishes the related events.
            // Returns true unless an exception occurs. The lock is taken in short sections with
            // sleeps between them, so other threads can use ListaLinhasTabelas during a reload.
            LogCarregamento.Start(this, "GetLinhasTabelas");
            try
            {
                // The timers accumulate across the whole call, so they are reset here each time.
                DateTime_Ini_Teste_Performance = new DateTime();
                TimeSpan_CarregarLinhasTerminais = new TimeSpan();
                TimeSpan_SetaCodigoLinhaTodosTerminais = new TimeSpan();
                TimeSpan_MontarLinhaTerminal = new TimeSpan();
                TimeSpan_CarregarLinhaTabela = new TimeSpan();
                TimeSpan_AtualizarViagensPrevRealizadas = new TimeSpan();
                TimeSpan_Caches = new TimeSpan();

                TimeSpan_CarregarLinhaTabelaVeiculos = new TimeSpan();
                TimeSpan_ControladorLinha = new TimeSpan();
                TimeSpan_MontarLinhasTerminais = new TimeSpan();
                TimeSpan_CriaEntidadesGeograficas = new TimeSpan();

                TimeSpan_CarregarLinhasTerminaisPlanejamento = new TimeSpan();
                TimeSpan_Planejamento_GetLinhaTerminalEnlacesConfigEmpresa = new TimeSpan();
                TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios = new TimeSpan();
                TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas = new TimeSpan();
                TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas = new TimeSpan();
                TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas = new TimeSpan();
                TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosPontosOnibus = new TimeSpan();

                TimeSpan_carregarLinhasMotorista = new TimeSpan();
                TimeSpan_carregarLinhaCobrador = new TimeSpan();

                TimeSpan_CarregarVeiculosOperacaoRealizada = new TimeSpan();

                TimeSpan_CarregarLinhasTabelasAberturaPorta = new TimeSpan();

                Boolean retorno = false;

                var LinhasFcvs = daoCarregamento.LinhasDoDia(DateTime.Now.AddDays(0));

                // Newest DATA_EXECUCAO comes first, so the limit below keeps the most recent. For
                // example, 500 FCVs with a limit of 300 drops the 200 oldest.
                LinhasFcvs = LinhasFcvs.OrderByDescending(x => x.DATA_EXECUCAO).ToList();

                LogCarregamento.Log(String.Format("Qtde fcvs carregadas = {0}", LinhasFcvs.Count));

                LinhasFcvs = LinhasFcvs.Take(Cfg.QtdFcvsCarragarLimite).ToList();

                LogCarregamento.Log(String.Format("Qtde fcvs limite = {0}", LinhasFcvs.Count));

                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {

                    DateTime_Ini_Teste_Performance = DateTime.Now;
                    CarregarConfiguracoesPadroes();
                }

                // The heavy tables below are reloaded only on the initial load or when some FCV is
                // marked as updated.
                Int32 intfcvsAtualizadas = LinhasFcvs.Count(x => x.ATUALIZADO == "T");

                LogCarregamento.Log("fcvsAtualizadas = " + intfcvsAtualizadas.ToString());

                // Must run after CarregarConfiguracoesPadroes, because vehicle Empresa is looked
                // up in ConfiguracoesPadroesEmpresa.
                CarregarVeiculosDispositivosTodos();

                if (CargaInicial || intfcvsAtualizadas > 0)
                {
                    CarregarTabelasVerticaisTodas();

                    CarregarEntidadesFormasCoordenadasTodos();
                }

                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {

                    CarregarLinhasEntidadesTodos();

                    AssociarLinhasEntidades_Entidade();

                    CarregarEntidadesPontosOnibusImportados();
                    CarregarEntidadesPontosOnibusCriados();

                    AssociaCache_LinhasEntidades();

                }
                
                CarregarProjetos();

                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {

                    // Project flags and alarm rules are refreshed only on reloads, not on the
                    // initial load.
                    if (!CargaInicial)
                    {
                        SetarFCVAtualizadaProjetos(Cache_Thread_Projetos, LinhasFcvs);

                        LogCarregamento.Log("TControleRegrasAlarmes.Inicializar");
                        TControleRegrasAlarmes.Inicializar();
                    }
                    CarregarListaExclusaoCriarPontosOnibus();
                    CarregarEnlaceItinerarioPendente();

                    CarregarDispositivosComandosPleds(Cfg.Pleds.IdentificadorComandoPleds);
                    CarregarLinhasFcvsPercentualPrevisao();
                }
                if (!CargaInicial)
                    System.Threading.Thread.Sleep(2000);

                TimeSpan_Caches += DateTime.Now - DateTime_Ini_Teste_Performance;

                Int32 iFcv = -1;

                DataAcces.Entidades.RegraNegocio.FcvsPksCarregamento oFCvsPksCarregamento = new FcvsPksCarregamento();

                foreach (var ItemLinhaTabelaCarregamento in LinhasFcvs)
                {
                    // Sleeps outside the lock between FCVs on reloads so other threads can get in.
                    // During the initial load there is no pause. For example, 300 FCVs at 100 ms
                    // each adds 30 seconds.
                    Int32 TempoSleep = CargaInicial ? 0 : Cfg.IntervaloCarregamentoPorFcvMiliSegundos;

                    LogCarregamento.Log("tempo = " + TempoSleep.ToString());

                    System.Threading.Thread.Sleep(TempoSleep);

                    lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                    {
                        // Counts every FCV, including skipped ones. It is used only in the log.
                        iFcv++;

                        // STATUS_REMOCAO "0" is active. "1" removes the FCV from memory and writes
                        // "2", so the removal runs once. Any other value is ignored.
                        if (ItemLinhaTabelaCarregamento.STATUS_REMOCAO == "0")
                        {
                            LogCarregamento.Log(String.Format("Tentando carregar fvcs codigo = {0} - data execução = {1} - indice = {2} ", ItemLinhaTabelaCarregamento.CODIGO, ItemLinhaTabelaCarregamento.DATA_EXECUCAO, iFcv));

                            System.Boolean retornoMetodo = LinhaExiste(ItemLinhaTabelaCarregamento.CODIGO);

                            if (retornoMetodo == false)
                            {
                                DateTime_Ini_Teste_Performance = DateTime.Now;
                                ItemLinhaTabelaCarregamento.LinhasTerminais = CarregarLinhasTerminais(ItemLinhaTabelaCarregamento);
                                TimeSpan_CarregarLinhasTerminais += DateTime.Now - DateTime_Ini_Teste_Performance;

                                // An FCV with no terminals is skipped entirely, including the
                                // ATUALIZADO reload below.
                                if (ItemLinhaTabelaCarregamento.LinhasTerminais.Count == 0)
                                    continue;

                                // A null CODIGO_LINHA is stored as 0.
                                ItemLinhaTabelaCarregamento.CODIGO_LINHA = ItemLinhaTabelaCarregamento.CODIGO_LINHA.HasValue ? ItemLinhaTabelaCarregamento.CODIGO_LINHA.Value : 0;

                                // A single terminal with CODIGO_OPERACAO 0 skips the whole FCV.
                                List<LinhaTerminal> ltRemover = ItemLinhaTabelaCarregamento.LinhasTerminais.Where(l => l.CODIGO_OPERACAO == 0).ToList();

                                if( ltRemover == null || ltRemover.Count == 0 ) 
                                {
                                    DateTime_Ini_Teste_Performance = DateTime.Now;
                                    SetaCodigoLinhaTodosTerminais(ItemLinhaTabelaCarregamento);
                                    TimeSpan_SetaCodigoLinhaTodosTerminais += DateTime.Now - DateTime_Ini_Teste_Performance;

                                    DateTime_Ini_CarregarLinhaTabela = DateTime.Now;
                                    // Only the first terminal is assembled here, and its LINHA
                                    // becomes the FCV's LINHA. If it is null, the FCV is not
                                    // loaded.
                                    MontarLinhaTerminal(ItemLinhaTabelaCarregamento.LinhasTerminais[0], ItemLinhaTabelaCarregamento.ListaLinhas);
                                    TimeSpan_MontarLinhaTerminal += DateTime.Now - DateTime_Ini_CarregarLinhaTabela;

                                    if (ItemLinhaTabelaCarregamento.LinhasTerminais[0].LINHA != null)
                                    {
                                        if (ItemLinhaTabelaCarregamento.LinhasTerminais.Count > 0)
                                            ItemLinhaTabelaCarregamento.LINHA = ItemLinhaTabelaCarregamento.LinhasTerminais[0].LINHA;

                                        DateTime_Ini_Teste_Performance = DateTime.Now;
                                        CarregarLinhaTabela(ItemLinhaTabelaCarregamento);
                                        TimeSpan_CarregarLinhaTabela += DateTime.Now - DateTime_Ini_Teste_Performance;

                                        // Only FCVs with CarregaListaPrincipal enter memory. The
                                        // others are discarded.
                                        if (ItemLinhaTabelaCarregamento.CarregaListaPrincipal)
                                        {
                                            AssociaPercPrecisao_LinhaTerminal(ItemLinhaTabelaCarregamento);

                                            // Added to the list before
                                            // AtualizarViagensPrevRealizadas, which receives only
                                            // the code.
                                            Comp_LinhasTabelas.ListaLinhasTabelas.Add(ItemLinhaTabelaCarregamento);

                                            DateTime_Ini_Teste_Performance = DateTime.Now;
                                            Comp_Metodos.AtualizarViagensPrevRealizadas(ItemLinhaTabelaCarregamento.CODIGO, false);
                                            TimeSpan_AtualizarViagensPrevRealizadas += DateTime.Now - DateTime_Ini_Teste_Performance;

                                            TempoRealEventos.AcumulaEventosCarga.Instance.AddEnviarFcvCarga(ItemLinhaTabelaCarregamento);
                                            oFCvsPksCarregamento.Carregadas.Add(ItemLinhaTabelaCarregamento.CODIGO);

                                             // A newly loaded FCV sets retorno only when
                                             // CarregouLinhasTabelasCarga is true.
                                             if (CarregouLinhasTabelasCarga) retorno = true;
                                        }                                        
                                    }
                                }
                                else
                                {
                                    LogCarregamento.Log("FCV ignorado por falta de operação ");
                                }
                            }
                            else
                            {
                                // For an FCV already in memory, RecarregarPlanejamento is turned
                                // into ATUALIZADO "T" on the row just read, so the reload below
                                // runs. The flag is cleared so this happens once.
                                foreach (LinhaTabela itemLinha in Comp_LinhasTabelas.ListaLinhasTabelas)
                                {
                                    if (itemLinha.CODIGO == ItemLinhaTabelaCarregamento.CODIGO)
                                    {
                                        if (itemLinha.ControladorLinha.RecarregarPlanejamento)
                                        {
                                            ItemLinhaTabelaCarregamento.ATUALIZADO = "T";
                                            itemLinha.ControladorLinha.RecarregarPlanejamento = false;
                                        }

                                        CarregarLinhaTabelaVeiculos(itemLinha);
                                    }
                                }
                            }

                            // Runs for both new and existing FCVs, but only after the initial
                            // load.
                            if (!CargaInicial)
                            {

                                LogCarregamento.Log(String.Format("linha tabela codigo {0} - campo ATUALIZADO = {1}", ItemLinhaTabelaCarregamento.CODIGO, ItemLinhaTabelaCarregamento.ATUALIZADO));

                                if (ItemLinhaTabelaCarregamento.ATUALIZADO.Trim() == "T")
                                {
                                    LogCarregamento.Log(String.Format("linha tabela = {0} sera atualizada", ItemLinhaTabelaCarregamento.ATUALIZADO));

                                    RecarregarCamposLinhasTabelas(ItemLinhaTabelaCarregamento);

                                    // The in-memory copy is fetched before
                                    // RecarregarLinhasTerminais. Its annulled terminals are then
                                    // checked after that reload.
                                    LinhaTabela LinhaTabelaMemoria = Comp_LinhasTabelas.ListaLinhasTabelas.Where(x => x.CODIGO == ItemLinhaTabelaCarregamento.CODIGO).FirstOrDefault();

                                    RecarregarLinhasTerminais(ItemLinhaTabelaCarregamento);

                                    if( LinhaTabelaMemoria != null )
                                    {
                                        List<LinhaTerminal> ltAlterado = LinhaTabelaMemoria.LinhasTerminais.Where(x => x.CHEGADA_ANULADA == "T" || x.SAIDA_ANULADA == "T").ToList();

                                        if (ltAlterado.Count > 0)
                                        {
                                            ValidarTerminaisAnulados(LinhaTabelaMemoria.CODIGO , ltAlterado);                                        
                                        }
                                    }

                                    RecarregarMotoristasCobradores(ItemLinhaTabelaCarregamento);

                                    ReCarregarPlanejamentoLinhaTabela(ItemLinhaTabelaCarregamento);                                    
                                    
                                    Comp_Metodos.AtualizarViagensPrevRealizadas(ItemLinhaTabelaCarregamento.CODIGO, false);

                                    // Resets the flag in the database so the next cycle does not
                                    // reload this FCV again.
                                    DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = ItemLinhaTabelaCarregamento.CODIGO, ATUALIZADO = "F" }, true);

                                    retorno = true;

                                    TempoRealEventos.AcumulaEventosCarga.Instance.AddRecargaFcvCarga(ItemLinhaTabelaCarregamento);
                                    oFCvsPksCarregamento.Atualizadas.Add(ItemLinhaTabelaCarregamento.CODIGO);
                                }
                            }
                        }
                        else
                        {
                            if (ItemLinhaTabelaCarregamento.STATUS_REMOCAO == "1")
                            {
                                Comp_LinhasTabelas.ListaLinhasTabelas.RemoveAll(lt => lt.CODIGO == ItemLinhaTabelaCarregamento.CODIGO);
                                DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = ItemLinhaTabelaCarregamento.CODIGO, STATUS_REMOCAO = "2" }, true);
                            }
                        }

                    }

                }

                // The event is sent only when something was loaded or updated.
                if (oFCvsPksCarregamento.Atualizadas.Count > 0 || oFCvsPksCarregamento.Carregadas.Count > 0)
                    TempoRealEventos.AcumulaEventosCarga.Instance.AddFcvsCarregamento(oFCvsPksCarregamento);

                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {
                    // Built from every FCV in memory, including ones not touched in this cycle.
                    List<Linha> lstLinha = Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.LinhasTerminais.Select(l => l.LINHA)).ToList();
                    CarregarPontosOnibusCriados(lstLinha);

                    if (Comp_LinhasTabelas.ListaLinhasTabelas.Count > 0)
                    {
                        Comp_Metodos.DeletaLinhasTabelasFinalizadasTimer();

                        TempoRealEventos.AcumulaEventosCarga.Instance.ConferirFcvsMemoriaQtd(
                            Comp_LinhasTabelas.ListaLinhasTabelas.Select(x => x.CODIGO).ToList()
                        );
                    }

                    List<LinhaTerminal> lstLinhaTerminalTeste = Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.LinhasTerminais).ToList();

                    foreach (var itemLinhaTempo in lstLinhaTerminalTeste)
                    {
                        LogCarregamento.Log(string.Format("CodigoLinha = {0} - CODIGO_LINHA = {1} - FECHAR_LINHA_MINUTOS = {2} - FECHAR_LINHA_FORCADA_MINUTOS = {3}", itemLinhaTempo.CODIGO, itemLinhaTempo.CODIGO_LINHA, itemLinhaTempo.LINHA.FECHAR_LINHA_MINUTOS, itemLinhaTempo.LINHA.FECHAR_LINHA_FORCADA_MINUTOS));
                    }

                    List<Linha> lstLinhas = lstLinhaTerminalTeste.Select(x => x.LINHA).ToList();

                    // Distinct on the anonymous type compares all three fields, giving one log
                    // line per distinct combination.
                    var lstInfoFecharLinha = lstLinhas.Select(x => new { x.CODIGO, x.FECHAR_LINHA_MINUTOS, x.FECHAR_LINHA_FORCADA_MINUTOS }).Distinct().ToList();

                    foreach (var itemLinhaTempo in lstInfoFecharLinha)
                    {
                        LogCarregamento.Log(string.Format("CodigoLinha = {0} - FECHAR_LINHA_MINUTOS = {1} - FECHAR_LINHA_FORCADA_MINUTOS = {2}", itemLinhaTempo.CODIGO, itemLinhaTempo.FECHAR_LINHA_MINUTOS, itemLinhaTempo.FECHAR_LINHA_FORCADA_MINUTOS));
                    }

                    LogCarregamento.Log(String.Format("Qtde fcvs em memoria = {0}", Comp_LinhasTabelas.ListaLinhasTabelas.Count));

                    // Codes are compared as strings. A matching FCV is marked ProcessarTempoReal,
                    // and its vehicle, if any, is released.
                    List<String> lstFcvsNaoReprocessar = CarregaFcvsNaoReprocessar();

                    if (lstFcvsNaoReprocessar.Count > 0)
                    {
                        foreach (var itemLinha in Comp_LinhasTabelas.ListaLinhasTabelas)
                        {
                            if (lstFcvsNaoReprocessar.Contains(itemLinha.CODIGO.ToString()))
                            {
                                itemLinha.ProcessarTempoReal = true;

                                if (itemLinha.CodigoVeiculo > 0)
                                    Comp_ListaVeiculos.HashVeiculosLiberados.Add(itemLinha.CodigoVeiculo);
                            }
                        }
                    }
                }

                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {
                    List<ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada> lstSaidaNaoRealizada = Comp_LinhasTabelas.ListaLinhasTabelas.Select(x => new ServidorBusNet.Compartilhados.Metodos.SaidaNaoRealizada(x)).ToList();

                    Thread_SaidaNaoRealizada.Instance.InserirSaidaNaoRealizada(lstSaidaNaoRealizada);
                }

                // Copies the shared list so the additions below do not change it.
                List<VeiculosOperacaoRealizada> lstVeiculosOperacaoRealizada = new List<VeiculosOperacaoRealizada>();
                lstVeiculosOperacaoRealizada.AddRange(Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada);
                List<VeiculosOperacaoRealizada> lstVeiculosOperacao = Comp_LinhasTabelas.ListaLinhasTabelas.SelectMany(x => x.ControladorLinha.ListaVeiculosOperacaoRealizada).ToList();

                lstVeiculosOperacaoRealizada.AddRange(lstVeiculosOperacao);

                if (lstVeiculosOperacaoRealizada.Count > 0)
                    AcumulaEventosCarga.Instance.AddVeiculosOpRealizadasCarga(lstVeiculosOperacaoRealizada);

                // SetarLinhaTabelaDelAdd is only ever called with true.
                if (retorno)
                    ServicoLinhasTempoReal.ContainerEventos.SetarLinhaTabelaDelAdd(retorno);

                ServicoLinhasTempoReal.ContainerEventos.SetarVeiculosOpRealizadasRecarregar(CargaInicial);

                LogCarregamento.Log("TimeSpan_CarregarLinhasTerminais = " + TimeSpan_CarregarLinhasTerminais.ToString());
                LogCarregamento.Log("TimeSpan_SetaCodigoLinhaTodosTerminais = " + TimeSpan_SetaCodigoLinhaTodosTerminais.ToString());
                LogCarregamento.Log("TimeSpan_MontarLinhaTerminal = " + TimeSpan_MontarLinhaTerminal.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_CarregarLinhaTabela = " + TimeSpan_CarregarLinhaTabela.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_CarregarLinhaTabelaVeiculos =  " + TimeSpan_CarregarLinhaTabelaVeiculos.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_ControladorLinha = " + TimeSpan_ControladorLinha.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_MontarLinhasTerminais = " + TimeSpan_MontarLinhasTerminais.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_CriaEntidadesGeograficas = " + TimeSpan_CriaEntidadesGeograficas.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_CarregarLinhasTerminaisPlanejamento = " + TimeSpan_CarregarLinhasTerminaisPlanejamento.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_GetLinhaTerminalEnlacesConfigEmpresa = " + TimeSpan_Planejamento_GetLinhaTerminalEnlacesConfigEmpresa.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios = " + TimeSpan_Planejamento_CarregarLinhasEnlaceDesvios.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas = " + TimeSpan_Planejamento_CarregarProjetosEntidadesExluidas.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas = " + TimeSpan_Planejamento_CarregarLinhasEnlaceEntidadesExluidas.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas = " + TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosCoordenadas.ToString());
                LogCarregamento.Log("Planejamento - TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosPontosOnibus = " + TimeSpan_Planejamento_CarregarLinhasEnlaceItinerariosPontosOnibus.ToString());

                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_carregarLinhasMotorista = " + TimeSpan_carregarLinhasMotorista.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_carregarLinhaCobrador = " + TimeSpan_carregarLinhaCobrador.ToString());

                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_CarregarVeiculosOperacaoRealizada = " + TimeSpan_CarregarVeiculosOperacaoRealizada.ToString());
                LogCarregamento.Log("CarregarLinhaTabela - TimeSpan_CarregarLinhasTabelasAberturaPorta = " + TimeSpan_CarregarLinhasTabelasAberturaPorta.ToString());                
                LogCarregamento.Log("TimeSpan_AtualizarViagensPrevRealizadas = " + TimeSpan_AtualizarViagensPrevRealizadas.ToString());
                LogCarregamento.Log("TimeSpan_Caches = " + TimeSpan_Caches.ToString());

                // True even when nothing was loaded. False only on an exception.
                return true;
            }
            catch (Exception ex)
            {
                LogCarregamento.Error(ex);
                return false;
            }
            finally
            {
                LogCarregamento.End();
            }
        }
    }
}
