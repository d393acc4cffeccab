/*
 * Runs single cycles of Thread_CriarItinerarios by reflection against local PostgreSQL. Each
 * itinerary test seeds an FCV with departure and arrival terminals, a link and a pending request,
 * plus tracking positions for the vehicle. It runs ProcessarEnlaceItinerarioPendente once and
 * checks what was written. Setup and cleanup delete the test rows before and after, inside
 * try/finally. A separate test writes files into the Logs folder next to the assembly and runs
 * CompactarLogs.
 */
using System;
using System.IO;
using System.Reflection;
using ServidorBusNet.Threads;
using Xunit;

namespace ServidorBusNet.Tests
{
    /// <summary>Ciclo da Thread_CriarItinerarios contra o PostgreSQL desta máquina (códigos 900xxx).</summary>
    public class CriarItinerariosTests
    {
        private static void Ciclo(string metodo)
        {
            // Invokes a private parameterless instance method on the singleton; a wrong name fails
            // as a null GetMethod result.
            typeof(Thread_CriarItinerarios).GetMethod(metodo, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Thread_CriarItinerarios.Instance, null);
        }

        private static void Apagar()
        {
            // Positions are cleared by vehicle code and itinerary points by link code, since those
            // tables are keyed that way here.
            Banco.Executar("DELETE FROM linhas_tabelas WHERE codigo >= 900000; DELETE FROM linhas_terminais WHERE codigo >= 900000; "
                + "DELETE FROM linhas_enlaces WHERE codigo >= 900000; DELETE FROM linhas_enlaces_itinerarios WHERE codigoenlace >= 900000; "
                + "DELETE FROM rastreamento_historico WHERE codigoveiculo >= 900000; DELETE FROM linhas_tabelas_iti_pendentes WHERE codigo >= 900000");
        }

        /// <summary>FCV com saída do terminal 1 às 08:00 e chegada ao 2 às 08:30, e o pedido de itinerário do enlace.</summary>
        private static void InserirPendente(int pendente, int enlace, int veiculo)
        {
            DateTime dia = DateTime.Today;
            // Starts with atualizado 'F' so the tests can see whether the cycle flags the FCV.
            Banco.Inserir("linhas_tabelas", new { codigo = pendente, atualizado = "F" });
            Banco.Inserir("linhas_terminais", new { codigo = pendente + 1, codigo_linhas_tabelas = pendente, hora_realizada_saida = dia.AddHours(8) });
            Banco.Inserir("linhas_terminais", new { codigo = pendente + 2, codigo_linhas_tabelas = pendente, hora_realizada_chegada = dia.AddHours(8.5) });
            // distanciatotal starts at 0, so a nonzero value afterwards was written by the cycle.
            Banco.Inserir("linhas_enlaces", new { codigo = enlace, distanciatotal = 0, apagado = "F", ativo = "T" });
            // processado 'F' marks the request as pending; it points at the FCV, both terminals,
            // the link and the vehicle.
            Banco.Inserir("linhas_tabelas_iti_pendentes", new
            {
                codigo = pendente, codigo_linha_tabela = pendente, codigo_linha_terminal_inicial = pendente + 1, codigo_linha_terminal_final = pendente + 2,
                codigo_enlace = enlace, codigo_veiculo = veiculo, processado = "F"
            });
        }

        [Fact]
        public void PendenteComPosicoesGanhaItinerarioEDistanciaEMarcaAFcv()
        {
            Apagar();
            try
            {
                InserirPendente(900501, 900601, 900701);
                // The positions are at 08:05, 08:15 and 08:25, all inside the 08:00–08:30 window.
                for (int i = 0; i < 3; i++) // ~1,1 km para o norte, a cada 10 minutos
                    Banco.Inserir("rastreamento_historico", new { codigoveiculo = 900701, datahora = DateTime.Today.AddHours(8).AddMinutes(5 + 10 * i), latitude = -25400000 + i * 5000, longitude = -49200000 });
                // At 09:00 this position falls outside the window; the expected count of 3 points
                // shows it is left out.
                Banco.Inserir("rastreamento_historico", new { codigoveiculo = 900701, datahora = DateTime.Today.AddHours(9), latitude = -25300000, longitude = -49200000 });

                Ciclo("ProcessarEnlaceItinerarioPendente");

                Assert.Equal(3L, Convert.ToInt64(Banco.Valor("SELECT count(*) FROM linhas_enlaces_itinerarios WHERE codigoenlace = 900601")));
                // Point 0 is at 100 percent and the last point at distance 0, so distances count
                // what remains to the end.
                Assert.Equal(100f, Convert.ToSingle(Banco.Valor("SELECT distanciapercentual FROM linhas_enlaces_itinerarios WHERE codigoenlace = 900601 AND sequencia = 0")));
                Assert.Equal(0, Convert.ToInt32(Banco.Valor("SELECT distancia FROM linhas_enlaces_itinerarios WHERE codigoenlace = 900601 AND sequencia = 2")));
                int distancia = Convert.ToInt32(Banco.Valor("SELECT distanciatotal FROM linhas_enlaces WHERE codigo = 900601"));
                // A range rather than an exact value leaves room for the distance formula.
                Assert.InRange(distancia, 1100, 1125);
                Assert.Equal("T", Banco.Valor("SELECT processado FROM linhas_tabelas_iti_pendentes WHERE codigo = 900501"));
                Assert.Equal("T", Banco.Valor("SELECT atualizado FROM linhas_tabelas WHERE codigo = 900501"));
            }
            finally
            {
                Apagar();
            }
        }

        [Fact]
        public void PendenteSemPosicoesEMarcadoProcessadoSemGravarNada()
        {
            Apagar();
            try
            {
                InserirPendente(900511, 900611, 900711);

                Ciclo("ProcessarEnlaceItinerarioPendente");

                // The request is closed even though nothing is written, and the FCV is not flagged
                // as updated.
                Assert.Equal("T", Banco.Valor("SELECT processado FROM linhas_tabelas_iti_pendentes WHERE codigo = 900511"));
                Assert.Equal(0L, Convert.ToInt64(Banco.Valor("SELECT count(*) FROM linhas_enlaces_itinerarios WHERE codigoenlace = 900611")));
                Assert.Equal("F", Banco.Valor("SELECT atualizado FROM linhas_tabelas WHERE codigo = 900511"));
            }
            finally
            {
                Apagar();
            }
        }

        [Fact]
        public void CompactaOsLogsDeMaisDeDoisDiasEDeixaOsDeHoje()
        {
            string pasta = Path.Combine(Path.GetDirectoryName(typeof(Thread_CriarItinerarios).Assembly.Location), "Logs", "ServidorBusNet");
            Directory.CreateDirectory(pasta);
            // The Guid keeps today's file name unique between runs.
            string antigo = Path.Combine(pasta, "20000101_00_TesteAntigo.txt"), hoje = Path.Combine(pasta, "TesteHoje_" + Guid.NewGuid().ToString("N") + ".txt");
            // Removes an archive left by an earlier run, so the Exists check below reflects this
            // run.
            File.Delete(antigo + ".gz");
            File.WriteAllText(antigo, new string('a', 500));
            // Dates the old file five days back; today's file keeps the current write time.
            File.SetLastWriteTime(antigo, DateTime.Now.AddDays(-5));
            File.WriteAllText(hoje, new string('b', 500));

            Ciclo("CompactarLogs");

            Assert.False(File.Exists(antigo));
            Assert.True(File.Exists(antigo + ".gz"));
            Assert.True(File.Exists(hoje));
            Assert.False(File.Exists(hoje + ".gz"));
            // Only today's file is removed; the old file's .gz archive stays in the folder.
            File.Delete(hoje);
        }
    }
}
