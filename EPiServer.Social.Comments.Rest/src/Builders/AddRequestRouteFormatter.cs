/*
 * Produces the fixed route for adding comments, which is the comments collection route.
 */
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest.Builders
{
    /// <summary>
    /// Adds post to the comments collection route, with no id or query string.
    /// </summary>
    public class AddRequestRouteFormatter : RouteFormatter
    {
        public override string Build()
        {
            return RouteFormat.Comments;
        }
    }
}
