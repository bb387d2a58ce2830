using GALREVAN.Framework.ServiceClient.Configs;
using System.Net.Http;
using System.Threading;

namespace GALREVAN.Framework.ServiceClient
{
    /// <summary>
    /// Base of the service clients: holds the HttpClient that every call is sent through.
    /// </summary>
    public abstract class BaseServiceClient
    {
        /// <summary>
        /// The handler shared by the HttpClients of this instance, so they reuse its connections.
        /// </summary>
        private readonly HttpMessageHandler _handler = new HttpClientHandler();
        /// <summary>
        /// One HttpClient per call flow, so concurrent calls do not share default request headers.
        /// </summary>
        private readonly AsyncLocal<HttpClient> _client = new AsyncLocal<HttpClient>();

        /// <summary>
        /// Initializes a new instance of the <see cref="BaseServiceClient"/> class.
        /// </summary>
        /// <param name="settings">service settings</param>
        protected BaseServiceClient(BaseServiceSettings settings)
        {
        }

        /// <summary>
        /// The HTTP client of the current call flow; its default request headers are set by the derived client before each call.
        /// </summary>
        protected HttpClient Client => _client.Value ??= new HttpClient(_handler, false);
    }
}
