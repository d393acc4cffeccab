using System.Diagnostics;
using System.IO;
using Mono.Unix.Native;
using Xunit;

namespace ServidorBusNet.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void ServidorIniciaELogaEParaComSigterm()
        {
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
                    do linha = servidor.StandardOutput.ReadLine(); // antes, o SQL que o EntityContext escreve no console
                    while (linha != null && linha != "ServidorBusNet iniciado");
                    Assert.Equal("ServidorBusNet iniciado", linha);
                    servidor.StandardOutput.ReadToEndAsync(); // o resto da saída não enche o pipe

                    Syscall.kill(servidor.Id, Signum.SIGTERM);
                    Assert.True(servidor.WaitForExit(60000), "o servidor não parou com SIGTERM");
                    Assert.Equal(0, servidor.ExitCode);
                }
                finally
                {
                    if (!servidor.HasExited) servidor.Kill();
                }
            }
            string novas = LoggerTests.LerLog("ServidorBusNet").Substring(tamanhoAntes);
            Assert.Contains("ServidorBusNet iniciado", novas);
            Assert.Contains("Sinal recebido: SIGTERM", novas);
            Assert.Contains("ServidorBusNet parado", novas);
        }
    }
}
