using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Common.Rest.Contracts;
using EPiServer.Social.Comments.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Reads service replies for comment operations and turns them into comment objects or errors.
    /// </summary>
    public class CommentResponseMessageHandler : ResponseMessageHandler
    {
        private readonly CommentAdapter commentAdapter;

        public CommentResponseMessageHandler()
        {
            commentAdapter = new CommentAdapter();
        }

        /// <summary>
        /// A 404 reply always means the requested comment was not found. It becomes a
        /// CommentDoesNotExistException before the base handler sees it.
        /// </summary>
        public override async Task HandleUnsuccessful(HttpResponseMessage httpResponseMessage)
        {
            // This check must come before the base call. Otherwise a missing comment would surface
            // as the base handler's generic error.
            if (httpResponseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                throw new CommentDoesNotExistException("The comment does not exist");
            }
            // Every status other than 404 is handled by the shared base logic.
            await base.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
        }

        /// <summary>
        /// Every handler below checks the reply status before reading the body, so error replies
        /// are routed to HandleUnsuccessful rather than parsed as comments.
        /// </summary>
        public async Task<Composite<Comment, TExtension>> HandleAdd<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            // The reply body is parsed as a single comment contract.
            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
          
            // The generic handlers return the comment paired with any extension data. The plain
            // ones return only the comment.
            return commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Comment> HandleAdd(HttpResponseMessage httpResponseMessage)
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);

            return commentAdapter.Adapt(commentResponse);
        }

        public async Task<Comment> HandleUpdate(HttpResponseMessage httpResponseMessage)
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);

            return commentAdapter.Adapt(commentResponse);
        }

        public async Task<Composite<Comment, TExtension>> HandleUpdate<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);

            return commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Composite<Comment, TExtension>> HandleGetById<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);

            return commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Comment> HandleGetById(HttpResponseMessage httpResponseMessage)
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);

            return commentAdapter.Adapt(commentResponse);
        }

        /// <summary>
        /// A successful remove has no reply body to read. Only failures produce an outcome, through
        /// HandleUnsuccessful.
        /// </summary>
        public async Task HandleRemove(HttpResponseMessage httpResponseMessage)
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }  
        }

        /// <summary>
        /// The pageInfo passed in is the one from the original criteria. It is copied onto the
        /// result page, because the reply does not repeat it.
        /// </summary>
        public async Task<ResultPage<Composite<Comment, TExtension>>> HandleGetByCriteria<TExtension>(HttpResponseMessage httpResponseMessage, PageInfo pageInfo) where TExtension : class
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            // Search replies are parsed as a paged list of comment contracts with a total count
            // and a has-more flag.
            var pagedCommentResponse = await responseMessageAdapter.Adapt<PagedResponse<CommentResponse>>(httpResponseMessage).ConfigureAwait(false);
            return commentAdapter.Adapt<TExtension>(pagedCommentResponse, pageInfo);
        }

        public async Task<ResultPage<Comment>> HandleGetByCriteria(HttpResponseMessage httpResponseMessage, PageInfo pageInfo)
        {
            if (WasUnsuccessful(httpResponseMessage))
            {
                await HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var pagedCommentResponse = await responseMessageAdapter.Adapt<PagedResponse<CommentResponse>>(httpResponseMessage).ConfigureAwait(false);
            return commentAdapter.Adapt(pagedCommentResponse, pageInfo);
        }
    }
}
