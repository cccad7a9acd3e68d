/*
 * Builds the command for a name and a context. It resolves the CommandInfo for the context's
 * database type, creates a database facade for that type, and then instantiates the command type
 * by reflection, passing the facade and the shared service provider.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class CommandFactory : ICommandFactory
	{
		private ICommandInfoManager manager;

		private IDatabaseFacadeFactory facadeFactory;

		private IServiceProvider serviceProvider;

		public CommandFactory(ICommandInfoManager manager, IDatabaseFacadeFactory facadeFactory, IServiceProvider serviceProvider)
		{
			this.manager = manager ?? throw new ArgumentNullException("manager");
			this.facadeFactory = facadeFactory ?? throw new ArgumentNullException("facadeFactory");
			this.serviceProvider = serviceProvider ?? throw new ArgumentNullException("serviceProvider");
		}

		public ICommand Create(string commandName, CommandContext context)
		{
			CommandInfo commandInfo = manager.GetCommandInfo(context.DbType, commandName);
			IDatabaseFacade facade = facadeFactory.Create(context.DbType, context);
			// The command type needs a public constructor taking (IDatabaseFacade,
			// IServiceProvider), as the shown commands have. The `as` cast yields null for a type
			// that is not an ICommand, and CommandInvoker reports that null as
			// CommandNotFoundException.
			return Activator.CreateInstance(commandInfo.CommandType, facade, serviceProvider) as ICommand;
		}
	}
}
