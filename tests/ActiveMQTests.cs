/*
 * Integration tests against a live ActiveMQ broker and the process-wide vehicle list in
 * Comp_ListaVeiculos. Two tests publish through the broker and poll until the consumer's handler
 * has placed the vehicle in the list. Two tests call PreparaProcessamento directly and read the
 * list right after. Each test uses its own vehicle code (9101 to 9104), so entries left in the
 * shared list by one test do not disturb another's assertions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Dalnolia.Core.ConnectionMQ;
using DataAcces.Entidades.Historico;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Config;
using ServidorBusNet.ServicoDbDispositivo.ActiveMQ;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>Contra o broker ActiveMQ desta máquina (scripts/servicos.sh), pelo UrlActiveMQ do App.config.</summary>
    public class ActiveMQTests
    {
        /// <summary>
        /// Read back by name from the message's "Funcao" property in the last test.
        /// </summary>
        public enum FuncaoTeste { Nenhuma, Carregar }

        private static readonly string TopicoDbDisp = TipoMQ.TempoRealdbDispBusNet.Descricao();
        private static readonly LogBusNet.log.Logger LogTeste = new LogBusNet.log.Logger(new LogBusNet.log.FileLogger("TesteDbDisp"), "LogServicoDbDispositivo");

        /// <summary>
        /// Returns the shared connection and fails the test if it is not online within Aguardar's
        /// default 10 seconds.
        /// </summary>
        public static ConnectionGuard Conectar()
        {
            ConnectionGuard guarda = ConnectionGuard.Instance(Cfg.ActiveMq.UrlActiveMQ);
            Assert.True(Aguardar(() => guarda.IsOnline), "sem conexão com o ActiveMQ");
            return guarda;
        }

        /// <summary>
        /// Polls every 50 ms for segundos*20 attempts; with the default 10 that is 200 checks,
        /// about 10 seconds plus the checks' own time. It returns false instead of throwing, so
        /// each caller asserts with its own message.
        /// </summary>
        public static bool Aguardar(Func<bool> condicao, int segundos = 10)
        {
            for (int i = 0; i < segundos * 20; i++)
            {
                if (condicao()) return true;
                Thread.Sleep(50);
            }
            return false;
        }

        /// <summary>
        /// Copies the matches while holding the list's lock, so callers work on a snapshot.
        /// </summary>
        private static List<VeiculoBusNet> Recebidos(int codigo)
        {
            lock (Comp_ListaVeiculos.SecaoCriticaListaVeiculoBusNet)
                return Comp_ListaVeiculos.ListaVeiculoBusNet.Where(v => v.Codigo == codigo).ToList();
        }

        [Fact]
        public void PacoteDoTopicoDbDispChegaNaCaixaDeEntradaDoProcessamento()
        {
            ConnectionGuard guarda = Conectar();
            new ConsumidorMQHandler(m => { }, TipoMQ.TempoRealdbDispBusNet).Dispose(); // descartado antes de conectar
            using (var consumidor = new ConsumidorMQHandler(Program.ProcessarMensagemDbDisp, TipoMQ.TempoRealdbDispBusNet))
            using (MQProducer produtor = guarda.newProducerMQTopic(TopicoDbDisp))
            {
                Thread.Sleep(1000); // o consumidor assina o tópico na sua própria thread
                // The first history has no DataHoraGmt and no direction; the second carries its
                // own GMT time three hours ahead; HistoricoPeriodico 0 is expected to map to
                // HistoricoNet.
                produtor.SendMessage("{\"Mensagem\":[{\"Codigo\":9101,\"HistoricoPeriodico\":0,\"DataUltimoPeriodicoConhecido\":\"2024-01-01T10:00:00\",\"ListaHistoricosBus\":["
                    + "{\"DataHora\":\"2024-01-01T10:00:00\",\"Latitude\":-25400000,\"Longitude\":-49200000,\"Velocidade\":30,\"AberturaPorta\":\"T\",\"ListaRFID\":[\"A1\"]},"
                    + "{\"DataHora\":\"2024-01-01T10:00:30\",\"DataHoraGmt\":\"2024-01-01T13:00:30\",\"Latitude\":-25400100,\"Longitude\":-49200100,\"Velocidade\":32,\"ListaRFID\":[]}]}]}");

                // Requires exactly one entry for 9101, so a duplicated delivery would also fail
                // here.
                Assert.True(Aguardar(() => Recebidos(9101).Count == 1), "o pacote não chegou a ListaVeiculoBusNet");
                VeiculoBusNet veiculo = Recebidos(9101)[0];
                Assert.Equal(EHistoricoPeriodicoNet.HistoricoNet, veiculo.HistoricoPeriodico);
                Assert.Equal(2, veiculo.ListaHistoricosBus.Count);
                HistoricoBusNet primeiro = veiculo.ListaHistoricosBus[0];
                Assert.Equal(-25400000, primeiro.Latitude);
                // The JSON has no direction field, and the processed point ends up with -1.
                Assert.Equal(-1, primeiro.Direcao);
                Assert.Equal(primeiro.DataHora, primeiro.DataHora_Gmt); // sem DataHoraGmt, vale a DataHora
                Assert.Equal("T", primeiro.AberturaPorta);
                Assert.Equal(new List<string> { "A1" }, primeiro.ListaRFID);
                // An explicit DataHoraGmt is kept as given instead of being copied from DataHora.
                Assert.Equal(new DateTime(2024, 1, 1, 13, 0, 30), veiculo.ListaHistoricosBus[1].DataHora_Gmt);
            }
        }

        [Fact]
        public void PeriodicoSemHistoricoViraUmPontoNoUltimoPeriodicoConhecido()
        {
            // Periodic-without-history with two points must collapse to one point stamped with the
            // last known periodic times, keeping the first point's coordinates.
            var pacote = new List<ServicoDbDispositivo.Entidades.VeiculoBusNet_dbDisp>
            {
                new ServicoDbDispositivo.Entidades.VeiculoBusNet_dbDisp
                {
                    Codigo = 9102,
                    HistoricoPeriodico = ServicoDbDispositivo.Entidades.EHistoricoPeriodicoNet_dbDisp.PeriodicoSemHistoricoNet,
                    DataUltimoPeriodicoConhecido = new DateTime(2024, 1, 1, 11, 0, 0),
                    DataUltimoPeriodicoConhecidoGMT = new DateTime(2024, 1, 1, 14, 0, 0),
                    ListaHistoricosBus =
                    {
                        new ServicoDbDispositivo.Entidades.HistoricoBusNet_dbDisp { Latitude = -1, Longitude = -2 },
                        new ServicoDbDispositivo.Entidades.HistoricoBusNet_dbDisp { Latitude = -3, Longitude = -4 },
                    }
                }
            };
            // Runs synchronously, so the results are read without polling.
            ServicoDbDispositivo.HistoricoDbDisp_Bus.PreparaProcessamento(pacote, LogTeste);

            VeiculoBusNet veiculo = Recebidos(9102).Single();
            Assert.Equal(EHistoricoPeriodicoNet.PeriodicoSemHistoricoNet, veiculo.HistoricoPeriodico);
            HistoricoBusNet ponto = veiculo.ListaHistoricosBus.Single();
            Assert.Equal(new DateTime(2024, 1, 1, 11, 0, 0), ponto.DataHora);
            Assert.Equal(new DateTime(2024, 1, 1, 14, 0, 0), ponto.DataHora_Gmt);
            Assert.Equal(-1, ponto.Latitude);
            Assert.Equal(-2, ponto.Longitude);
        }

        [Fact]
        public void VeiculoNaoLiberadoFicaDeForaQuandoNaoSaoTodos()
        {
            var pacote = new List<ServicoDbDispositivo.Entidades.VeiculoBusNet_dbDisp>
            {
                new ServicoDbDispositivo.Entidades.VeiculoBusNet_dbDisp { Codigo = 9103, HistoricoPeriodico = ServicoDbDispositivo.Entidades.EHistoricoPeriodicoNet_dbDisp.PeriodicoNet },
                new ServicoDbDispositivo.Entidades.VeiculoBusNet_dbDisp { Codigo = 9104, HistoricoPeriodico = ServicoDbDispositivo.Entidades.EHistoricoPeriodicoNet_dbDisp.PeriodicoNet },
            };
            // Switches to allowing only released vehicles; the finally block restores the default
            // and removes 9104, so this static state does not leak into other tests.
            Comp_ListaVeiculos.TodosVeiculos = false;
            Comp_ListaVeiculos.HashVeiculosLiberados.Add(9104);
            try
            {
                ServicoDbDispositivo.HistoricoDbDisp_Bus.PreparaProcessamento(pacote, LogTeste);
            }
            finally
            {
                Comp_ListaVeiculos.TodosVeiculos = true;
                Comp_ListaVeiculos.HashVeiculosLiberados.Remove(9104);
            }
            // 9103 is not in HashVeiculosLiberados, so it is filtered out.
            Assert.Empty(Recebidos(9103));
            Assert.Single(Recebidos(9104));
        }

        [Fact]
        public void ConsumidorDa002LeAFuncaoDasPropriedadesDaMensagem()
        {
            ConnectionGuard guarda = Conectar();
            // Asking again with the same URL must return the same object.
            Assert.Same(guarda, ConnectionGuard.Instance(Cfg.ActiveMq.UrlActiveMQ)); // uma só conexão por processo
            // A new random topic per run keeps messages from earlier runs or other tests away from
            // this consumer.
            string topico = "servidorbusnet.teste." + Guid.NewGuid().ToString("N");
            string texto = null;
            FuncaoTeste funcao = FuncaoTeste.Nenhuma;
            // The callback assigns funcao before texto, so waiting on texto also covers funcao.
            using (Dalnolia.Core.ConnectionMQ.ConsumidorMQ consumidor = guarda.newConsumerMQTopic(m => { funcao = m.GetFuncao<FuncaoTeste>(); texto = m.GetConteudoCru(); }, topico))
            using (MQProducer produtor = guarda.newProducerMQTopic(topico))
            {
                // The anonymous object is sent as JSON, and the dictionary becomes a message
                // property carrying the enum name.
                produtor.SendMessage(new { A = 1, B = "x:y" }, new Dictionary<string, string> { { "Funcao", "Carregar" } });
                Assert.True(Aguardar(() => texto != null), "a mensagem não chegou");
            }
            Assert.Equal(FuncaoTeste.Carregar, funcao);
            // The raw content is the exact compact JSON, with the colon inside the string value
            // left as is.
            Assert.Equal("{\"A\":1,\"B\":\"x:y\"}", texto);
        }
    }
}
