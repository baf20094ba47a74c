/*
 * Implements the comment repository by sending each operation to a remote service over HTTP. Every
 * call follows one path: an adapter turns the domain comment, id or criteria into a request
 * contract, the request factory turns that contract into an HttpRequestMessage, the shared
 * HttpClient sends it, and the response handler converts the reply into the returned value. Only
 * failures raised while sending are wrapped in SocialCommunicationException, while errors from the
 * adapters, the factory or the handler pass through unchanged. Each synchronous method blocks on
 * its asynchronous twin, and each async method disposes the request and any response before
 * returning.
 */
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// All collaborators are fields set once in the constructor and shared by every call on this
    /// instance.
    /// </summary>
    public partial class HttpCommentRepository : ICommentRepository
    {
        private CommentAdapter commentAdapter;
        private ICommentRequestFactory requestFactory;
        /// <summary>
        /// Created once from the factory and reused for every request, and the repository never
        /// disposes it. The factory builds relative routes, so this client needs a base address for
        /// SendAsync to resolve them.
        /// </summary>
        private HttpClient httpClient;
        private ExtensionRequestAdapter requestAdapter;
        private ExtensionResponseAdapter extensionResponseAdapter;
        private ResponseMessageAdapter responseMessageAdapter;
        private CommentResponseMessageHandler responseHandler;
        private CriteriaAdapter criteriaAdapter;

        /// <summary>
        /// Only the HTTP client and the request factory come from outside. The adapters and the
        /// response handler are built here, so callers cannot replace them.
        /// </summary>
        public HttpCommentRepository(IHttpClientFactory httpClientFactory, ICommentRequestFactory requestFactory)
        {
            httpClient = httpClientFactory.Create();
            commentAdapter = new CommentAdapter();
            this.requestFactory = requestFactory;
            requestAdapter = new ExtensionRequestAdapter();
            extensionResponseAdapter = new ExtensionResponseAdapter();
            responseMessageAdapter = new ResponseMessageAdapter();
            responseHandler = new CommentResponseMessageHandler();
            criteriaAdapter = new CriteriaAdapter();
        }

        /// <summary>
        /// Blocks until AddAsync finishes. GetAwaiter().GetResult() rethrows the original
        /// exception, such as SocialCommunicationException, rather than an AggregateException. The
        /// ConfigureAwait(false) calls in the async method let its continuations run without the
        /// caller's synchronization context, which this blocking wait would otherwise hold.
        /// </summary>
        public Comment Add(Comment comment)
        {            
            return AddAsync(comment).GetAwaiter().GetResult();
        }

        public async Task<Comment> AddAsync(Comment comment)
        {
            // Conversion happens before the try block. If the adapter or the factory throws, no
            // message exists yet and there is nothing to dispose.
            var addRequest = commentAdapter.Adapt(comment);
            var requestMessage = requestFactory.Add(addRequest);
            Comment returnComment = null;
            HttpResponseMessage responseMessage = null;

            try
            {
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    // Only failures of the send itself are wrapped, such as a refused connection
                    // or a timeout cancellation. In that case responseMessage stays null.
                    throw new SocialCommunicationException(ex);
                }

                // Turning the reply into a Comment is left to the handler. Any exception it raises
                // is not wrapped and reaches the caller after the finally block runs.
                returnComment = await responseHandler.HandleAdd(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                // The request is always disposed, which also releases its JSON content. The
                // response is disposed only when SendAsync returned one, because it stays null
                // when sending threw.
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            // This value is returned only after both messages are disposed, so the awaited handler
            // must have finished reading the body before this point.
            return returnComment;
        }

        public async Task<Composite<Comment, TExtension>> AddAsync<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            var addRequest = commentAdapter.Adapt(comment);
            // The extension is adapted separately and attached to the add request. The comment and
            // its extension therefore travel in one JSON body and one round trip.
            addRequest.Extension = requestAdapter.AdaptToExtensionRequest<TExtension>(extension);
            var requestMessage = requestFactory.Add(addRequest);
            Composite<Comment, TExtension> returnComment = null;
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

                // The generic handler overload produces the Composite of the comment and its
                // TExtension data that this method returns.
                returnComment = await responseHandler.HandleAdd<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnComment;
        }

        /// <summary>
        /// Uses the same blocking pattern as Add, applied to the overload that carries an
        /// extension.
        /// </summary>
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
            // The id becomes a get-by-id contract. The factory then builds a GET on the comment
            // route from that contract's Id and ExtensionType.
            var getByIdRequest = commentAdapter.AdaptToGetByIdRequest(id);
            var requestMessage = requestFactory.GetById(getByIdRequest);
            Comment returnComment = null;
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

                returnComment = await responseHandler.HandleGetById(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnComment;
        }

        public async Task<Composite<Comment, TExtension>> GetAsync<TExtension>(CommentId id) where TExtension : class
        {
            // The TExtension type argument is passed to the adapter, and the factory places the
            // resulting ExtensionType on the GET route.
            var getByIdRequest = commentAdapter.AdaptToGetByIdRequest<TExtension>(id);
            var requestMessage = requestFactory.GetById(getByIdRequest);
            Composite<Comment, TExtension> returnComment = null;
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

                returnComment = await responseHandler.HandleGetById<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnComment;
        }

        public Comment Update(Comment comment)
        {
            return UpdateAsync(comment).GetAwaiter().GetResult();
        }

        public Composite<Comment, TExtension> Update<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            return UpdateAsync<TExtension>(comment, extension).GetAwaiter().GetResult();
        }

        public async Task<Comment> UpdateAsync(Comment comment)
        {
            var updateRequest = commentAdapter.AdaptToUpdateRequest(comment);
            // The route id is taken from the comment's own Id, while the body carries the update
            // contract. The factory sends them together as a PUT.
            var requestMessage = requestFactory.Update(comment.Id.Id, updateRequest);
            Comment returnComment = null;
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

                returnComment = await responseHandler.HandleUpdate(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnComment;
        }

        public async Task<Composite<Comment, TExtension>> UpdateAsync<TExtension>(Comment comment, TExtension extension) where TExtension : class
        {
            var updateRequest = commentAdapter.AdaptToUpdateRequest(comment);
            // As with adding, the extension travels inside the same update body.
            updateRequest.Extension = requestAdapter.AdaptToExtensionRequest<TExtension>(extension);
            var requestMessage = requestFactory.Update(comment.Id.Id, updateRequest);
            Composite<Comment, TExtension> returnComment = null;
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

                returnComment = await responseHandler.HandleUpdate<TExtension>(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnComment;
        }

        public ResultPage<Comment> Get(Criteria<CommentFilter> criteria)
        {
            return GetAsync(criteria).GetAwaiter().GetResult();
        }

        public async Task<ResultPage<Comment>> GetAsync(Criteria<CommentFilter> criteria)
        {
            // The criteria adapter folds the filter, paging and sort into one GetByCriteria
            // contract. The factory then encodes that contract entirely in the route of a GET
            // request.
            var getRequest = criteriaAdapter.Adapt(criteria);

            var requestMessage = requestFactory.GetByCriteria(getRequest);
            ResultPage<Comment> returnResult = null;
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

                // The handler receives the caller's PageInfo along with the response and uses both
                // to build the ResultPage.
                returnResult = await responseHandler.HandleGetByCriteria(responseMessage, criteria.PageInfo).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnResult;
        }

        public ResultPage<Composite<Comment, TExtension>> Get<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria) where TExtension : class
        {
            return GetAsync(criteria).GetAwaiter().GetResult();
        }

        public async Task<ResultPage<Composite<Comment, TExtension>>> GetAsync<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria) where TExtension : class
        {
            // CompositeCriteria carries TExtension, so the contract it produces can hold the
            // extension filter and extension type that the factory adds to the route.
            var getRequest = criteriaAdapter.Adapt(criteria);

            var requestMessage = requestFactory.GetByCriteria(getRequest);
            ResultPage<Composite<Comment, TExtension>> returnResult = null;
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

                returnResult = await responseHandler.HandleGetByCriteria<TExtension>(responseMessage, criteria.PageInfo).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Blocks on RemoveAsync. There is no result to return.
        /// </summary>
        public void Remove(CommentId id)
        {
            RemoveAsync(id).GetAwaiter().GetResult();
        }

        public async Task RemoveAsync(CommentId id)
        {
            // Unlike Update, the route id here comes from id.ToString(). The route formatter
            // rejects a null, empty or whitespace value with ArgumentNullException outside the try
            // block, before anything is sent.
            var requestMessage = requestFactory.Remove(id.ToString());
            HttpResponseMessage responseMessage = null;
            try
            {                
                try
                {
                    responseMessage = await httpClient.SendAsync(requestMessage).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    throw new SocialCommunicationException(e);
                }

                // The handler is awaited even though nothing is returned, so any exception it
                // raises for this response reaches the caller.
                await responseHandler.HandleRemove(responseMessage).ConfigureAwait(false);
            }
            finally
            {
                requestMessage.Dispose();
                if (responseMessage != null)
                {
                    responseMessage.Dispose();
                }
            }
        }
    }
}
