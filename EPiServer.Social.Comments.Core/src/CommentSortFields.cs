/*
 * Exposes three shared SortField values, one each for a comment's Id, Created and Author, built
 * once from property expressions on Comment. Each getter returns the same instance on every call.
 */
using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// Provides references to sortable fields for the comment.
    /// </summary>
    public class CommentSortFields
    {
        static readonly SortField idField;
        static readonly SortField createdField;
        static readonly SortField authorField;

        /// <summary>
        /// The runtime runs this once before any member of the class is first used, so the getters
        /// never see unset fields.
        /// </summary>
        static CommentSortFields()
        {
            idField = new SortField(FieldExpressionBuilder<Comment>.Create<CommentId>(c => c.Id));
            createdField = new SortField(FieldExpressionBuilder<Comment>.Create<System.DateTime>(c => c.Created));
            authorField = new SortField(FieldExpressionBuilder<Comment>.Create<Reference>(c => c.Author));
        }

        public static SortField Author
        {
            get { return authorField; }
        }

        public static SortField Created
        {
            get { return createdField; }
        }

        public static SortField Id
        {
            get { return idField; }
        }
    }
}
