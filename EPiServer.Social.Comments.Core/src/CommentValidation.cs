/*
 * Checks comments, ids and query criteria before they are used, and throws instead of returning a
 * result. The add check needs a non-null comment, a body that is not blank and a non-empty parent;
 * the update check drops the parent rule. The generic overloads run the plain checks first and
 * then add a null test on the extension. Every method is virtual, so a subclass can change any
 * single rule.
 */
using System;
using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{
    public class CommentValidation
    {
        public virtual void ValidateForAdd(Comment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            // A body of only whitespace, such as "  ", fails here with error code COMMENT_EMPTY
            // rather than with an ArgumentException.
            if (string.IsNullOrWhiteSpace(comment.Body))
            {
                throw new InvalidCommentException(InvalidCommentErrorCode.COMMENT_EMPTY);
            }

            // The body is checked first, so a comment with an empty body and no parent reports
            // COMMENT_EMPTY.
            if (Reference.IsNullOrEmpty(comment.Parent))
            {
                throw new ArgumentException("A 'Parent' is required for the comment.");
            }
        }

        /// <summary>
        /// The parent is not required here, so a comment built from only an id and a body passes if
        /// the body has text.
        /// </summary>
        public virtual void ValidateForUpdate(Comment comment)
        {
            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            if (string.IsNullOrWhiteSpace(comment.Body))
            {
                throw new InvalidCommentException(InvalidCommentErrorCode.COMMENT_EMPTY);
            }
        }

        public virtual void Validate(CommentId commentId)
        {
            // CommentId.Empty gives a new instance on each call, so this relies on the overloaded
            // == comparing Id values, not references.
            if (commentId == null || commentId == CommentId.Empty)
            {
                throw new ArgumentException("An 'Id' is required for the comment.");
            }
        }

        public virtual void Validate(CommentId commentId, string type)
        {
            Validate(commentId);

            // IsNullOrEmpty accepts a type of " ", which the body checks above would reject.
            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("A type is required for the comment.");
            }
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. Parent and Ancestor only need to be
        /// non-null, so the Reference.Empty default from CommentFilter passes, and Author and
        /// Visibility are not checked. An offset or size of 0 passes, while -1 throws
        /// InvalidPageInfoException.
        /// </summary>
        public virtual void Validate(Criteria<CommentFilter> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            if (criteria.Filter == null)
            {
                throw new ArgumentNullException("criteria.Filter");
            }

            if (criteria.Filter.Parent == null)
            {
                throw new ArgumentNullException("criteria.Parent");
            }

            if (criteria.Filter.Ancestor == null)
            {
                throw new ArgumentNullException("criteria.Ancestor");
            }

            if (criteria.PageInfo == null)
            {
                throw new ArgumentNullException("criteria.PageInfo");
            }

            if (criteria.PageInfo.PageOffset < 0)
            {
                throw new InvalidPageInfoException("A page offset greater than or equal to 0 is required.");
            }

            if (criteria.PageInfo.PageSize < 0)
            {
                throw new InvalidPageInfoException("A page size greater than or equal to 0 is required.");
            }
        }

        /// <summary>
        /// Repeats the Criteria overload check for check on composite criteria, so a rule changed
        /// in one overload has to be changed in the other to keep them matching.
        /// </summary>
        public virtual void Validate<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
        {
            if (criteria == null)
            {
                throw new ArgumentNullException("criteria");
            }

            if (criteria.Filter == null)
            {
                throw new ArgumentNullException("criteria.Filter");
            }

            if (criteria.Filter.Parent == null)
            {
                throw new ArgumentNullException("criteria.Parent");
            }

            if (criteria.Filter.Ancestor == null)
            {
                throw new ArgumentNullException("criteria.Ancestor");
            }

            if (criteria.PageInfo == null)
            {
                throw new ArgumentNullException("criteria.PageInfo");
            }

            if (criteria.PageInfo.PageOffset < 0)
            {
                throw new InvalidPageInfoException("A page offset greater than or equal to 0 is required.");
            }

            if (criteria.PageInfo.PageSize < 0)
            {
                throw new InvalidPageInfoException("A page size greater than or equal to 0 is required.");
            }
        }

        public virtual void ValidateForAdd<TExtension>(Comment comment, TExtension extension)
        {
            // The comment is checked before the extension, so when both are null the error names
            // "comment".
            ValidateForAdd(comment);

            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }
        }

        public virtual void ValidateForUpdate<TExtension>(Comment comment, TExtension extension)
        {
            // As with add, comment errors win over a null extension.
            ValidateForUpdate(comment);

            if (extension == null)
            {
                throw new ArgumentNullException("extension");
            }
        }
    }   
}
