/*
 * Builds the relative route for removing one comment; the identifier is checked once in the
 * constructor, so Build only has to append it.
 */
using System;

namespace EPiServer.Social.Comments.Rest.Builders
{
    class RemoveRequestRouteFormat
    {
        string id;

        public RemoveRequestRouteFormat(string id)
        {
            this.id = ValidateId(id);
        }

        public string Build()
        {
            return $"api/comments/{id}";
        }

        string ValidateId(string id)
        {
            // Null, empty or whitespace identifiers are rejected here.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new ArgumentNullException("RemoveRequestRouteFormat requires an id");
            }

            return id;
        }
    }
}
