using System;
using System.IO;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SqlServerStandIn;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp;
using VALNOTEC.BELROTIX.Logging;
using Xunit;

// The console program writes to the process-wide console, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EstimatorDatabaseSetup.Tests
{
    /// <summary>
    /// The SQL Server stand-in on a free port, with its databases in a new temporary folder.
    /// </summary>
    public sealed class StandInFixture : IDisposable
    {
        private readonly TdsServer server;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "standin-" + Guid.NewGuid().ToString("N"));

        public StandInFixture()
        {
            server = new TdsServer(0, folder);
            server.Start();
        }

        public string Server => "127.0.0.1," + server.Port;

        public string[] Login => new[] { "-s", Server, "-u", "sa", "-p", "pw" };

        /// <summary>
        /// The facade as the program gets it: AddDbSetup, ConfigureDbSetup, IDatabaseFacadeFactory.
        /// </summary>
        public IDatabaseFacade CreateFacade()
        {
            var provider = Provider();
            var context = new CommandContext("Test", provider.GetRequiredService<IServerConnectionInfoFactory>());
            var info = context.GetServerInfo();
            info.ServerName = Server;
            info.DatabaseUser = "sa";
            info.DatabaseUserPassword = "pw";
            return provider.GetRequiredService<IDatabaseFacadeFactory>().Create(DatabaseType.SqlServer, context);
        }

        public IServiceProvider Provider(IConfiguration configuration = null)
        {
            var services = new ServiceCollection();
            services.AddBelrotixLogging();
            services.AddDbSetup(configuration);
            var provider = services.BuildServiceProvider();
            provider.ConfigureDbSetup();
            return provider;
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(folder, true);
        }
    }

    [CollectionDefinition("StandIn")]
    public sealed class StandInCollection : ICollectionFixture<StandInFixture>
    {
    }

    public static class ConsoleProgram
    {
        /// <summary>
        /// Runs the console program as Program does and returns its exit code and what it wrote.
        /// </summary>
        public static (int ExitCode, string Output) Run(params string[] args)
        {
            var original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                var exitCode = new ConsoleApplicationController().Run(args);
                return (exitCode, output.ToString());
            }
            finally
            {
                Console.SetOut(original);
            }
        }
    }
}
