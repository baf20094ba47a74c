/*
 * Exposes create, read, update and delete operations for comments, each in a blocking and a
 * task-returning form, with variants that pair a comment with a caller-defined extension object.
 * Every blocking method calls its async twin and waits on it. Every async method first passes its
 * input through the shared CommentValidation strategy. Only then does it hand that same input to
 * the injected repository, returning the repository's task as-is.
 */
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using System;
using System.Threading.Tasks;

namespace EPiServer.Social.Comments
{
    /// <summary>
    /// Encapsulates basic CRUD operations for comments
    /// </summary>
    public class CommentService : ICommentService
    {
        /// <summary>
        /// Receives every call once validation has passed; it is set once in the constructor and
        /// never reassigned, so it is never null afterwards.
        /// </summary>
        private readonly ICommentRepository commentRepository;

        /// <summary>
        /// Backing field for CommentValidation; it stays null until the property getter first runs
        /// or a value is assigned.
        /// </summary>
        private CommentValidation validationStrategy;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commentRepository">An object to access the repository where comments persist</param>
        /// <exception cref="ArgumentNullException">if <paramref name="commentRepository"/> is <code>null</code></exception>
        public CommentService(ICommentRepository commentRepository)
        {
            // Rejecting null here means no method below needs to check the repository before using
            // it.
            if (null == commentRepository)
            {
                throw new ArgumentNullException("commentRepository");
            }
            this.commentRepository = commentRepository;
        }

        /// <summary>
        /// Gets or sets validation strategy for comment-related objects before sending it to the repository
        /// </summary>
        public CommentValidation CommentValidation
        {
            get
            {
                // Creates a default strategy on first read. Assigning null through the setter
                // makes the next read build a fresh default, so callers never receive null.
                return validationStrategy ?? (validationStrategy = new CommentValidation());
            }

            set
            {
                validationStrategy = value;
            }
        }

        #region Get

        /// <inheritdoc/>
        public ResultPage<Comment> Get(Criteria<CommentFilter> criteria)
        {
            // GetAwaiter().GetResult() blocks the calling thread until the task finishes and
            // rethrows the original exception instead of wrapping it in an AggregateException;
            // every blocking wrapper below relies on the same pattern.
            return GetAsync(criteria).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<ResultPage<Comment>> GetAsync(Criteria<CommentFilter> criteria)
        {
            // Because this method is not marked async, an exception from validation is thrown
            // straight to the caller rather than carried inside a returned task, and the
            // repository is never called.
            CommentValidation.Validate(criteria);

            return commentRepository.GetAsync(criteria);
        }
        #endregion Get

        #region GetWithExtension

        /// <inheritdoc/>
        public ResultPage<Composite<Comment, TExtension>> Get<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
            where TExtension : class
        {
            return GetAsync(criteria).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<ResultPage<Composite<Comment, TExtension>>> GetAsync<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
            where TExtension : class
        {
            CommentValidation.Validate(criteria);
            return commentRepository.GetAsync(criteria);
        }
        #endregion GetWithExtension

        #region GetById

        /// <inheritdoc/>
        public Comment Get(CommentId id)
        {
            return GetAsync(id).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Comment> GetAsync(CommentId id)
        {
            CommentValidation.Validate(id);

            return commentRepository.GetAsync(id);
        }
        #endregion GetById

        #region GetByIdWithExtension

        /// <inheritdoc/>
        public Composite<Comment, TExtension> Get<TExtension>(CommentId id)
            where TExtension : class
        {
            // The explicit type argument is required here: with only a CommentId parameter, the
            // compiler cannot infer TExtension.
            return GetAsync<TExtension>(id).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Composite<Comment, TExtension>> GetAsync<TExtension>(CommentId id)
            where TExtension : class
        {
            CommentValidation.Validate(id);

            return commentRepository.GetAsync<TExtension>(id);
        }
        #endregion GetByIdWithExtension

        #region Add

        /// <inheritdoc/>
        public Comment Add(Comment comment)
        {
            return AddAsync(comment).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Comment> AddAsync(Comment comment)
        {
            CommentValidation.ValidateForAdd(comment);

            return commentRepository.AddAsync(comment);
        }
        #endregion Add

        #region AddWithExtension

        /// <inheritdoc/>
        public Composite<Comment, TExtension> Add<TExtension>(Comment comment, TExtension extension)
            where TExtension : class
        {
            return AddAsync(comment, extension).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Composite<Comment, TExtension>> AddAsync<TExtension>(Comment comment, TExtension extension)
            where TExtension : class
        {
            // The comment and its extension are validated together before either reaches the
            // repository.
            CommentValidation.ValidateForAdd(comment, extension);

            return commentRepository.AddAsync(comment, extension);
        }
        #endregion AddWithExtension

        #region Update

        /// <inheritdoc/>
        public Comment Update(Comment comment)
        {
            return UpdateAsync(comment).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Comment> UpdateAsync(Comment comment)
        {
            // ValidateForUpdate runs before comment.Id is read, so checks on the comment itself
            // come first; the Id is then checked by the same rule that guards Get and Remove.
            CommentValidation.ValidateForUpdate(comment);
            CommentValidation.Validate(comment.Id);

            return commentRepository.UpdateAsync(comment);
        }

        #endregion Update

        #region UpdateWithExtension

        /// <inheritdoc/>
        public Composite<Comment, TExtension> Update<TExtension>(Comment comment, TExtension extension)
            where TExtension : class
        {
            return UpdateAsync(comment, extension).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task<Composite<Comment, TExtension>> UpdateAsync<TExtension>(Comment comment, TExtension extension)
            where TExtension : class
        {
            CommentValidation.ValidateForUpdate(comment, extension);
            CommentValidation.Validate(comment.Id);

            return commentRepository.UpdateAsync(comment, extension);
        }
        #endregion UpdateWithExtension

        #region Remove

        /// <inheritdoc/>
        public void Remove(CommentId id)
        {
            // Blocks until removal finishes; there is no result to return, but failures still
            // surface as exceptions on the calling thread.
            RemoveAsync(id).GetAwaiter().GetResult();
        }

        /// <inheritdoc/>
        public Task RemoveAsync(CommentId id)
        {
            CommentValidation.Validate(id);

            return commentRepository.RemoveAsync(id);
        }
        #endregion Remove
    }
}
