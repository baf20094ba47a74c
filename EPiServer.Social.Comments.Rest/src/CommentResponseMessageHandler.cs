/*
 * Turns HTTP replies from the comments service into client results. Every Handle method first runs
 * the inherited WasUnsuccessful check on the reply and, if it reports failure, awaits
 * HandleUnsuccessful. It then reads the body through the inherited responseMessageAdapter as a
 * CommentResponse or a paged response and hands it to CommentAdapter. Generic overloads return
 * comment-extension composites, non-generic ones plain comments, and HandleRemove only checks the
 * status. The HandleUnsuccessful override turns a 404 into CommentDoesNotExistException and leaves
 * other failures to the base handler.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Formatting;
using System.Threading.Tasks;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Common.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Reads service replies for comment operations and turns them into comment objects or errors.
    /// </summary>
    public class CommentResponseMessageHandler : ResponseMessageHandler
    {
        /// <summary>
        /// One adapter per handler, shared by all Handle methods; it keeps no per-reply data.
        /// </summary>
        private readonly CommentAdapter commentAdapter;

        public CommentResponseMessageHandler()
        {
            this.commentAdapter = new CommentAdapter();
        }

        public async Task<Composite<Comment, TExtension>> HandleAdd<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            // The body is read only after the status check, so a 404 surfaces as
            // CommentDoesNotExistException rather than as a failure to read a CommentResponse.
            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Comment> HandleAdd(HttpResponseMessage httpResponseMessage)
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.Adapt(commentResponse);
        }

        public async Task<Comment> HandleUpdate(HttpResponseMessage httpResponseMessage)
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.Adapt(commentResponse);
        }

        public async Task<Composite<Comment, TExtension>> HandleUpdate<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Composite<Comment, TExtension>> HandleGetById<TExtension>(HttpResponseMessage httpResponseMessage) where TExtension : class
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            // The composite's extension is null when the reply carries no extension, so callers
            // must allow for a comment without one.
            return this.commentAdapter.AdaptToComposite<TExtension>(commentResponse);
        }

        public async Task<Comment> HandleGetById(HttpResponseMessage httpResponseMessage)
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var commentResponse = await this.responseMessageAdapter.Adapt<CommentResponse>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.Adapt(commentResponse);
        }

        /// <summary>
        /// No body is read: a successful removal yields nothing, and a failed one goes through the
        /// same 404 handling as the other calls.
        /// </summary>
        public async Task HandleRemove(HttpResponseMessage httpResponseMessage)
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }
        }

        public async Task<ResultPage<Composite<Comment, TExtension>>> HandleGetByCriteria<TExtension>(HttpResponseMessage httpResponseMessage, PageInfo pageInfo) where TExtension : class
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            // The reply is read as a page of CommentResponse; the caller's pageInfo is passed
            // along because the result page takes its paging from the request, not from the reply.
            var pageOfCommentResponses = await this.responseMessageAdapter.Adapt<PagedResponse<CommentResponse>>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.Adapt<TExtension>(pageOfCommentResponses, pageInfo);
        }

        public async Task<ResultPage<Comment>> HandleGetByCriteria(HttpResponseMessage httpResponseMessage, PageInfo pageInfo)
        {
            if (this.WasUnsuccessful(httpResponseMessage))
            {
                await this.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
            }

            var pageOfCommentResponses = await this.responseMessageAdapter.Adapt<PagedResponse<CommentResponse>>(httpResponseMessage).ConfigureAwait(false);
            return this.commentAdapter.Adapt(pageOfCommentResponses, pageInfo);
        }

        /// <summary>
        /// Overrides the base failure handling for every Handle method here, including searches, so
        /// a 404 from any comment call is reported as a missing comment.
        /// </summary>
        public override async Task HandleUnsuccessful(HttpResponseMessage httpResponseMessage)
        {
            if (httpResponseMessage.StatusCode == HttpStatusCode.NotFound)
            {
                throw new CommentDoesNotExistException("The comment does not exist");
            }

            // Statuses other than 404 are left entirely to the base handler.
            await base.HandleUnsuccessful(httpResponseMessage).ConfigureAwait(false);
        }

    }
}
