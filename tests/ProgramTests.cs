/*
 * Starts the built server as a separate mono process and feeds it vehicle packets over the
 * ActiveMQ topic it consumes. It then checks the database effects, stops the server with SIGTERM
 * and reads its log. Both helper scenarios run inside the single test, in order, while the process
 * is up. They share the fixture's start time t with the in-process tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Dalnolia.Core.ConnectionMQ;
using Mono.Unix.Native;
using ServidorBusNet.ServicoDbDispositivo.ActiveMQ;
using Xunit;

namespace ServidorBusNet.Tests
{
    [Collection("Cenario")]
    public class ProgramTests
    {
        private readonly DateTime t;

        public ProgramTests(CenarioCarregamento cenario)
        {
            t = cenario.InicioViagens;
        }

        /// <summary>
        /// Counts realized operations of vehicle 900951 that have no FCV attached. The count stays
        /// zero until the server has processed the vehicle's packet.
        /// </summary>
        private const string OperacaoDeslocamento = "SELECT count(*) FROM veiculos_operacao_realizada WHERE codigo_veiculo = 900951 AND codigo_linha_tabela IS NULL";

        /// <summary>
        /// O servidor de pé processa um pacote do tópico dbDisp: o veículo 900951 não tem FCV, então abre a operação
        /// realizada de deslocamento na operação do veículo.
        /// </summary>
        private static void PacoteDeVeiculoSemFcvAbreOperacaoDeDeslocamento()
        {
            using (MQProducer produtor = ActiveMQTests.Conectar().newProducerMQTopic(TipoMQ.TempoRealdbDispBusNet.Descricao()))
                Assert.True(ActiveMQTests.Aguardar(() =>
                {
                    // Every attempt resends the packet stamped with the current time. A message
                    // published before the server subscribed is simply replaced by the next one.
                    string agora = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
                    produtor.SendMessage("{\"Mensagem\":[{\"Codigo\":900951,\"HistoricoPeriodico\":0,\"ListaHistoricosBus\":[{\"DataHora\":\"" + agora
                        + "\",\"Latitude\":-25400000,\"Longitude\":-49200000,\"ListaRFID\":[]}]}]}");
                    Thread.Sleep(1000); // o consumidor do servidor assina o tópico logo depois de iniciar
                    // The row count, not any reply from the server, is the signal that the packet
                    // was processed.
                    return Convert.ToInt64(Banco.Valor(OperacaoDeslocamento)) > 0;
                }, 2), "o pacote não foi processado"); // até 40 tentativas de ~1 s
        }

        private static string Ponto(DateTime dataHora, int lat, int lng, string parado = "F")
        {
            // Builds one point as raw JSON text. The timestamp carries no time zone and uses
            // dataHora's clock value as it is.
            return "{\"DataHora\":\"" + dataHora.ToString("yyyy-MM-ddTHH:mm:ss") + "\",\"Latitude\":" + lat + ",\"Longitude\":" + lng + ",\"Parado\":\"" + parado + "\",\"ListaRFID\":[]}";
        }

        /// <summary>
        /// Pacotes do veículo 900056 no tópico: parado em A, no itinerário, em B (cada pacote é processado quando chega o
        /// seguinte); a FCV do cenário ganha a chegada e a saída de A e a chegada a B.
        /// </summary>
        private void ViagemPeloTopicoMudaOsTerminaisDaFcv()
        {
            const int terminalA = CenarioCarregamento.FcvServidor * 10 + 1, terminalB = CenarioCarregamento.FcvServidor * 10 + 2;
            // Unlike the displacement helper, each packet here is sent only once. This relies on
            // the server already being subscribed, which the earlier helper's successful wait
            // shows. The fourth packet only gets the third one processed.
            using (MQProducer produtor = ActiveMQTests.Conectar().newProducerMQTopic(TipoMQ.TempoRealdbDispBusNet.Descricao()))
                foreach (string pontos in new[]
                {
                    Ponto(t, -25400330, -49200670, "T") + "," + Ponto(t.AddSeconds(60), -25400330, -49200670, "T"),
                    Ponto(t.AddSeconds(120), -25403000, -49203000) + "," + Ponto(t.AddSeconds(240), -25406500, -49206500),
                    Ponto(t.AddSeconds(300), -25410000, -49210000),
                    Ponto(t.AddSeconds(360), -25410000, -49210000)
                })
                    produtor.SendMessage("{\"Mensagem\":[{\"Codigo\":900056,\"HistoricoPeriodico\":0,\"ListaHistoricosBus\":[" + pontos + "]}]}");

            // Polls until terminal B's column holds a DateTime, for up to 20 rounds. While the
            // column is DBNull, the is check fails.
            Assert.True(ActiveMQTests.Aguardar(() => Banco.Valor("SELECT hora_realizada_chegada FROM linhas_terminais WHERE codigo = " + terminalB) is DateTime, 20),
                "a chegada a B não foi gravada");
            Assert.Equal(t, Banco.Valor("SELECT hora_realizada_chegada FROM linhas_terminais WHERE codigo = " + terminalA));
            Assert.Equal(t.AddSeconds(60), Banco.Valor("SELECT hora_realizada_saida FROM linhas_terminais WHERE codigo = " + terminalA));
            Assert.Equal(t.AddSeconds(300), Banco.Valor("SELECT hora_realizada_chegada FROM linhas_terminais WHERE codigo = " + terminalB));
        }

        [Fact]
        public void ServidorIniciaProcessaPacoteELogaEParaComSigterm()
        {
            // The vehicle's rows are removed and its alarm row is inserted again, so the
            // OperacaoDeslocamento count starts at zero even after an aborted earlier run.
            Banco.Executar("DELETE FROM bus_net_alarme_veiculo WHERE codigoveiculo = 900951; DELETE FROM veiculos_operacao_realizada WHERE codigo_veiculo = 900951");
            Banco.Inserir("bus_net_alarme_veiculo", new { codigoveiculo = 900951, codigoalarmes = 900951, codigooperacoes = 900951 });
            // Only log text written after this length is checked, so entries from earlier runs in
            // the same hourly file do not count.
            int tamanhoAntes = LoggerTests.LerLog("ServidorBusNet").Length;
            var info = new ProcessStartInfo("mono", "ServidorBusNet.exe")
            {
                WorkingDirectory = Path.GetDirectoryName(typeof(ProgramTests).Assembly.Location),
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var servidor = Process.Start(info))
            {
                try
                {
                    string linha;
                    // Reading stops at the start line or at end of stream. A null line means the
                    // process ended without starting, and the next assertion then fails.
                    do linha = servidor.StandardOutput.ReadLine(); // antes, o SQL que o EntityContext escreve no console
                    while (linha != null && linha != "ServidorBusNet iniciado");
                    Assert.Equal("ServidorBusNet iniciado", linha);
                    // The task is left unawaited and keeps reading until the process exits.
                    servidor.StandardOutput.ReadToEndAsync(); // o resto da saída não enche o pipe
                    // Order matters here. The first helper retries until the server consumes the
                    // topic, so the one-shot sends of the second helper come after the
                    // subscription.
                    PacoteDeVeiculoSemFcvAbreOperacaoDeDeslocamento();
                    ViagemPeloTopicoMudaOsTerminaisDaFcv();

                    // SIGTERM is sent through Mono.Unix so the server can run its shutdown path
                    // and exit with code 0. Process.Kill is kept for the finally block.
                    Syscall.kill(servidor.Id, Signum.SIGTERM);
                    Assert.True(servidor.WaitForExit(60000), "o servidor não parou com SIGTERM");
                    Assert.Equal(0, servidor.ExitCode);
                }
                finally
                {
                    // The process is killed only if it is still running. The 900951 rows are then
                    // removed again whatever the outcome.
                    if (!servidor.HasExited) servidor.Kill();
                    Banco.Executar("DELETE FROM bus_net_alarme_veiculo WHERE codigoveiculo = 900951; DELETE FROM veiculos_operacao_realizada WHERE codigo_veiculo = 900951");
                }
            }
            // These three lines show the start, the signal reaching the server and its stop, all
            // written to the log file named ServidorBusNet.
            string novas = LoggerTests.LerLog("ServidorBusNet").Substring(tamanhoAntes);
            Assert.Contains("ServidorBusNet iniciado", novas);
            Assert.Contains("Sinal recebido: SIGTERM", novas);
            Assert.Contains("ServidorBusNet parado", novas);
        }
    }
}
