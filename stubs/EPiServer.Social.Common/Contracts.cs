/*
 * Replacement for the maker's common REST contracts (EPiServer.Social.Common.Rest.Contracts),
 * which can't be had here: the wire shapes shared by every social client and the service.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace EPiServer.Social.Common.Rest.Contracts
{
    public class PagedResponse<T>
    {
        public IEnumerable<T> Results { get; set; }
        public long TotalCount { get; set; }
        public bool HasMore { get; set; }
    }

    /// <summary>
    /// Extension data sent with an item: the extension type's full name and its JSON.
    /// </summary>
    public class ExtensionRequest
    {
        public string Type { get; set; }
        public JToken Data { get; set; }
    }

    public class ExtensionResponse
    {
        public string Type { get; set; }
        public JToken Data { get; set; }
    }

    /// <summary>
    /// An extension filter on the wire: the field's path in the extension data and the value it
    /// must equal.
    /// </summary>
    public class FilterExpressionRequest
    {
        public string Field { get; set; }
        public JToken Value { get; set; }
    }
}
