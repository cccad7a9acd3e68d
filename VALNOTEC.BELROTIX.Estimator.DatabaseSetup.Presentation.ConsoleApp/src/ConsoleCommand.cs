/*
 * Ties one CommandDescriptor to a parser subcommand and runs it. Configure registers the
 * lowercased name with its parameters and an OnExecute handler that only marks this command as
 * selected. Run is called after parsing. It builds a fresh CommandContext, assigns the parameter
 * values in descriptor order and hands the context to the registered CommandInvoker.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public class ConsoleCommand
    {
        private CommandDescriptor descriptor;
        private IServiceProvider serviceProvider;
        private List<ConsoleApplicationCommandParameter> parameters;

        public ConsoleCommand(IServiceProvider serviceProvider, CommandDescriptor descriptor)
        {
            this.descriptor = descriptor;
            this.serviceProvider = serviceProvider;
            this.parameters = new List<ConsoleApplicationCommandParameter>();
        }

        public void Configure(CommandLineApplication app, ConsoleApplicationController controller)
        {
            // The subcommand name is the descriptor name lowercased, so "AddSysAdmin" becomes
            // "addsysadmin".
            app.Command(descriptor.CommandName.ToLower(), (command) =>
            {
                command.Description = descriptor.CommandDescription;
                command.HelpOption("-?|-h|--help");
                AddParameters(command);
                command.OnExecute(() =>
                {
                    controller.SetSelectedCommand(this);
                    return 0;
                });
            }, throwOnUnexpectedArg: true);
        }

        private void AddParameters(CommandLineApplication command)
        {
            foreach (var p in descriptor.Parameters)
            {
                var item = ConsoleApplicationCommandParameter.Create(serviceProvider, p);
                item.Configure(command);
                parameters.Add(item);
            }
        }

        public CommandResult Run()
        {
            try
            {
                var serverInfoFactory = serviceProvider.GetRequiredService<IServerConnectionInfoFactory>();
                var context = new CommandContext(descriptor.CommandName, serverInfoFactory);
                // The context is initialized before any parameter reads it through GetServerInfo
                // or GetSysAdminUser.
                context.Initialize();
                AssignParameterValues(context);
                var invoker = serviceProvider.GetRequiredService<CommandInvoker>();
                return invoker.Invoke(context);
            }
            catch (Exception ex)
            {
                // Any exception, including one from a prompt or a parameter, becomes a failed
                // result whose message the controller logs before returning 1.
                return new CommandResult() { Success = false, Message = ex.Message };
            }
        }

        private void AssignParameterValues(CommandContext context)
        {
            foreach (var item in parameters)
            {
                // Support is checked just before each assignment. Values set by earlier
                // parameters, such as the ScriptToFile flag, therefore decide which later ones are
                // skipped.
                if (item.IsSupported(context))
                {
                    item.AssignParameterValue(context);
                }
            }
        }
    }
}
