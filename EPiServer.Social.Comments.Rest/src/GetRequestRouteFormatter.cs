/*
 * Builds comment GET routes through chained calls. ForComment sets an optional id for the path,
 * the With methods add query parameters, and Build joins them. Each setter returns the same
 * instance, so calls can be chained in any order before Build.
 */
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Builds the comments route, with an optional id segment and filter query parameters; each
    /// With method returns this so calls can be chained.
    /// </summary>
    public class GetRequestRouteFormatter : CriteriaRouteFormatter
    {
        private string id;

        public GetRequestRouteFormatter ForComment(string commentId)
        {
            this.id = commentId;
            return this;
        }

        public GetRequestRouteFormatter WithAncestor(string ancestor)
        {
            // Null or empty values are skipped, so the empty strings CriteriaAdapter uses for
            // absent filters would add no parameter; a whitespace-only value is still added.
            if (!string.IsNullOrEmpty(ancestor))
            {
                this.queryString["ancestor"] = ancestor;
            }
            return this;
        }

        public GetRequestRouteFormatter WithVisibility(string visibility)
        {
            if (!string.IsNullOrEmpty(visibility))
            {
                this.queryString["visibility"] = visibility;
            }
            return this;
        }

        public GetRequestRouteFormatter WithParent(string parent)
        {
            if (!string.IsNullOrEmpty(parent))
            {
                this.queryString["parent"] = parent;
            }
            return this;
        }

        public GetRequestRouteFormatter WithAuthor(string author)
        {
            if (!string.IsNullOrEmpty(author))
            {
                this.queryString["author"] = author;
            }
            return this;
        }

        public override string Build()
        {
            string uri = RouteFormat.Comments;

            // Whitespace-only ids are dropped, e.g. ForComment("7") gives "api/comments/7" while
            // ForComment(" ") gives "api/comments".
            if (!string.IsNullOrWhiteSpace(this.id))
            {
                uri += "/" + this.id;
            }

            // The "?" is appended only when at least one parameter was set.
            if (this.queryString.Count > 0)
            {
                uri += "?" + this.queryString.ToString();
            }

            return uri;
        }
    }
}
