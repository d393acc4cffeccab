/*
 * Exposes the service's settings as static properties, each getter reading one key from the
 * application's appSettings through ConfigurationManager on every access, with nothing cached in
 * this class. Most getters fall back to a hard-coded default when the key is missing, empty or
 * unparsable, so callers get a usable number, flag or string instead of a parse error. CaminhoLog
 * and CaminhoConnection are the exceptions: they hand back the raw value, which is null when the
 * key is absent. ConexaoFisica is not read from configuration at all; it is an in-memory static
 * that other code assigns and reads. Other classes, such as the ActiveMQ consumer reading
 * UrlActiveMQ, call these getters directly whenever they need a value.
 */
using System;
using System.Configuration;
using System.Reflection;
using System.IO;

namespace ServidorBusNet.Config
{
    public static class Configuracao
    {
        /// <summary>
        /// Returns the setting exactly as stored, with no default: null when the key is missing and
        /// an empty string when it is blank.
        /// </summary>
        public static string CaminhoLog
        {
            get
            {
                String caminhoLog = ConfigurationManager.AppSettings["CaminhoLog"];
                return caminhoLog;
            }
        }

        /// <summary>
        /// Same rule as CaminhoLog: there is no fallback, so a missing key reaches the caller as
        /// null.
        /// </summary>
        public static string CaminhoConnection
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["CaminhoConnection"];
                return resposta;
            }
        }

        /// <summary>
        /// int.TryParse fails on null, empty or non-numeric text, and that gives company 3. Any
        /// parsed integer, including 0 or a negative, is returned unchanged. For example,
        /// Empresa='7' gives 7 and Empresa='x' gives 3.
        /// </summary>
        public static int CodigoEmpresa
        {
            get
            {
                int empresaDefault = 3;
                int empresa;
                return int.TryParse(ConfigurationManager.AppSettings["Empresa"], out empresa) ? empresa : empresaDefault;

            }
        }

        /// <summary>
        /// IsNullOrEmpty treats a missing key and a blank value alike, and both select the built-in
        /// local URL. Whitespace-only text is not empty, so it is returned as it stands.
        /// </summary>
        public static string UrlServicoBasic
        {
            get
            {
                string urlDefault = "http://localhost:8090/Services/Importador";
                String urlConfig = ConfigurationManager.AppSettings["UrlServico"];
                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// Same fallback rule as UrlServicoBasic, but it reads the UrlServicoFlat key and defaults
        /// to the ImportadorWs path.
        /// </summary>
        public static string UrlServicoFlat
        {
            get
            {
                string urlDefault = "http://localhost:8090/Services/ImportadorWs";
                String urlConfig = ConfigurationManager.AppSettings["UrlServicoFlat"];
                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// When no directory is configured, builds the path of a 'plugins' folder beside the
        /// running assembly from Assembly.Location. The default therefore follows the deployed
        /// binaries rather than the process working directory.
        /// </summary>
        public static string DiretorioPlugins
        {
            get
            {
                String diretorioPlugins = ConfigurationManager.AppSettings["DiretorioPlugins"];
                if (String.IsNullOrEmpty(diretorioPlugins))
                {
                    String caminhoPadraoPlugins = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    caminhoPadraoPlugins = Path.Combine(caminhoPadraoPlugins, "plugins");
                    return caminhoPadraoPlugins;
                }
                else return diretorioPlugins;
            }
        }

        /// <summary>
        /// Same fallback rule as the other service URLs, read from the UrlServicoRPC key.
        /// </summary>
        public static string UrlServicoRPC
        {
            get
            {
                string urlDefault = "http://localhost:8090/Services/ImportadorRPC";
                String urlConfig = ConfigurationManager.AppSettings["UrlServicoRPC"];

                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// Unlike most numeric settings here, 0 is rejected as well as unparsable text, so '0' and
        /// a missing key both give 250000. A negative such as '-1' passes the check and is returned
        /// as -1.
        /// </summary>
        public static int MaxArrayLength
        {
            get
            {
                int max;
                if (Int32.TryParse(ConfigurationManager.AppSettings["MaxArrayLength"], out max) && max != 0)
                    return max;
                else return 250000;
            }
        }

        /// <summary>
        /// Not read from configuration. It is one process-wide static slot that stays null until
        /// some code assigns it, and every reader sees the last value assigned.
        /// </summary>
        public static String ConexaoFisica { get; set; }

        /// <summary>
        /// Gives 120 when the key is missing or not an integer. An explicit 0 or a negative is
        /// passed through, because this getter checks no range.
        /// </summary>
        public static int TempoIntervaloMaxPontosProcessarSec
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoIntervaloMaxPontosProcessarSec"], out intervalo)) ? intervalo : 120;
                return tempo;
            }
        }

        /// <summary>
        /// Same parse-or-default pattern, with 60 as the fallback.
        /// </summary>
        public static int IntervaloReprocessamento
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["IntervaloReprocessamento"], out intervalo)) ? intervalo : 60;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 2000 as the fallback.
        /// </summary>
        public static int IntervaloReprocessamentoPorFcvMiliSegundos
        {
            get
            {
                int milisegundos;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["IntervaloReprocessamentoPorFcvMiliSegundos"], out milisegundos)) ? milisegundos : 2000;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 300 as the fallback.
        /// </summary>
        public static int TempoMaximoAcumuloPacotesSec
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoMaximoAcumuloPacotesSec"], out intervalo)) ? intervalo : 300;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 180 as the fallback.
        /// </summary>
        public static int TempoBuscaLinhasTabelasSec
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoBuscaLinhasTabelasSec"], out intervalo)) ? intervalo : 180;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 60 as the fallback.
        /// </summary>
        public static int FecharLinhaMinutos
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["FecharLinhaMinutos"], out intervalo)) ? intervalo : 60;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 360 as the fallback.
        /// </summary>
        public static int FecharLinhaForcadaMinutos
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["FecharLinhaForcadaMinutos"], out intervalo)) ? intervalo : 360;
                return tempo;
            }
        }

        /// <summary>
        /// Has two defaults. Missing or bad text gives 6, and an explicit 0 is raised to 1, so the
        /// result is never 0. A negative such as '-2' still comes through unchanged.
        /// </summary>
        public static int LimitePontosForaAcumular
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["LimitePontosForaAcumular"], out intervalo)) ? intervalo : 6;
                return tempo == 0 ? 1 : tempo;
            }
        }

        /// <summary>
        /// Falls back to 0, the same value as an explicit '0', so a caller cannot tell a missing
        /// key from a configured zero.
        /// </summary>
        public static int CarregarDiasAnterioresNumDias
        {
            get
            {
                int numDias;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["CarregarDiasAnterioresNumDias"], out numDias)) ? numDias : 0;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 5 as the fallback.
        /// </summary>
        public static int TempoEsperarFimUltimoRTMinutos
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoEsperarFimUltimoRTMinutos"], out intervalo)) ? intervalo : 5;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 30 as the fallback.
        /// </summary>
        public static int TempoEsperarFechamentoMinutos
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoEsperarFechamentoMinutos"], out intervalo)) ? intervalo : 30;
                return tempo;
            }
        }

        /// <summary>
        /// Same pattern, with 24 as the fallback.
        /// </summary>
        public static int TempoEsperarFechamentoIniciaServidorHoras
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TempoEsperarFechamentoIniciaServidorHoras"], out intervalo)) ? intervalo : 24;
                return tempo;
            }
        }

        /// <summary>
        /// Returns the configured command text, or a fixed default string when the key is missing
        /// or empty. A configured value is not checked for format.
        /// </summary>
        public static string ComandoPleds_Comboio
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_Comboio"];
                return String.IsNullOrEmpty(resposta) ? "98000F00" : resposta;
            }
        }

        /// <summary>
        /// ChegadaAdiantada and SaidaAdiantada share the same default string, as do ChegadaAtrasada
        /// and SaidaAtrasada. Without configuration, each of those pairs resolves to identical
        /// text.
        /// </summary>
        public static string ComandoPleds_ChegadaAdiantada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_ChegadaAdiantada"];
                return String.IsNullOrEmpty(resposta) ? "E8000F00" : resposta;
            }
        }

        public static string ComandoPleds_ChegadaAtrasada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_ChegadaAtrasada"];
                return String.IsNullOrEmpty(resposta) ? "E0000F00" : resposta;
            }
        }

        public static string ComandoPleds_SaidaAdiantada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_SaidaAdiantada"];
                return String.IsNullOrEmpty(resposta) ? "E8000F00" : resposta;
            }
        }

        public static string ComandoPleds_SaidaAtrasada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_SaidaAtrasada"];
                return String.IsNullOrEmpty(resposta) ? "E0000F00" : resposta;
            }
        }

        /// <summary>
        /// The two Previsao commands have defaults of their own, different from the Chegada and
        /// Saida pairs.
        /// </summary>
        public static string ComandoPleds_PrevisaoAdiantada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_PrevisaoAdiantada"];
                return String.IsNullOrEmpty(resposta) ? "A8000F00" : resposta;
            }
        }

        public static string ComandoPleds_PrevisaoAtrasada
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["ComandoPleds_PrevisaoAtrasada"];
                return String.IsNullOrEmpty(resposta) ? "A0000F00" : resposta;
            }
        }

        /// <summary>
        /// The identifier is returned as text and never parsed, so a non-numeric configured value
        /// goes through unchanged.
        /// </summary>
        public static string IdentificadorComandoPleds
        {
            get
            {
                String resposta = ConfigurationManager.AppSettings["IdentificadorComandoPleds"];
                return String.IsNullOrEmpty(resposta) ? "292" : resposta;
            }
        }

        /// <summary>
        /// Falls back to 0, which a caller cannot tell apart from a configured zero.
        /// </summary>
        public static int PrevisaoChegadaPercentualAcumulo
        {
            get
            {
                int numero;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["PrevisaoChegadaPercentualAcumulo"], out numero)) ? numero : 0;
                return resposta;
            }
        }
        
        /// <summary>
        /// Same pattern, with 60 as the fallback.
        /// </summary>
        public static int TempoMaximoAtrasadoAdiantadoComandoPledsSec
        {
            get
            {
                int numero;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["TempoMaximoAtrasadoAdiantadoComandoPledsSec"], out numero)) ? numero : 60;
                return resposta;
            }
        }

        /// <summary>
        /// Same pattern, with 30 as the fallback.
        /// </summary>
        public static int TimerLimpaAtualizacoesTodasSec
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["TimerLimpaAtualizacoesTodasSec"], out intervalo)) ? intervalo : 30;
                return tempo;
            }
        }

        /// <summary>
        /// A missing or empty key selects the built-in local URL, and any other text is returned
        /// without validation.
        /// </summary>
        public static string UrlServicoDBDispositivo
        {
            get
            {
                String urlDefault = "http://localhost:8090/servicoDbDisp";
                String urlConfig = ConfigurationManager.AppSettings["UrlServicoDBDispositivo"];

                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// Same fallback rule; the default URL includes a query string naming the service.
        /// </summary>
        public static string UrlServicoDBClient
        {
            get
            {
                String urlDefault = "http://127.0.0.1:11199/WSServidorBusNet?service=ServicoBusNet";
                String urlConfig = ConfigurationManager.AppSettings["UrlServicoDBClient"];

                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// The default wraps a single local broker in the NMS 'failover:' transport, so the client
        /// tries to reconnect instead of giving up on the first lost connection. Consumidor passes
        /// this string straight to its ConnectionFactory.
        /// </summary>
        public static string UrlActiveMQ
        {
            get
            {
                String urlDefault = "failover:(tcp://127.0.0.1:61616)";
                String urlConfig = ConfigurationManager.AppSettings["UrlActiveMQ"];

                return string.IsNullOrEmpty(urlConfig) ? urlDefault : urlConfig;
            }
        }

        /// <summary>
        /// bool.TryParse accepts only 'true' or 'false', in any case and with surrounding
        /// whitespace ignored. Values such as '1' or 'yes' fail to parse and give false.
        /// </summary>
        public static bool OperacaoProcessaRetroativo
        {
            get
            {
                bool resposta;
                return bool.TryParse(ConfigurationManager.AppSettings["OperacaoProcessaRetroativo"], out resposta) ? resposta : false;
            }
        }

        /// <summary>
        /// Same pattern, with 10 as the fallback.
        /// </summary>
        public static int RFIDTempoLimiteAguardaFechamentoPortaMinutos
        {
            get
            {
                int intervalo;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["RFIDTempoLimiteAguardaFechamentoPortaMinutos"], out intervalo)) ? intervalo : 10;
                return tempo;
            }
        }

        /// <summary>
        /// Same flag rule: anything other than a parsable 'true' gives false.
        /// </summary>
        public static bool UtilizaExportacaoBrabeLix
        {
            get
            {
                bool resposta;
                bool utiliza = (Boolean.TryParse(ConfigurationManager.AppSettings["UtilizaExportacaoBrabeLix"], out resposta)) ? resposta : false;
                return utiliza;
            }
        }

        /// <summary>
        /// Same flag rule, defaulting to false.
        /// </summary>
        public static bool UtilizaMq
        {
            get
            {
                bool resposta;
                bool mq = (Boolean.TryParse(ConfigurationManager.AppSettings["UtilizaMq"], out resposta)) ? resposta : false;
                return mq;
            }
        }
        
        /// <summary>
        /// Same flag rule, defaulting to false.
        /// </summary>
        public static bool UtilizaIntegracaoMoovit
        {
            get
            {
                bool resposta;
                bool utiliza = (Boolean.TryParse(ConfigurationManager.AppSettings["UtilizaIntegracaoMoovit"], out resposta)) ? resposta : false;
                return utiliza;
            }
        }

        /// <summary>
        /// Reads the IP_BrabeLix key even though the property has another name. Null is mapped to
        /// an empty string, so callers get '' rather than null.
        /// </summary>
        public static string IP_Historico_Integracao
        {
            get
            {
                string resposta = ConfigurationManager.AppSettings["IP_BrabeLix"];
                return string.IsNullOrEmpty(resposta) ? "" : resposta;
            }
        }

        /// <summary>
        /// Reads the Porta_BrabeLix key and gives 0 when it is missing or not an integer.
        /// </summary>
        public static int Porta_Historico_Integracao
        {
            get
            {
                int resposta;
                int porta = (Int32.TryParse(ConfigurationManager.AppSettings["Porta_BrabeLix"], out resposta)) ? resposta : 0;
                return porta;
            }
        }

        /// <summary>
        /// The key has a _Metros suffix that the property name lacks; the fallback is 150.
        /// </summary>
        public static int DistanciaMaxPontoOnibus_PontoHistorico {
            get {
                int resposta;
                int distanciaMax = (Int32.TryParse(ConfigurationManager.AppSettings["DistanciaMaxPontoOnibus_PontoHistorico_Metros"], out resposta)) ? resposta : 150;
                return distanciaMax;
            }
        }

        /// <summary>
        /// Same pattern, with 20 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_RaioPadrao_Metros
        {
            get
            {
                int resposta;
                int raio = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_RaioPadrao_Metros"], out resposta)) ? resposta : 20;
                return raio;
            }
        }

        /// <summary>
        /// Same pattern, with 30 as the fallback.
        /// </summary>
        public static int PercentualPrecisao_TempoCarregamento_Min
        {
            get
            {
                int minutos;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["PercentualPrecisao_TempoCarregamento_Min"], out minutos)) ? minutos : 30;
                return tempo;
            }
        }

        /// <summary>
        /// Falls back to 2. No lower bound is enforced, so '0' or a negative passes through.
        /// </summary>
        public static int PercentualPrecisao_NumeroThreads_Processar
        {
            get
            {
                int numero;
                int threads = (Int32.TryParse(ConfigurationManager.AppSettings["PercentualPrecisao_NumeroThreads_Processar"], out numero)) ? numero : 2;
                return threads;
            }
        }

        /// <summary>
        /// Unlike CaminhoLog, a missing key is mapped to an empty string, so the result is never
        /// null. The list text is returned as one unsplit string.
        /// </summary>
        public static String PercentualPrecisao_ListaFCVS
        {
            get
            {
                String lista = "";
                String configLista = ConfigurationManager.AppSettings["PercentualPrecisao_ListaFCVS"];
                return string.IsNullOrEmpty(configLista) ? lista : configLista;
            }
        }

        /// <summary>
        /// This is the only flag here that defaults to true. Missing or unparsable text enables it,
        /// and only a parsable 'false' turns it off.
        /// </summary>
        public static bool EnviaPledsPorVelocidadeMedia
        {
            get
            {
                bool resposta;
                return bool.TryParse(ConfigurationManager.AppSettings["EnviaPledsPorVelocidadeMedia"], out resposta) ? resposta : true;
            }
        }

        /// <summary>
        /// Same pattern, with 25 as the fallback.
        /// </summary>
        public static int DistanciaMetrosPontoSaida
        {
            get
            {
                int metros;
                int distancia = (Int32.TryParse(ConfigurationManager.AppSettings["DistanciaMetrosPontoSaida"], out metros)) ? metros : 25;
                return distancia;
            }
        }

        /// <summary>
        /// Same flag rule, defaulting to false.
        /// </summary>
        public static bool CompactarLogs
        {
            get
            {
                bool resposta;
                bool compactar = (Boolean.TryParse(ConfigurationManager.AppSettings["CompactarLogs"], out resposta)) ? resposta : false;
                return compactar;
            }
        }

        /// <summary>
        /// Same pattern, with 28 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_DistanciaDefinirSentidoCardeal {
            get {
                int metros;
                int distancia = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_DistanciaDefinirSentidoCardeal"], out metros)) ? metros : 28;
                return distancia;
            }
        }

        /// <summary>
        /// Same pattern, with 5 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta {
            get {
                int numero;
                int dias = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta"], out numero)) ? numero : 5;
                return dias;
            }
        }

        /// <summary>
        /// Same pattern, with 15 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_QantidadeAberturaPorta {
            get {
                int numero;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_QantidadeAberturaPorta"], out numero)) ? numero : 15;
                return resposta;
            }
        }

        /// <summary>
        /// Same pattern, with 100 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_DistanciaMinimaProximoPonto {
            get {
                int metros;
                int distancia = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_DistanciaMinimaProximoPonto"], out metros)) ? metros : 100;
                return distancia;
            }
        }

        /// <summary>
        /// Same rule as PercentualPrecisao_ListaFCVS: an empty string when the key is absent,
        /// otherwise the raw text.
        /// </summary>
        public static String CriaPontoOnibus_VinculacaoListaExclusao
        {
            get
            {
                String lista = "";
                String configLista = ConfigurationManager.AppSettings["CriaPontoOnibus_VinculacaoListaExclusao"];
                return string.IsNullOrEmpty(configLista) ? lista : configLista;
            }
        }

        /// <summary>
        /// Gives 0 when the key is absent, which cannot be told apart from a configured 0.
        /// </summary>
        public static int CriaPontoOnibus_ImportacaoCodigoTabela {
            get {
                int codigoTabela;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoTabela"], out codigoTabela)) ? codigoTabela : 0;
                return resposta;
            }
        }

        /// <summary>
        /// Same rule as CriaPontoOnibus_ImportacaoCodigoTabela: 0 when the key is absent.
        /// </summary>
        public static int CriaPontoOnibus_ImportacaoCodigoCampoDesc {
            get {
                int codigoCampo;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoCampoDesc"], out codigoCampo)) ? codigoCampo : 0;
                return resposta;
            }
        }

        /// <summary>
        /// Same rule, 0 when the key is absent.
        /// </summary>
        public static int CriaPontoOnibus_ImportacaoCodigoCampoIdentificador {
            get {
                int codigoCampo;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoCampoIdentificador"], out codigoCampo)) ? codigoCampo : 0;
                return resposta;
            }
        }

        /// <summary>
        /// Same pattern, with 70 as the fallback.
        /// </summary>
        public static int CriaPontoOnibus_PercentualSentidoPredominante {
            get {
                int percentual;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_PercentualSentidoPredominante"], out percentual)) ? percentual : 70;
                return resposta;
            }
        }

        /// <summary>
        /// Same pattern, with 5 as the fallback.
        /// </summary>
        public static int CriaItiPtoOnibus_IntervaloThread_Min {
            get {
                int minuto;
                int resposta = (Int32.TryParse(ConfigurationManager.AppSettings["CriaItiPtoOnibus_IntervaloThread_Min"], out minuto)) ? minuto : 5;
                return resposta;
            }
        }

        /// <summary>
        /// Same pattern, with 50 as the fallback.
        /// </summary>
        public static int IntervaloCarregamentoPorFcvMiliSegundos
        {
            get
            {
                int milisegundos;
                int tempo = (Int32.TryParse(ConfigurationManager.AppSettings["IntervaloCarregamentoPorFcvMiliSegundos"], out milisegundos)) ? milisegundos : 50;
                return tempo;
            }
        }
    }
}
