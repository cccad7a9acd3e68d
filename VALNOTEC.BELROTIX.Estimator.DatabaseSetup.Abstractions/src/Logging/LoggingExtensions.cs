/*
 * Registers a minimal console logger with the DI logging system. Every category gets a
 * ConsoleLogger that ignores the category and scopes. It writes each message as one line starting
 * with its level in lower case, followed by the exception's text if there is one.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VALNOTEC.BELROTIX.Logging
{
    public static class LoggingExtensions
    {
        /// <summary>
        /// Logs at Information and above to the console. Each line is written when it is logged,
        /// not queued, so none is lost when the process exits without disposing the provider.
        /// </summary>
        public static IServiceCollection AddBelrotixLogging(this IServiceCollection services)
        {
            return services.AddLogging(builder =>
            {
                // The framework drops lower levels before ConsoleLogger sees them, since its own
                // IsEnabled passes every level except None.
                builder.SetMinimumLevel(LogLevel.Information);
                builder.AddProvider(new ConsoleLoggerProvider());
            });
        }

        private sealed class ConsoleLoggerProvider : ILoggerProvider
        {
            public ILogger CreateLogger(string categoryName)
            {
                return new ConsoleLogger();
            }

            public void Dispose()
            {
            }
        }

        private sealed class ConsoleLogger : ILogger
        {
            /// <summary>
            /// Static, so all loggers share one lock and lines from several threads never
            /// interleave.
            /// </summary>
            private static readonly object Sync = new object();

            public IDisposable BeginScope<TState>(TState state)
            {
                // Scopes are not kept, and a using block over the null returned here does nothing.
                return null;
            }

            public bool IsEnabled(LogLevel logLevel)
            {
                return logLevel != LogLevel.None;
            }

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                if (!IsEnabled(logLevel))
                {
                    return;
                }
                // For example, an Information message "Created" becomes "information: Created".
                var line = logLevel.ToString().ToLowerInvariant() + ": " + formatter(state, exception);
                if (exception != null)
                {
                    line += Environment.NewLine + exception;
                }
                lock (Sync)
                {
                    Console.Out.WriteLine(line);
                    Console.Out.Flush();
                }
            }
        }
    }
}
