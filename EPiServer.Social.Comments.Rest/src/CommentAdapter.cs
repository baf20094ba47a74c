/*
 * Converts between the client's comment objects and the REST contracts in both directions.
 * Comments become add or update request bodies, and comment ids become get-by-id requests. Comment
 * responses become comments, comment-plus-extension composites or result pages. Extension payloads
 * go to a single ExtensionResponseAdapter created with the instance, and the paged overloads reuse
 * the single-item conversions for each result.
 */
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Common.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Converts between comment domain objects and the request and response contracts used by the
    /// commenting service.
    /// </summary>
    public class CommentAdapter
    {
        /// <summary>
        /// Held for the lifetime of the adapter and used only when a response actually carries an
        /// extension.
        /// </summary>
        private readonly ExtensionResponseAdapter extensionResponseAdapter;

        public CommentAdapter()
        {
            this.extensionResponseAdapter = new ExtensionResponseAdapter();
        }

        /// <summary>
        /// Builds the body for adding a comment. The id, creation time and ancestry are not sent.
        /// </summary>
        public AddRequest Adapt(Comment comment)
        {
            // Parent and Author must be non-null because their members are read directly; a null,
            // empty or whitespace author id is sent as an empty string, e.g. Id "  " becomes "".
            return new AddRequest
            {
                Parent = comment.Parent.ToString(),
                Author = string.IsNullOrWhiteSpace(comment.Author.Id) ? "" : comment.Author.Id,
                IsVisible = comment.IsVisible,
                Body = comment.Body
            };
        }

        /// <summary>
        /// Only visibility and body are sent on update. The target comment is identified by the
        /// route, not this body.
        /// </summary>
        public UpdateRequest AdaptToUpdateRequest(Comment comment)
        {
            // Only visibility and body are sent; parent, author and id are not part of this
            // contract.
            return new UpdateRequest()
            {
                IsVisible = comment.IsVisible,
                Body = comment.Body
            };
        }

        public GetByIdRequest AdaptToGetByIdRequest(CommentId id)
        {
            return new GetByIdRequest()
            {
                Id = id.Id,
                ExtensionType = null                          
            };
        }
         /// <summary>
         /// Asks for the extension by the type's full name, e.g. a TExtension of Ns.Rating sends
         /// "Ns.Rating"; the non-generic overload leaves ExtensionType null.
         /// </summary>
         public GetByIdRequest AdaptToGetByIdRequest<TExtension>(CommentId id)
        {
            return new GetByIdRequest()
            {
                Id = id.Id,
                ExtensionType = typeof(TExtension).FullName
            };
        }

        /// <summary>
        /// Rebuilds a comment from a service reply. This is the reverse of the request mapping, so
        /// a blank author id becomes Reference.Empty.
        /// </summary>
        public Comment Adapt(CommentResponse commentResponse)
        {
            var id = CommentId.Create(commentResponse.Id);
            var parent = Reference.Create(commentResponse.Parent);
            // Mirrors the add mapping: a blank author string turns back into Reference.Empty
            // instead of a reference with an empty id.
            var author = string.IsNullOrWhiteSpace(commentResponse.Author) ? Reference.Empty : Reference.Create(commentResponse.Author);
            var body = commentResponse.Body;
            var isVisible = commentResponse.IsVisible;
            var ancestors = commentResponse.Ancestors.Select(x => Reference.Create(x));
            var created = commentResponse.Created;
            var hasChildren = commentResponse.HasChildren;
            var hasVisibleChildren = commentResponse.HasVisibleChildren;

            return new Comment(id, parent, author, body, isVisible, ancestors, created, hasChildren, hasVisibleChildren);
        }

        public Composite<Comment, TExtension> AdaptToComposite<TExtension>(CommentResponse response) where TExtension : class
        {
            var comment = Adapt(response);

            // TExtension is constrained to class, so the extension stays null when the response
            // has none.
            TExtension extension = default(TExtension);

            if (this.HasExtension(response))
            {
                extension = this.extensionResponseAdapter.AdaptFromExtensionResponse<TExtension>(response.Extension);
            }

            return new Composite<Comment, TExtension>(comment, extension);
        }

        public ResultPage<Composite<Comment, TExtension>> Adapt<TExtension>(PagedResponse<CommentResponse> pageOfCommentResponses, PageInfo criteriaPageInfo) where TExtension : class
        {
            var comments = pageOfCommentResponses.Results.Select(this.AdaptToComposite<TExtension>);

            var totalCount = pageOfCommentResponses.TotalCount;
            var hasMore = pageOfCommentResponses.HasMore;

            // Page info comes from the caller's criteria, not from the reply; only TotalCount and
            // HasMore are read from the response.
            return new ResultPage<Composite<Comment, TExtension>>(comments, totalCount, criteriaPageInfo, hasMore);
        }

        public ResultPage<Comment> Adapt(PagedResponse<CommentResponse> pageOfCommentResponses, PageInfo criteriaPageInfo)
        {
            var comments = pageOfCommentResponses.Results.Select(this.Adapt);

            var totalCount = pageOfCommentResponses.TotalCount;
            var hasMore = pageOfCommentResponses.HasMore;

            return new ResultPage<Comment>(comments, totalCount, criteriaPageInfo, hasMore);
        }
        private bool HasExtension(CommentResponse response)
        {
            return response.Extension != null;
        }
    }
}
