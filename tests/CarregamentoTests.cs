/*
 * Builds one shared database scenario for the loading thread and checks that the server's static
 * in-memory lists reflect it. The fixture first deletes every test row (codes from 900000), then
 * inserts company, operation, alarm rule, shapes, line, links, vehicles and FCVs in dependency
 * order. Only after that does it touch Thread_Carregamento.Instance and initialize
 * TControleRegrasAlarmes. xUnit builds the fixture once for the "Cenario" collection and disposes
 * it at the end, which deletes the rows again. Tests read memory through EmMemoria under the
 * list's lock, call private thread methods by reflection, and check the database through Banco.
 */
using System;
using System.Linq;
using System.Reflection;
using DataAcces.Entidades.Auxiliares;
using DataAcces.Entidades.RegraNegocio;
using ServidorBusNet.Compartilhados;
using ServidorBusNet.Compartilhados.Metodos;
using ServidorBusNet.Threads.Carregamento;
using ServidorBusNet.Threads.SaidaNaoRealizada;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>
    /// Cenário no banco (códigos 900xxx): empresa com tolerâncias, operação com as regras de saída não realizada,
    /// saída e chegada atrasadas e saída de itinerário, linha com dois terminais (um polígono e um círculo), enlace com
    /// itinerário e um ponto de ônibus, veículo com dispositivo e duas FCVs de hoje, e as FCVs do processamento, cada
    /// uma com seu veículo. A carga inicial da Thread_Carregamento roda uma vez, quando o cenário está pronto.
    /// </summary>
    public class CenarioCarregamento : IDisposable
    {
        /// <summary>
        /// These codes are the linhas_tabelas keys. InserirFcv derives the other keys from them:
        /// fcv+10 for the vehicle link, and fcv*10+1 and fcv*10+2 for the two terminal rows.
        /// </summary>
        public const int Fcv = 900081, FcvRemovida = 900082;
        public const int FcvViagem = 900083, FcvPorta = 900084, FcvForaItinerario = 900085, FcvPrimeira = 900086, FcvSegunda = 900087, FcvServidor = 900088;
        public const int FcvIda = 900089, FcvVolta = 900090, FcvReiniciada = 900091, FcvChegadaAnulada = 900092;
        /// <summary>
        /// Captured once per fixture, so the times in the scenario stay consistent with one another
        /// however long setup takes.
        /// </summary>
        public readonly DateTime Agora = DateTime.Now;

        /// <summary>Início das viagens dos testes de processamento: dez minutos antes de Agora, em segundos inteiros.</summary>
        public DateTime InicioViagens
        {
            // Drops the sub-second ticks. For example, Agora at 10:15:42.730 gives 10:05:42.000.
            get { return Agora.AddMinutes(-10).AddTicks(-(Agora.Ticks % TimeSpan.TicksPerSecond)); }
        }

        public CenarioCarregamento()
        {
            // Removes rows left by a run that ended before Dispose.
            Apagar();
            // tolerancia is today's date with a time part of five minutes; the delta columns get
            // midnight, a zero time part.
            DateTime agora = Agora, tolerancia = DateTime.Today.AddMinutes(5);
            Banco.Inserir("empresas", new
            {
                codigo = 900001, descricao = "Empresa teste", apagado = "F", bus_num_pacotes_acumular_temp_r = 1, bus_itinerario_saida = 1, bus_itinerario_entrada = 1,
                bus_distancia_afastamento = 100, bus_tolerancia_cheg_atrasada = tolerancia, bus_tolerancia_cheg_adiantada = tolerancia, bus_tolerancia_saida_atrasada = tolerancia,
                bus_tolerancia_saida_adiantada = tolerancia, bus_toler_delta_cheg_atrasada = DateTime.Today, bus_toler_delta_cheg_adiantada = DateTime.Today,
                bus_toler_delta_saida_atrasada = DateTime.Today, bus_toler_delta_saida_adiantada = DateTime.Today
            });
            Banco.Inserir("operacoes", new { codigo = 900001, codigoempresa = 900001, descricao = "Operação teste", apagado = "F" });
            // Links alarm 900111 to operation 900001 with four rules on; the alarm test expects
            // 900111 as codigoalarmeevento.
            Banco.Inserir("bus_net_alarme_config", new
            {
                codigo = 900121, codigoalarme = 900111, codigooperacao = 900001, descricao_usuario = "Horários e itinerário", saida_nao_realizada = "T",
                saida_atrasada_bus = "T", chegada_atrasada_bus = "T", quebra_itinerario_bus = "T"
            });

            // Groups 900011 and 900012 are terminals A and B. Shape 900021 (tipo 1) gets three
            // vertices below, and shape 900022 (tipo 3) has a centre and radius 100, which the
            // first test asserts.
            Banco.Inserir("tab_vert_repositorio", new { codigo = 900011, codigo_grupo = 900011, valor_string = "Terminal A", apagado = "F" });
            Banco.Inserir("tab_vert_repositorio", new { codigo = 900012, codigo_grupo = 900012, valor_string = "Terminal B", apagado = "F" });
            Banco.Inserir("formas", new { codigo = 900021, codigoempresa = 900001, tipo = 1, apagado = "F" });
            Banco.Inserir("formas", new { codigo = 900022, codigoempresa = 900001, tipo = 3, centro_latitude = -25410000, centro_longitude = -49210000, raio = 100, apagado = "F" });
            Banco.Inserir("formas_coordenadas", new { codigo = 900201, codigoforma = 900021, latitude = -25400000, longitude = -49200000, sequencia = 1 });
            Banco.Inserir("formas_coordenadas", new { codigo = 900202, codigoforma = 900021, latitude = -25400000, longitude = -49201000, sequencia = 2 });
            Banco.Inserir("formas_coordenadas", new { codigo = 900203, codigoforma = 900021, latitude = -25401000, longitude = -49201000, sequencia = 3 });
            // Ties each shape to its terminal group; the bus stop's circle is tied to group 900013
            // the same way at the end of this block.
            Banco.Inserir("tab_vert_rep_formas", new { codigo = 900031, codigo_forma = 900021, codigo_grupo = 900011, apagado = "F" });
            Banco.Inserir("tab_vert_rep_formas", new { codigo = 900032, codigo_forma = 900022, codigo_grupo = 900012, apagado = "F" });
            Banco.Inserir("tab_vert_repositorio", new { codigo = 900013, codigo_grupo = 900013, valor_string = "Ponto de ônibus", apagado = "F" });
            Banco.Inserir("formas", new { codigo = 900023, codigoempresa = 900001, tipo = 3, centro_latitude = -25405500, centro_longitude = -49205500, raio = 50, apagado = "F" });
            Banco.Inserir("tab_vert_rep_formas", new { codigo = 900033, codigo_forma = 900023, codigo_grupo = 900013, apagado = "F" });

            Banco.Inserir("linhas", new { codigo = 900031, codigoempresa = 900001, descricao = "Linha teste", identificador = "L900", apagado = "F", ativo = "T", tolerancia_saida_nao_realizada = 10, tipocomboio = "0" });
            Banco.Inserir("linhas_entidades", new { codigo = 900041, codigolinha = 900031, codigogrupoentidade = 900011, tipo = 1, apagado = "F" });
            Banco.Inserir("linhas_entidades", new { codigo = 900042, codigolinha = 900031, codigogrupoentidade = 900012, tipo = 1, apagado = "F" });
            // E1 runs from A to B and E2 from B to A; the first test expects the departure
            // terminal at A to carry E1.
            Banco.Inserir("linhas_enlaces", new { codigo = 900041, codigolinha = 900031, codigogrupoentidadeini = 900011, codigogrupoentidadefim = 900012, identificador = "E1", distanciatotal = 1000, apagado = "F", ativo = "T" });
            Banco.Inserir("linhas_enlaces", new { codigo = 900042, codigolinha = 900031, codigogrupoentidadeini = 900012, codigogrupoentidadefim = 900011, identificador = "E2", distanciatotal = 1000, apagado = "F", ativo = "T" });
            // Three itinerary points per link, sequences 0 to 2. distancia falls 1000, 500, 0 and
            // distanciapercentual falls 100, 50, 0; for example, i = 1 gives 500 and 50.
            for (int i = 0; i < 3; i++)
            {
                Banco.Inserir("linhas_enlaces_itinerarios", new { codigo = 900301 + i, codigoenlace = 900041, latitude = -25400500 - i * 5000, longitude = -49200500 - i * 5000, distancia = 1000 - i * 500, distanciapercentual = 100 - i * 50, sequencia = i, calcula_tempo = "T" });
                Banco.Inserir("linhas_enlaces_itinerarios", new { codigo = 900304 + i, codigoenlace = 900042, latitude = -25410500 + i * 5000, longitude = -49210500 + i * 5000, distancia = 1000 - i * 500, distanciapercentual = 100 - i * 50, sequencia = i, calcula_tempo = "T" });
            }
            // The bus stop sits at E1's middle point: distance 500, 50 percent.
            Banco.Inserir("linhas_enlaces_pontos_onibus", new { codigo = 900401, codigoenlace = 900041, codigogrupoentidade = 900013, sequencia = 1, distancia = 500, distancia_percentual = 50.0 });

            // Only vehicle 900051 gets a veiculos_dispositivos link; the other vehicles share
            // device 900061 only in bus_net_alarme_veiculo.
            InserirVeiculo(900051);
            Banco.Inserir("dispositivos", new { codigo = 900061, numero_serie = "S900", imei = "356000000000900", apagado = "F" });
            Banco.Inserir("veiculos_dispositivos", new { codigo = 900071, codigoveiculo = 900051, codigodispositivo = 900061, removido = "F", codigoavls = 0 });
            // Both FCVs started an hour ago and arrive at B half an hour from now, so neither has
            // reached its predicted arrival yet.
            InserirFcv(Fcv, 900051, agora.AddHours(-1), agora.AddMinutes(30));
            InserirFcv(FcvRemovida, 900051, agora.AddHours(-1), agora.AddMinutes(30));

            // Processamento: a chegada prevista ao terminal B já passou; a segunda FCV do veículo 900055 começa depois da primeira
            int veiculo = 900052;
            // veiculo++ is read before it increments, so FcvViagem, FcvPorta, FcvForaItinerario
            // and FcvPrimeira get vehicles 900052 to 900055. That is why FcvSegunda reuses 900055.
            foreach (int fcv in new[] { FcvViagem, FcvPorta, FcvForaItinerario, FcvPrimeira })
            {
                InserirVeiculo(veiculo);
                InserirFcv(fcv, veiculo++, agora.AddHours(-1), agora.AddMinutes(-20));
            }
            InserirFcv(FcvSegunda, 900055, agora.AddMinutes(-40), agora.AddMinutes(-20));
            InserirVeiculo(900056); // percorrida pelo servidor de pé (ProgramTests)
            InserirFcv(FcvServidor, 900056, agora.AddHours(-1), agora.AddMinutes(-20));
            InserirVeiculo(900057); // duas FCVs em sequência: A-B e, começando depois, B-A
            InserirFcv(FcvIda, 900057, agora.AddHours(-1), agora.AddMinutes(-20));
            // The terminals are swapped, so this FCV departs B and arrives at A.
            InserirFcv(FcvVolta, 900057, agora.AddMinutes(-40), agora.AddMinutes(-5), 900012, 900011);
            InserirVeiculo(900060); // chegada a A anulada antes de chegar a B
            InserirFcv(FcvChegadaAnulada, 900060, agora.AddHours(-1), agora.AddMinutes(-20));
            InserirVeiculo(900058); // ativada e saída de A antes de o servidor reiniciar
            InserirFcv(FcvReiniciada, 900058, agora.AddHours(-1), agora.AddMinutes(-20));
            // FcvReiniciada*10+1 is its departure-terminal row (A), which gets an arrival 15
            // minutes ago and a departure 14 minutes ago.
            Banco.Executar("UPDATE linhas_tabelas SET data_hora_ativacao = now() - interval '15 minutes' WHERE codigo = " + FcvReiniciada
                + "; UPDATE linhas_terminais SET hora_realizada_chegada = now() - interval '15 minutes', hora_realizada_saida = now() - interval '14 minutes' WHERE codigo = " + (FcvReiniciada * 10 + 1));

            // Must come after every insert: the initial load reads the scenario once, and later
            // database changes reach memory only through Recarregar or Invocar.
            Carregamento = Thread_Carregamento.Instance; // carga inicial, como o Program faz
            TControleRegrasAlarmes.Inicializar();
        }

        private static void InserirVeiculo(int veiculo)
        {
            // Each vehicle is linked to device 900061, alarm 900111 and operation 900001 for the
            // alarm rules.
            Banco.Inserir("veiculos", new { codigo = veiculo, codigoempresa = 900001, identificador = "V" + veiculo, apagado = "F" });
            Banco.Inserir("bus_net_alarme_veiculo", new { codigoveiculo = veiculo, identificador = "V" + veiculo, codigodispositivo = 900061, codigoalarmes = 900111, codigooperacoes = 900001 });
        }

        /// <summary>
        /// FCV do veículo na linha 900031: saída de A (ou do terminal dado) prevista meia hora antes de agora, chegada a B
        /// (ou ao outro) na hora dada; o trecho de A é o itinerário "0", o cadastrado com os pontos de ônibus.
        /// </summary>
        private static void InserirFcv(int fcv, int veiculo, DateTime inicio, DateTime chegadaB, int terminalSaida = 900011, int terminalChegada = 900012)
        {
            // For example, fcv 900081 yields the vehicle link 900091 and the terminals 9000811 and
            // 9000812. data_hora_fim_previsto is two hours after the moment of insertion, not
            // after Agora.
            Banco.Inserir("linhas_tabelas", new
            {
                codigo = fcv, codigo_linha = 900031, identificador_linha = "L900", descricao_linha = "Linha teste", status_remocao = "0", atualizado = "F",
                data_execucao = inicio.Date, data_hora_inicio = inicio, data_hora_fim_previsto = DateTime.Now.AddHours(2), viagens = 1.0
            });
            Banco.Inserir("linhas_tabelas_veiculos", new { codigo = fcv + 10, codigo_veiculo = veiculo, identificador_veiculo = "V" + veiculo, codigo_linha_tabela = fcv });
            // Only the departure row gets hora_prevista_saida, set 30 minutes before insertion;
            // only the arrival row gets hora_prevista_chegada.
            Banco.Inserir("linhas_terminais", new
            {
                codigo = fcv * 10 + 1, codigo_linhas_tabelas = fcv, codigo_grupo_entidade = terminalSaida, codigo_linha = 900031, codigo_operacao = 900001,
                identificador_itinerario = "0", hora_prevista_saida = DateTime.Now.AddMinutes(-30)
            });
            Banco.Inserir("linhas_terminais", new
            {
                codigo = fcv * 10 + 2, codigo_linhas_tabelas = fcv, codigo_grupo_entidade = terminalChegada, codigo_linha = 900031, codigo_operacao = 900001,
                identificador_itinerario = "0", hora_prevista_chegada = chegadaB
            });
        }

        public Thread_Carregamento Carregamento { get; private set; }

        /// <summary>Um ciclo de recarga da thread.</summary>
        public void Recarregar()
        {
            // One call of the private GetLinhasTabelas stands for one reload cycle.
            Invocar("GetLinhasTabelas");
        }

        /// <summary>Um método privado da thread de carregamento.</summary>
        public void Invocar(string metodo, params object[] parametros)
        {
            // Instance | NonPublic finds private instance methods, and arguments are passed by
            // position. A wrong name makes GetMethod return null, and exceptions thrown inside
            // arrive wrapped in TargetInvocationException.
            typeof(Thread_Carregamento).GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Carregamento, parametros);
        }

        public static LinhaTabela EmMemoria(int codigo)
        {
            // Holds the same lock object the tests use around the shared list, so the read does
            // not overlap a change made under that lock; returns null when the code is not loaded.
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
                return Comp_LinhasTabelas.ListaLinhasTabelas.FirstOrDefault(x => x.CODIGO == codigo);
        }

        private static void Apagar()
        {
            // Each of these tables is cleared by its own code column from 900000.
            foreach (string tabela in new[] { "empresas", "operacoes", "bus_net_alarme_config", "tab_vert_repositorio", "formas", "formas_coordenadas", "tab_vert_rep_formas",
                "linhas", "linhas_entidades", "linhas_enlaces", "linhas_enlaces_itinerarios", "veiculos", "dispositivos", "veiculos_dispositivos",
                "linhas_tabelas", "linhas_tabelas_veiculos", "linhas_terminais", "linhas_enlaces_pontos_onibus" })
                Banco.Executar("DELETE FROM " + tabela + " WHERE codigo >= 900000");
            // Terminal codes are fcv*10+n (seven digits), which is why
            // linhas_terminais_ponto_onibus is cleared from 9000000; the other tables are cleared
            // by vehicle code.
            Banco.Executar("DELETE FROM bus_net_alarme_veiculo WHERE codigoveiculo >= 900000; DELETE FROM veiculos_alarmes WHERE codigoveiculo >= 900000; "
                + "DELETE FROM veiculos_operacao_realizada WHERE codigo_veiculo >= 900000; DELETE FROM linhas_terminais_ponto_onibus WHERE codigo_linha_terminal >= 9000000");
        }

        public void Dispose()
        {
            // xUnit calls this once after the last test of the collection.
            Apagar();
        }
    }

    /// <summary>
    /// Every class marked [Collection("Cenario")] receives this single fixture instance.
    /// </summary>
    [CollectionDefinition("Cenario")]
    public class ColecaoCenario : ICollectionFixture<CenarioCarregamento>
    {
    }

    [Collection("Cenario")]
    public class CarregamentoTests
    {
        private readonly CenarioCarregamento cenario;

        public CarregamentoTests(CenarioCarregamento cenario)
        {
            this.cenario = cenario;
        }

        [Fact]
        public void CargaInicialPoeAFcvComTerminaisLinhaItinerarioEImeiNaMemoria()
        {
            LinhaTabela fcv = CenarioCarregamento.EmMemoria(CenarioCarregamento.Fcv);

            Assert.NotNull(fcv);
            Assert.Equal("356000000000900", fcv.Imei);
            Assert.Equal(900001, fcv.ConfiguracoesPadroes.CODIGO);
            // A comes first and B second, matching the +1 and +2 terminal codes.
            Assert.Equal(new[] { 900011, 900012 }, fcv.LinhasTerminais.Select(x => x.CODIGO_GRUPO_ENTIDADE));
            Assert.All(fcv.LinhasTerminais, x => Assert.Equal("L900", x.LINHA.IDENTIFICADOR));
            LinhasEnlaceItinerarios enlace = fcv.LinhasTerminais[0].LinhasEnlaceItinerarios;
            Assert.Equal(900041, enlace.CODIGO);
            // The itinerary points are expected in sequence order.
            Assert.Equal(new[] { 0, 1, 2 }, enlace.linhasEnlaceItinerariosCoordenadas.Select(x => x.SEQUENCIA));
            Assert.Equal(2, fcv.LinhasEntidadesGLinha.Entidades.Count);

            // Single also fails if group 900011 was loaded more than once.
            Entidade terminalA = Comp_ConfiguracoesPadroes.ListaEntidades.Single(x => x.CODIGO_GRUPO == 900011);
            Assert.Equal(3, terminalA.EntidadesFormas.Single().Forma.FormasCoordenadas.Count);
            Assert.Equal(100, Comp_ConfiguracoesPadroes.ListaFormas.Single(x => x.CODIGO == 900022).RAIO);
        }

        [Fact]
        public void RecargaTiraAFcvRemovidaERecarregaAAtualizada()
        {
            Assert.NotNull(CenarioCarregamento.EmMemoria(CenarioCarregamento.FcvRemovida));
            // Status '1' should make the reload drop the FCV from memory and write '2'. atualizado
            // 'T' should make it reload the row and reset the flag to 'F'. Both changes persist in
            // the shared scenario after this test.
            Banco.Executar("UPDATE linhas_tabelas SET status_remocao = '1' WHERE codigo = " + CenarioCarregamento.FcvRemovida);
            Banco.Executar("UPDATE linhas_tabelas SET atualizado = 'T', descricao_linha = 'Linha alterada' WHERE codigo = " + CenarioCarregamento.Fcv);

            cenario.Recarregar();

            Assert.Null(CenarioCarregamento.EmMemoria(CenarioCarregamento.FcvRemovida));
            Assert.Equal("2", Banco.Valor("SELECT status_remocao FROM linhas_tabelas WHERE codigo = " + CenarioCarregamento.FcvRemovida));
            Assert.Equal("Linha alterada", CenarioCarregamento.EmMemoria(CenarioCarregamento.Fcv).DESCRICAO_LINHA);
            Assert.Equal("F", Banco.Valor("SELECT atualizado FROM linhas_tabelas WHERE codigo = " + CenarioCarregamento.Fcv));
        }

        [Fact]
        public void VeiculoOuDispositivoForaDoCadastroNaoDeixaAFcvSemEmpresaEDispositivo()
        {
            // Both FCVs are built in memory only and never touch the database.
            var semVeiculo = new LinhaTabela();
            semVeiculo.LINHAS_TABELAS_VEICULOS.Add(new LinhaTabelaVeiculo { CODIGO_VEICULO = 900099 }); // fora de ListaVeiculos
            var semDispositivo = new LinhaTabela();
            semDispositivo.LINHAS_TABELAS_VEICULOS.Add(new LinhaTabelaVeiculo { CODIGO_VEICULO = 900098 });
            var veiculo = new Veiculo { CODIGO = 900098, CODIGOEMPRESA = 900001, IDENTIFICADOR = "V900098" };
            var vinculo = new VeiculoDispositivo { CODIGOVEICULO = 900098, CODIGODISPOSITIVO = 900097 }; // fora de ListaDispositivo
            // The lock covers both the temporary edits to the shared static lists and the calls.
            // The finally block restores the lists before the lock is released.
            lock (Comp_LinhasTabelas.SecaoCriticaLinhaTabela)
            {
                Comp_ConfiguracoesPadroes.ListaVeiculos.Add(veiculo);
                Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo.Add(vinculo);
                try
                {
                    cenario.Invocar("CarregarLinhaTabelaVeiculos", semVeiculo);
                    cenario.Invocar("CarregarLinhaTabelaVeiculos", semDispositivo);
                }
                finally
                {
                    Comp_ConfiguracoesPadroes.ListaVeiculos.Remove(veiculo);
                    Comp_ConfiguracoesPadroes.ListaVeiculoDispositivo.Remove(vinculo);
                }
            }
            // An unknown vehicle keeps its code but gets an empty serial; a known vehicle whose
            // device is unknown still gets its company, with device 0 and an empty serial.
            Assert.Equal(900099, semVeiculo.CodigoVeiculo);
            Assert.Equal("", semVeiculo.NumeroSerie);
            Assert.Equal(900001, semDispositivo.CodigoEmpresa);
            Assert.Equal(0, semDispositivo.CodigoDispositivo);
            Assert.Equal("", semDispositivo.NumeroSerie);
        }

        [Fact]
        public void OperacaoDeVeiculoDeEmpresaSemConfiguracaoNaoInterrompeAsOperacoesDeDeslocamento()
        {
            const string apagar = "DELETE FROM veiculos WHERE codigo = 900059; DELETE FROM veiculos_operacao_realizada WHERE codigo_operacao = 900002";
            ConfiguracoesPadroesEmpresa empresa = Comp_ConfiguracoesPadroes.ConfiguracoesPadroesEmpresa.Single(x => x.CODIGO == 900001);
            int? operacaoAnterior = empresa.CODIGO_OPERACAO_DESLOCAMENTO;
            // Company 900098 has no row in the scenario, so it has no configuration.
            Banco.Inserir("veiculos", new { codigo = 900059, codigoempresa = 900098, identificador = "V900059", apagado = "F" }); // empresa sem configuração
            // Vehicle 900051 gets two rows for operation 900002 and vehicle 900059 gets one. The
            // expected count of 2 means only 900059's row is skipped, and the load still finishes.
            Banco.Executar("INSERT INTO veiculos_operacao_realizada (codigo_veiculo, codigo_operacao, data_hora_ini, apagado) VALUES "
                + "(900051, 900002, now(), 'F'), (900059, 900002, now(), 'F'), (900051, 900002, now(), 'F')");
            empresa.CODIGO_OPERACAO_DESLOCAMENTO = 900002;
            try
            {
                cenario.Invocar("CarregarVeiculosDispositivosTodos");
                Assert.Equal(2, Comp_ConfiguracoesPadroes.ListaVeiculosOperacaoRealizada.Count(x => x.CODIGO_OPERACAO == 900002));
            }
            finally
            {
                empresa.CODIGO_OPERACAO_DESLOCAMENTO = operacaoAnterior;
                Banco.Executar(apagar);
                // Reloads after the rows are deleted so memory no longer holds this test's
                // operations.
                cenario.Invocar("CarregarVeiculosDispositivosTodos");
            }
        }

        [Fact]
        public void SaidaNaoRealizadaAposATolereranciaGeraUmAlarmeDaRegra26()
        {
            // Wraps every FCV currently in memory, not only the one checked.
            var saidas = Comp_LinhasTabelas.ListaLinhasTabelas.Select(x => new SaidaNaoRealizada(x)).ToList();
            Thread_SaidaNaoRealizada.Instance.InserirSaidaNaoRealizada(saidas);

            // The second pass must not add a second alarm for the same FCV; the count below
            // expects exactly 1.
            Thread_SaidaNaoRealizada.Instance.VerificarSaidas(DateTime.Now);
            Thread_SaidaNaoRealizada.Instance.VerificarSaidas(DateTime.Now);

            // Alarms are matched by the FCV code in codigolinha.
            string alarmes = "SELECT count(*) FROM veiculos_alarmes WHERE regra_origem = 26 AND codigolinha = " + CenarioCarregamento.Fcv;
            Assert.Equal(1L, Convert.ToInt64(Banco.Valor(alarmes)));
            Assert.Equal(900111L, Convert.ToInt64(Banco.Valor("SELECT codigoalarmeevento FROM veiculos_alarmes WHERE regra_origem = 26 AND codigolinha = " + CenarioCarregamento.Fcv)));
            Assert.True(CenarioCarregamento.EmMemoria(CenarioCarregamento.Fcv).AlarmeSaidaNaoRealizada);
        }
    }
}
