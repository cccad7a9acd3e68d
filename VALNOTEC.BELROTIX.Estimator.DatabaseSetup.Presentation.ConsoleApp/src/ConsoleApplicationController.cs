/*
 * Runs the whole tool and turns its outcome into the process exit code. Run builds the service
 * provider, then the logger, then the parser with one subcommand per discovered descriptor.
 * Parsing only records which subcommand was chosen, and that ConsoleCommand runs after parsing
 * finishes. The result is 0 on success, when help or version was shown, or when no subcommand was
 * given and help is printed. It is 1 on a failed command result or any exception, including an
 * unexpected argument that makes the parser throw.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp.Configuration;
using McMaster.Extensions.CommandLineUtils;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Reflection;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public class ConsoleApplicationController
    {
        private ILogger logger;

        public ConsoleApplicationController()
        {
        }

        internal IServiceProvider ServiceProvider { get; private set; }

        public int Run(string[] args)
        {
            try
            {
                // The order matters: the logger comes from the provider, and the subcommands need
                // both the provider and this controller to record their selection.
                SetupServices();
                SetLogger();
                var app = CreateApplication();
                CreateCommands(app);
                app.Execute(args);
                // Set by a subcommand's OnExecute handler during Execute; it stays null when no
                // subcommand was named.
                if (SelectedCommand != null)
                {
                    CommandResult result = SelectedCommand.Run();
                    if (result.Success)
                    {
                        return Success();
                    }
                    else
                    {
                        return Error(result.Message);
                    }
                }
                else if(!app.IsShowingInformation)
                {
                    app.ShowHelp();
                }
                return 0;
            }
            catch(Exception ex)
            {
                return Critical(ex);
            }
        }

        void SetLogger()
        {
            logger = ServiceProvider.CreateLogger<ConsoleApplicationController>();
        }

        int Critical(Exception ex)
        {
            // A failure inside SetupServices or SetLogger leaves the logger null, so the message
            // goes straight to the console.
            if (logger != null)
            {
                logger.LogCritical(ex, ex.Message);
            }
            else
            {
                Console.WriteLine(ex.Message);
            }
            return 1;
        }

        int Error(string error)
        {
            if (logger != null)
            {
                logger.LogError(error);
            }
            else
            {
                Console.WriteLine(error);
            }
            return 1;
        }

        int Success()
        {
            logger?.LogInformation("Done.");
            return 0;
        }

        CommandLineApplication CreateApplication()
        {
            var app = new CommandLineApplication(throwOnUnexpectedArg: true);
            // Options such as -al have two-letter short names, which the parser reads as clustered
            // one-letter options unless clustering is off; subcommands inherit the setting.
            app.ClusterOptions = false;
            Assembly assembly = GetType().GetTypeInfo().Assembly;

            app.Name = assembly.GetName().Name;
            app.FullName = "EstimatorFLEX database setup.";
            app.Description = "This console application lets you create and upgrade EstimatorFLEX databases.";

            // The text shown by -v comes from the assembly's informational version attribute.
            var informationalVersion = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            app.VersionOption("-v|--version", informationalVersion);
            app.HelpOption("-?|-h|--help");

            return app;
        }

        void SetupServices()
        {
            var services = new ServiceCollection();
            services.AddServices();
            ServiceProvider = services.BuildServiceProvider();
            // The configuration step runs on the built provider, after all registrations are done.
            ServiceProvider.Configure();
        }

        void CreateCommands(CommandLineApplication app)
        {
            var commandManager = ServiceProvider.GetRequiredService<ICommandDescriptorManager>();
            foreach (var item in commandManager.Items)
            {
                var command = new ConsoleCommand(ServiceProvider, item);
                command.Configure(app, this);
            }
        }

        internal void SetSelectedCommand(ConsoleCommand command)
        {
            SelectedCommand = command;
        }

        internal ConsoleCommand SelectedCommand { get; private set; }
    }
}
