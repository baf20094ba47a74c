/*
 * Produces the fixed route for adding comments, which is the comments collection route.
 */
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest.Builders
{
    public class AddRequestRouteFormatter : RouteFormatter
    {
        public override string Build()
        {
            return RouteFormat.Comments;
        }
    }
}
