/*
 * Wires the database setup services into dependency injection and then fills the assembly
 * registry. AddDbSetup runs on the service collection. ConfigureDbSetup runs on the built
 * provider, before anything that reads the registry is resolved. The registry and the facade and
 * command info managers are singletons, so their state is shared by every transient service that
 * uses them.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using System;
using ICommandFactory = VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions.ICommandFactory;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public static class DatabaseSetupConfigure
    {
        public static IServiceCollection AddDbSetup(this IServiceCollection services, IConfiguration configuration = null)
        {
            services.AddTransient<CommandInvoker>();
            services.AddSingleton<IDatabaseAssemblyRegistry, DatabaseAssemblyRegistry>();
            services.AddSingleton<ICommandInfoManager, CommandInfoManager>();
            services.AddTransient<ICommandFactory, CommandFactory>();
            services.AddTransient<IDatabaseFacadeFactory, DatabaseFacadeFactory>();
            services.AddSingleton<IDatabaseFacadeInfoManager, DatabaseFacadeInfoManager>();
            services.AddTransient<IDatabaseScriptManager, DatabaseScriptManager>();
            services.AddTransient<IServerConnectionInfoFactory, ServerConnectionInfoFactory>();
            services.AddTransient<IVersioningService, VersioningService>();
            services.AddTransient<IUserService, UserService>();
            services.AddTransient<ISecurityRoleService, SecurityRoleService>();
            services.AddTransient<ISystemSettingsService, SystemSettingsService>();
            services.AddTransient<IFileManager, FileManager>();
            services.AddTransient<IDatabaseInitialDataService, DatabaseInitialDataService>();
            // With a configuration, the options are bound from the "DatabaseSetup" section and
            // also exposed directly as a DatabaseSetupOptions singleton taken from IOptions.Value.
            // Without one, a default-constructed instance is registered instead.
            if (configuration != null)
            {
                services.Configure<DatabaseSetupOptions>(configuration.GetSection("DatabaseSetup"));
                services.AddSingleton<DatabaseSetupOptions>(resolver =>
                {
                    var options = resolver.GetRequiredService<Microsoft.Extensions.Options.IOptions<DatabaseSetupOptions>>();
                    return options.Value;
                });
            }
            else
            {
                services.AddSingleton<DatabaseSetupOptions>();
            }

            // register setup service
            services.AddSingleton<DatabaseSetupService>();

            return services;
        }

        /// <summary>
        /// Registers this library's own assembly without a type and the SQL Server facade's
        /// assembly for SqlServer. The registry is a singleton, so calling this twice throws
        /// AssemblyAlreadyRegisteredException on the first call inside it.
        /// </summary>
        public static IServiceProvider ConfigureDbSetup(this IServiceProvider serviceProvider)
        {
            var registry = serviceProvider.GetRequiredService<IDatabaseAssemblyRegistry>();
            registry.RegisterFrom<DatabaseAssemblyRegistry>();
            registry.RegisterFrom<SqlServerFacade>(DatabaseType.SqlServer);
            return serviceProvider;
        }
    }
}
