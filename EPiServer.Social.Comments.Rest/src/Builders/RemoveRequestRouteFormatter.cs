/*
 * Builds the delete route for one comment by appending its id to the comments route. Blank ids are
 * rejected when the formatter is constructed.
 */
using EPiServer.Social.Common.Rest;
using System;

namespace EPiServer.Social.Comments.Rest.Builders
{
    /// <summary>
    /// Route for removing one comment, for example id "42" gives "api/comments/42".
    /// </summary>
    class RemoveRequestRouteFormatter : RouteFormatter
    {
        string id;

        public RemoveRequestRouteFormatter(string id)
        {
            this.id = ValidateId(id);
        }
        public override string Build()
        {
            // For an id of abc, this yields api/comments/abc.
            return RouteFormat.Comments + "/" + id;
        }

        private string ValidateId(string id)
        {
            // Null, empty and whitespace ids are all rejected at construction, so Build always has
            // an id to append.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("RemoveRequestRouteFormat requires an id");
            }
            return id;
        }
    }
}
