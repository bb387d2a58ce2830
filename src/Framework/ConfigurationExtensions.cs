using Microsoft.Extensions.Configuration;

namespace GALREVAN.Framework.Configuration
{
    /// <summary>
    /// Reads typed settings from configuration.
    /// </summary>
    public static class ConfigurationExtensions
    {
        /// <summary>
        /// Binds the configuration section named by the key to T; null when there is no such section.
        /// </summary>
        public static T GetSetting<T>(this IConfiguration configuration, string key) where T : class
        {
            return configuration.GetSection(key).Get<T>();
        }
    }
}
