using System.Threading.Tasks;
using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{
    /// <summary>
    /// The interface which defines the repositories for the comment.
    /// </summary>
    public interface ICommentRepository
    {
        /// <summary>
        /// Creates/Adds a comment.
        /// </summary>
        /// <param name="comment">The comment to create.</param>
        Comment Add(Comment comment);

        /// <summary>
        /// Creates/Adds a comment and extension object.
        /// </summary>
        /// <param name="comment">The comment to create.</param>
        /// <param name="extension">The extension object to provide an additional context to the comment.</param>
        Composite<Comment, TExtension> Add<TExtension>(Comment comment, TExtension extension)
            where TExtension : class;

        /// <summary>
        /// Gets a comment.
        /// </summary>
        /// <param name="id">The comment id to retrieve.</param>
        Comment Get(CommentId id);

        /// <summary>
        /// Gets a comment along with its extension object.
        /// </summary>
        /// <param name="id">The comment id to retrieve.</param>
        /// <returns>The comment associated with the comment id and extension object.</returns>
        Composite<Comment, TExtension> Get<TExtension>(CommentId id)
            where TExtension : class;

        /// <summary>
        /// Gets a list of comments based on the criteria.
        /// </summary>
        /// <param name="criteria">The criteria is used to filter the comments based on a variety of fields.</param>
        /// <returns>A ResultPage of comments based on the provided criteria.</returns>
        ResultPage<Comment> Get(Criteria<CommentFilter> criteria);

        /// <summary>
        /// Gets a list of comments with their extension objects based on the criteria.
        /// </summary>
        /// <param name="criteria">The criteria is used to filter the comments based on a variety of fields.</param>
        /// <returns>A ResultPage of composites based on the provided criteria.</returns>
        ResultPage<Composite<Comment, TExtension>> Get<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
            where TExtension : class;

        /// <summary>
        /// Updates a previously created comment.
        /// </summary>
        /// <param name="comment">A comment that has already been created.</param>
        Comment Update(Comment comment);

        /// <summary>
        /// Updates a previously created comment and extension object.
        /// </summary>
        /// <param name="comment">A comment that has already been created.</param>
        /// <param name="extension">An already existing extension object.</param>
        Composite<Comment, TExtension> Update<TExtension>(Comment comment, TExtension extension)
            where TExtension : class;

        /// <summary>
        /// Removes a comment that already exists.
        /// </summary>
        /// <param name="id">The comment to remove.</param>
        void Remove(CommentId id);

        /// <summary>
        /// Creates/Adds a comment asynchronously.
        /// </summary>
        /// <param name="comment">The comment to create.</param>
        Task<Comment> AddAsync(Comment comment);

        /// <summary>
        /// Creates/Adds a comment and extension object asynchronously.
        /// </summary>
        /// <param name="comment">The comment to create.</param>
        /// <param name="extension">The extension object to provide an additional context to the comment.</param>
        Task<Composite<Comment, TExtension>> AddAsync<TExtension>(Comment comment, TExtension extension)
            where TExtension : class;

        /// <summary>
        /// Gets a comment asynchronously.
        /// </summary>
        /// <param name="id">The comment id to retrieve.</param>
        Task<Comment> GetAsync(CommentId id);

        /// <summary>
        /// Gets a comment along with its extension object asynchronously.
        /// </summary>
        /// <param name="id">The comment id to retrieve.</param>
        /// <returns>The comment associated with the comment id and extension object.</returns>
        Task<Composite<Comment, TExtension>> GetAsync<TExtension>(CommentId id)
            where TExtension : class;

        /// <summary>
        /// Gets a list of comments based on the criteria asynchronously.
        /// </summary>
        /// <param name="criteria">The criteria is used to filter the comments based on a variety of fields.</param>
        /// <returns>A ResultPage of comments based on the provided criteria.</returns>
        Task<ResultPage<Comment>> GetAsync(Criteria<CommentFilter> criteria);

        /// <summary>
        /// Gets a list of comments with their extension objects based on the criteria asynchronously.
        /// </summary>
        /// <param name="criteria">The criteria is used to filter the comments based on a variety of fields.</param>
        /// <returns>A ResultPage of composites based on the provided criteria.</returns>
        Task<ResultPage<Composite<Comment, TExtension>>> GetAsync<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
            where TExtension : class;

        /// <summary>
        /// Updates a previously created comment asynchronously.
        /// </summary>
        /// <param name="comment">A comment that has already been created.</param>
        Task<Comment> UpdateAsync(Comment comment);

        /// <summary>
        /// Updates a previously created comment and extension object asynchronously.
        /// </summary>
        /// <param name="comment">A comment that has already been created.</param>
        /// <param name="extension">An already existing extension object.</param>
        Task<Composite<Comment, TExtension>> UpdateAsync<TExtension>(Comment comment, TExtension extension)
            where TExtension : class;

        /// <summary>
        /// Removes a comment that already exists asynchronously.
        /// </summary>
        /// <param name="id">The comment to remove.</param>
        Task RemoveAsync(CommentId id);
    }
}
