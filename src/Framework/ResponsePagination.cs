using System.Collections.Generic;

namespace GALREVAN.Framework.Common.Responses
{
    /// <summary>
    /// Service response that carries one page of a list.
    /// </summary>
    public class ResponsePagination<T>
    {
        /// <summary>
        /// The items on the requested page.
        /// </summary>
        public List<T> Data { get; set; }
    }
}
