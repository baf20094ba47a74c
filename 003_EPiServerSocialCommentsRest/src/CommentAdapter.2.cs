using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common.Rest.Contracts;


namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Converts between comment domain objects and the request and response contracts used by the
    /// commenting service.
    /// </summary>
    public class CommentAdapter
    {
        private readonly ExtensionResponseAdapter extensionResponseAdapter;

        public CommentAdapter()
        {
            extensionResponseAdapter = new ExtensionResponseAdapter();
        }

        /// <summary>
        /// Builds the body for adding a comment. The id, creation time and ancestry are not sent.
        /// </summary>
        public AddRequest Adapt(Comment comment)
        {
            // A blank or whitespace author id is sent as an empty string, so an anonymous comment
            // carries "" rather than spaces.
            return new AddRequest 
            {
                Author = string.IsNullOrWhiteSpace(comment.Author.Id) ? String.Empty : comment.Author.Id,
                Parent = comment.Parent.ToString(),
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
            return new UpdateRequest
            {
                IsVisible = comment.IsVisible,
                Body = comment.Body
            };
        }   

        public GetByIdRequest AdaptToGetByIdRequest(CommentId id)
        {
            // A null extension type asks for the plain comment without extension data.
            return new GetByIdRequest
            {
                Id = id.Id,
                ExtensionType = null                
            };
        }

        public GetByIdRequest AdaptToGetByIdRequest<TExtension>(CommentId id)
        {
            // The full type name of TExtension tells the service which extension data to return
            // with the comment.
            return new GetByIdRequest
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
            CommentId id = CommentId.Create(commentResponse.Id);
            Reference parent = Reference.Create(commentResponse.Parent);
            Reference author = string.IsNullOrWhiteSpace(commentResponse.Author) ? Reference.Empty : Reference.Create(commentResponse.Author);
            string body = commentResponse.Body;
            bool isVisible = commentResponse.IsVisible;
            // Select is deferred, so ancestor references are created only when the comment's
            // ancestors are enumerated.
            IEnumerable<Reference> ancestors = commentResponse.Ancestors.Select(x => Reference.Create(x));
            DateTime created = commentResponse.Created;
            bool hasChildren = commentResponse.HasChildren;
            bool hasVisibleChildren = commentResponse.HasVisibleChildren;         
            return new Comment(id, parent, author, body, isVisible, ancestors, created, hasChildren, hasVisibleChildren);

        }

        /// <summary>
        /// Pairs the comment with its extension data. When the reply has no extension, the
        /// extension stays null because TExtension is a reference type.
        /// </summary>
        public Composite<Comment, TExtension> AdaptToComposite<TExtension>(CommentResponse response) where TExtension : class
        {
            Comment comment = Adapt(response);
            TExtension extension = default(TExtension);

            if (HasExtension(response))
            {
                extension = extensionResponseAdapter.AdaptFromExtensionResponse<TExtension>(response.Extension);
            }

            return new Composite<Comment, TExtension>(comment, extension);
        }

        /// <summary>
        /// Paging position comes from the caller's criteria. Only the total count and the has-more
        /// flag come from the reply.
        /// </summary>
        public ResultPage<Composite<Comment, TExtension>> Adapt<TExtension>(PagedResponse<CommentResponse> pageOfCommentResponses, PageInfo criteriaPageInfo) where TExtension : class
        {
            // Results are adapted lazily, each time the page's results are enumerated.
            var comments = pageOfCommentResponses.Results.Select(AdaptToComposite<TExtension>);
            return new ResultPage<Composite<Comment, TExtension>>(comments, pageOfCommentResponses.TotalCount, criteriaPageInfo, pageOfCommentResponses.HasMore);
        }

        public ResultPage<Comment> Adapt(PagedResponse<CommentResponse> pageOfCommentResponses, PageInfo criteriaPageInfo)
        {
            var comments = pageOfCommentResponses.Results.Select(Adapt);
            return new ResultPage<Comment>(comments, pageOfCommentResponses.TotalCount, criteriaPageInfo, pageOfCommentResponses.HasMore);
        }

        private bool HasExtension(CommentResponse response)
        {
            return response.Extension != null;
        }
    }
}
