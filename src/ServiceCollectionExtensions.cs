/*
 * Registers the banks client for dependency injection, binding the "BankServiceSettings"
 * configuration section as its default settings.
 */
using System;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Banks.Client;

namespace GALREVAN.Dictionary.Banks.Client
{
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterBanksClientComponents(this IServiceCollection services, IConfiguration configuration)
        {

            // Registration stops with a clear message when the "BankServiceSettings" section is missing.
            var appSettings = configuration.GetSection("BankServiceSettings").Get<BankServiceSettings>()
                ?? throw new InvalidOperationException("The \"BankServiceSettings\" configuration section is missing.");
            

            // Registered as a single instance, so every BanksServiceClient receives this same
            // BankServiceSettings object as its fallback.
            services.AddSingleton(typeof(BankServiceSettings), appSettings);

            // One client instance per DI scope.
            services.AddScoped<IBanksServiceClient, BanksServiceClient>();

            return services;
        }
    }
}
