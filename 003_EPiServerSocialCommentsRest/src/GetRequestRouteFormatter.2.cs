using System;
using EPiServer.Social.Common.Rest;
using Microsoft.AspNetCore.Http;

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
            id = commentId;
            return this;
        }

        public GetRequestRouteFormatter WithAncestor(string ancestor)
        {
            // Null or empty values add no parameter, and setting a key again replaces the earlier
            // value instead of adding a duplicate.
            if (!String.IsNullOrEmpty(ancestor))
                queryString["ancestor"] = ancestor;

            return this;
        }

        public GetRequestRouteFormatter WithVisibility(string visibility)
        {
            if (!String.IsNullOrEmpty(visibility))
                queryString["visibility"] = visibility;

            return this;
        }

        public GetRequestRouteFormatter WithParent(string parent)
        {
            if (!String.IsNullOrEmpty(parent))
                queryString["parent"] = parent;

            return this;
        }

        public GetRequestRouteFormatter WithAuthor(string author)
        {
            if (!String.IsNullOrEmpty(author))
                queryString["author"] = author;

            return this;
        }

        public override string Build()
        {
            string url = RouteFormat.Comments;

            // A whitespace-only id is treated as absent and leaves the collection route.
            if(!String.IsNullOrWhiteSpace(id))
            {
                url += "/" + id;
            }

            // QueryString.Create adds the leading "?" and escapes values, for example author "a b"
            // gives "api/comments?author=a%20b".
            if (queryString.Count > 0)
                url += QueryString.Create(queryString).ToString();

            return url;
        }
    }
}
