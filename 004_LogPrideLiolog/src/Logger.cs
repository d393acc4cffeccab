using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading;
using System.Diagnostics;

namespace LogBusNet.log {
    /// <summary>
    /// Implementa o logger de memória e de disco, para facilitar a depuração
    /// de programas. 
    /// O nível de log é lido do arquivo de configuração do programa,
    /// na chave indicada pelo parâmetro config.
    /// 
    /// O logger mantém a pilha de execução do programa, de forma que
    /// é sempre possível conhecer que operações estão rodando do sistema
    /// em qualquer ponto.
    ///
    /// Adicionalmente pode ser programado para gerar exceções nas
    /// implementações de captura de exceção para depurar mais facilmente
    /// a causa de travamentos em programas
    ///
    /// As mensagens colocadas no log dependem do nível atual de
    /// setup dos arquivos.
    /// </summary>
    public sealed class Logger {
        /// <summary>
        /// Instância do logger que recebe as mensagens
        /// </summary>
        public ILogger Instance { get; set; }
        /// <summary>
        /// Nome da configuração do Logger
        /// </summary>
        public string Config { get; private set; }

        /// <summary>
        /// Without an instance and config, nothing is logged, but Assert still throws.
        /// </summary>
        public Logger() { }
        /// <summary>
        /// Cria um logger para exibir as mensagens.
        /// 
        /// O parâmetro config será pesquisado no arquivo de
        /// configuração do sistema, e dependendo do estado
        /// de sua configuração, uma configuração de log será
        /// ativada.
        /// </summary>
        /// <param name="logger">Logger que recebe as mensagens</param>
        /// <param name="config">Nome no parâmetro</param>
        public Logger(ILogger logger, String config) : this() { this.Instance = logger; this.Config = config;  }

        /// <summary>
        /// Prepara o texto para aparecer em caso de um erro de
        /// sistema
        /// </summary>
        /// <param name="message"></param>
        public void Prepare(String message) {
            // The text is kept in the thread's context and also logged at Debug; it is logged at
            // Log level only through LogLast or Error.
            Context.Prepare(message);
            this.Debug(message);
        }

        /// <summary>
        /// Grava como log a mensagem preparada
        /// </summary>
        public void LogLast() {
            // Prepared belongs to the current thread and is cleared after writing, so it is logged
            // at most once.
            String s = Context.Prepared;
            if (s != null) {
                this.Log(s);
                Context.ClearPrepared();
            }
        }

        /// <summary>
        /// These cache the last raw setting and its parsed value, so Enum.Parse runs only when the
        /// setting text changes.
        /// </summary>
        private String currentString = String.Empty;
        private LogLevel currentLevel = LogLevel.Error;
        
        /// <summary>
        /// Verifica o nível desejado para gravar o texto.
        /// Se o nível for inferior ao do sistema, o texto não será impresso
        /// </summary>
        private LogLevel Level {
            get {
                // A missing config name or a missing or empty key both fall back to Error.
                if (!String.IsNullOrEmpty(this.Config)) {
                    String level = ConfigurationManager.AppSettings[this.Config];
                    if (String.IsNullOrEmpty(level)) return LogLevel.Error;
                    else {
                        if (level != this.currentString) {
                            // Enum.Parse here is case-sensitive and throws ArgumentException on an
                            // unknown name; the exception leaves Log.
                            this.currentLevel =  (LogLevel) Enum.Parse(typeof(LogLevel), level);
                            this.currentString = level;
                        } return currentLevel;
                    }
                } else {
                    return LogLevel.Error;
                }

            }
        }

        /// <summary>
        /// Grava uma mensagem no log, com data e hora e a indentação
        /// da pilha de métodos em execução, se o nível for suficiente.
        /// </summary>
        /// <param name="level">Nível da mensagem</param>
        /// <param name="message">Mensagem a ser gravada</param>
        public void Log(LogLevel level, String message) {
            // A message is written only if its level compares greater than or equal to the
            // configured level.
            if (Level.CompareTo(level) > 0) return;
            if (this.Instance != null) {
                DateTime Data = DateTime.Now;
                // Null or empty messages reach the instance without timestamp or indentation.
                if (!String.IsNullOrEmpty(message))
                    message = Data.ToString("G") + "." + Data.Millisecond.ToString().PadLeft(3, '0') + ": " + Context.GetMessage(message);
                Instance.Log(level, message);
            }
        }

        /// <summary>
        /// Contexto para manter a pilha de métodos em execução do sistema
        /// de log atual
        /// </summary>
        internal static Dictionary<String, LogContext> s_Context;
        /// <summary>
        /// The lock guards lazy creation of the dictionary and of each thread's entry.
        /// </summary>
        private static readonly object s_ContextLock = new object();
        private static LogContext Context {
            get {
                lock (s_ContextLock) {
                    if (s_Context == null)
                        s_Context = new Dictionary<string, LogContext>();
                    Thread thread = Thread.CurrentThread;
                    // Unnamed threads are named with their managed ID. Contexts are keyed by name,
                    // so two threads with the same name share one stack.
                    if (thread.Name == null) {
                        thread.Name = thread.ManagedThreadId.ToString();
                    }
                    LogContext ret;
                    if (!s_Context.TryGetValue(thread.Name, out ret)) {
                        ret = new LogContext(thread.Name);
                        s_Context[thread.Name] = ret;
                    }
                    return ret;
                }
            }
        }

        /// <summary>
        /// Inicia a temporização de um processo
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="operation"></param>
        public void Start(object owner, String operation) {
            // The owner's full type name prefixes the operation, as in "Namespace.Type.Operation".
            if (owner != null) Start(owner.GetType().FullName + "." + operation);
            else Start(operation);
        }
        public void Start(String operation) {
            // The context stack changes even when the level filters the line out, so indentation
            // stays consistent.
            this.Log(Context.Start(operation));
        }
        /// <summary>
        /// Finaliza a temporização de um processo
        /// </summary>
        public void End() { Context.ClearPrepared(); this.End(null);  }
        
        /// <summary>
        /// Unlike the parameterless End, this keeps any prepared text. Data follows ": ", so an End
        /// with no matching Start writes just ": data".
        /// </summary>
        public void End(String data) { 
            this.Log(Context.End() + (data != null ? ": " + data : ""));
        }

        /// <summary>
        /// Coloca uma operação no log
        /// </summary>
        /// <param name="NomeThread">Nome do Thread</param>
        /// <param name="message"></param>
        public void Log(String NomeThread, String message) { 
            // The thread name goes only into the text; the indentation still comes from the
            // current thread's context.
            this.Log(LogLevel.Log,NomeThread + " - " + message);
        }
         
        public void Log(String message) { this.Log(LogLevel.Log, message); }
        public void Debug(String message) { this.Log(LogLevel.Debug, message); }

        /// <summary>
        /// Registra uma operação de erro no programa
        /// </summary>
        /// <param name="message"></param>
        public void Error(String message) { this.LogLast(); this.Log(LogLevel.Error, message); }

        /// <summary>
        /// Grava um log indicando uma exceção de programa
        /// 
        /// Sempre imprime a pilha de execução do log
        /// </summary>
        /// <param name="ex"></param>
        public void Error(Exception ex) { this.Error(ex, null); }
        /// <summary>
        /// The first Error call also writes any prepared text. Inner exceptions are followed to
        /// three levels only.
        /// </summary>
        public void Error(Exception ex, String message) {
            this.Error(ErrorMessage(ex, message));
            if (ex.InnerException != null) {
                this.Error(ErrorMessage(ex.InnerException, ex.InnerException.Message));
                if (ex.InnerException.InnerException  != null) {
                    this.Error(ErrorMessage(ex.InnerException.InnerException, ex.InnerException.InnerException.Message));
                    if (ex.InnerException.InnerException.InnerException != null)
                        this.Error(ErrorMessage(ex.InnerException.InnerException.InnerException, 
                            ex.InnerException.InnerException.InnerException.Message));
                }
            }
        }

        public String ErrorMessage(Exception ex) { return ErrorMessage(ex, null); }
        public String ErrorMessage(Exception ex, String message) {
            // A given message is put on its own line above the error text.
            if (message == null) message = String.Empty; else message += "\r\n";
            // An AssertException is written without its type name or stack trace.
            if (ex is AssertException)
                message += "Assert: " + ex.Message;
            else
                message += "Erro: " + (String.IsNullOrEmpty(ex.Message) ? "" : ex.Message + ", ") + ex.GetType().Name + ", " + ex.StackTrace;
            return message;
        }

        /// <summary>
        /// Método para mudar o nome do thread atual do processo
        /// no logger
        /// </summary>
        /// <param name="threadName">Nome do processo atual</param>
        public void Init(String threadName) {
            // If the rename fails, the old name and its context remain. After a rename, later
            // calls use a new, empty context for the new name.
            try {
                Thread.CurrentThread.Name = threadName;
            } catch { /* Se não conseguir, continua a execução */ }
        }
        /// <summary>
        /// Registra o texto de uma exceção assert
        /// </summary>
        /// <param name="text"></param>
        public void BeginAssert(String text) { Context.BeginAssert(text); }

        /// <summary>
        /// Verifica uma condição e emite o erro caso a condição seja
        /// falsa
        /// </summary>
        /// <param name="condition">Condição a ser verificada</param>
        /// <param name="text">Nome do método que contém o assert</param>
        public void Assert(bool condition, String text) {
            if (!condition) {
                // The assert text is read and cleared before throwing, so it appears in only one
                // report.
                String strOperation = Context.Assert;
                Context.ClearAssert();
                // Instance.Assert is called directly, so asserts skip the level filter.
                if (this.Instance != null) {
                    DateTime Data = DateTime.Now;
                    String strMessage = Data.ToString("G")
                            + ": " + Thread.CurrentThread.Name + ": ";
                    if (!String.IsNullOrEmpty(strOperation)) strMessage += strOperation+"\r\n";
                    strMessage += text;
                    this.Instance.Assert(strMessage);
                }
                // This is thrown even when no instance is set.
                throw new AssertException(text);
            }
        }

        public void ClearAssert() { Context.ClearAssert(); }
    }
}
