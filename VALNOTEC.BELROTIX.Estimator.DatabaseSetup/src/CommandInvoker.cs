/*
 * Runs the command named in the context: it asks the factory for the command and passes the same
 * context to its Run method. Also defines the exception raised when the factory returns no
 * command.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class CommandNotFoundException : Exception
	{
		public CommandNotFoundException(string commandName)
			: base("Command " + commandName + " not found.")
		{
		}
	}

	public sealed class CommandInvoker
	{
		private ICommandFactory commandFactory;

		public CommandInvoker(ICommandFactory commandFactory)
		{
			if (commandFactory == null)
			{
				throw new ArgumentNullException("commandFactory");
			}
			this.commandFactory = commandFactory;
		}

		public CommandResult Invoke(CommandContext context)
		{
			if (context == null)
			{
				throw new ArgumentNullException("context");
			}
			ICommand command = commandFactory.Create(context.CommandName, context);
			// An unknown name already throws in CommandInfoManager. Null arises when the activated
			// type does not implement ICommand.
			if (command == null)
			{
				throw new CommandNotFoundException(context.CommandName);
			}
			return command.Run(context);
		}
	}
}
