using System;
using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// Ids are compared by their Id value, so two separately created instances with the same string
    /// are equal.
    /// </summary>
    public class CommentId : Identifier
    {
        CommentId(string id): base(id)
        {
        }

        /// <summary>
        /// Creates a CommentId.
        /// </summary>
        /// <returns>A CommentId.</returns>
        public static CommentId Create()
        {
            // Returns the empty id, not a generated one; an id is expected to be assigned when the
            // comment is stored.
            return Empty;
        }

        /// <summary>
        /// Creates a CommentId with the following id representation.
        /// </summary>
        /// <param name="id">The string representation of a comment id.</param>
        /// <returns>A CommentId.</returns>
        public static CommentId Create(string id)
        {
            return new CommentId(id);
        }

        /// <summary>
        /// Comparison casts to object before checking null so this operator is not called again
        /// recursively.
        /// </summary>
        public static bool operator ==(CommentId a, CommentId b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Id.Equals(b.Id);
        }

        public static bool operator !=(CommentId a, CommentId b)
        {
            // If both are null, or both are same instance, return false.
            if (ReferenceEquals(a, b))
            {
                return false;
            }

            // If one is null, but not both, return true.
            if (((object)a == null) || ((object)b == null))
            {
                return true;
            }

            return !a.Id.Equals(b.Id);
        }

        public override bool Equals(object obj)
        {
            var comment = obj as CommentId;
            return (comment != null) && (Id.Equals(comment.Id));
        }

        public override int GetHashCode()
        {
            // Mixes the base hash with the type name so a CommentId hashes differently from
            // another Identifier holding the same string.
            return string.Format("{0}-{1}", base.GetHashCode(), typeof(CommentId).FullName.GetHashCode()).GetHashCode();
        }

        /// <summary>
        /// Gets a CommentId that represents String.Empty.
        /// </summary>
        public static CommentId Empty
        {
            get
            {
                // Each access builds a new instance, so tests against Empty must use == or Equals,
                // not ReferenceEquals.
                return new CommentId(String.Empty);
            }
        }
    }
}
