using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{

    /// <summary>
    /// Enumerates the various levels of the visibility criteria.
    /// </summary>
    public enum Visibility 
    {
        All,
        Visible,
        NotVisible
    }

    /// <summary>
    /// A fresh filter matches only visible comments and leaves parent, ancestor and author empty
    /// rather than null.
    /// </summary>
    public class CommentFilter
    {
        public CommentFilter()
        {
            Parent = Reference.Empty;
            Ancestor = Reference.Empty;
            // Visible is the default, so hidden comments are left out unless a caller asks for All
            // or NotVisible.
            Visibility = Visibility.Visible;
            Author = Reference.Empty;
        }

        public Visibility Visibility { get; set; }

        /// <summary>
        /// References the parent in which Comments are associated. More than one name-spaced
        /// parent classes*(ie. Content) can exist however only one parent can be
        /// queried per CommentFilter.
        /// </summary>
        public Reference Parent { get; set; }

        /// <summary>
        /// References an ancestor in which associated Comments were added to.
        /// </summary>
        public Reference Ancestor { get; set; }

        /// <summary>
        /// A filter for who made a comment.
        /// </summary>
        public Reference Author { get; set; }
    }
}
