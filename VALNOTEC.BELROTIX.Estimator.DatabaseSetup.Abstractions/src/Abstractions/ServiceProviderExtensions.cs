/*
 * Resolves ILogger<T> with GetRequiredService, which throws InvalidOperationException when no
 * logging services are registered.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    public static class ServiceProviderExtensions
    {
        public static ILogger<T> CreateLogger<T>(this IServiceProvider serviceProvider)
        {
            return serviceProvider.GetRequiredService<ILogger<T>>();
        }
    }
}
