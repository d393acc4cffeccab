/*
 * Exercises the outbound integrations end to end. History points are fed straight into the
 * accumulator singletons, then read back either through the REST services, hosted as the program
 * hosts them, or through a TCP listener for the export thread. The singletons keep state between
 * tests, so each test uses its own vehicle codes and identifiers and filters the answers down to
 * them.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel.Web;
using DataAcces.Entidades.Historico;
using DataAcces.Entidades.RegraNegocio;
using Newtonsoft.Json.Linq;
using ServidorBusNet.Config;
using ServidorBusNet.Threads;
using ServidorBusNet.Threads.BrabeLix;
using ServidorBusNet.Threads.BrabeLix.Entidades;
using ServidorBusNet.Threads.Moovit;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>Integrações pelas classes que o processamento chama e pelos serviços REST hospedados como o Program faz.</summary>
    public class IntegracoesTests
    {
        /// <summary>
        /// Hosts the service at the address read from appSettings and downloads address plus
        /// operation as a JSON object. The host is closed in finally, so the next call can host on
        /// the same address even when the download or the parse throws.
        /// </summary>
        private static JObject Get(Type servico, Type contrato, string chaveEndereco, string operacao)
        {
            string endereco = ConfigurationManager.AppSettings[chaveEndereco];
            WebServiceHost host = Program.HospedarRest(servico, contrato, endereco);
            try
            {
                using (var cliente = new WebClient())
                    return JObject.Parse(cliente.DownloadString(endereco + operacao));
            }
            finally
            {
                host.Close();
            }
        }

        /// <summary>
        /// Coordinates are integer degrees times a million: a latitude of -25400000 comes back in
        /// the JSON as -25.4. Longitude and speed are the same for every point.
        /// </summary>
        private static HistoricoBusNet Ponto(DateTime dataHora, int latitude, string veiculo)
        {
            return new HistoricoBusNet { DataHora = dataHora, Latitude = latitude, Longitude = -49200000, Velocidade = 30, IdentificadorVeiculo = veiculo, IdentificadorLinha = "L31" };
        }

        [Fact]
        public void MoovitDevolveAUltimaPosicaoDeCadaVeiculo()
        {
            LinhaTabela fcv1 = Fcvs.Nova(8901), fcv2 = Fcvs.Nova(8902);
            fcv1.CodigoVeiculo = 8911;
            fcv2.CodigoVeiculo = 8912;
            fcv1.LinhasTerminais[0].HORA_PREVISTA_SAIDA = new DateTime(2024, 1, 1, 8, 0, 0);
            DateTime agora = new DateTime(2024, 1, 1, 8, 10, 0);
            // V11 gets three points, at 08:10:00, 08:10:30 and 08:09:30, in that order. The answer
            // must carry the 08:10:30 one with latitude -25410000, so arrival order alone does not
            // decide which point is kept.
            Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(Ponto(agora, -25400000, "V11"), fcv1);
            Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(Ponto(agora, -25500000, "V12"), fcv2);
            Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(Ponto(agora.AddSeconds(30), -25410000, "V11"), fcv1);
            Thread_AcumulaHistoricoMoovit.Instance.RecebeHistorico(Ponto(agora.AddSeconds(-30), -25420000, "V11"), fcv1); // mais antiga: ignorada

            JObject resposta = Get(typeof(ServiceRestTempoReal), typeof(IServiceRestTempoReal), "UrlRestMoovit", "GetTempoReal");

            Assert.Equal("DATAHORA", resposta["COLUMNS"][0].ToString());
            // DATA may also hold vehicles left by other tests, so only the rows for V11 and V12
            // are counted.
            var linhas = resposta["DATA"].Where(l => l[1].ToString() == "V11" || l[1].ToString() == "V12").ToList();
            Assert.Equal(2, linhas.Count);
            JToken v11 = linhas.Single(l => l[1].ToString() == "V11");
            Assert.Equal("01-01-2024 08:10:30", v11[0].ToString());
            Assert.Equal("L31", v11[2].ToString());
            Assert.Equal(-25.41, (double)v11[3], 6);
            // Column 6 is the planned departure set on fcv1's first terminal, shown at minute
            // precision.
            Assert.Equal("01-01-2024 08:00", v11[6].ToString());
            Assert.Equal(-25.5, (double)linhas.Single(l => l[1].ToString() == "V12")[3], 6);
        }

        [Fact]
        public void BrabeLixDevolveOVeiculoQuandoADirecaoEConhecida()
        {
            DateTime agora = new DateTime(2024, 1, 1, 8, 0, 0);
            var brabeLix = Thread_AcumulaHistoricoBrabeLix.Instance;
            brabeLix.RecebeHistoricoBrabeLix(8921, "P21", -25400000, -49200000, agora, -1, "L31", 30, "IMEI21", ESentido.Ida);
            // With a single point the vehicle is not listed yet. A second point is needed before
            // it appears.
            Assert.DoesNotContain(Get(typeof(ServiceRestBrabeLix), typeof(IServiceRestBrabeLix), "UrlRestBrabeLix", "BrabeLixTempoReal")["Dados"], d => d[0].ToString() == "P21");

            brabeLix.RecebeHistoricoBrabeLix(8921, "P21", -25390000, -49200000, agora.AddSeconds(30), -1, "L31", 32, "IMEI21", ESentido.Ida); // para o norte

            JObject resposta = Get(typeof(ServiceRestBrabeLix), typeof(IServiceRestBrabeLix), "UrlRestBrabeLix", "BrabeLixTempoReal");
            Assert.Equal("Prefixo", resposta["Campos"][0].ToString());
            JToken dado = resposta["Dados"].Single(d => d[0].ToString() == "P21");
            Assert.Equal("01/01/2024 08:00:30", dado[1].ToString());
            Assert.Equal(-25.39, (double)dado[2], 6);
            // Latitude rising from -25.40 to -25.39 at an unchanged longitude means straight
            // north, hence the heading 0.
            Assert.Equal(0, (int)dado[4]);          // rumo norte
            Assert.Equal((int)ESentido.Ida, (int)dado[6]);
            Assert.Equal("IMEI21", dado[8].ToString());
        }

        [Fact]
        public void ExportacaoEntregaAListaPorTcp()
        {
            // The listener is created but not started until after the send. The export's first
            // delivery attempt therefore fails, and the test only passes if the thread tries again
            // later.
            var ouvinte = new TcpListener(IPAddress.Parse(Cfg.IP_Historico_Integracao), Cfg.Porta_Historico_Integracao);
            try
            {
                Thread_Envia_Historico_Integracao.Instance.Iniciar();
                Thread_Envia_Historico_Integracao.Instance.RecebeListaHistoricos(new List<HistoricoBusNet> { Ponto(new DateTime(2024, 1, 1, 8, 0, 0), -25400000, "V31") });
                System.Threading.Thread.Sleep(1000); // a primeira tentativa encontra a porta fechada
                ouvinte.Start();

                var conexao = ouvinte.AcceptTcpClientAsync();
                // Waits at most 10 s for the retry to connect. The payload is then read as one
                // line holding a JSON array of the sent points.
                Assert.True(conexao.Wait(10000), "nada chegou ao ouvinte");
                using (TcpClient cliente = conexao.Result)
                using (var leitor = new StreamReader(cliente.GetStream()))
                {
                    JArray lista = JArray.Parse(leitor.ReadLine());
                    Assert.Equal("V31", lista.Single()["IdentificadorVeiculo"].ToString());
                    Assert.Equal(-25400000, (int)lista[0]["Latitude"]);
                }
            }
            finally
            {
                // Stop runs in finally so the port is released for later runs.
                ouvinte.Stop();
            }
        }
    }
}
