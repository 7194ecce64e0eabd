// Stand-in for the host platform's business layer (TradingPlatform.BusinessLayer), which can't be had here.
using System;
using System.Globalization;

namespace TradingPlatform.BusinessLayer
{
    /// <summary>The platform's log: each entry goes to the standard error stream with its time and level.</summary>
    public class LoggersManager
    {
        private readonly object sync = new object();

        internal LoggersManager()
        {
        }

        public void Log(string message, LoggingLevel loggingLevel = LoggingLevel.Normal, string connectionId = null) => this.Write(loggingLevel, message, connectionId);

        public void Log(Exception exception, string message = null, LoggingLevel loggingLevel = LoggingLevel.Error, string connectionId = null) =>
            this.Write(loggingLevel, message == null ? exception?.ToString() : message + ": " + exception, connectionId);

        private void Write(LoggingLevel level, string text, string connectionId)
        {
            string line = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-dd HH:mm:ss.fff} [{1}]{2} {3}",
                DateTime.Now, level, connectionId == null ? string.Empty : " " + connectionId, text);
            lock (this.sync)
                Console.Error.WriteLine(line);
        }
    }
}
