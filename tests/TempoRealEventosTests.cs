/*
 * Integration tests for AcumulaEventosCarga against a live Redis and ActiveMQ, checking that each
 * event lands in a Redis hash and that a short notice appears on a topic. Each test subscribes
 * before adding its event, waits for the exact notice text, then reads the hash field. Random
 * codes in the range 100000 to 999998 keep runs from colliding with keys left by earlier runs. The
 * last test stops Redis and restarts the services, checking that an event added while Redis is
 * down is dropped and not delivered later.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Dalnolia.Core.ConnectionMQ;
using Dalnolia.Core.Persistence.Redis;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using ServidorBusNet.Config;
using TempoRealEventos;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>AcumulaEventosCarga contra o Redis e o ActiveMQ desta máquina (scripts/servicos.sh).</summary>
    public class TempoRealEventosTests
    {
        private static readonly Random Sorteio = new Random();

        /// <summary>Assina o tópico e guarda o texto das mensagens recebidas.</summary>
        private static Dalnolia.Core.ConnectionMQ.ConsumidorMQ Assinar(string topico, List<string> recebidas)
        {
            // The handler locks recebidas because messages arrive on the consumer's thread while
            // the test thread reads the list. Callers dispose the returned consumer to end the
            // subscription.
            return ActiveMQTests.Conectar().newConsumerMQTopic(m => { lock (recebidas) recebidas.Add(m.GetConteudoCru()); }, topico);
        }

        private static bool Recebeu(List<string> recebidas, string texto)
        {
            // Compares whole message texts, so the notice must match exactly, not just contain the
            // code.
            return ActiveMQTests.Aguardar(() => { lock (recebidas) return recebidas.Contains(texto); }, 15);
        }

        private static string LerHash(string chave, string campo)
        {
            return new PersistenceRedis().GetValueFromHashKeys(chave, new[] { campo })[0];
        }

        private static AcumulaEventosCarga Iniciar()
        {
            // Init runs on every use of the shared singleton, including in tests that already
            // called it.
            AcumulaEventosCarga.Instance.Init();
            return AcumulaEventosCarga.Instance;
        }

        [Fact]
        public void OperacaoDeVeiculoVaiParaORedisEParaOTopico()
        {
            int veiculo = Sorteio.Next(100000, 999999);
            var recebidas = new List<string>();
            using (Assinar(Cfg.ActiveMq.ActiveMQ_VeiculosOperacoesAtu, recebidas))
            {
                Iniciar().AddVeiculosOpRealizadasAtu(new VeiculosOperacaoRealizada { CODIGO_VEICULO = veiculo, CODIGO_OPERACAO = 2 });
                // The topic notice carries only the vehicle code, while the hash value also holds
                // the operation.
                Assert.True(Recebeu(recebidas, "{\"CodigoVeiculo\":" + veiculo + "}"));
            }
            // Key veiculosoperacoes, field is the vehicle code.
            Assert.Equal("{\"CodigoVeiculo\":" + veiculo + ",\"CodigoOperacao\":2}", LerHash("veiculosoperacoes", veiculo.ToString()));
        }

        [Fact]
        public void AtualizacaoDeHistoricoVaiParaORedisEParaOTopico()
        {
            int fcv = Sorteio.Next(100000, 999999);
            var recebidas = new List<string>();
            using (Assinar(Cfg.ActiveMq.ActiveMQ_AtualizacaoHistorico, recebidas))
            {
                Iniciar().AddFcvHistoricoAtualizacao(fcv, new HistoricoBusNet { Latitude = -25400000, Longitude = -49200000, Velocidade = 40 });
                Assert.True(Recebeu(recebidas, "{\"CodigoFcv\":" + fcv + "}"));
            }
            string valor = LerHash("historicoatualizacao", fcv.ToString());
            // Contains is used because the stored history holds more fields than the ones checked,
            // and CodigoLinhaTabela carries the FCV code.
            Assert.Contains("\"CodigoLinhaTabela\":" + fcv, valor);
            Assert.Contains("\"Latitude\":-25400000", valor);
            Assert.Contains("\"Velocidade\":40", valor);
        }

        [Fact]
        public void CargaDeFcvGravaFcvTerminaisEVeiculoEAnunciaNovaFcv()
        {
            int fcv = Sorteio.Next(100000, 999999);
            LinhaTabela lt = Fcvs.Nova(fcv);

            var recebidas = new List<string>();
            using (Assinar(Cfg.ActiveMq.ActiveMQ_NovaFcv, recebidas))
            {
                Iniciar().AddEnviarFcvCarga(lt);
                Assert.True(Recebeu(recebidas, "{\"Codigo\":" + fcv + "}"));
            }
            Assert.Contains("\"Codigo\":" + fcv, LerHash("fcvs", fcv.ToString()));
            Assert.Contains("\"CodigoLinhaEnlace\":41", LerHash("terminais:fcv=" + fcv, "52"));
            Assert.Contains("\"CodigoVeiculo\":7", LerHash("fcvsveiculos:veiculo=V7", fcv.ToString()));
            Assert.Contains("\"Identificador\":\"L31\"", LerHash("linhas", "31"));
        }

        [Fact]
        public void ComORedisForaDoArOsEventosSaoDescartados()
        {
            // All three codes come from one draw. For example, 500000 gives descartado 500000,
            // depois 500001 and antes 500002.
            int descartado = Sorteio.Next(100000, 999999), depois = descartado + 1, antes = descartado + 2;
            AcumulaEventosCarga eventos = Iniciar();
            var recebidas = new List<string>();
            using (Assinar(Cfg.ActiveMq.ActiveMQ_VeiculosOperacoesAtu, recebidas))
            {
                // os eventos que outros testes acumularam saem antes de o Redis cair
                eventos.AddVeiculosOpRealizadasAtu(new VeiculosOperacaoRealizada { CODIGO_VEICULO = antes, CODIGO_OPERACAO = 2 });
                Assert.True(Recebeu(recebidas, "{\"CodigoVeiculo\":" + antes + "}"));
                // nosave stops Redis without writing a snapshot.
                Executar("redis-cli", "-p 6379 shutdown nosave");
                try
                {
                    // Gives Redis time to go down before the event that should be discarded is
                    // added.
                    Thread.Sleep(1000);
                    eventos.AddVeiculosOpRealizadasAtu(new VeiculosOperacaoRealizada { CODIGO_VEICULO = descartado, CODIGO_OPERACAO = 2 });
                    Thread.Sleep(2000); // o ciclo roda ao ser notificado e, sem Redis, apaga as filas
                }
                finally
                {
                    // The restart is in finally so that later tests have Redis again even if the
                    // block above throws.
                    Executar("bash", "scripts/servicos.sh");
                }
                // quando o Redis volta, o evento seguinte passa e o descartado não reaparece
                Assert.True(ActiveMQTests.Aguardar(() =>
                {
                    // The event is added again on every poll, because attempts made while Redis is
                    // still coming back may be dropped. The 60 allows for the restart.
                    eventos.AddVeiculosOpRealizadasAtu(new VeiculosOperacaoRealizada { CODIGO_VEICULO = depois, CODIGO_OPERACAO = 2 });
                    return Recebeu(recebidas, "{\"CodigoVeiculo\":" + depois + "}");
                }, 60));
                // The lock is still needed, since the consumer thread may be appending at this
                // moment.
                lock (recebidas) Assert.DoesNotContain("{\"CodigoVeiculo\":" + descartado + "}", recebidas);
            }
            // The discarded vehicle must have no field in the hash.
            Assert.Null(LerHash("veiculosoperacoes", descartado.ToString()));
        }

        /// <summary>Roda um comando na raiz do repositório.</summary>
        private static void Executar(string programa, string argumentos)
        {
            // Starts from the test assembly's folder.
            string raiz = Path.GetDirectoryName(typeof(TempoRealEventosTests).Assembly.Location);
            while (!File.Exists(Path.Combine(raiz, "ServidorBusNet.sln"))) raiz = Path.GetDirectoryName(raiz);
            // UseShellExecute false starts the program directly, and the method returns only after
            // it exits.
            using (var processo = Process.Start(new ProcessStartInfo(programa, argumentos) { WorkingDirectory = raiz, UseShellExecute = false }))
                processo.WaitForExit();
        }
    }
}
