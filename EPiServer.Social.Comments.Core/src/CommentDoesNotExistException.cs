using System;

namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// The exception that is thrown when a comment does not exist.
    /// </summary>
    public class CommentDoesNotExistException : Exception
    {
        /// <summary>
        /// Thrown when an operation targets a comment id that has no stored comment.
        /// </summary>
        public CommentDoesNotExistException()
        {
        }

        public CommentDoesNotExistException(string message)
            : base(message)
        {
        }

    }
}
