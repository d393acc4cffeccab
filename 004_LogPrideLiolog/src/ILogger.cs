namespace LogBusNet.log {
    /// <summary>
    /// Identifica as classes de log do sistema, para que cada
    /// implementação de logger tenha uma implementação de erro
    /// diferente
    /// </summary>
    public interface ILogger {
        void Log(LogLevel level, string message);
        void Assert(string message);
    }
}
