using System;

namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// The exception that is thrown when an invalid comment is detected.
    /// </summary>
    public class InvalidCommentException : Exception
    {
        /// <summary>
        /// Without a code the error is UNKNOWN; validation here always passes a specific code.
        /// </summary>
        public InvalidCommentException()
        {
            ErrorCode = InvalidCommentErrorCode.UNKNOWN;
        }

        public InvalidCommentException(InvalidCommentErrorCode errorCode)
        {
            ErrorCode = errorCode;
        }

        public InvalidCommentErrorCode ErrorCode { get; private set; }
    }
}
