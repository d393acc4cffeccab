using AutoMapper;
using DataAcces.DAO;
using LogBusNet.log;
using ServidorBusNet.Compartilhados;
using DataAcces.Entidades.RegraNegocio;
using System.Threading;
using System;
using System.Collections.Generic;
using ServidorBusNet.Compartilhados.Metodos;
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
        private bool CarregouLinhasTabelasCarga = false;

        private volatile bool parar = false;

        private bool Iniciado = false;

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
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaParam.CODIGO)
                {

                    List<LinhaTerminal> _ListaLinhasTerminais = daoCarregamento.GetLinhaTerminal(LinhaParam.CODIGO);

                    foreach (LinhaTerminal _LinhaTerminalNovo in _ListaLinhasTerminais)
                        foreach (LinhaTerminal _LinhaTerminalAXT in _LinhaTabela.LinhasTerminais)
                            if (_LinhaTerminalNovo.CODIGO == _LinhaTerminalAXT.CODIGO)
                            {
                                //Array de Memoria Auxiliar
                                _LinhaTerminalAXT.CHEGADA_ANULADA = _LinhaTerminalNovo.CHEGADA_ANULADA;
                                _LinhaTerminalAXT.SAIDA_ANULADA = _LinhaTerminalNovo.SAIDA_ANULADA;
                                _LinhaTerminalAXT.HORA_REALIZADA_CHEGADA = _LinhaTerminalNovo.HORA_REALIZADA_CHEGADA;
                                _LinhaTerminalAXT.HORA_REALIZADA_SAIDA = _LinhaTerminalNovo.HORA_REALIZADA_SAIDA.GetValueOrDefault();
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

        private void RecarregarMotoristasCobradores(LinhaTabela LinhaParam)
        {
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaParam.CODIGO)
                {
                    _LinhaTabela.LinhaMotorista = daoCarregamento.GetLinhaMotorista(LinhaParam.CODIGO);
                    _LinhaTabela.LinhaCobrador = daoCarregamento.GetLinhaCobrador(LinhaParam.CODIGO);
                }
        }


        private void ReCarregarPlanejamentoLinhaTabela(LinhaTabela LinhaTabelaParam)
        {
            foreach (LinhaTabela _LinhaTabela in Compartilhados.Comp_LinhasTabelas.ListaLinhasTabelas)
                if (_LinhaTabela.CODIGO == LinhaTabelaParam.CODIGO)
                {
                    _LinhaTabela.ControladorLinha.ListaVeiculosOperacaoRealizada = CarregarVeiculosOperacaoRealizada(_LinhaTabela.CodigoVeiculo, _LinhaTabela.CODIGO);
                    CarregarLinhasTerminaisPlanejamento(_LinhaTabela.CODIGO_LINHA, _LinhaTabela.LinhasTerminais, true, _LinhaTabela);
                    CarregarEntidades(_LinhaTabela, true);

                    LogCarregamento.Log("ReCarregarPlanejamentoLinhaTabela - MontaItinerarioTempo - linha terminal codigo = " + _LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente].CODIGO.ToString() + " - linha terminal HORA_PREVISTA_SAIDA = " + _LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente].HORA_PREVISTA_SAIDA.ToString());
                    AssociaPercPrecisao_LinhaTerminal(_LinhaTabela);
                    Comp_Metodos.MontaItinerarioTempo(_LinhaTabela.LinhasTerminais[_LinhaTabela.ControladorLinha.IndiceTerminalVigente], LogCarregamento);
                }
        }

        public static Thread_Carregamento Instance
        {
            get
            {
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
            LogCarregamento = new Logger(new FileLogger("Carregamento"), "LogCarregamento");

            Cache_Thread_LinhasEntidades = new List<LinhasEntidades>();
            Cache_Thread_LinhasEnlacesItinerarios = new List<LinhasEnlaceItinerarios>();
            Cache_Thread_Entidade = new List<Entidade>();
            Cache_Thread_Linha = new List<Linha>();
            Cache_Thread_Operacao = new List<Operacao>();
            Cache_Thread_Projetos = new List<Projetos>();
            Cache_LinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();


            Mapper.Initialize(cfg => {
            cfg.CreateMap<TabVertRepositorio, Entidade>();
            cfg.CreateMap<TabVertRepositorio, EntidadeValores>();
            cfg.CreateMap<ConfiguracoesPadroesEmpresa, ConfiguracoesPadroesEmpresa>(); });

            Comp_DaoCarregamento.daoCarregamento = new DAOCarregamento();
            daoCarregamento = Compartilhados.Comp_DaoCarregamento.daoCarregamento;

            DateTime _datetime_ini = DateTime.Now;

            CargaInicial = true;

            if (GetLinhasTabelas())
                CarregouLinhasTabelasCarga = true;

            CargaInicial = false;

            TimeSpan _carregarMemoriaIni = _datetime_ini.Subtract(DateTime.Now);

        }

        public void Iniciar()
        {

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
                Thread.Sleep(ServidorBusNet.Config.Cfg.TempoBuscaLinhasTabelasSec * 1000); // o tempo que a busca novas horas pode ser diferente do tempoAguardarAtualizacaoMil                

                LogCarregamento.Log("Configuracao.TempoBuscaLinhasTabelasSec = " + ServidorBusNet.Config.Cfg.TempoBuscaLinhasTabelasSec);

                Cache_Thread_LinhasEntidades = new List<LinhasEntidades>();
                Cache_Thread_LinhasEnlacesItinerarios = new List<LinhasEnlaceItinerarios>();
                Cache_Thread_Entidade = new List<Entidade>();
                Cache_Thread_Linha = new List<Linha>();
                Cache_Thread_Operacao = new List<Operacao>();
                Cache_Thread_Projetos = new List<Projetos>();
                Cache_LinhasFcvsPercentualPrevisao = new List<LinhasFcvsPercentualPrevisao>();

                GetLinhasTabelas();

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
