/*
 * Builds the delete route for one comment by appending its id to the comments route. Blank ids are
 * rejected when the formatter is constructed.
 */
using EPiServer.Social.Common.Rest;
using System;

namespace EPiServer.Social.Comments.Rest.Builders
{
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
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("RemoveRequestRouteFormat requires an id");
            }
            return id;
        }
    }
}
