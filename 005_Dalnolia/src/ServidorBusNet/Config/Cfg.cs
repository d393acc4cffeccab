/*
 * Turns appSettings entries read through ConfigurationManager into typed static properties,
 * grouped by area into nested static classes. Each getter looks up its key on every read and
 * converts it: integers with int.TryParse, flags with bool.TryParse, and text is used as is when
 * it is not null or empty. Most missing, empty or unparseable entries fall back to a built-in
 * default, and a few integers are then clamped or remapped. No state is kept between reads, so
 * properties can be read in any order. Redis.Port is the only property whose conversion can throw
 * instead of falling back.
 */
using System;
using System.Configuration;

namespace ServidorBusNet.Config
{
    /// <summary>
    /// There are no fields here, so each property is recomputed from AppSettings on every get, and
    /// the nested classes only group keys. Where a property name and its key string differ, the
    /// config file must contain the key string.
    /// </summary>
    public static class Cfg
    {
        /// <summary>
        /// Fcvs n processar..
        /// </summary>
        public static String FcvsNaoReprocessar
        {
            get
            {
                string fcvsNaoReprocessar = "";
                string valor = System.Configuration.ConfigurationManager.AppSettings["FcvsNaoReprocessar"];
                // IsNullOrEmpty treats a missing key and an empty value alike and returns the
                // empty default. A value made only of spaces is not empty, so it is returned
                // unchanged.
                return string.IsNullOrEmpty(valor) ? fcvsNaoReprocessar : valor;
            }
        }

        /// <summary>
        /// Definir de acordo com o intervalo de distância que os pontos são coletados pelo servidor;
        /// Se a distância usada for muito alta (distante) pode haver atraso no tempo de passagem previsto para o próximo ponto de parada;
        /// Se a distância for muito baixa (perto), o ônibus pode chegar no ponto e o sistema ainda mostrar como se ele estivesse chegando, o que pode causar confusão ao usuário;
        /// Quando esse valor for zero, o processamento de cálculo será feito para todos os pontos de uma única vez.
        /// default = 90
        /// </summary>
        public static int DiffDistanciaPontoSeguinteParada
        {
            get
            {
                int dist;
                // int.TryParse accepts an optional sign and surrounding whitespace under the
                // current culture, so " 120 " gives 120 and "-5" gives -5. Text such as "90m", or
                // a number outside int range, fails and yields 90. Zero is kept rather than
                // replaced by the default, and negatives are not filtered.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["DiffDistanciaPontoSeguinteParada"], out dist) ? dist : 90;
                return retorno;
            }
        }

        /// <summary>
        /// Códigos das empresas que utilizam saída histórico para calculo de previsão e final da viagem..
        /// </summary>
        public static String codigoEmpresasUtilizamSaidaHistorico
        {
            get
            {
                var codigosEmpresas = System.Configuration.ConfigurationManager.AppSettings["CodigoEmpresasUtilizamSaidaHistorico"];
                // This uses ?? rather than IsNullOrEmpty, but the result is the same: a missing
                // key yields string.Empty and an empty value comes back as that same empty string,
                // so callers never receive null.
                return codigosEmpresas ?? string.Empty;
            }
        }

        /// <summary>
        /// Processa sempre o numero máximo de pontos a cada loop..
        /// </summary>
        public static int TempoIntervaloMaxPontosProcessarSec
        {
            get
            {
                int tempo;
                // The parse-or-default pattern matches the other integer settings: an absent or
                // non-numeric value gives 90, the same default as
                // DiffDistanciaPontoSeguinteParada, while any parsed number, including zero or a
                // negative, is returned unchecked.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoIntervaloMaxPontosProcessarSec"], out tempo) ? tempo : 90;
                return retorno;
            }
        }

        /// <summary>
        /// Processa saídas pensadas.
        /// </summary>
        public static int IntervaloProcessarSaidaNaoRealizadaSec
        {
            get
            {
                int tempo;
                // The default of 15 applies only when the key is missing or not an integer. The
                // name states seconds, but the value is returned as a bare int, so any conversion
                // to a timer interval is left to the caller.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["IntervaloProcessarSaidaNaoRealizadaSec"], out tempo) ? tempo : 15;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo entre o fim de um reprocessamento e o inicio do próximo..
        /// </summary>
        public static int IntervaloReprocessamento
        {
            get
            {
                int tempo;
                // Both reprocessing intervals share the same summary text. This one has no unit in
                // its name and defaults to 60, whereas the next is named in milliseconds and
                // defaults to 2000, so the two values are not interchangeable.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["IntervaloReprocessamento"], out tempo) ? tempo : 60;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo entre o fim de um reprocessamento e o inicio do próximo..
        /// </summary>
        public static int IntervaloReprocessamentoPorFcvMiliSegundos
        {
            get
            {
                int tempo;
                // Read as milliseconds, as the name says, the default 2000 is two seconds. A
                // configured 2 would therefore mean 2 milliseconds, not 2 seconds.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["IntervaloReprocessamentoPorFcvMiliSegundos"], out tempo) ? tempo : 2000;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo máximo para acumular todos os pacotes do servidor..
        /// </summary>
        public static int TempoMaximoAcumuloPacotesSec
        {
            get
            {
                int tempo;
                // The default is 300, five times the 60 of IntervaloReprocessamento. No check
                // keeps this limit consistent with any other interval, so the relation between
                // related settings is left to the config file.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoMaximoAcumuloPacotesSec"], out tempo) ? tempo : 300;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo em segundos que o sistema busca linhas nas tabelas..
        /// </summary>
        public static int TempoBuscaLinhasTabelasSec
        {
            get
            {
                int tempo;
                // The default is 180 when the key is absent or non-numeric. Zero and negatives are
                // returned as parsed, with no lower bound.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoBuscaLinhasTabelasSec"], out tempo) ? tempo : 180;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo mínimo para fechar a viagem depois de ter passado pela garagem..
        /// </summary>
        public static int FecharLinhaMinutos
        {
            get
            {
                int tempo;
                // The default is 60 minutes. A configured 0 is returned as 0 rather than replaced
                // by the default.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["FecharLinhaMinutos"], out tempo) ? tempo : 60;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo mínimo para fechar a viagem sem ter passado pela garagem..
        /// </summary>
        public static int FecharLinhaForcadaMinutos
        {
            get
            {
                int tempo;
                // FecharLinhaMinutos defaults to 60 and this one to 360. Nothing enforces the
                // forced-close time being the longer of the two, so a file that sets it smaller is
                // accepted as written.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["FecharLinhaForcadaMinutos"], out tempo) ? tempo : 360;
                return retorno;
            }
        }

        /// <summary>
        /// Numero de pontos fora de cerca aceitos para acumulo na gravação dos resumos..
        /// </summary>
        public static int LimitePontosForaAcumular
        {
            get
            {
                int limite;
                var retorno = int.TryParse(ConfigurationManager.AppSettings["LimitePontosForaAcumular"], out limite) ? limite : 6;
                // Zero is remapped to 1 after parsing, so a configured 0 behaves like 1: "0" gives
                // 1, "6" gives 6, and a missing key gives 6. Negatives are not caught by this
                // check, so "-3" gives -3.
                return retorno == 0 ? 1 : retorno;
            }
        }

        /// <summary>
        /// Na inicialização do servidor são carregados os registros da tabela ROTAS de acordo com a data presente no campo DATA do objeto Historico.
        /// Esta variável é utilizada quando o cmapo DATA do histórico for menor que data atual, desta forma o servidor utiliza os registros de hoje e de anteriores de acordo com o número de dias informado para fechar as viagens que estão abertas..
        /// </summary>
        public static int CarregarDiasAnterioresNumDias
        {
            get
            {
                int tempo;
                // The default is 30 days. A configured 0 is returned as 0, and the count is
                // neither capped nor checked for sign.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["CarregarDiasAnterioresNumDias"], out tempo) ? tempo : 30;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo mínimo de espera para fechar o processamento do último rt na data 06/06/2017..
        /// </summary>
        public static int TempoEsperarFimUltimoRTMinutos
        {
            get
            {
                int tempo;
                // The default is 5 minutes, parsed like the other integer settings, with no lower
                // or upper bound.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoEsperarFimUltimoRTMinutos"], out tempo) ? tempo : 5;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo de espera antes de fechar o serviço quando recebe evento de fechamento do serviço..
        /// </summary>
        public static int TempoEsperarFechamentoMinutos
        {
            get
            {
                int tempo;
                // This wait is in minutes and defaults to 30, while the next property is named in
                // hours and defaults to 24. The two wait times use different units and must be
                // converted separately.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoEsperarFechamentoMinutos"], out tempo) ? tempo : 30;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo de espera antes de fechar o serviço quando o serviço está sendo iniciado pelo cliente..
        /// </summary>
        public static int TempoEsperarFechamentoIniciaServidorHoras
        {
            get
            {
                int tempo;
                // The default is 24, named in hours. Like its minute-based neighbour it is not
                // range-checked, so 0 or a negative passes through.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoEsperarFechamentoIniciaServidorHoras"], out tempo) ? tempo : 24;
                return retorno;
            }
        }

        /// <summary>
        /// Valor que faz processar fechar algumas regras antes do fechamento da viagem..
        /// <summary>
        public static int ContadorEsperarFechamentoReprocessamento
        {
            get
            {
                int tempo;
                // The default is 200 when the key is missing or not an integer. The value is
                // returned without range checks.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["ContadorEsperarFechamentoReprocessamento"], out tempo) ? tempo : 200;
                return retorno;
            }
        }

        /// <summary>
        /// Definir o percentual de acúmulo para o veículo individual..
        /// <summary>
        public static int PrevisaoChegadaPercentualAcumulo
        {
            get
            {
                int tempo;
                // The default is 0 when the key is absent. The result is not clamped, so values
                // above 100 or below 0 pass through unchanged.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["PrevisaoChegadaPercentualAcumulo"], out tempo) ? tempo : 0;
                return retorno;
            }
        }

        /// <summary>
        /// Tempo de espera para limpar a lista geral de atualizações..
        /// <summary>
        public static int TimerLimpaAtualizacoesTodasSec
        {
            get
            {
                int tempo;
                // The default is 30 when unset or non-numeric. The value is handed back as a plain
                // int, with no conversion from seconds.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TimerLimpaAtualizacoesTodasSec"], out tempo) ? tempo : 30;
                return retorno;
            }
        }

        /// <summary>
        /// Endereço do serviço banco de dados do dispositivo..
        /// <summary>
        public static string UrlServicoDBDispositivo
        {
            get
            {
                string url = "http://localhost:8090/servicoDbDisp";
                string valor = ConfigurationManager.AppSettings["UrlServicoDBDispositivo"];
                // The built-in local default is used only when the key is missing or empty. A
                // value made only of whitespace is returned unchanged rather than replaced.
                return string.IsNullOrEmpty(valor) ? url : valor;
            }
        }

        /// <summary>
        /// Endereço do serviço banco de dados do cliente..
        /// <summary>
        public static string UrlServicoDBClient
        {
            get
            {
                string url = "http://127.0.0.1:11199/WSServidorBusNet?service=ServicoBusNet";
                string valor = ConfigurationManager.AppSettings["UrlServicoDBClient"];
                // This follows the same rule as UrlServicoDBDispositivo: the configured text is
                // used verbatim, with no trimming or format check, whenever it is not null or
                // empty.
                return string.IsNullOrEmpty(valor) ? url : valor;
            }
        }

        /// <summary>
        /// Na opêração o servidor processa processa aberturas retroativas ou processa somente aberturas de portas em tempo real, não processa portas abertas retroativas..
        /// <summary>
        public static bool OperacaoProcessaRetroativo
        {
            get
            {
                bool retroativo;
                // bool.TryParse accepts only "true" or "false", case-insensitively and ignoring
                // surrounding whitespace. So "True" parses, but "1", "yes" or "sim" fail and fall
                // back to false.
                return bool.TryParse(ConfigurationManager.AppSettings["OperacaoProcessaRetroativo"], out retroativo) ? retroativo : false;
            }
        }

        public static int RFIDTempoLimiteAguardaFechamentoPortaMinutos
        {
            get
            {
                int tempo;
                // The default is 10 minutes when the key is missing or non-numeric. The parsed
                // value has no bounds applied.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["RFIDTempoLimiteAguardaFechamentoPortaMinutos"], out tempo) ? tempo : 10;
                return retorno;
            }
        }
        
        public static bool UtilizaExportacaoBrabeLix
        {
            get
            {
                bool utiliza;
                // Integration switches stay off unless the key holds text that bool.TryParse reads
                // as true. A missing key or any unrecognised text leaves the feature disabled.
                return bool.TryParse(ConfigurationManager.AppSettings["UtilizaExportacaoBrabeLix"], out utiliza) ? utiliza : false;
            }
        }

        public static bool UtilizaIntegracaoMoovit
        {
            get
            {
                bool utiliza;
                // This is a separate key with the same rule: only a value bool.TryParse reads as
                // true enables it, and everything else gives false.
                return bool.TryParse(ConfigurationManager.AppSettings["UtilizaIntegracaoMoovit"], out utiliza) ? utiliza : false;
            }
        }

        public static bool UtilizaIntegracaoBrabeLix
        {
            get
            {
                bool utiliza;
                // This switch is independent of UtilizaExportacaoBrabeLix above. Each reads its
                // own key, so enabling one does not enable the other.
                return bool.TryParse(ConfigurationManager.AppSettings["UtilizaIntegracaoBrabeLix"], out utiliza) ? utiliza : false;
            }
        }

        public static string IP_Historico_Integracao
        {
            get
            {
                var ipServer = ConfigurationManager.AppSettings["IP_BrabeLix"];
                // The key read here differs from the property name, so the config entry must use
                // that key string. Null and empty both become empty, so callers never get null,
                // and the text is not checked for format.
                return string.IsNullOrEmpty(ipServer) ? "" : ipServer;
            }
        }

        public static int Porta_Historico_Integracao
        {
            get
            {
                int porta;
                // The key name differs from the property name. A missing or non-numeric value
                // gives 0, and the parsed value is not range-checked.
                return int.TryParse(ConfigurationManager.AppSettings["Porta_BrabeLix"], out porta) ? porta : 0;
            }
        }

        public static int DistanciaMaxPontoOnibus_PontoHistorico
        {
            get
            {
                int distancia;
                // The key has a _Metros suffix that the property name lacks, so the config file
                // must use the suffixed key. The default is 150.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["DistanciaMaxPontoOnibus_PontoHistorico_Metros"], out distancia) ? distancia : 150;
                return retorno;
            }
        }

        public static int DistanciaMetrosPontoSaida
        {
            get
            {
                int distancia;
                // The default is 25 when the key is missing or not an integer. Zero and negatives
                // pass through.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["DistanciaMetrosPontoSaida"], out distancia) ? distancia : 25;
                return retorno;
            }
        }

        public static bool CompactarLogs
        {
            get
            {
                bool compactar;
                // The default is false, so log compression only happens when the key parses as
                // true.
                return bool.TryParse(ConfigurationManager.AppSettings["CompactarLogs"], out compactar) ? compactar : false;
            }
        }

        public static int IntervaloCarregamentoPorFcvMiliSegundos
        {
            get
            {
                int tempo;
                // The default is 50, against 2000 for its reprocessing counterpart
                // IntervaloReprocessamentoPorFcvMiliSegundos. Both are plain ints, and neither is
                // clamped.
                var retorno = int.TryParse(ConfigurationManager.AppSettings["IntervaloCarregamentoPorFcvMiliSegundos"], out tempo) ? tempo : 50;
                return retorno;
            }
        }

        public static int TempoAtualizaVeiOperacaoRealizdaMin
        {
            get
            {
                int tempo;
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoAtualizaVeiOperacaoRealizdaMin"], out tempo) ? tempo : 1;
                // Negatives are clamped to 1 and anything above 10 to 10, while 0 lies inside the
                // accepted range and stays 0. For example, "-4" gives 1, "25" gives 10, "0" gives
                // 0, and a missing key gives 1.
                return retorno < 0 ? 1 : retorno > 10 ? 10 : retorno;
            }
        }

        public static int TempoAtualizaUltimaDataHoraLTSec
        {
            get
            {
                int tempo;
                var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoAtualizaUltimaDataHoraLTSec"], out tempo) ? tempo : 1;
                // The clamp has the same shape as the one above but with an upper bound of 300:
                // "-1" gives 1, "500" gives 300, "0" stays 0, and a missing key gives the default
                // 1.
                return retorno < 0 ? 1 : retorno > 300 ? 300 : retorno;
            }
        }

        public static int PercentualVisibilidadeItinerario
        {
            get
            {
                int percentual;
                var retorno = int.TryParse(ConfigurationManager.AppSettings["PercentualVisibilidadeItinerario"], out percentual) ? percentual : 100;
                // Negatives map to 50, not to 0 or to the default 100, and values above 100 map to
                // 100. For example, "-10" gives 50, "150" gives 100, "0" gives 0, and a missing
                // key gives 100.
                return retorno < 0 ? 50 : retorno > 100 ? 100 : retorno;
            }
        }

        public static int QtdFcvsCarragarLimite
        {
            get
            {
                int quantidade;
                var retorno = int.TryParse(ConfigurationManager.AppSettings["QtdFcvsCarragarLimite"], out quantidade) ? quantidade : 5000;
                // Only a lower bound applies: anything under 200, including 0 and negatives,
                // becomes 200, and large values pass through. For example, "50" gives 200, "10000"
                // gives 10000, and a missing key gives 5000.
                return retorno < 200 ? 200 : retorno;
            }
        }

        public static bool ProcessaResumoMobile
        {
            get
            {
                bool processa;
                // The default is false, so processing stays off unless the key parses as true.
                return bool.TryParse(ConfigurationManager.AppSettings["ProcessaResumoMobile"], out processa) ? processa : false;
            }
        }

        public static bool ModoColeta
        {
            get
            {
                bool coleta;
                // The default is false, and only text that bool.TryParse reads as true switches
                // this mode on.
                return bool.TryParse(ConfigurationManager.AppSettings["ModoColeta"], out coleta) ? coleta : false;
            }
        }

        public static bool ReprocessarEntidadesApagadas
        {
            get
            {
                bool reprocessar;
                // This is one of only two boolean settings here that default to true; the other is
                // Pleds.EnviaPledsPorVelocidadeMedia. A missing key or unparseable text enables
                // reprocessing, and only a value read as false turns it off.
                return bool.TryParse(ConfigurationManager.AppSettings["ReprocessarEntidadesApagadas"], out reprocessar) ? reprocessar : true;
            }
        }

        /// <summary>
        /// This class groups the settings whose keys start with PercentualPrecisao_. It holds no
        /// state of its own and reads AppSettings like the outer class.
        /// </summary>
        public static class PrecPrecisao
        {
            public static int PercentualPrecisao_TempoCarregamento_Min
            {
                get
                {
                    int tempo;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["PercentualPrecisao_TempoCarregamento_Min"], out tempo) ? tempo : 30;
                    // The default is 30, and the name states minutes. The value is returned as
                    // parsed, with no floor.
                    return retorno;
                }
            }

            public static int PercentualPrecisao_NumeroThreads_Processar
            {
                get
                {
                    int numero;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["PercentualPrecisao_NumeroThreads_Processar"], out numero) ? numero : 2;
                    // The default is 2. Zero and negative values are returned as parsed, with no
                    // minimum applied.
                    return retorno;
                }
            }

            public static String PercentualPrecisao_ListaFCVS
            {
                get
                {
                    string fcvPercentualPrecisao = "";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["PercentualPrecisao_ListaFCVS"];
                    // The list is returned as raw text, with an empty default. Any splitting into
                    // individual entries is left to the caller.
                    return string.IsNullOrEmpty(valor) ? fcvPercentualPrecisao : valor;
                }
            }

            public static int PercentualPrecisao_NumeroDiasProcessar
            {
                get
                {
                    int numero;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["PercentualPrecisao_NumeroDiasProcessar"], out numero) ? numero : 7;
                    // A floor of seven is enforced after parsing, and seven is also the default:
                    // "3" gives 7, "0" gives 7, "14" gives 14, and a missing key gives 7.
                    return retorno < 7 ? 7 : retorno;
                }
            }
        }


        /// <summary>
        /// Every command string in this class is returned as text. A configured value replaces the
        /// built-in code verbatim, with no format check.
        /// </summary>
        public static class Pleds
        {
            public static bool EnviaPledsPorVelocidadeMedia
            {
                get
                {
                    bool envia;
                    // This defaults to true when the key is missing or not a recognised boolean.
                    // Sending therefore stays enabled unless the file holds a value bool.TryParse
                    // reads as false.
                    return bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["EnviaPledsPorVelocidadeMedia"], out envia) ? envia : true;
                }
            }

            public static String ComandoPleds_Comboio
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_Comboio"];
                    // The configured text is returned exactly as written, with no trimming or case
                    // change. A missing or empty entry gives the built-in code.
                    return string.IsNullOrEmpty(comando) ? "98000F00" : comando;
                }
            }

            public static String ComandoPleds_ChegadaAdiantada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_ChegadaAdiantada"];
                    // This default is the same code as ComandoPleds_SaidaAdiantada, so without
                    // config entries early arrival and early departure send the identical command.
                    return string.IsNullOrEmpty(comando) ? "E8000F00" : comando;
                }
            }

            public static String ComandoPleds_ChegadaAtrasada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_ChegadaAtrasada"];
                    // This default is the same code as ComandoPleds_SaidaAtrasada, so without
                    // config entries late arrival and late departure send the identical command.
                    return string.IsNullOrEmpty(comando) ? "E0000F00" : comando;
                }
            }

            public static String ComandoPleds_SaidaAdiantada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_SaidaAdiantada"];
                    // Each property still reads its own key, so giving this one a value in the
                    // file separates it from the arrival command that shares its default.
                    return string.IsNullOrEmpty(comando) ? "E8000F00" : comando;
                }
            }

            public static String ComandoPleds_SaidaAtrasada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_SaidaAtrasada"];
                    return string.IsNullOrEmpty(comando) ? "E0000F00" : comando;
                }
            }

            public static String ComandoPleds_PrevisaoAdiantada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_PrevisaoAdiantada"];
                    // The forecast commands have defaults distinct from the arrival and departure
                    // pairs. They follow the same rule: a missing or empty key gives the built-in
                    // code.
                    return string.IsNullOrEmpty(comando) ? "A8000F00" : comando;
                }
            }

            public static String ComandoPleds_PrevisaoAtrasada
            {
                get
                {
                    var comando = System.Configuration.ConfigurationManager.AppSettings["ComandoPleds_PrevisaoAtrasada"];
                    // The late-forecast default differs from the early-forecast one above, and an
                    // empty entry falls back to it.
                    return string.IsNullOrEmpty(comando) ? "A0000F00" : comando;
                }
            }

            public static String IdentificadorComandoPleds
            {
                get
                {
                    var id = System.Configuration.ConfigurationManager.AppSettings["IdentificadorComandoPleds"];
                    // The identifier is returned as a string and never parsed, so a non-numeric
                    // value in the file is passed on unchanged.
                    return string.IsNullOrEmpty(id) ? "292" : id;
                }
            }
            
            public static int TempoMaximoAtrasadoAdiantadoComandoPledsSec
            {
                get
                {
                    int tempo;
                    // The default is 60 when unset or non-numeric. The value is not range-checked.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoMaximoAtrasadoAdiantadoComandoPledsSec"], out tempo) ? tempo : 60;
                    return retorno;
                }
            }
        }

        /// <summary>
        /// This class groups settings whose keys mostly start with CriaPontoOnibus_. One key,
        /// CriaItiPtoOnibus_IntervaloThread_Min, uses a different prefix.
        /// </summary>
        public static class CriaPO
        {
            public static int CriaPontoOnibus_DistanciaDefinirSentidoCardeal
            {
                get
                {
                    int distancia;
                    // The default is 28 when the key is missing or not an integer.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_DistanciaDefinirSentidoCardeal"], out distancia) ? distancia : 28;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta
            {
                get
                {
                    int numero;
                    // The default is 5. Zero and negatives pass through as parsed.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_NumeroDiasAcumulaAberturaPorta"], out numero) ? numero : 5;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_QantidadeAberturaPorta
            {
                get
                {
                    int quantidade;
                    // The key is spelled exactly like the property,
                    // CriaPontoOnibus_QantidadeAberturaPorta, so the config entry must match that
                    // spelling. The default is 15.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_QantidadeAberturaPorta"], out quantidade) ? quantidade : 15;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_DistanciaMinimaProximoPonto
            {
                get
                {
                    int distancia;
                    // The default is 100 when unset or non-numeric.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_DistanciaMinimaProximoPonto"], out distancia) ? distancia : 100;
                    return retorno;
                }
            }

            public static String CriaPontoOnibus_VinculacaoListaExclusao
            {
                get
                {
                    string vinculacoes = "";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["CriaPontoOnibus_VinculacaoListaExclusao"];
                    // The list is returned as raw text, and empty when unset. Splitting it is left
                    // to the caller.
                    return string.IsNullOrEmpty(valor) ? vinculacoes : valor;
                }
            }

            public static int CriaPontoOnibus_ImportacaoCodigoTabela
            {
                get
                {
                    int codigo;
                    // The three importation codes all default to 0 when absent. Nothing
                    // distinguishes a configured 0 from a missing key, so callers cannot tell them
                    // apart.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoTabela"], out codigo) ? codigo : 0;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_ImportacaoCodigoCampoDesc
            {
                get
                {
                    int codigo;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoCampoDesc"], out codigo) ? codigo : 0;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_ImportacaoCodigoCampoIdentificador
            {
                get
                {
                    int codigo;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_ImportacaoCodigoCampoIdentificador"], out codigo) ? codigo : 0;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_PercentualSentidoPredominante
            {
                get
                {
                    int percentual;
                    // The default is 70. The value is not clamped to 0 through 100, so
                    // out-of-range percentages pass through.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_PercentualSentidoPredominante"], out percentual) ? percentual : 70;
                    return retorno;
                }
            }

            public static int CriaItiPtoOnibus_IntervaloThread_Min
            {
                get
                {
                    int tempo;
                    // The default is 20, and the name states minutes. The value is returned as
                    // parsed.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaItiPtoOnibus_IntervaloThread_Min"], out tempo) ? tempo : 20;
                    return retorno;
                }
            }

            public static int CriaPontoOnibus_RaioPadrao_Metros
            {
                get
                {
                    int raio;
                    // The default is 20, and the name states metres. A configured 0 is kept.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CriaPontoOnibus_RaioPadrao_Metros"], out raio) ? raio : 20;
                    return retorno;
                }
            }
        }

        /// <summary>
        /// Unlike most settings, Ip and Pass return null rather than an empty string when unset,
        /// and Port is converted with Convert.ToInt32 instead of TryParse.
        /// </summary>
        public static class Redis
        {
            public static string Ip
            {
                get
                {
                    var ip = System.Configuration.ConfigurationManager.AppSettings["IpRedis"];
                    // A missing or empty entry becomes null, so callers must handle null rather
                    // than an empty string.
                    return string.IsNullOrEmpty(ip) ? null : ip;
                }
            }
            public static int Port
            {
                get
                {
                    var port = System.Configuration.ConfigurationManager.AppSettings["PortRedis"];
                    // Convert.ToInt32 returns 0 for a missing key (null). It throws
                    // FormatException for empty or non-numeric text and OverflowException for
                    // out-of-range text, on every read. There is no fallback default.
                    return Convert.ToInt32(port);
                }
            }

            public static string Pass
            {
                get
                {
                    var pass = System.Configuration.ConfigurationManager.AppSettings["PassRedis"];
                    // A missing or empty password becomes null, the same as Ip.
                    return string.IsNullOrEmpty(pass) ? null : pass;
                }
            }

            public static int db
            {
                get
                {
                    int redisDb;
                    // A parse failure and a parsed 0 both fall back to 11: "3" gives 3, "0" gives
                    // 11, and a missing key gives 11. Negatives pass through unchanged.
                    return int.TryParse(ConfigurationManager.AppSettings["dbRedis"], out redisDb) && redisDb != 0 ? redisDb : 11;
                }
            }
        }

        /// <summary>
        /// Besides broker URIs and destination names, this class holds a few integration settings:
        /// address, token, interval, retention days and company code. Destination names fall back
        /// to built-in names when unset, while the address and token fall back to empty strings.
        /// </summary>
        public static class ActiveMq
        {
            public static bool UtilizaMq
            {
                get
                {
                    bool utiliza;
                    // The default is false, so the broker is unused unless the key parses as true.
                    return bool.TryParse(ConfigurationManager.AppSettings["UtilizaMq"], out utiliza) ? utiliza : false;
                }
            }

            public static String UrlActiveMQ
            {
                get
                {
                    string url = "failover:(tcp://127.0.0.1:61616)";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["UrlActiveMQ"];
                    // UrlActiveMQ and UrlActiveMQ2 share the same built-in default, so with
                    // neither key set both resolve to the same broker URI.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String UrlActiveMQ2
            {
                get
                {
                    string url = "failover:(tcp://127.0.0.1:61616)";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["UrlActiveMQ2"];
                    // This reads its own key, UrlActiveMQ2, so setting only UrlActiveMQ leaves
                    // this one at the built-in default.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQTopicoTempoRealDbDisp
            {
                get
                {
                    string url = "systrac.Bridge.TempoReal.dbDispBusNet";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQTopicoTempoRealDbDisp"];
                    // A missing or empty key gives the built-in topic name. Any other text is used
                    // verbatim.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_AtualizacaoHistorico
            {
                get
                {
                    string url = "dalnolia.busnet.historicoatualizacao";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_AtualizacaoHistorico"];
                    // Each destination name below follows the same rule: a missing or empty key
                    // gives the built-in name, and otherwise the configured text is used verbatim.
                    // A typo in the file therefore points at a different destination without any
                    // error.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_VeiculosOperacoesCarga
            {
                get
                {
                    string url = "dalnolia.busnet.veiculosoperacoescarga";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_VeiculosOperacoesCarga"];
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_VeiculosOperacoesAtu
            {
                get
                {
                    string url = "dalnolia.busnet.veiculosoperacoesatu";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_VeiculosOperacoesAtu"];
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static string IP_Historico_EnvioPostIntegracaoBrabeLix
            {
                get
                {
                    var ipServer = ConfigurationManager.AppSettings["IP_Historico_EnvioPostIntegracaoBrabeLix"];
                    // The address is empty when unset, never null, and its format is not checked.
                    return string.IsNullOrEmpty(ipServer) ? "" : ipServer;
                }
            }

            public static string Token_EnvioPostIntegracaoBrabeLix
            {
                get
                {
                    var valor = System.Configuration.ConfigurationManager.AppSettings["Token_EnvioPostIntegracaoBrabeLix"];
                    // The token is empty when unset and is otherwise returned as stored, without
                    // trimming.
                    return string.IsNullOrEmpty(valor) ? "" : valor;
                }
            }

            public static int Tempo_segundos_EnvioPostIntegracaoBrabeLix
            {
                get
                {
                    int tempo;
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["Tempo_segundos_EnvioPostIntegracaoBrabeLix"], out tempo) ? tempo : 30;
                    // Seconds are scaled to milliseconds after parsing, including for the default:
                    // a missing key gives 30000, "5" gives 5000, and "0" gives 0.
                    retorno *= 1000;
                    return retorno;
                }
            }

            public static int TempoDiasRemoverVeiculoIntegracaoBrabeLix
            {
                get
                {
                    int dias;
                    // The default is 7 days when the key is missing or non-numeric.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["TempoDiasRemoverVeiculoIntegracaoBrabeLix"], out dias) ? dias : 7;
                    return retorno;
                }
            }

            public static int codigoEmpresaEnvioPostIntegracaoBrabelix
            {
                get
                {
                    int codigo;
                    // The key starts with CodigoEmpresa_ and differs from the property name, so
                    // the file must use the key string. A missing or non-numeric value gives 0.
                    var retorno = int.TryParse(ConfigurationManager.AppSettings["CodigoEmpresa_EnvioPostIntegracaoBrabeLix"], out codigo) ? codigo : 0;
                    return retorno;
                }
            }

            public static String ActiveMQ_AtualizacaoPtoBus
            {
                get
                {
                    string url = "dalnolia.busnet.ptobusatualizacao";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_AtualizacaoPtoBus"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_NovaFcv
            {
                get
                {
                    string url = "dalnolia.busnet.novafcv";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_NovaFcv"];
                    // The built-in name is used when the key is missing or empty. Configured text
                    // is taken verbatim.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMqEventoTerminal
            {
                get
                {
                    string url = "dalnolia.busnet.eventoterminal";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_EventoTerminal"];
                    // The key is ActiveMQ_EventoTerminal, with an underscore and MQ in capitals,
                    // while the property is ActiveMqEventoTerminal. The config file must use the
                    // key form.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMqEventoFimFcv
            {
                get
                {
                    string url = "dalnolia.busnet.eventofimfcv";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMqEventoFimFcv"];
                    // Here the key matches the property name exactly, ActiveMqEventoFimFcv, unlike
                    // the terminal-event key above.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_RemoverFcv
            {
                get
                {
                    string url = "dalnolia.busnet.removerfcv";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_RemoverFcv"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

			public static String ActiveMQ_TrocaRegistroTerminal
            {
                get
                {
                    string url = "dalnolia.busnet.trocaregistroterminal";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_TrocaRegistroTerminal"];
                    // Each terminal-registration event below reads its own key, so the four
                    // destinations can be renamed independently.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

			public static String ActiveMQ_PisouForaRegistroTerminal
            {
                get
                {
                    string url = "dalnolia.busnet.pisouforaregistroterminal";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_PisouForaRegistroTerminal"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

			public static String ActiveMQ_PisouDentroRegistroTerminal
            {
                get
                {
                    string url = "dalnolia.busnet.pisoudentroregistroterminal";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_PisouDentroRegistroTerminal"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

			public static String ActiveMQ_SaiuRegistroTerminal
            {
                get
                {
                    string url = "dalnolia.busnet.saiuregistroterminal";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_SaiuRegistroTerminal"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_NovaInconformidade
            {
                get
                {
                    string url = "dalnolia.busnet.novainconformidade";
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_NovaInconformidade"];
                    // The built-in name is used when the key is missing or empty.
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }

            public static String ActiveMQ_FcvsPksCarregamento
            {
                get
                {
                    string url = "dalnolia.busnet.fcvscarregamento";
                    // The property ActiveMQ_FcvsPksCarregamento reads the key
                    // ActiveMQ_FcvsCarregamento, without Pks. An entry named after the property
                    // has no effect, and the built-in name is used.
                    string valor = System.Configuration.ConfigurationManager.AppSettings["ActiveMQ_FcvsCarregamento"];
                    return string.IsNullOrEmpty(valor) ? url : valor;
                }
            }
        }
    }
}
