/*
 * Exercises each comment operation end to end through the one ICommentService that the shared
 * fixture creates from the config file it rewrote, aimed at the comments host started on the
 * loopback address. Each test adds its comments under the page reference of its own class
 * instance. Criteria queries filter by that parent, so they see only that test's comments even
 * though the host and its stored data are shared across the "service" collection. The tests cover
 * adding with and without an extension, filtering, sorting and paging, updating, removal and
 * argument checks.
 */
using System;
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using Xunit;

namespace EPiServer.Social.Comments.Tests
{
    /// <summary>
    /// Each operation, through the service that DefaultCommentServiceFactory builds from the config file.
    /// </summary>
    [Collection("service")]
    public class CommentServiceTests
    {
        private readonly ICommentService service;
        /// <summary>
        /// xUnit builds a new class instance for every test, so this GUID-based reference gives
        /// each test a parent that no other test uses.
        /// </summary>
        private readonly Reference page = Reference.Create("page-" + Guid.NewGuid().ToString("N"));

        public CommentServiceTests(ServiceFixture fixture)
        {
            service = fixture.Service;
        }

        [Fact]
        public void AddStoresCommentAndItsReplyUnderTheParentChain()
        {
            var comment = service.Add(new Comment(page, Reference.Create("ann"), "Hello", true));
            // The reply's parent is the first comment's id turned into a Reference, and
            // Reference.Empty is accepted as a reply with no author.
            var reply = service.Add(new Comment(Reference.Create(comment.Id.Id), Reference.Empty, "Reply", false));

            Assert.NotEqual(CommentId.Empty, comment.Id);
            Assert.Equal("ann", comment.Author.Id);
            Assert.Equal(Reference.Empty, reply.Author);
            // Ancestors run from the nearest outward: the parent comment's id first, then the
            // page.
            Assert.Equal(new[] { comment.Id.Id, page.Id }, reply.Ancestors.Select(a => a.Id));
            var parent = service.Get(comment.Id);
            // The parent counts the reply as a child but not as a visible one, because the reply
            // was added with visibility false.
            Assert.True(parent.HasChildren);
            Assert.False(parent.HasVisibleChildren);
        }

        [Fact]
        public void AddWithExtensionIsFoundByIdWithIt()
        {
            var added = service.Add(new Comment(page, Reference.Create("bob"), "Rated", true), new Rating { Stars = 4 });

            // Get<Rating> returns the stored comment as Data together with its Rating as
            // Extension.
            var found = service.Get<Rating>(added.Data.Id);

            Assert.Equal(4, added.Extension.Stars);
            Assert.Equal("Rated", found.Data.Body);
            Assert.Equal(4, found.Extension.Stars);
        }

        [Fact]
        public void GetByCriteriaFiltersSortsAndPagesWithTotalCount()
        {
            service.Add(new Comment(page, Reference.Create("b"), "one", true));
            service.Add(new Comment(page, Reference.Create("c"), "two", true));
            service.Add(new Comment(page, Reference.Create("a"), "three", true));
            // The test expects this hidden comment to be left out of both the page and the total,
            // although the filter names only the parent.
            service.Add(new Comment(page, Reference.Create("d"), "hidden", false));
            // This comment is under another parent, so the Parent filter excludes it.
            service.Add(new Comment(Reference.Create("elsewhere"), Reference.Create("e"), "other", true));

            // Worked example: the visible authors under the page are b, c and a, and sorting by
            // Author with false orders them c, b, a; offset 1 skips one item and size 2 then
            // returns b and a, while TotalCount still counts all three matches.
            var result = service.Get(new Criteria<CommentFilter>
            {
                Filter = new CommentFilter { Parent = page },
                PageInfo = new PageInfo { PageOffset = 1, PageSize = 2, CalculateTotalCount = true },
                OrderBy = new[] { new SortInfo(CommentSortFields.Author, false) }
            });

            Assert.Equal(new[] { "b", "a" }, result.Results.Select(c => c.Author.Id));
            Assert.Equal(3, result.TotalCount);
        }

        [Fact]
        public void GetByCriteriaWithExtensionFilterFindsOnlyMatchingExtensions()
        {
            service.Add(new Comment(page, Reference.Create("ann"), "five", true), new Rating { Stars = 5 });
            service.Add(new Comment(page, Reference.Create("bob"), "two", true), new Rating { Stars = 2 });
            service.Add(new Comment(page, Reference.Create("cid"), "plain", true));

            var result = service.Get(new CompositeCriteria<CommentFilter, Rating>
            {
                Filter = new CommentFilter { Parent = page },
                PageInfo = new PageInfo { PageSize = 10 },
                ExtensionFilter = new FilterExpression(FieldExpressionBuilder<Rating>.Create(r => r.Stars), 5)
            });

            var found = Assert.Single(result.Results);
            Assert.Equal("five", found.Data.Body);
            Assert.Equal(5, found.Extension.Stars);
        }

        [Fact]
        public void UpdateChangesBodyVisibilityAndExtension()
        {
            var added = service.Add(new Comment(page, Reference.Create("ann"), "Before", true), new Rating { Stars = 1 });

            // The full constructor carries the added id, so one call replaces the body, the
            // visibility and the Rating together.
            var updated = service.Update(new Comment(added.Data.Id, page, Reference.Create("ann"), "After", false), new Rating { Stars = 3 });

            Assert.Equal("After", updated.Data.Body);
            Assert.False(updated.Data.IsVisible);
            Assert.Equal(3, service.Get<Rating>(added.Data.Id).Extension.Stars);
            // Without an extension, Update returns the Comment itself rather than a Composite.
            Assert.Equal("After", service.Update(new Comment(added.Data.Id, "After", true)).Body);
        }

        [Fact]
        public void RemovedCommentNoLongerExists()
        {
            var added = service.Add(new Comment(page, "Short-lived", true));

            service.Remove(added.Id);

            // After removal, both Get and a second Remove throw CommentDoesNotExistException, so
            // removing twice is an error.
            Assert.Throws<CommentDoesNotExistException>(() => service.Get(added.Id));
            Assert.Throws<CommentDoesNotExistException>(() => service.Remove(added.Id));
        }

        [Fact]
        public void ValidationRejectsBeforeAnythingIsSent()
        {
            // Each call must throw: a null comment, a whitespace-only body (error code
            // COMMENT_EMPTY), an empty parent, an update with CommentId.Empty, and a negative page
            // offset.
            Assert.Throws<ArgumentNullException>(() => service.Add(null));
            var empty = Assert.Throws<InvalidCommentException>(() => service.Add(new Comment(page, "  ", true)));
            Assert.Equal(InvalidCommentErrorCode.COMMENT_EMPTY, empty.ErrorCode);
            Assert.Throws<ArgumentException>(() => service.Add(new Comment(Reference.Empty, "No parent", true)));
            Assert.Throws<ArgumentException>(() => service.Update(new Comment(CommentId.Empty, "No id", true)));
            Assert.Throws<InvalidPageInfoException>(() => service.Get(new Criteria<CommentFilter>
            {
                Filter = new CommentFilter(),
                PageInfo = new PageInfo { PageOffset = -1 }
            }));
        }
    }
}
