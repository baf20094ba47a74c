/*
 * Declares a contract whose methods each turn comment operation inputs into an HttpRequestMessage
 * returned to the caller.
 */
using System.Net.Http;

namespace EPiServer.Social.Comments.Rest.Contracts
{
    /// <summary>
    /// Creates the HTTP request for each repository operation; the repository disposes every
    /// message it gets from here once the call ends.
    /// </summary>
    public interface ICommentRequestFactory
    {
        HttpRequestMessage Add(AddRequest addRequest);
        HttpRequestMessage GetByCriteria(GetByCriteriaRequest getByCriteriaRequest);
        HttpRequestMessage GetById(GetByIdRequest getByIdRequest);
        HttpRequestMessage Remove(string id);
        /// <summary>
        /// Takes the target comment's ID apart from the update payload.
        /// </summary>
        HttpRequestMessage Update(string commentId, UpdateRequest updateRequest);
    }
}
