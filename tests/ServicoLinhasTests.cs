/*
 * Tests the line service over WCF by starting the shared service host once and calling it through
 * HTTP and net.tcp client channels. Each test that seeds data adds it to the shared in-memory
 * lists under their lock, calls the service, and removes it in a finally block so other tests see
 * the lists unchanged. The event test relies on CarregarEventos handing out the accumulated events
 * and clearing them. Host startup and the net.tcp call both go through EmOutraThread.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using ServicoLinhasTempoReal;
using ServicoLinhasTempoReal.Contrato;
using ServicoLinhasTempoReal.Host;
using ServidorBusNet.Compartilhados;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>Clientes WCF contra o HostServico iniciado como o Program o inicia (IPServicoLinhas e portas do App.config).</summary>
    public class ServicoLinhasTests
    {
        /// <summary>
        /// Lock for IniciarHost, so that two tests cannot both see HostLinhas as null and both
        /// start the host.
        /// </summary>
        private static readonly object Trava = new object();

        private static void IniciarHost()
        {
            // Only the first call starts the host, and later calls find HostLinhas set. Iniciar
            // runs on a separate thread that is joined while the lock is still held, so callers
            // return only after startup has finished.
            lock (Trava)
                if (HostServico.Instancia.HostLinhas == null) EmOutraThread(() => { HostServico.Instancia.Iniciar(new HostLinhas()); return 0; });
        }

        /// <summary>
        /// O WCF do Mono deixa uma TransactionScope ambiente na thread que abre um canal net.tcp, e o que essa thread
        /// gravasse no banco depois ficaria nessa transação; os canais net.tcp são abertos numa thread à parte.
        /// </summary>
        private static T EmOutraThread<T>(Func<T> acao)
        {
            T resultado = default(T);
            Exception erro = null;
            // The worker catches the exception itself, because an exception thrown on another
            // thread would not reach the caller.
            var thread = new Thread(() => { try { resultado = acao(); } catch (Exception ex) { erro = ex; } });
            thread.Start();
            // Join makes the call synchronous, so resultado and erro are read only after the
            // worker has written them.
            thread.Join();
            if (erro != null) throw erro;
            return resultado;
        }

        private static IServicoLinhas ClienteHttp()
        {
            IniciarHost();
            // MaxReceivedMessageSize is raised to int.MaxValue so that full line lists and event
            // batches fit in one reply.
            var binding = new BasicHttpBinding { Namespace = "http://grupoinlog.example", MaxReceivedMessageSize = int.MaxValue };
            // Each call creates a new factory and channel for the local HTTP endpoint on port
            // 10202.
            return new ChannelFactory<IServicoLinhas>(binding, "http://127.0.0.1:10202/ServicoLinhas").CreateChannel();
        }

        [Fact]
        public void HttpRespondeIsAliveEEntregaOsEventosUmaVezSo()
        {
            IServicoLinhas cliente = ClienteHttp();
            Assert.True(cliente.IsAlive());
            // The first call drains events left by earlier tests, so the next call returns only
            // the two added below.
            cliente.CarregarEventos(); // descarta o que já estava acumulado

            // The record is added under line table code 42, which the service returns as
            // CodigoLinhaTabela.
            ContainerEventos.AddHistoricoAtualizacao(new HistoricoBusNet { Latitude = -25400000, Longitude = -49200000 }, 42);
            // A line table with no VIAGENS is expected to come back with Viagens equal to 0.
            ContainerEventos.AddLinhaTabelaAtualizacao(new LinhaTabela { CODIGO = 43 }); // sem VIAGENS
            var eventos = cliente.CarregarEventos();
            Assert.Equal(42, eventos.ListaHistorico.Single().CodigoLinhaTabela);
            Assert.Equal(0, eventos.listaLinhasTabelas.Single(l => l.Codigo == 43).Viagens);
            Assert.Equal(-25400000, eventos.ListaHistorico[0].Latitude);

            // The events were taken by the previous call, so a third call finds none.
            Assert.Empty(cliente.CarregarEventos().ListaHistorico);
        }

        [Fact]
        public void HttpCarregaAsFcvsDoServidorComTerminaisEPontosDeOnibus()
        {
            // Builds line table 8801. Judging by the assertions, it has terminals T1 and T2,
            // vehicle V7 and one bus stop on the first terminal.
            LinhaTabela fcv = Fcvs.Nova(8801);
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela) Comp_LinhasTabelas.ListaLinhasTabelas.Add(fcv);
            try
            {
                IServicoLinhas cliente = ClienteHttp();

                var linhas = cliente.CarregarLinhas().Where(x => x.Codigo == 8801).ToList();
                Assert.Equal(new[] { "T1", "T2" }, linhas.Single().LinhasTerminais.Select(x => x.IdentificadorTerminal));

                var chave = cliente.CarregarChaves().Single(x => x.Codigo == 8801);
                Assert.Equal(fcv.LinhaTabelaGuid.ToString(), chave.Guid);

                var linha = cliente.CarregarLinha(8801);
                Assert.Equal("V7", linha.IdentificadorVeiculo);
                Assert.Equal(41, linha.LinhasTerminais[0].LinhasEnlacesItinerario.Codigo);
                var pontoOnibus = linha.LinhasTerminais[0].ListaLinhaTerminalPontoOnibus.Single();
                Assert.Equal(71, pontoOnibus.Codigo);
                Assert.Equal(40, pontoOnibus.DistanciaPercentual);
                // 8.2 hours after midnight is 08:12 today.
                Assert.Equal(DateTime.Today.AddHours(8.2), pontoOnibus.DataHoraRealizadaPassagem);
                Assert.Empty(linha.LinhasTerminais[1].ListaLinhaTerminalPontoOnibus);

                // Code 8802 was never added, so CarregarLinha returns null for it.
                Assert.Null(cliente.CarregarLinha(8802));
            }
            finally
            {
                // Removal sits in finally so that a failed assertion does not leave 8801 in the
                // shared list for other tests.
                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela) Comp_LinhasTabelas.ListaLinhasTabelas.Remove(fcv);
            }
        }

        [Fact]
        public void NetTcpCarregaAsOperacoesDeVeiculoEmAberto()
        {
            // No HTTP client is created here, so the host is started explicitly.
            IniciarHost();
            LinhaTabela fcv = Fcvs.Nova(8803);
            var deslocamento = new VeiculosOperacaoRealizada { CODIGO_VEICULO = 9, CODIGO_OPERACAO = 1 };
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
            {
                Comp_LinhasTabelas.ListaLinhasTabelas.Add(fcv);
                Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Add(deslocamento);
            }
            try
            {
                var binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                // Creating the channel, making the call and projecting to "vehicle:operation"
                // strings all happen on the worker thread. Only plain strings return to the test
                // thread.
                var operacoes = EmOutraThread(() => new ChannelFactory<IServicoLinhas>(binding, "net.tcp://127.0.0.1:10201/ServicoLinhas").CreateChannel()
                    .CarregarVeiOpRealizada().Select(x => x.CodigoVeiculo + ":" + x.CodigoOperacao).ToList());
                Assert.Contains("9:1", operacoes);
                // "9:1" is the record added above, while "7:3" is not added by this test, so the
                // service must produce it from data it already holds.
                Assert.Contains("7:3", operacoes);
            }
            finally
            {
                lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                {
                    Comp_LinhasTabelas.ListaLinhasTabelas.Remove(fcv);
                    // Both additions are removed under the same lock that was held when they were
                    // added.
                    Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Remove(deslocamento);
                }
            }
        }
    }
}
