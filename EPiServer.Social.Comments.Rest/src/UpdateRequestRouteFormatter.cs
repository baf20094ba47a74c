/*
 * Builds the route for updating one comment from "api/comments/" plus the id, e.g. id "42" gives
 * "api/comments/42".
 */
using System;
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Route for updating one comment; the id is checked at construction so a formatter never
    /// exists without one.
    /// </summary>
    internal class UpdateRequestRouteFormatter : RouteFormatter
    {
        private string id;

        public UpdateRequestRouteFormatter(string id)
        {
            // The id is checked once, here, so Build never produces a route without an id; a null,
            // empty or whitespace id throws ArgumentNullException.
            this.id = this.ValidateId(id);
        }

        public override string Build()
        {
            return RouteFormat.Comments + "/" + this.id;
        }

        private string ValidateId(string id)
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                // Null, empty and whitespace ids are all rejected, and the text given is used as
                // the parameter name of the exception.
                throw new ArgumentNullException("UpdateRequestRouteFormat requires an id");
            }

            return id;
        }
    }
}
