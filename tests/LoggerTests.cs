/*
 * Checks the file logger's level filtering by writing through Logger and reading the resulting
 * text file back. LerLog is also used by the server process test to read the server's own log.
 */
using System;
using System.IO;
using LogBusNet.log;
using Xunit;

namespace ServidorBusNet.Tests
{
    public class LoggerTests
    {
        /// <summary>Conteúdo do arquivo do FileLogger, em Logs/ServidorBusNet ao lado do assembly do logger.</summary>
        public static string LerLog(string nome)
        {
            // The file name is built from the current date and hour plus the logger name. A read
            // made in a later hour than the write therefore looks at a different file.
            string caminho = Path.Combine(Path.GetDirectoryName(typeof(FileLogger).Assembly.Location),
                "Logs", "ServidorBusNet", DateTime.Now.ToString("yyyyMMdd_HH_") + nome + ".txt");
            if (!File.Exists(caminho)) return "";
            // FileShare.ReadWrite lets the read open a file that the logger may still hold open
            // for writing.
            using (var stream = new FileStream(caminho, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var leitor = new StreamReader(stream))
                return leitor.ReadToEnd();
        }

        [Fact]
        public void GravaNoArquivoAsMensagensDoNivelConfiguradoOuAcima()
        {
            // A fresh GUID in the name gives each run its own file, so text left by earlier runs
            // cannot satisfy the assertions.
            string nome = "TesteLogger_" + Guid.NewGuid().ToString("N");
            var log = new Logger(new FileLogger(nome), "LogCarregamento"); // LogCarregamento = Log no App.config

            log.Start("operacao");
            log.Debug("mensagem de debug");
            log.Log("mensagem de log");
            log.End();
            log.Error(new InvalidOperationException("falha de teste"));

            string texto = LerLog(nome);
            Assert.Contains("-> operacao", texto);
            Assert.Contains("mensagem de log", texto);
            Assert.Contains("falha de teste", texto);
            Assert.DoesNotContain("mensagem de debug", texto);
        }

        [Fact]
        public void SemChaveDeNivelGravaSomenteErros()
        {
            string nome = "TesteLoggerSemChave_" + Guid.NewGuid().ToString("N");
            var log = new Logger(new FileLogger(nome), "ChaveQueNaoExiste");

            log.Log("mensagem de log");
            log.Error("mensagem de erro");

            string texto = LerLog(nome);
            Assert.Contains("mensagem de erro", texto);
            Assert.DoesNotContain("mensagem de log", texto);
        }
    }
}
