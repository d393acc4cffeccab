/*
 * Calls the DataAcces DAOs and map helpers directly, seeding rows with codes from 900000 through
 * Banco and removing them afterwards. The tests cover which FCVs count as pending for the day,
 * loading projects with their lines, links and exclusions, inserts that fill the generated key,
 * and updates. One update names only some columns through an anonymous object, and another passes
 * the whole entity. A last test checks point-to-line distance and the text format of coordinates
 * under a comma-decimal culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using DataAcces.DAO;
using DataAcces.Entidades.Mapa;
using DataAcces.Entidades.RegraNegocio;
using DataAcces.Entidades.RegraNegocio.PercentualPrevisao;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>DAOs do DataAcces contra o PostgreSQL desta máquina (códigos 900000+ só dos testes).</summary>
    public class DataAccesTests
    {
        private static void ApagarFcvsDeTeste()
        {
            Banco.Executar("DELETE FROM linhas_tabelas WHERE codigo >= 900000; DELETE FROM linhas_tabelas_veiculos WHERE codigo >= 900000");
        }

        /// <summary>
        /// fimRealizado is pasted in as SQL text ("NULL" or "now()"); statusRemocao and atualizado
        /// are quoted. With comVeiculo, vehicle 7 is linked using the same code.
        /// </summary>
        private static void InserirFcv(int codigo, string statusRemocao, string fimRealizado, string atualizado, bool comVeiculo)
        {
            Banco.Executar(string.Format(
                "INSERT INTO linhas_tabelas (codigo, identificador_linha, status_remocao, data_hora_inicio, data_hora_fim_previsto, data_hora_fim_realizado, atualizado, "
                + "data_execucao, carregado, data_hora_insercao, gerar_op_real_fimfcv) VALUES ({0}, 'L{0}', '{1}', now(), now() + interval '1 hour', {2}, '{3}', now(), 'F', now(), 'F')", codigo, statusRemocao, fimRealizado, atualizado));
            if (comVeiculo)
                Banco.Executar(string.Format(
                    "INSERT INTO linhas_tabelas_veiculos (codigo, codigo_veiculo, identificador_veiculo, codigo_linha_tabela) VALUES ({0}, 7, 'V7', {0})", codigo));
        }

        [Fact]
        public void LinhasDoDiaTrazAsFcvsComVeiculoQueEstaoPorFazer()
        {
            ApagarFcvsDeTeste();
            try
            {
                // Only 900001 (pending) and 900004 (finished but updated) are expected back;
                // removed, finished and vehicle-less FCVs are left out.
                InserirFcv(900001, "0", "NULL", "F", true);
                InserirFcv(900002, "2", "NULL", "F", true);      // removida
                InserirFcv(900003, "0", "now()", "F", true);     // finalizada
                InserirFcv(900004, "0", "now()", "T", true);     // finalizada, mas atualizada: recarrega
                InserirFcv(900005, "0", "NULL", "F", false);     // sem veículo

                // Filtering from 900000 ignores real rows, and the ordering makes the comparison
                // stable.
                var fcvs = new DAOCarregamento().LinhasDoDia(DateTime.Today).Where(f => f.CODIGO >= 900000).OrderBy(f => f.CODIGO).ToList();

                Assert.Equal(new[] { 900001, 900004 }, fcvs.Select(f => f.CODIGO));
                LinhaTabelaVeiculo veiculo = fcvs[0].LINHAS_TABELAS_VEICULOS.Single();
                Assert.Equal("V7", veiculo.IDENTIFICADOR_VEICULO);
                Assert.Equal(fcvs[0].DATA_HORA_INICIO, fcvs[0].DATA_HORA_INICIO_GMT); // sem GMT no banco, vale o horário local
                Assert.False(fcvs[0].FcvGmt);
            }
            finally
            {
                ApagarFcvsDeTeste();
            }
        }

        [Fact]
        public void GetAllProjetosTrazOsTresNiveisDoProjeto()
        {
            const string apagar = "DELETE FROM projetos WHERE codigo >= 900000; DELETE FROM projetos_linhas WHERE codigo >= 900000; "
                + "DELETE FROM projetos_enlaces WHERE codigo >= 900000; DELETE FROM projetos_enlaces_exclusao WHERE codigo >= 900000";
            Banco.Executar(apagar);
            try
            {
                Banco.Executar("INSERT INTO projetos (codigo, identificador_linha, apagado, data_hora_criacao, codigo_empresa, atualizado) VALUES "
                    + "(900001, 'L1', 'F', now(), 1, 'F'), (900002, 'L2', 'T', now(), 1, 'F');"
                    + "INSERT INTO projetos_linhas (codigo, codigo_projeto, identificador, apagado) VALUES (900011, 900001, 'L1', 'F'), (900012, 900001, 'L1b', 'F');"
                    + "INSERT INTO projetos_enlaces (codigo, codigo_projeto_linha, codigo_grupo_inicial, codigo_grupo_final, identificador_enlace, apagado) VALUES "
                    + "(900021, 900011, 1, 2, 'E1', 'F'), (900022, 900011, 2, 1, 'E2', 'F');"
                    + "INSERT INTO projetos_enlaces_exclusao (codigo, codigo_projeto_enlace, codigo_grupo, apagado) VALUES (900031, 900022, 5, 'F'), (900032, 900022, 6, 'F')");

                var projetos = new DAOCarregamento().GetAllProjetos().Where(p => p.CODIGO >= 900000).ToList();

                // Assert.Single fails unless there is exactly one match and returns it.
                var projeto = Assert.Single(projetos); // o apagado fica de fora
                Assert.Equal(new[] { 900011, 900012 }, projeto.ListaProjetos_Linhas.Select(l => l.CODIGO).OrderBy(c => c));
                var linha = projeto.ListaProjetos_Linhas.Single(l => l.CODIGO == 900011);
                Assert.Equal(new[] { 900021, 900022 }, linha.ListaProjetosEnlaces.Select(e => e.CODIGO).OrderBy(c => c));
                Assert.Empty(linha.ListaProjetosEnlaces.Single(e => e.CODIGO == 900021).ListaProjetosEnlacesExclusao);
                Assert.Equal(new[] { 5, 6 }, linha.ListaProjetosEnlaces.Single(e => e.CODIGO == 900022).ListaProjetosEnlacesExclusao.Select(x => x.CODIGO_GRUPO).OrderBy(c => c));
            }
            finally
            {
                Banco.Executar(apagar);
            }
        }

        [Fact]
        public void InsercaoDevolveOCodigoEAtualizacaoGravaSoOsCamposNomeados()
        {
            var operacao = new VeiculosOperacaoRealizada { CODIGO_VEICULO = 900001, CODIGO_OPERACAO = 3, DATA_HORA_INI = new DateTime(2024, 1, 1, 8, 0, 0), APAGADO = "F" };
            // The insert is expected to fill CODIGO with the key generated by the database.
            DAOProcessamento.InserirVeiculosOperacaoRealizada(operacao);
            Assert.True(operacao.CODIGO > 0);
            Assert.Equal(3L, Convert.ToInt64(Banco.Valor("SELECT codigo_operacao FROM veiculos_operacao_realizada WHERE codigo = " + operacao.CODIGO)));
            Banco.Executar("DELETE FROM veiculos_operacao_realizada WHERE codigo_veiculo = 900001");

            Banco.Executar("DELETE FROM linhas_tabelas WHERE codigo = 900101; INSERT INTO linhas_tabelas (codigo, identificador_linha, atualizado, viagens, carregado, data_hora_insercao, gerar_op_real_fimfcv) VALUES (900101, 'L1', 'T', 4, 'F', now(), 'F')");
            try
            {
                // The anonymous object names only CODIGO and ATUALIZADO. The asserts check that
                // identificador_linha and viagens keep their seeded values.
                DAOProcessamento.AtualizarLinhaTabela(new { CODIGO = 900101, ATUALIZADO = "F" });

                Assert.Equal("F", Banco.Valor("SELECT atualizado FROM linhas_tabelas WHERE codigo = 900101"));
                Assert.Equal("L1", Banco.Valor("SELECT identificador_linha FROM linhas_tabelas WHERE codigo = 900101"));
                Assert.Equal(4.0, Banco.Valor("SELECT viagens FROM linhas_tabelas WHERE codigo = 900101"));
            }
            finally
            {
                Banco.Executar("DELETE FROM linhas_tabelas WHERE codigo = 900101");
            }

            // Pela entidade inteira: a linha é gravada com os valores alterados
            var previsao = new LinhasFcvsPercentualPrevisao { ID_LINHA = "L900", CODIGO_ENLACE = 900041, APAGADO = "F", TEMPO_ULTIMO_UTILIZADO = 60 };
            // Inserting first gives previsao a CODIGO, which the full update and the check below
            // use.
            DAOProcessamento.InserirLinhasFcvsPercPrevisao(previsao);
            previsao.TEMPO_ULTIMO_UTILIZADO = 90;
            DAOProcessamento.AtualizaLinhasFcvsPercPrevisao(previsao, false);
            Assert.Equal(90, Convert.ToInt32(Banco.Valor("SELECT tempo_ultimo_utilizado FROM linhas_fcvs_perc_previsao WHERE codigo = " + previsao.CODIGO)));
            Banco.Executar("DELETE FROM linhas_fcvs_perc_previsao WHERE codigo_enlace = 900041");
        }

        [Fact]
        public void GeometriaDoMapaMedeARetaEEscreveAsCoordenadasComPonto()
        {
            var rota = new GArrayLatLng();
            // Add returns the index of the new element, 0 for the first.
            Assert.Equal(0, rota.Add(new GLatLng { Lat = -25.4, Lng = -49.2 }));

            // reta Lat = Lng + 24 e o ponto a 1/√2 grau dela
            double km = Utils.DistanciaRetaPonto(new GLatLng { Lat = -25, Lng = -49 }, new GLatLng { Lat = -26, Lng = -50 }, new GLatLng { Lat = -25, Lng = -50 });
            Assert.Equal(Math.Sqrt(0.5) * Math.PI / 180 * 6371.0, km, 6);

            CultureInfo cultura = Thread.CurrentThread.CurrentCulture;
            // pt-BR uses a comma as decimal separator, so the dot in the expected strings shows
            // the output does not follow the thread culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("pt-BR");
            try
            {
                Assert.Equal("-25.500000,-49.250000", Utils.GLatLngToString(new GLatLng { Lat = -25.5, Lng = -49.25 }));
                Assert.Equal("new GLatLng(-25.500000,-49.250000)", Utils.GLatLngToJSON(-25.5, -49.25));
            }
            finally
            {
                // Restores the thread culture so later tests on this thread are unaffected.
                Thread.CurrentThread.CurrentCulture = cultura;
            }
        }
    }
}
