using GALREVAN.Framework.ServiceClient.Configs;
using System.Net.Http;

namespace GALREVAN.Framework.ServiceClient
{
    /// <summary>
    /// Base of the service clients: holds the HttpClient that every call is sent through.
    /// </summary>
    public abstract class BaseServiceClient
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseServiceClient"/> class.
        /// </summary>
        /// <param name="settings">service settings</param>
        protected BaseServiceClient(BaseServiceSettings settings)
        {
            Client = new HttpClient();
        }

        /// <summary>
        /// The HTTP client; its default request headers are set by the derived client before each call.
        /// </summary>
        protected HttpClient Client { get; }
    }
}
