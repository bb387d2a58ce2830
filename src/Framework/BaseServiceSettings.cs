namespace GALREVAN.Framework.ServiceClient.Configs
{
    /// <summary>
    /// Settings shared by the service clients: where the service is and the keys it is called with.
    /// </summary>
    public class BaseServiceSettings
    {
        /// <summary>
        /// Base address of the service, without a trailing "/".
        /// </summary>
        public string ServiceBaseUrl { get; set; }
        /// <summary>
        /// Key sent as the Authorization header.
        /// </summary>
        public string APIKey { get; set; }
        /// <summary>
        /// Key sent as the Authorization header when there is no APIKey.
        /// </summary>
        public string BasicAuthKey { get; set; }
        /// <summary>
        /// Key sent as X-PublicKey and as a bearer token when there is no other key.
        /// </summary>
        public string PublicKey { get; set; }
    }
}
