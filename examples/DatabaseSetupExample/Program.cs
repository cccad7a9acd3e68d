/*
 * Runs database setup from the command line. ConnectionStringParser takes apart the single
 * argument, a connection string, into DatabaseSetup settings held in an in-memory configuration.
 * Logging and setup services are then registered and the provider is built and configured. The
 * setup service creates or upgrades the database before checking its versions. Main returns 2 for
 * a wrong argument count and 0 when both steps return.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Logging;

namespace DatabaseSetupExample
{
    /// <summary>
    /// What a host application does at start-up: create or upgrade its database, then refuse to
    /// start against one at other versions.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: DatabaseSetupExample \"Server=...;Database=...;User Id=...;Password=...\"");
                return 2;
            }
            var parser = new ConnectionStringParser(DatabaseType.SqlServer, args[0]);
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["DatabaseSetup:DatabaseType"] = DatabaseType.SqlServer.ToString(),
                ["DatabaseSetup:ServeName"] = parser.GetServerName(),
                ["DatabaseSetup:DatabaseUser"] = parser.GetDatabaseUser(),
                ["DatabaseSetup:DatabaseUserPassword"] = parser.GetDatabaseUserPassword(),
                ["DatabaseSetup:DatabaseName"] = parser.GetDatabaseName(),
                ["DatabaseSetup:UseWindowsAuthentication"] = parser.GetUseWindowsAuthentication().ToString()
            }).Build();

            var services = new ServiceCollection();
            services.AddBelrotixLogging();
            services.AddDbSetup(configuration);
            var provider = services.BuildServiceProvider();
            // Works on the built provider, so it has to follow BuildServiceProvider; it runs
            // before the setup service is resolved.
            provider.ConfigureDbSetup();

            var setup = provider.GetRequiredService<DatabaseSetupService>();
            setup.EnsureCompatibleDatabaseExists();
            setup.EnsureDatabaseVersionCompatibility();
            return 0;
        }
    }
}
