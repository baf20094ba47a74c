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
        private readonly string id;

        public UpdateRequestRouteFormatter(string id)
        {
            this.id = ValidateId(id);
        }

        public override string Build()
        {
            return RouteFormat.Comments + "/" + id;
        }

        private string ValidateId(string id)
        {
            if (String.IsNullOrWhiteSpace(id))
            {
                // Null, empty and whitespace ids are all rejected, and the text given is used as
                // the parameter name of the exception.
                throw new ArgumentNullException("UpdateRequestRouteFormat requires an id");
            }

            return id;
        }
    }
}
