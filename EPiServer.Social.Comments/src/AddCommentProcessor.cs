/*
 * Stores a new comment through the injected comment repository, then passes what the repository
 * returns (a comment, or a comment-and-extension composite) to the successor processor and returns
 * the successor's result. In both overloads the repository write comes first, so the next step
 * sees the stored result instead of the caller's input.
 */
using EPiServer.Social.Common;
using EPiServer.Social.Comments.Core;

namespace EPiServer.Social.Comments
{
    public class AddCommentProcessor : Processor<Comment>
    {
        private readonly ICommentRepository commentRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddCommentProcessor"/> class.
        /// </summary>
        public AddCommentProcessor(ICommentRepository commentRepository)
        {
            this.commentRepository = commentRepository;
        }

        /// <summary>
        /// Adds a comment and process the next processor with the added comment.
        /// </summary>
        public override Comment Process(Comment comment)
        {
            var addedComment = commentRepository.Add(comment);
            return Successor.Process(addedComment);
        }

        /// <summary>
        /// Adds a comment with extension and process the next processor with the added comment and its extension.
        /// </summary>
        public override Composite<Comment, TExtension> Process<TExtension>(Composite<Comment, TExtension> composite)
        {
            // The extension is stored with the comment data in the same repository call.
            var addedComposite = commentRepository.Add(composite.Data, composite.Extension);
            return Successor.Process<TExtension>(addedComposite);
        }
    }
}
