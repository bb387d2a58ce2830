using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using GALREVAN.Dictionary.Banks.Client;

namespace GALREVAN.Dictionary.Banks.Client
{
    /// <summary>
    /// Adds the bank client and its default settings to the container.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection RegisterBanksClientComponents(this IServiceCollection services, IConfiguration configuration)
        {

            // Null when the "BankServiceSettings" section is missing.
            var appSettings = configuration.GetSection("BankServiceSettings").Get<BankServiceSettings>();
            

            services.AddSingleton(typeof(BankServiceSettings), appSettings);

            // Scoped, so each scope builds a new client from the singleton settings.
            services.AddScoped<IBanksServiceClient, BanksServiceClient>();

            return services;
        }
    }
}
