/*
 * Builds the relative route for fetching comments through a fluent chain. Each With method records
 * one named query parameter and returns the same instance, ForComment sets an optional identifier
 * segment, and Build joins them. The calls can come in any order before Build. State builds up on
 * the instance, so reusing it carries earlier filters into later routes. Parameters appear in the
 * order they were first set.
 */
using System.Collections.Specialized;
using System.Web;

namespace EPiServer.Social.Comments.Rest
{
    public class GetRequestRouteFormat
    {
        /// <summary>
        /// Stays null until ForComment is called; a blank value leaves the route without an id
        /// segment.
        /// </summary>
        string id;
        /// <summary>
        /// Created through ParseQueryString so that its ToString gives URL-encoded name=value pairs
        /// joined by '&amp;'.
        /// </summary>
        NameValueCollection queryString;

        public GetRequestRouteFormat()
        {
            queryString = HttpUtility.ParseQueryString(string.Empty);
        }

        public GetRequestRouteFormat ForComment(string commentId)
        {
            id = commentId;

            return this;
        }

        public GetRequestRouteFormat WithExtensionType(string type)
        {
            // Null or empty arguments are ignored, so passing one cannot clear a filter that is
            // already set. A second non-empty value replaces the first.
            if (!string.IsNullOrEmpty(type))
            {
                queryString["extensionType"] = type;
            }

            return this;
        }

        public GetRequestRouteFormat WithAncestor(string ancestor)
        {
            if (!string.IsNullOrEmpty(ancestor))
            {
                queryString["ancestor"] = ancestor;
            }

            return this;
        }

        public GetRequestRouteFormat WithVisibility(string visibility)
        {
            if (!string.IsNullOrEmpty(visibility))
            {
                queryString["visibility"] = visibility;
            }

            return this;
        }

        public GetRequestRouteFormat WithSort(string sort)
        {
            if (!string.IsNullOrEmpty(sort))
            {
                queryString["sort"] = sort;
            }

            return this;
        }

        /// <summary>
        /// Values are passed through as given; offset and size are not checked to be numbers.
        /// </summary>
        public GetRequestRouteFormat WithOffset(string offset)
        {
            if (!string.IsNullOrEmpty(offset))
            {
                queryString["offset"] = offset;
            }

            return this;
        }

        public GetRequestRouteFormat WithSize(string size)
        {
            if (!string.IsNullOrEmpty(size))
            {
                queryString["size"] = size;
            }

            return this;
        }

        public GetRequestRouteFormat WithParent(string parent)
        {
            if (!string.IsNullOrEmpty(parent))
            {
                queryString["parent"] = parent;
            }

            return this;
        }

        public GetRequestRouteFormat WithIncludeSubclasses(string includeSubClasses)
        {
            if (!string.IsNullOrEmpty(includeSubClasses))
            {
                queryString["includeSubclasses"] = includeSubClasses;
            }

            return this;
        }

        public GetRequestRouteFormat WithExtensionFilter(string extensionFilter)
        {
            if (!string.IsNullOrEmpty(extensionFilter))
            {
                queryString["extensionFilter"] = extensionFilter;
            }

            return this;
        }

        public GetRequestRouteFormat WithAuthor(string author)
        {
            if (!string.IsNullOrEmpty(author))
            {
                queryString["author"] = author;
            }

            return this;
        }

        public GetRequestRouteFormat WithCalculateTotalCount(string count)
        {
            if (!string.IsNullOrEmpty(count))
            {
                queryString["calculateTotalCount"] = count;
            }

            return this;
        }

        public string Build()
        {
            var route = "api/comments";

            // Whitespace-only identifiers count as absent.
            if (!string.IsNullOrWhiteSpace(id))
            {
                route += $"/{id}";
            }

            // With no filters set, the '?' is left off. For example,
            // ForComment("42").WithAuthor("x").WithSize("10") builds
            // api/comments/42?author=x&size=10.
            if (queryString.Count > 0)
            {
                route += $"?{queryString.ToString()}";
            }

            return route;
        }
    }
}
