/*
 * Gives every setup command one shape: it is run with a CommandContext and answers with a
 * CommandResult holding success and, on failure, the exception and its message. The abstract
 * Command keeps the database facade and service provider it was built with, and rejects null for
 * either. Its logger stays off until a subclass calls SetLogger. Run hands straight to the
 * subclass's RunCore, which builds its answer with SuccessResult or ExceptionResult.
 */
using System;
using Microsoft.Extensions.Logging;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    public class CommandResult
    {
        public bool Success { get; set; }

        public string Message { get; set; }

        public Exception Error { get; set; }
    }

    public interface ICommand
    {
        CommandResult Run(CommandContext context);
    }

    public interface ICommandFactory
    {
        ICommand Create(string commandName, CommandContext context);
    }

    /// <summary>
    /// Base of the setup commands; a concrete command is created with (IDatabaseFacade,
    /// IServiceProvider) and does its work in RunCore.
    /// </summary>
    public abstract class Command : ICommand
    {
        /// <summary>
        /// Null until SetLogger runs, and Log writes nothing while it is null.
        /// </summary>
        private ILogger logger;

        protected Command(IDatabaseFacade dbFacade, IServiceProvider serviceProvider)
        {
            DbFacade = dbFacade ?? throw new ArgumentNullException(nameof(dbFacade));
            ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        protected IDatabaseFacade DbFacade { get; private set; }

        protected IServiceProvider ServiceProvider { get; private set; }

        protected void SetLogger<T>()
        {
            logger = ServiceProvider.CreateLogger<T>();
        }

        protected void Log(string format, params object[] args)
        {
            logger?.LogInformation(format, args);
        }

        protected CommandResult SuccessResult()
        {
            return new CommandResult() { Success = true };
        }

        protected CommandResult ExceptionResult(Exception ex)
        {
            return new CommandResult() { Success = false, Message = ex.Message, Error = ex };
        }

        protected abstract CommandResult RunCore(CommandContext context);

        public CommandResult Run(CommandContext context)
        {
            // There is no try/catch here, so an exception thrown by RunCore reaches the caller
            // instead of becoming an ExceptionResult.
            return RunCore(context);
        }
    }
}
