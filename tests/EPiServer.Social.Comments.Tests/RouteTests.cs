/*
 * Checks the request URIs that CommentRequestFactory and the route formatter build for each
 * comment call, without sending anything.
 */
using System;
using EPiServer.Social.Comments.Rest;
using EPiServer.Social.Comments.Rest.Contracts;
using Xunit;

namespace EPiServer.Social.Comments.Tests
{
    public class RouteTests
    {
        private readonly CommentRequestFactory factory = new CommentRequestFactory();

        [Fact]
        public void CriteriaRouteSkipsEmptyFiltersAndEscapesValues()
        {
            var request = factory.GetByCriteria(new GetByCriteriaRequest { Ancestor = "", Author = null, Parent = "a b&c", Visibility = "visible", Size = 5 });

            // Empty and null filters are left out, "a b&c" is form-escaped to a+b%26c, and offset
            // is written as 0 after size even though it was never set.
            Assert.Equal("api/comments?parent=a+b%26c&visibility=visible&size=5&offset=0", request.RequestUri.OriginalString);
        }

        [Fact]
        public void IdRoutesCarryTheIdSegment()
        {
            Assert.Equal("api/comments/7?extensionType=Ns.Rating", factory.GetById(new GetByIdRequest { Id = "7", ExtensionType = "Ns.Rating" }).RequestUri.OriginalString);
            // A whitespace-only id adds no segment to the route.
            Assert.Equal("api/comments", new GetRequestRouteFormatter().ForComment(" ").Build());
            Assert.Equal("api/comments/7", factory.Remove("7").RequestUri.OriginalString);
            Assert.Equal("api/comments/7", factory.Update("7", new UpdateRequest()).RequestUri.OriginalString);
            // Remove with a whitespace-only id throws before any request is built.
            Assert.Throws<ArgumentNullException>(() => factory.Remove(" "));
        }
    }
}
