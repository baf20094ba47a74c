/*
 * Saves changes to a comment through the injected repository, then hands the repository's result
 * to the successor processor and returns whatever that successor returns. The plain overload
 * passes on the updated comment, and the generic overload passes on the composite returned for the
 * comment data plus its extension.
 */
using EPiServer.Social.Common;
using EPiServer.Social.Comments.Core;

namespace EPiServer.Social.Comments
{
    public class UpdateCommentProcessor : Processor<Comment>
    {
        private ICommentRepository repository;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateCommentProcessor"/> class.
        /// </summary>
        public UpdateCommentProcessor(ICommentRepository repository)
        {
            this.repository = repository;
        }

        /// <summary>
        /// Updates the given comment and process the successor processor with the updated comment.
        /// </summary>
        public override Comment Process(Comment commentToProcess)
        {
            // The successor receives the repository's returned comment, not the argument.
            var comment = repository.Update(commentToProcess);
            return Successor.Process(comment);
        }

        /// <summary>
        /// Updates the given comment with its extension and process the successor processor with the updated comment and its extensions
        /// </summary>
        public override Composite<Comment, TExtension> Process<TExtension>(Composite<Comment, TExtension> compositeToProcess)
        {
            var composite = repository.Update(compositeToProcess.Data, compositeToProcess.Extension);
            return Successor.Process<TExtension>(composite);
        }
    }
}
