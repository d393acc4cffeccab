using System;
using System.IO;
using System.Reflection;

namespace LogBusNet.log
{
    /// <summary>
    /// Implementa uma classe para permitir a gravação de logs em arquivo.
    /// </summary>
    public class FileLogger :  ILogger
    {
        /// Nome base de log.
        protected static string Caminho = "Log";

        /// Nome do arquivo de log
        protected string NomeArquivo = "Log.txt";
        /// Objeto que permite a gravação de dados no arquivo de log.
        protected StreamWriter stream;

        /// Momento em que o arquivo foi criado
        protected DateTime DataArquivo;

        /// Trava de proteção para o método de log não ser chamado
        /// concorrentemente.
        protected object writeLock = new object();

        /// <summary>
        /// Construtor da classe. apenas atribui o nome do arquivo base de Log e executa o método Iniciar.
        /// </summary>
        /// <param name="nomeArquivo">Nome base do arquivo de log</param>
        public FileLogger(string nomeArquivo)
        {
            // A null or empty name keeps the default "Log.txt".
            if (!String.IsNullOrEmpty(nomeArquivo))
                this.NomeArquivo = nomeArquivo;
            this.Iniciar();
        }

        /* ----------------------------------------------------------------------------------
         * - Cria o arquivo de log                                                        -
         * ------------------------------------------------------------------------------- */
        /// <summary>
        /// Cria o arquivo de log atual, como "20090408_12_Log.txt"
        /// </summary>
        /// <remarks>
        /// O arquivo será criado na pasta "Logs\ServidorBusNet" ao lado do assembly,
        /// com o nome formado pela data atual, "_", a hora, "_" e o nome do arquivo,
        /// sendo os valores que possuem apenas um dígito preenchidos com "0".
        /// </remarks>
        /// <returns></returns>
        public bool Iniciar()
        {
            this.DataArquivo = DateTime.Now;
            String dirArquivo = string.Empty;

            // dirArquivo was just set to empty, so this branch always runs and the folder is
            // always Logs\ServidorBusNet beside the executing assembly.
            if (String.IsNullOrEmpty(dirArquivo))
            {
                dirArquivo = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                dirArquivo = Path.Combine(dirArquivo, "Logs");
                dirArquivo = Path.Combine(dirArquivo, "ServidorBusNet");
            }
            // Directory.CreateDirectory does nothing if the folder exists, so it is harmless on
            // every hourly reopen.
            Directory.CreateDirectory(dirArquivo);

            // For example, 8 Apr 2009 at 12h with "Log.txt" gives "20090408_12_Log.txt". The
            // four-digit year passes through getDecimal unchanged.
            String nameArquivoNovo = this.getDecimal(this.DataArquivo.Year)
                        + getDecimal(this.DataArquivo.Month)
                        + getDecimal(this.DataArquivo.Day)
                        + "_" + getDecimal(this.DataArquivo.Hour) + "_"
                        + NomeArquivo;
            // A name without ".txt" gets it appended, so "Erros" becomes "20090408_12_Erros.txt".
            if (!nameArquivoNovo.EndsWith(".txt")) nameArquivoNovo += ".txt";

            String caminho = Path.Combine(dirArquivo, nameArquivoNovo);
            try
            {
                if (File.Exists(caminho)) {
                    stream = File.AppendText(caminho);
                } else {
                    stream = File.CreateText(caminho);
                }
                // With AutoFlush, each WriteLine reaches the file at once, so lines already
                // written are not lost if the process stops.
                stream.AutoFlush = true; // O conteúdo será guardado diretamente.
                return true;
            }
            catch (IOException)
            {
                // If the file exists but cannot be opened, one alternate file ending in "_1.txt"
                // is tried before giving up.
                if (File.Exists(caminho)) {
                    caminho = caminho.Replace(".txt", "_1.txt");
                    try
                    {
                        stream = File.AppendText(caminho);
                        stream.AutoFlush = true;
                        return true;
                    }
                    catch (IOException) { }
                }
                // On false from the constructor, stream stays null and every later Log call does
                // nothing.
                return false;
            }

        }

        /* ----------------------------------------------------------------------------------
         * - Converte um número inteiro em string com pelo menos dois dígitos             -
         * ------------------------------------------------------------------------------- */
        /// <summary>
        /// Cria uma string com o valor numérico de um inteiro, com zeros à esquerda se o
        /// número possuir apenas um caractere.
        /// </summary>
        /// <param name="value">Valor inteiro que será convertido em string</param>
        /// <returns></returns>
        private String getDecimal(int value)
        {
            String retorno;
            // Pads to two digits only: 7 becomes "07" and 12 stays "12".
            if (value >= 10) retorno = value.ToString();
            else retorno = "0" + value.ToString();
            return retorno;
        }

        /// <summary>
        /// Fecha o objeto de gravação no arquivo
        /// </summary>
        public void Dispose() { if (stream != null) stream.Close(); }

        /// <summary>
        /// Escreve um valor no arquivo de log
        /// </summary>
        /// <param name="level">Level do log (desconsiderado na implementação)</param>
        /// <param name="message">Mensagem a ser gravada</param>
        public void Log(LogLevel level, String message)
        {
            // The hourly reopen and the write share one lock, so two threads cannot both reopen
            // the file or write while it is being swapped.
            lock (writeLock)
            {
                if (stream == null) return;

                // Verifica se é hora de mudar o arquivo
                if (DateTime.Now.Hour != DataArquivo.Hour)
                {
                    // The current file is closed before Iniciar opens the one named for the new
                    // hour.
                    this.Dispose();
                    this.Iniciar();
                }

                // Verifica se está tudo no lugar para gravar o log?
                if (stream != null)
                {
                    try
                    {
                        // Write errors are swallowed, so logging never throws into the caller.
                        stream.WriteLine(message);
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Escreve a mensagem de assert no log
        /// </summary>
        /// <param name="message"></param>
        public void Assert(String message)
        {
            // The level is ignored here; an assert is just one more line in the file.
            Log(LogLevel.Error, message);
        }

    }
}
