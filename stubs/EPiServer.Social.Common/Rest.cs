/*
 * Replacement for the maker's common REST client library (EPiServer.Social.Common.Rest), which
 * can't be had here: route formatters, the adapters between domain objects and JSON contracts,
 * the response-message handler base, HMAC request signing and the cached HTTP client factory.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using EPiServer.Social.Common.Rest.Contracts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EPiServer.Social.Common.Rest
{
    public abstract class RouteFormatter
    {
        public abstract string Build();
    }

    /// <summary>
    /// Collects the query parameters of a search route; empty values add no parameter.
    /// </summary>
    public abstract class CriteriaRouteFormatter : RouteFormatter
    {
        protected NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);

        public CriteriaRouteFormatter WithCalculateTotalCount(bool calculateTotalCount)
        {
            return With("calculateTotalCount", calculateTotalCount ? "true" : null);
        }

        public CriteriaRouteFormatter WithIncludeSubclasses(bool includeSubclasses)
        {
            return With("includeSubclasses", includeSubclasses ? "true" : null);
        }

        public CriteriaRouteFormatter WithExtensionFilter(string extensionFilter)
        {
            return With("extensionFilter", extensionFilter);
        }

        public CriteriaRouteFormatter WithExtensionType(string extensionType)
        {
            return With("extensionType", extensionType);
        }

        public CriteriaRouteFormatter WithSize(string size)
        {
            return With("size", size);
        }

        public CriteriaRouteFormatter WithOffset(string offset)
        {
            return With("offset", offset);
        }

        public CriteriaRouteFormatter WithSort(string sort)
        {
            return With("sort", sort);
        }

        private CriteriaRouteFormatter With(string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                queryString[name] = value;
            }

            return this;
        }
    }

    /// <summary>
    /// Turns a filter expression into its wire contract, and the contract into the JSON text that
    /// travels in the query string.
    /// </summary>
    public class FilterExpressionAdapter
    {
        public FilterExpressionRequest Adapt(FilterExpression expression)
        {
            return new FilterExpressionRequest
            {
                Field = expression.Field.Path,
                Value = expression.Value == null ? JValue.CreateNull() : JToken.FromObject(expression.Value)
            };
        }

        public string Adapt(FilterExpressionRequest request)
        {
            return JsonConvert.SerializeObject(request, Formatting.None);
        }
    }

    /// <summary>
    /// Writes sorts as "name:asc" or "name:desc" joined by commas, with the wire names given.
    /// </summary>
    public class SortInfoAdapter
    {
        private readonly IDictionary<SortField, string> fieldNames;

        public SortInfoAdapter(IDictionary<SortField, string> fieldNames)
        {
            this.fieldNames = fieldNames;
        }

        public string Adapt(IEnumerable<SortInfo> sorts)
        {
            return string.Join(",", sorts.Select(sort =>
            {
                string name;
                if (!fieldNames.TryGetValue(sort.Field, out name))
                {
                    throw new ArgumentException("The sort field is not supported: " + sort.Field.Field.Path);
                }

                return name + (sort.IsAscending ? ":asc" : ":desc");
            }));
        }
    }

    public class ExtensionRequestAdapter
    {
        public ExtensionRequest AdaptToExtensionRequest<TExtension>(TExtension extension)
        {
            return new ExtensionRequest { Type = typeof(TExtension).FullName, Data = JToken.FromObject(extension) };
        }
    }

    public class ExtensionResponseAdapter
    {
        public TExtension AdaptFromExtensionResponse<TExtension>(ExtensionResponse response)
        {
            return response.Data.ToObject<TExtension>();
        }
    }

    public class ResponseMessageAdapter
    {
        public async Task<T> Adapt<T>(HttpResponseMessage responseMessage)
        {
            var json = await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            return JsonConvert.DeserializeObject<T>(json);
        }
    }

    /// <summary>
    /// Base of the handlers that read service replies; an unsuccessful status becomes a
    /// SocialException carrying the status and the reply's text.
    /// </summary>
    public abstract class ResponseMessageHandler
    {
        protected readonly ResponseMessageAdapter responseMessageAdapter = new ResponseMessageAdapter();

        public bool WasUnsuccessful(HttpResponseMessage responseMessage)
        {
            return !responseMessage.IsSuccessStatusCode;
        }

        public virtual async Task HandleUnsuccessful(HttpResponseMessage responseMessage)
        {
            var body = responseMessage.Content == null ? string.Empty : await responseMessage.Content.ReadAsStringAsync().ConfigureAwait(false);
            throw new SocialException(string.Format("The social service answered {0} ({1}): {2}", (int)responseMessage.StatusCode, responseMessage.ReasonPhrase, body));
        }
    }

    /// <summary>
    /// HMAC-SHA256 keyed with the application's secret.
    /// </summary>
    public class HmacAlgorithm
    {
        private readonly byte[] key;

        public HmacAlgorithm(string applicationId, string secret)
        {
            ApplicationId = applicationId;
            key = Encoding.UTF8.GetBytes(secret);
        }

        public string ApplicationId { get; private set; }

        public string Compute(string message)
        {
            using (var hmac = new HMACSHA256(key))
            {
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
            }
        }
    }

    /// <summary>
    /// Signs a request's method, address, time, nonce and body hash; the header reads
    /// "hmac applicationId:signature:nonce:timestamp".
    /// </summary>
    public class HmacAuthenticationHeaderValueFactory
    {
        public const string Scheme = "hmac";

        private readonly HmacAlgorithm algorithm;

        public HmacAuthenticationHeaderValueFactory(HmacAlgorithm algorithm)
        {
            this.algorithm = algorithm;
        }

        public async Task<AuthenticationHeaderValue> Create(HttpRequestMessage request)
        {
            var body = request.Content == null ? new byte[0] : await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            var nonce = Guid.NewGuid().ToString("N");
            var message = string.Join("\n", request.Method.Method, request.RequestUri.AbsoluteUri, timestamp, nonce, Convert.ToBase64String(SHA256.HashData(body)));
            return new AuthenticationHeaderValue(Scheme, string.Join(":", algorithm.ApplicationId, algorithm.Compute(message), nonce, timestamp));
        }
    }

    /// <summary>
    /// Adds the HMAC authorization header to every request it passes on.
    /// </summary>
    public class AuthenticatingMessageHandler : DelegatingHandler
    {
        private readonly HmacAuthenticationHeaderValueFactory headerValueFactory;

        public AuthenticatingMessageHandler(HmacAuthenticationHeaderValueFactory headerValueFactory)
        {
            this.headerValueFactory = headerValueFactory;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            request.Headers.Authorization = await headerValueFactory.Create(request).ConfigureAwait(false);
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Hands out one HttpClient per endpoint for the whole process, built the first time with the
    /// given timeout in seconds and message handler.
    /// </summary>
    public class CachingHttpClientFactory : IHttpClientFactory
    {
        private static readonly ConcurrentDictionary<string, HttpClient> clients = new ConcurrentDictionary<string, HttpClient>();

        private readonly string endpoint;
        private readonly int timeout;
        private readonly DelegatingHandler handler;

        public CachingHttpClientFactory(string endpoint, int timeout, DelegatingHandler handler)
        {
            this.endpoint = endpoint;
            this.timeout = timeout;
            this.handler = handler;
        }

        public HttpClient CreateClient(string name)
        {
            return clients.GetOrAdd(endpoint, address =>
            {
                handler.InnerHandler = new HttpClientHandler();
                return new HttpClient(handler) { BaseAddress = new Uri(address), Timeout = TimeSpan.FromSeconds(timeout) };
            });
        }
    }

    public static class HttpClientFactoryExtensions
    {
        /// <summary>
        /// The factory's client of no particular name.
        /// </summary>
        public static HttpClient Create(this IHttpClientFactory factory)
        {
            return factory.CreateClient(string.Empty);
        }
    }
}
