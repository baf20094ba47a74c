/*
 * Builds the relative route for updating one comment; the constructor throws on a bad identifier,
 * so every instance builds a route ending in a non-blank id.
 */
using System;

namespace EPiServer.Social.Comments.Rest
{
    class UpdateRequestRouteFormat
    {
        string id;

        public UpdateRequestRouteFormat(string id)
        {
            this.id = ValidateId(id);
        }

        public string Build()
        {
            return $"api/comments/{id}";
        }

        string ValidateId(string id)
        {
            // Null, empty or whitespace identifiers throw.
            if (string.IsNullOrWhiteSpace(id)) {
                throw new ArgumentNullException("UpdateRequestRouteFormat requires an id");
            }

            return id;
        }
    }
}
