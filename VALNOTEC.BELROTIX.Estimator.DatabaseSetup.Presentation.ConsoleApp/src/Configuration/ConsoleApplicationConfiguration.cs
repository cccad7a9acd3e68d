/*
 * Registers the services the console tool needs: logging, database setup and a singleton
 * descriptor manager. Configure then runs the database-setup configuration step on the built
 * provider, so it must be called only after the provider exists.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using VALNOTEC.BELROTIX.Logging;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp.Configuration
{
    public static class ConsoleApplicationConfiguration
    {
        public static IServiceCollection AddServices(this IServiceCollection services)
        {
            services.AddBelrotixLogging();
            services.AddDbSetup(null);
            services.AddSingleton<ICommandDescriptorManager, CommandDescriptorManager>();
            return services;
        }

        public static IServiceProvider Configure(this IServiceProvider serviceProvider)
        {
            return serviceProvider.ConfigureDbSetup();
        }
    }
}
