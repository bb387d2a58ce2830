namespace GALREVAN.Framework.Common.Responses
{
    /// <summary>
    /// Service response that carries one object.
    /// </summary>
    public class ResponseObject<T>
    {
        /// <summary>
        /// The object returned by the service.
        /// </summary>
        public T Data { get; set; }
    }
}
