namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// Enumerates the various Comment related errors.
    /// </summary>
    public enum InvalidCommentErrorCode
    {
        /// <summary>
        /// UNKNOWN is zero, so a default value of this enum means no specific reason was given.
        /// </summary>
        UNKNOWN = 0,
        COMMENT_EMPTY = 1,
        COMMENT_EXCEEDS_MAXLENGTH = 2
    }
}
