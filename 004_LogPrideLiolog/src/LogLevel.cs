/*
 * Defines the three log levels a logger's Log method receives.
 */
namespace LogBusNet.log {
    public enum LogLevel {
        /// <summary>
        /// Values start at 1, so default(LogLevel), which is 0, matches no named level.
        /// </summary>
        Debug = 1, Log = 2, Error = 3
    }
}
