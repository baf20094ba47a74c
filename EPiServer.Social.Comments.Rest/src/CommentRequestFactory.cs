/*
 * Builds the HttpRequestMessage for each comment operation. Route formatters produce a relative
 * route, the HTTP method matches the operation, and add and update requests carry their contract
 * as JSON content. The messages are returned undisposed, so the caller owns them and must dispose
 * them, as the repository does after sending.
 */
using EPiServer.Social.Comments.Rest.Builders;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common.Rest;
using System;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Net.Http.Headers;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Builds the HTTP requests for each comment operation. Routes come from the route formatters.
    /// </summary>
    public class CommentRequestFactory : ICommentRequestFactory
    {
        /// <summary>
        /// Converts a criteria request's extension filter into the string placed on the route. One
        /// instance is reused for every call.
        /// </summary>
        FilterExpressionAdapter filterAdapter;

        public CommentRequestFactory()
        {
            filterAdapter = new FilterExpressionAdapter();
        }

        public HttpRequestMessage Add(AddRequest addRequest)
        {
            // Adding always posts to the bare comments route, api/comments.
            string uri = new AddRequestRouteFormatter().Build();

            // JsonMediaTypeFormatter serializes the AddRequest, including its Extension property,
            // as the request body.
            return new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = new ObjectContent(typeof(AddRequest), addRequest, new JsonMediaTypeFormatter())
            };
        }

        public HttpRequestMessage GetByCriteria(GetByCriteriaRequest getRequest)
        {            
            // A missing extension filter becomes an empty string rather than null, so the builder
            // always receives a string.
            string extensionFilter = getRequest.ExtensionFilter != null ? filterAdapter.Adapt(getRequest.ExtensionFilter) : string.Empty;

            // Size and Offset are converted with ToString. For example, a request with Size 10 and
            // Offset 20 passes "10" and "20" to the route builder.
            string uri = new GetRequestRouteFormatter().WithAncestor(getRequest.Ancestor)
                                                               .WithAuthor(getRequest.Author)
                                                               .WithParent(getRequest.Parent)
                                                               .WithVisibility(getRequest.Visibility)
                                                               .WithCalculateTotalCount(getRequest.CalculateTotalCount)
                                                               .WithExtensionFilter(extensionFilter)
                                                               .WithExtensionType(getRequest.ExtensionType)
                                                               .WithIncludeSubclasses(getRequest.IncludeSubclasses)
                                                               .WithSize(getRequest.Size.ToString())
                                                               .WithOffset(getRequest.Offset.ToString())
                                                               .WithSort(getRequest.Sort)
                                                               .Build();

            // Criteria queries carry no body, and everything travels in the route.
            return new HttpRequestMessage(HttpMethod.Get, uri);
        }

        public HttpRequestMessage Remove(string id)
        {
            // The formatter's constructor validates the id, so a blank id throws here before any
            // message is created.
            string uri = new RemoveRequestRouteFormatter(id).Build();

            return new HttpRequestMessage(HttpMethod.Delete, uri);
        }

        public HttpRequestMessage GetById(GetByIdRequest getByIdRequest)
        {
            // Get by id reuses the criteria formatter but targets one comment and adds only the
            // extension type.
            string uri = new GetRequestRouteFormatter().ForComment(getByIdRequest.Id)
                                                               .WithExtensionType(getByIdRequest.ExtensionType)
                                                               .Build();
            return new HttpRequestMessage(HttpMethod.Get, uri);
        }

        public HttpRequestMessage Update(string commentId, UpdateRequest updateRequest)
        {
            string uri = new UpdateRequestRouteFormatter(commentId).Build();

            // Updates use PUT, with the UpdateRequest serialized as JSON.
            return new HttpRequestMessage(HttpMethod.Put, uri)
            {
                Content = new ObjectContent(typeof(UpdateRequest), updateRequest, new JsonMediaTypeFormatter())
            };
        }
    }
}
