using System;
using EPiServer.Social.Common.Rest;

namespace EPiServer.Social.Comments.Rest.Builders
{
    /// <summary>
    /// Route for removing one comment, for example id "42" gives "api/comments/42".
    /// </summary>
    internal class RemoveRequestRouteFormatter : RouteFormatter
    {
        private readonly string id;

        public RemoveRequestRouteFormatter(string id)
        {
            this.id = ValidateId(id);
        }

        public override string Build()
        {
            return RouteFormat.Comments + "/" + id;
        }

        private string ValidateId(string id)
        {
            // Null, empty and whitespace ids are all rejected at construction, so Build always has
            // an id to append.
            if(String.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("RemoveRequestRouteFormat requires an id");
            }

            return id;
        }
    }
}
