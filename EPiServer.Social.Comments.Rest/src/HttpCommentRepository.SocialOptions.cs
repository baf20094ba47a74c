/*
 * Sets up a comment repository that calls the comments REST endpoint through a named HTTP client,
 * configured from the social options, and creates the adapters and response handler that the
 * repository's other methods share.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest.Configuration;
using EPiServer.Social.Common.Rest;
using Microsoft.Extensions.Options;


namespace EPiServer.Social.Comments.Rest
{
    public partial class HttpCommentRepository : ICommentRepository
    {
        public HttpCommentRepository(IHttpClientFactory httpClientFactory, ICommentRequestFactory requestFactory, IOptions<SocialOptions> socialOptions)
        {

            httpClient = httpClientFactory.CreateClient("socialcomments");
            // new Uri throws if the configured comments endpoint is null or not an absolute
            // address.
            httpClient.BaseAddress = new Uri(socialOptions.Value.EndPoints.Comments);
            // TimeOut is read as seconds, so 30 gives a 30-second timeout; zero or a negative
            // value makes the setter throw.
            httpClient.Timeout = new TimeSpan(0, 0, socialOptions.Value.Settings.TimeOut);
            commentAdapter = new CommentAdapter();
            this.requestFactory = requestFactory;
            requestAdapter = new ExtensionRequestAdapter();
            extensionResponseAdapter = new ExtensionResponseAdapter();
            responseMessageAdapter = new ResponseMessageAdapter();
            responseHandler = new CommentResponseMessageHandler();
            criteriaAdapter = new CriteriaAdapter();
        }
    }
}
