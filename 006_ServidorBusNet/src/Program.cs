using System;
using System.Collections.Generic;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Web;
using LogBusNet.log;
using ServicoLinhasTempoReal.Host;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Config;
using Mono.Unix;
using Mono.Unix.Native;
using ServidorBusNet.ServicoDbDispositivo;
using ServidorBusNet.ServicoDbDispositivo.ActiveMQ;
using ServidorBusNet.ServicoDbDispositivo.Entidades;
using ServidorBusNet.Threads;
using ServidorBusNet.Threads.BrabeLix;
using ServidorBusNet.Threads.Carregamento;
using ServidorBusNet.Threads.Moovit;
using ServidorBusNet.Threads.Processamento;
using ServidorBusNet.Threads.SaidaNaoRealizada;
using TempoRealEventos;

namespace ServidorBusNet
{
    /// <summary>
    /// Início do ServidorBusNet: cria e inicia as partes do servidor, aguarda Ctrl+C ou SIGTERM
    /// e para cada parte que iniciou.
    /// </summary>
    public static class Program
    {
        private static Logger LogServidor = new Logger(new FileLogger("ServidorBusNet"), "LogServidorBusNet");
        private static Logger LogDbDisp = new Logger(new FileLogger("ServicoDbDispositivo"), "LogServicoDbDispositivo");

        private static ConsumidorMQHandler ConsumidorDbDisp;
        private static List<WebServiceHost> HostsRest = new List<WebServiceHost>();

        public static void Main(string[] args)
        {
            // Os sinais são registrados antes de iniciar, para que um SIGTERM durante a partida também pare o servidor.
            UnixSignal[] sinais = { new UnixSignal(Signum.SIGINT), new UnixSignal(Signum.SIGTERM) };
            Iniciar();
            int indice = UnixSignal.WaitAny(sinais);
            LogServidor.Log("Sinal recebido: " + sinais[indice].Signum);
            Parar();
            // exit() da libc: threads que ainda dormem ou aguardam o broker não seguram o processo, e o
            // Environment.Exit do Mono pode travar com uma thread lendo o App.config nesse momento
            Syscall.exit(0);
        }

        #region Iniciar / Parar
        private static void Iniciar()
        {
            LogServidor.Start("Iniciar");

            // Conexão dos comandos PLEDS: conecta na sua própria thread e fica online antes de chegar o primeiro pacote
            Comp_DispositivosComandos.ConexaoComandosPleds = Dalnolia.Core.ConnectionMQ.ConnectionGuard.Instance(Cfg.ActiveMq.UrlActiveMQ);

            // Carga inicial das FCVs e cadastros (no construtor) e recarga periódica
            Thread_Carregamento.Instance.Iniciar();
            TControleRegrasAlarmes.Inicializar();
            Thread_SaidaNaoRealizada.Instance.Iniciar();
            // Pacotes GPS recebidos -> FCVs em memória (terminais, itinerário, alarmes, eventos)
            Thread_Processamento.Instance.Iniciar();
            // Itinerários pendentes montados pelo histórico GPS, e compactação dos logs antigos
            Thread_CriarItinerarios.Instance.Iniciar();
            LogServidor.Log("Carregamento iniciado, FCVs em memória = " + Comp_LinhasTabelas.ListaLinhasTabelas.Count);

            // Eventos de tempo real -> Redis + tópicos do ActiveMQ
            AcumulaEventosCarga.Instance.Init();
            LogServidor.Log("AcumulaEventosCarga iniciado");

            // Pacotes GPS dos dispositivos (ActiveMQ) -> caixa de entrada do processamento
            ConsumidorDbDisp = new ConsumidorMQHandler(ProcessarMensagemDbDisp, TipoMQ.TempoRealdbDispBusNet);
            LogServidor.Log("Consumidor dbDisp criado, tópico " + TipoMQ.TempoRealdbDispBusNet.Descricao());

            // Serviço WCF ServicoLinhasTempoReal (net.tcp e http) sobre as FCVs em memória
            HostServico.Instancia.Iniciar(new HostLinhas());
            LogServidor.Log("HostServico iniciado");

            // Integrações: serviços REST da Moovit e da BrabeLix e a exportação dos históricos
            if (Cfg.UtilizaIntegracaoMoovit)
                HostsRest.Add(HospedarRest(typeof(ServiceRestTempoReal), typeof(IServiceRestTempoReal), ConfigurationManager.AppSettings["UrlRestMoovit"]));
            if (Cfg.UtilizaIntegracaoBrabeLix)
                HostsRest.Add(HospedarRest(typeof(ServiceRestBrabeLix), typeof(IServiceRestBrabeLix), ConfigurationManager.AppSettings["UrlRestBrabeLix"]));
            if (Cfg.UtilizaExportacaoBrabeLix)
                Thread_Envia_Historico_Integracao.Instance.Iniciar();

            LogServidor.Log("ServidorBusNet iniciado");
            LogServidor.End();
            Console.WriteLine("ServidorBusNet iniciado");
        }

        private static void Parar()
        {
            LogServidor.Start("Parar");
            Executar("Parar Thread_Carregamento", () => Thread_Carregamento.Instance.Parar());
            Executar("Parar Thread_SaidaNaoRealizada", () => Thread_SaidaNaoRealizada.Instance.Parar());
            Executar("Parar Thread_Processamento", () => Thread_Processamento.Instance.Parar());
            Executar("Parar Thread_CriarItinerarios", () => Thread_CriarItinerarios.Instance.Parar());
            Executar("Fechar consumidor dbDisp", () => ConsumidorDbDisp.Dispose());
            Executar("Parar AcumulaEventosCarga", () => AcumulaEventosCarga.Instance.Stop());
            Executar("Parar HostServico", () => HostServico.Instancia.Dispose());
            HostsRest.ForEach(host => Executar("Fechar " + host.BaseAddresses[0], () => host.Close()));
            Executar("Parar Thread_Envia_Historico_Integracao", () => Thread_Envia_Historico_Integracao.Instance.Parar());
            LogServidor.Log("ServidorBusNet parado");
            LogServidor.End();
            Console.WriteLine("ServidorBusNet parado");
        }

        /// <summary>Serviço REST (webHttp) no endereço dado.</summary>
        public static WebServiceHost HospedarRest(Type servico, Type contrato, string endereco)
        {
            var host = new WebServiceHost(servico, new Uri(endereco));
            host.AddServiceEndpoint(contrato, new WebHttpBinding(), "").Behaviors.Add(new WebHttpBehavior());
            host.Open();
            LogServidor.Log("Serviço REST " + servico.Name + " em " + endereco);
            return host;
        }

        private static void Executar(string operacao, Action acao)
        {
            try { acao(); }
            catch (Exception ex) { LogServidor.Error(ex, operacao); }
        }
        #endregion

        #region Tratadores
        /// <summary>
        /// Mensagem do tópico dbDisp: {"Mensagem":[VeiculoBusNet_dbDisp,...]}.
        /// </summary>
        public static void ProcessarMensagemDbDisp(MensagemMQ mensagem)
        {
            try
            {
                HistoricoDbDisp_Bus.PreparaProcessamento(mensagem.GetConteudo<List<VeiculoBusNet_dbDisp>>(), LogDbDisp);
            }
            catch (Exception ex)
            {
                LogDbDisp.Error(ex, "Erro ao processar mensagem dbDisp: " + mensagem.GetConteudoCru());
            }
        }
        #endregion
    }
}
