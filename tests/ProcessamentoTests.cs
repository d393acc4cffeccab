/*
 * Drives GPS processing without running its thread: each packet is handed to the private
 * ProcessarPontosRecebidos by reflection. Results are read from the database, from the in-memory
 * FCVs and from the accumulated client events. All tests share the loaded scenario fixture and its
 * trip start time t, and each uses its own vehicle and FCV so that shared state does not mix.
 * Every test ends with an extra packet whose only job is to get the previous points processed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using Dalnolia.Core.ConnectionMQ;
using DataAcces.Entidades.Comando;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using ServicoLinhasTempoReal;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Threads.Processamento;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>
    /// Pacotes GPS processados pela Thread_Processamento nas FCVs do cenário (terminal A em polígono, itinerário
    /// A-B com um ponto de ônibus no meio, terminal B em círculo). Cada pacote só é processado quando chega o seguinte.
    /// </summary>
    [Collection("Cenario")]
    public class ProcessamentoTests
    {
        /// <summary>
        /// These are points the tests treat as inside terminal A and inside terminal B, in integer
        /// degrees times a million.
        /// </summary>
        private const int DentroA_Lat = -25400330, DentroA_Lng = -49200670, DentroB_Lat = -25410000, DentroB_Lng = -49210000;
        private readonly DateTime t;

        public ProcessamentoTests(CenarioCarregamento cenario)
        {
            t = cenario.InicioViagens;
        }

        private static HistoricoBusNet Ponto(DateTime dataHora, int lat, int lng, string parado = "F", string porta = "F")
        {
            // DataHora_Gmt is always three hours after DataHora, which is why the operation times
            // checked below use AddHours(3). Both flags default to "F", and tests pass "T" to mark
            // a stop or an open door.
            return new HistoricoBusNet { DataHora = dataHora, DataHora_Gmt = dataHora.AddHours(3), Latitude = lat, Longitude = lng, Parado = parado, AberturaPorta = porta };
        }

        /// <summary>Um pacote do veículo, como a thread o tira da caixa de entrada.</summary>
        private static void Receber(int veiculo, params HistoricoBusNet[] pontos)
        {
            var pacote = new VeiculoBusNet { Codigo = veiculo, HistoricoPeriodico = EHistoricoPeriodicoNet.HistoricoNet };
            pacote.ListaHistoricosBus.AddRange(pontos);
            // The method is private, so it is looked up by name on every call. A rename makes
            // GetMethod return null and breaks every test. The call runs while holding
            // Comp_LinhasTabelas.SecaoCriticaLinhaTabela, so it cannot interleave with other code
            // that takes that lock.
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                typeof(Thread_Processamento).GetMethod("ProcessarPontosRecebidos", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(Thread_Processamento.Instance, new object[] { pacote });
        }

        /// <summary>Parado duas vezes dentro de A (t e t+60 s).</summary>
        private void ParadoEmA(int veiculo)
        {
            Receber(veiculo, Ponto(t, DentroA_Lat, DentroA_Lng, "T"), Ponto(t.AddSeconds(60), DentroA_Lat, DentroA_Lng, "T"));
        }

        private static object Valor(string coluna, string tabela, int codigo)
        {
            // Reads one column of the row with that codigo. Tests compare the result with
            // DBNull.Value to check that a column is still empty.
            return Banco.Valor("SELECT " + coluna + " FROM " + tabela + " WHERE codigo = " + codigo);
        }

        private static long Alarmes(int regra, int fcv)
        {
            // Counts alarms by originating rule and FCV code. The count is converted to long to
            // match the 1L and 0L expectations.
            return Convert.ToInt64(Banco.Valor("SELECT count(*) FROM veiculos_alarmes WHERE regra_origem = " + regra + " AND codigolinha = " + fcv));
        }

        [Fact]
        public void ViagemDeAaBRegistraSaidaChegadaPassagemPrevisaoEOperacaoRealizada()
        {
            const int fcv = CenarioCarregamento.FcvViagem, veiculo = 900052;
            // Draining first matters because the event checks below use Contains, which would also
            // pass on events left behind by other tests.
            ContainerEventos.RetonaAcumulaAtualizacoesBus(); // descarta os eventos de antes
            ParadoEmA(veiculo);
            // The middle point (t+180, -25405500) is where the bus-stop passage is expected. The
            // t+240 point is the last one on the way and is used below to check the arrival
            // forecast.
            Receber(veiculo, Ponto(t.AddSeconds(120), -25403000, -49203000), Ponto(t.AddSeconds(180), -25405500, -49205500), Ponto(t.AddSeconds(240), -25406500, -49206500));
            Receber(veiculo, Ponto(t.AddSeconds(300), -25410000, -49210000));
            // This packet only makes the t+300 arrival in B get processed.
            Receber(veiculo, Ponto(t.AddSeconds(360), -25410000, -49210000));

            // Terminal rows are addressed as fcv*10+1 for A and fcv*10+2 for B. The first stop in
            // A, at t, is both the FCV's activation and its arrival at A.
            Assert.Equal(t, Valor("data_hora_ativacao", "linhas_tabelas", fcv));
            Assert.Equal(t, Valor("hora_realizada_chegada", "linhas_terminais", fcv * 10 + 1));
            Assert.Equal(t.AddSeconds(60), Valor("hora_realizada_saida", "linhas_terminais", fcv * 10 + 1)); // a última parada em A
            Assert.Equal(veiculo, Valor("codigo_veiculo_saida", "linhas_terminais", fcv * 10 + 1));
            Assert.Equal("T", Valor("saida_atrasada", "linhas_terminais", fcv * 10 + 1));
            // Exactly one rule-13 alarm and one rule-11 alarm are expected for this FCV, alongside
            // the late flags.
            Assert.Equal(1L, Alarmes(13, fcv));
            Assert.Equal(t.AddSeconds(300), Valor("hora_realizada_chegada", "linhas_terminais", fcv * 10 + 2));
            Assert.Equal("T", Valor("chegada_atrasada", "linhas_terminais", fcv * 10 + 2));
            Assert.Equal(1L, Alarmes(11, fcv));
            Assert.Equal(0L, Alarmes(9, fcv)); // sempre no itinerário
            Assert.Equal(t.AddSeconds(180), Banco.Valor("SELECT hora_realizada_passagem FROM linhas_terminais_ponto_onibus WHERE codigo_linha_terminal = " + (fcv * 10 + 1)));

            // Eventos para os clientes WCF: históricos e a troca de terminal para B
            var eventos = ContainerEventos.RetonaAcumulaAtualizacoesBus();
            Assert.Contains(eventos.ListaHistorico, h => h.CodigoLinhaTabela == fcv);
            // After the arrival, the FCV event must show terminal B (fcv*10+2) as the current
            // terminal.
            Assert.Contains(eventos.listaLinhasTabelas, l => l.Codigo == fcv && l.CodigoTerminalVigente == fcv * 10 + 2);

            // Operação realizada da FCV: da saída de A à chegada em B (GMT)
            Assert.Equal(t.AddSeconds(60).AddHours(3), Banco.Valor("SELECT data_hora_ini FROM veiculos_operacao_realizada WHERE codigo_linha_tabela = " + fcv));
            // The start is the departure from A and the end is the arrival at B, both stored three
            // hours ahead. For t at 08:00 these are 11:01 and 11:05.
            Assert.Equal(t.AddSeconds(300).AddHours(3), Banco.Valor("SELECT data_hora_fim FROM veiculos_operacao_realizada WHERE codigo_linha_tabela = " + fcv));

            // Previsão de chegada a B pelo tempo planejado do itinerário: metade dos 10 minutos entre a saída e a chegada previstas
            LinhaTabela emMemoria = CenarioCarregamento.EmMemoria(fcv);
            HistoricoBusNet ultimoDoTrecho = emMemoria.HistoricosArmazenados.Single(h => h.DataHora == t.AddSeconds(240));
            // The forecast is taken from the stored point at t+240. Its predicted arrival must lie
            // about 300 s later, within ±10 s, with InconformidadePrevisaoChegada set.
            Assert.InRange((ultimoDoTrecho.DataHoraPrevisaoChegada - ultimoDoTrecho.DataHora).TotalSeconds, 290, 310);
            Assert.True(ultimoDoTrecho.InconformidadePrevisaoChegada);
        }

        [Fact]
        public void ChegadaAnuladaEmAGravaASaidaNaUltimaParadaAoChegarEmB()
        {
            const int fcv = CenarioCarregamento.FcvChegadaAnulada, veiculo = 900060;
            ParadoEmA(veiculo);
            // The t+300 point in B waits for the next packet, which leaves room to clear A's
            // arrival in memory before B is processed.
            Receber(veiculo, Ponto(t.AddSeconds(300), DentroB_Lat, DentroB_Lng)); // de A direto para B
            CenarioCarregamento.EmMemoria(fcv).LinhasTerminais[0].HORA_REALIZADA_CHEGADA = null; // chegada anulada
            Receber(veiculo, Ponto(t.AddSeconds(360), DentroB_Lat, DentroB_Lng));

            // Even with A's arrival cleared, the departure written when B is reached is still
            // t+60.
            Assert.Equal(t.AddSeconds(60), Valor("hora_realizada_saida", "linhas_terminais", fcv * 10 + 1));
        }

        [Fact]
        public void AberturaDePortaNoPontoDeOnibusRegistraAParada()
        {
            const int fcv = CenarioCarregamento.FcvPorta, veiculo = 900053;
            ParadoEmA(veiculo);
            // The t+180 point sits at the bus stop with both the stop flag and the door flag set
            // to "T".
            Receber(veiculo, Ponto(t.AddSeconds(120), -25403000, -49203000), Ponto(t.AddSeconds(180), -25405500, -49205500, "T", "T"));
            Receber(veiculo, Ponto(t.AddSeconds(240), -25406500, -49206500));

            // The stop time recorded is the one of the point where the door opened, t+180.
            Assert.Equal(t.AddSeconds(180), Banco.Valor("SELECT hora_realizada_parada FROM linhas_terminais_ponto_onibus WHERE codigo_linha_terminal = " + (fcv * 10 + 1)));
        }

        [Fact]
        public void SaidaDoItinerarioGeraUmAlarmeDeQuebraDeItinerario()
        {
            const int fcv = CenarioCarregamento.FcvForaItinerario, veiculo = 900054;
            ParadoEmA(veiculo);
            Receber(veiculo, Ponto(t.AddSeconds(120), -25398000, -49198000), Ponto(t.AddSeconds(180), -25396000, -49196000)); // ~400 m fora, para nordeste
            // Each step adds 2000 to both coordinates, taking the vehicle further from A and away
            // from B. Several off-route points are processed, but a single rule-9 alarm is
            // expected.
            Receber(veiculo, Ponto(t.AddSeconds(240), -25394000, -49194000));

            Assert.Equal(1L, Alarmes(9, fcv));
        }

        [Fact]
        public void ComandoPledsVaiAoTopicoComOsParametrosNaOrdemDoModeloEOAtrasadoEDescartado()
        {
            var modelo = new DispositivosComandos { CODIGO = 900131, IDENTIFICADOR = "292" };
            // Parameters are added out of order, position 2 first, so the expected output shows
            // that POSICAO decides the order, not insertion.
            modelo.DISPOSITIVOS_COMANDOS_PARAM.Add(new DispositivosComandosParam { POSICAO = 2 }); // recebe o comando
            modelo.DISPOSITIVOS_COMANDOS_PARAM.Add(new DispositivosComandosParam { POSICAO = 1, VALORFIXO = "01" });
            // The static model and connection are saved here and restored in finally, so other
            // tests see the values the scenario set.
            DispositivosComandos anterior = Comp_DispositivosComandos.DispositivoComandoPleds;
            Comp_DispositivosComandos.DispositivoComandoPleds = modelo;
            ConnectionGuard conexaoAnterior = Comp_DispositivosComandos.ConexaoComandosPleds;
            var recebidas = new List<string>();
            try
            {
                ConnectionGuard conexao = ActiveMQTests.Conectar();
                // The consumer subscribes before any send, so nothing published to the topic
                // during the test is missed. Disposing it ends delivery before the list is read.
                using (conexao.newConsumerMQTopic(m => { lock (recebidas) recebidas.Add(m.GetConteudoCru()); }, ConfigurationManager.AppSettings["ActiveMQ_ComandosPleds"]))
                {
                    Comp_DispositivosComandos.ConexaoComandosPleds = null;
                    Comp_Metodos.EnviarComandoPleds(900052, 900061, "B0000F00", "S900", DateTime.Now); // sem conexão com o ActiveMQ
                    Comp_DispositivosComandos.ConexaoComandosPleds = conexao; // como o Program faz na partida
                    Comp_Metodos.EnviarComandoPleds(900052, 900061, "A0000F00", "S900", DateTime.Now.AddMinutes(-5)); // passou do tempo máximo
                    Comp_Metodos.EnviarComandoPleds(900052, 900061, "E0000F00", "S900", DateTime.Now);
                    // Waits only for the first arrival. Single then requires that neither the
                    // unconnected B command nor the five-minute-old A command also reached the
                    // topic.
                    Assert.True(ActiveMQTests.Aguardar(() => { lock (recebidas) return recebidas.Count > 0; }), "o comando não chegou ao tópico");
                }
                string comando = recebidas.Single();
                Assert.Contains("\"CodigoVeiculo\":900052", comando);
                // Position 1's fixed "01" comes first, and position 2 receives the command text.
                Assert.Contains("\"Parametros\":[\"01\",\"E0000F00\"]", comando);
            }
            finally
            {
                Comp_DispositivosComandos.DispositivoComandoPleds = anterior;
                Comp_DispositivosComandos.ConexaoComandosPleds = conexaoAnterior;
            }
        }

        [Fact]
        public void PontosDoVeiculoFicamComAFcvQueComecaAntes()
        {
            // Both FcvPrimeira and FcvSegunda are checked for vehicle 900055. Three stopped points
            // in A must go only to the first.
            ParadoEmA(900055);
            Receber(900055, Ponto(t.AddSeconds(120), DentroA_Lat, DentroA_Lng, "T"));

            Assert.Equal(t, Valor("hora_realizada_chegada", "linhas_terminais", CenarioCarregamento.FcvPrimeira * 10 + 1));
            Assert.Equal(DBNull.Value, Valor("data_hora_ativacao", "linhas_tabelas", CenarioCarregamento.FcvSegunda));
            Assert.Equal(DBNull.Value, Valor("hora_realizada_chegada", "linhas_terminais", CenarioCarregamento.FcvSegunda * 10 + 1));
            // Assert.All also passes on an empty list. Any point the second FCV still holds must
            // be marked Apagado.
            Assert.All(CenarioCarregamento.EmMemoria(CenarioCarregamento.FcvSegunda).VeiculoProc.ListaHistoricosBus, h => Assert.True(h.Apagado));
        }

        [Fact]
        public void ChegadaAoUltimoTerminalPassaOsPontosDoVeiculoASuaProximaFcv()
        {
            const int ida = CenarioCarregamento.FcvIda, volta = CenarioCarregamento.FcvVolta, veiculo = 900057;
            // The vehicle runs from A to B, stops three times in B (t+240 to t+300), and comes
            // back to A. The return FCV starts at B, so its terminal 1 is B and its terminal 2 is
            // A.
            ParadoEmA(veiculo);
            Receber(veiculo, Ponto(t.AddSeconds(120), -25403000, -49203000), Ponto(t.AddSeconds(180), -25406500, -49206500));
            Receber(veiculo, Ponto(t.AddSeconds(240), DentroB_Lat, DentroB_Lng, "T"), Ponto(t.AddSeconds(270), DentroB_Lat, DentroB_Lng, "T"));
            Receber(veiculo, Ponto(t.AddSeconds(300), DentroB_Lat, DentroB_Lng, "T"));
            Receber(veiculo, Ponto(t.AddSeconds(330), -25406500, -49206500), Ponto(t.AddSeconds(360), -25403000, -49203000));
            Receber(veiculo, Ponto(t.AddSeconds(390), DentroA_Lat, DentroA_Lng, "T"));
            Receber(veiculo, Ponto(t.AddSeconds(420), DentroA_Lat, DentroA_Lng, "T"));

            Assert.Equal(t.AddSeconds(240), Valor("hora_realizada_chegada", "linhas_terminais", ida * 10 + 2));
            // Arriving at the outbound FCV's last terminal activates the return FCV at that same
            // instant, t+240.
            Assert.Equal(t.AddSeconds(240), Valor("data_hora_ativacao", "linhas_tabelas", volta));
            Assert.Equal(t.AddSeconds(300), Valor("hora_realizada_saida", "linhas_terminais", volta * 10 + 1)); // a última parada em B
            // The return arrival is the first stopped point back in A, t+390; t+420 is only the
            // trailing packet.
            Assert.Equal(t.AddSeconds(390), Valor("hora_realizada_chegada", "linhas_terminais", volta * 10 + 2));
        }

        [Fact]
        public void FcvAtivadaAntesDeReiniciarRegistraAChegadaAoProximoTerminal()
        {
            // No departure from A is sent: this vehicle's first points are already stopped in B.
            // The FCV must still record the arrival at its second terminal at t+300.
            Receber(900058, Ponto(t.AddSeconds(300), DentroB_Lat, DentroB_Lng, "T"), Ponto(t.AddSeconds(330), DentroB_Lat, DentroB_Lng, "T"));
            Receber(900058, Ponto(t.AddSeconds(360), DentroB_Lat, DentroB_Lng, "T"));

            Assert.Equal(t.AddSeconds(300), Valor("hora_realizada_chegada", "linhas_terminais", CenarioCarregamento.FcvReiniciada * 10 + 2));
        }
    }
}
