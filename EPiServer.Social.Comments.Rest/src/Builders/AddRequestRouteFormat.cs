/*
 * Supplies the fixed relative route for adding a comment.
 */
namespace EPiServer.Social.Comments.Rest.Builders
{
    public class AddRequestRouteFormat
    {
        public string Build()
        {
            return "api/comments";
        }
    }
}
