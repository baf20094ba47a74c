using System.Net.Http;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Comments.Rest.Builders;
using Newtonsoft.Json;
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest 
{
    /// <summary>
    /// Builds the HTTP requests for each comment operation. Routes come from the route formatters.
    /// </summary>
    public class CommentRequestFactory : ICommentRequestFactory
    {
        private readonly FilterExpressionAdapter Adapter;

        public CommentRequestFactory() 
        {
            Adapter = new FilterExpressionAdapter();
        }

        public HttpRequestMessage Add(AddRequest addRequest)
        {
            var requestUri = new AddRequestRouteFormatter().Build();
            var httpRequest = new HttpRequestMessage(HttpMethod.Post, requestUri);
            // Add and update send their contracts as JSON bodies.
            var json = JsonConvert.SerializeObject(addRequest) as string;
            httpRequest.Content = new StringContent(json);
            // StringContent defaults to text/plain, so the content type is replaced with
            // application/json.
            httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
            return httpRequest;
        }

        public HttpRequestMessage GetByCriteria(GetByCriteriaRequest getRequest)
        {
            // The extension filter is sent as a string expression in the query. It is empty when
            // no filter is given.
            var extensionFilterExpression = getRequest.ExtensionFilter == null ? string.Empty : Adapter.Adapt(getRequest.ExtensionFilter);
          
            var requestUri = new GetRequestRouteFormatter()
                   .WithAncestor(getRequest.Ancestor)
                   .WithAuthor(getRequest.Author)
                   .WithParent(getRequest.Parent)
                   .WithVisibility(getRequest.Visibility)
                   .WithCalculateTotalCount(getRequest.CalculateTotalCount)
                   .WithExtensionFilter(extensionFilterExpression)
                   .WithExtensionType(getRequest.ExtensionType)
                   .WithIncludeSubclasses(getRequest.IncludeSubclasses)
                   .WithSize(getRequest.Size.ToString())
                   .WithOffset(getRequest.Offset.ToString())
                   .WithSort(getRequest.Sort)
                   .Build();

            return new HttpRequestMessage(HttpMethod.Get, requestUri);
        }

        public HttpRequestMessage Remove(string id)
        {
            // Delete requests carry no body. The comment id goes only in the route.
            var requestUri = new RemoveRequestRouteFormatter(id).Build();
            return new HttpRequestMessage(HttpMethod.Delete, requestUri);
        }

        public HttpRequestMessage GetById(GetByIdRequest getByIdRequest)
        {
            // A lookup by id shares the search route formatter but addresses a single comment.
            var requestUri = new GetRequestRouteFormatter()
                 .ForComment(getByIdRequest.Id)
                 .WithExtensionType(getByIdRequest.ExtensionType)
                 .Build();

            return new HttpRequestMessage(HttpMethod.Get, requestUri);
        }

        public HttpRequestMessage Update(string commentId, UpdateRequest updateRequest)
        {
            var requestUri = new UpdateRequestRouteFormatter(commentId).Build();
           
            var httpRequest = new HttpRequestMessage(HttpMethod.Put, requestUri);
            var json = JsonConvert.SerializeObject(updateRequest) as string;
            httpRequest.Content = new StringContent(json);
            httpRequest.Content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/json");
            return httpRequest;
        }    
    }
}
