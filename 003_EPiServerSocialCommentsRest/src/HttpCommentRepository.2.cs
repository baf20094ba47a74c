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
    /// <summary>
    /// Comment store backed by the remote comment service; every operation sends one HTTP request
    /// and maps any send failure to SocialCommunicationException.
    /// </summary>
    public class HttpCommentRepository : ICommentRepository
    {
        private readonly CommentAdapter commentAdapter;
        private readonly ICommentRequestFactory requestFactory;
        private readonly HttpClient httpClient;
        private readonly ExtensionRequestAdapter requestAdapter;
        private readonly ExtensionResponseAdapter extensionResponseAdapter;
        private readonly ResponseMessageAdapter responseMessageAdapter;
        private readonly CommentResponseMessageHandler responseHandler;
        private readonly CriteriaAdapter criteriaAdapter;

        /// <summary>
        /// The named client "socialcomments" is configured here, so base address and timeout come
        /// from SocialOptions rather than from client registration.
        /// </summary>
        public HttpCommentRepository(IHttpClientFactory httpClientFactory, ICommentRequestFactory requestFactory, IOptions<SocialOptions> socialOptions)
        {

            httpClient = httpClientFactory.CreateClient("socialcomments");
            // Routes built by the formatters are relative, so this endpoint must be an absolute
            // URI; the Uri constructor throws on a null or relative value.
            httpClient.BaseAddress = new Uri(socialOptions.Value.EndPoints.Comments);
            // TimeOut is read as whole seconds, for example 30 gives a 30 second timeout; zero or
            // a negative value makes HttpClient throw here.
            httpClient.Timeout = new TimeSpan(0, 0, socialOptions.Value.Settings.TimeOut);
            commentAdapter = new CommentAdapter();
            this.requestFactory = requestFactory;
            requestAdapter = new ExtensionRequestAdapter();
            extensionResponseAdapter = new ExtensionResponseAdapter();
            responseMessageAdapter = new ResponseMessageAdapter();
            responseHandler = new CommentResponseMessageHandler();
            criteriaAdapter = new CriteriaAdapter();

        }

        public Comment Add(Comment comment)
        {
            // Synchronous wrappers block on the async call; GetAwaiter().GetResult() rethrows the
            // original exception instead of an AggregateException.
            return AddAsync(comment).GetAwaiter().GetResult();
        }

        public async Task<Comment> AddAsync(Comment comment)
        {
            // Adapting happens before the try block, so adapter or factory failures surface as
            // their own exceptions, not as communication errors.
            AddRequest request = commentAdapter.Adapt(comment);
            HttpRequestMessage requestMessage = requestFactory.Add(request);
            Comment retval = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                // Only the send is wrapped, so errors raised while handling a received response
                // are not turned into communication errors.
                try
                {
                    // ConfigureAwait(false) avoids resuming on the caller's context, which keeps
                    // the blocking synchronous wrappers from deadlocking on a captured context.
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Any send failure, including a timeout, reaches callers as
                    // SocialCommunicationException with the original as inner exception.
                    throw new SocialCommunicationException(ex);
                }
                // The response is read before the finally block disposes it, so the handler must
                // finish reading the content inside this await.
                retval = await responseHandler.HandleAdd(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                // The response is null when the send threw, hence the null-conditional dispose.
                responseMessage?.Dispose();
            }
            return retval;

        }

        public async Task<Composite<Comment, TExtension>> AddAsync<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            AddRequest request = commentAdapter.Adapt(comment);
            // The extension travels inside the same add request, so the comment and its extension
            // are stored by a single call.
            request.Extension = requestAdapter.AdaptToExtensionRequest(extension);
            HttpRequestMessage requestMessage = requestFactory.Add(request);
            Composite<Comment, TExtension> retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                retVal = await responseHandler.HandleAdd<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;

        }

        public Composite<Comment, TExtension> Add<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            return AddAsync(comment, extension).GetAwaiter().GetResult();
        }

        public Comment Get(CommentId id)
        {
            return GetAsync(id).GetAwaiter().GetResult();
        }

        public Composite<Comment, TExtension> Get<TExtension>(CommentId id) where TExtension : class
        {
            return GetAsync<TExtension>(id).GetAwaiter().GetResult();
        }

        public async Task<Comment> GetAsync(CommentId id)
        {
            GetByIdRequest request = commentAdapter.AdaptToGetByIdRequest(id);
            HttpRequestMessage requestMessage = requestFactory.GetById(request);
            Comment retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                retVal = await responseHandler.HandleGetById(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;
        }

        public async Task<Composite<Comment, TExtension>> GetAsync<TExtension>(CommentId id) where TExtension : class
        {
            GetByIdRequest request = commentAdapter.AdaptToGetByIdRequest<TExtension>(id);
            HttpRequestMessage requestMessage = requestFactory.GetById(request);
            Composite<Comment, TExtension> retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                retVal = await responseHandler.HandleGetById<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;
        }

        public Comment Update(Comment comment)
        {
            return UpdateAsync(comment).GetAwaiter().GetResult();
        }

        public Composite<Comment, TExtension> Update<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            return UpdateAsync(comment, extension).GetAwaiter().GetResult();
        }

        public async Task<Comment> UpdateAsync(Comment comment)
        {
            UpdateRequest request = commentAdapter.AdaptToUpdateRequest(comment);
            // The route id is taken from comment.Id.Id, so a comment without an id fails here
            // before any request is sent.
            HttpRequestMessage requestMessage = requestFactory.Update(comment.Id.Id, request);
            Comment retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);

                }
                retVal = await responseHandler.HandleUpdate(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;

        }

        public async Task<Composite<Comment, TExtension>> UpdateAsync<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            UpdateRequest request = commentAdapter.AdaptToUpdateRequest(comment);
            request.Extension = requestAdapter.AdaptToExtensionRequest<TExtension>(extension);
            HttpRequestMessage requestMessage = requestFactory.Update(comment.Id.Id, request);
            Composite<Comment, TExtension> retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);

                }
                retVal = await responseHandler.HandleUpdate<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;
        }

        public ResultPage<Comment> Get(Criteria<CommentFilter> criteria)
        {
            return GetAsync(criteria).GetAwaiter().GetResult();
        }

        public async Task<ResultPage<Comment>> GetAsync(Criteria<CommentFilter> criteria)
        {
            GetByCriteriaRequest request = criteriaAdapter.Adapt(criteria);
            HttpRequestMessage requestMessage = requestFactory.GetByCriteria(request);
            ResultPage<Comment> retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                // The caller's page info is handed on so the returned page can be built to match
                // the requested paging.
                retVal = await responseHandler.HandleGetByCriteria(responseMessage, criteria.PageInfo).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;
        }

        public ResultPage<Composite<Comment, TExtension>> Get<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria) where TExtension : class
        {
            return GetAsync<TExtension>(criteria).GetAwaiter().GetResult();
        }

        public async Task<ResultPage<Composite<Comment, TExtension>>> GetAsync<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria) where TExtension : class
        {
            GetByCriteriaRequest request = criteriaAdapter.Adapt<TExtension>(criteria);
            HttpRequestMessage requestMessage = requestFactory.GetByCriteria(request);
            ResultPage<Composite<Comment, TExtension>> retVal = null;
            HttpResponseMessage responseMessage = null;
            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                retVal = await responseHandler.HandleGetByCriteria<TExtension>(responseMessage, criteria.PageInfo).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
            return retVal;
        }

        public void Remove(CommentId id)
        {
            RemoveAsync(id).GetAwaiter().GetResult();
        }

        public async Task RemoveAsync(CommentId id)
        {
            // The id is passed as its string form; the route needs a non-blank id.
            HttpRequestMessage requestMessage = requestFactory.Remove(id.ToString());
            HttpResponseMessage responseMessage = null;

            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    throw new SocialCommunicationException(ex);
                }
                await responseHandler.HandleRemove(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                responseMessage?.Dispose();
            }
        }
    }
}
