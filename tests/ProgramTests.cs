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
                    Assert.Equal("ServidorBusNet iniciado", servidor.StandardOutput.ReadLine());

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
