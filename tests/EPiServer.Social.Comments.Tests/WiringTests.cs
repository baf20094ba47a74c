/*
 * Checks the other ways a comment service is joined up: a container built through
 * AddSocialComments, a hand-built processor chain over ICommentRepository, and the failures for a
 * missing endpoint and for an unreachable host. All tests share the fixture's host. The
 * missing-endpoint test rewrites the shared config file and restores it in finally; because the
 * collection runs serially, no other test reads the file while it is broken.
 */
using System;
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EPiServer.Social.Comments.Tests
{
    /// <summary>
    /// The other ways the library is joined: the options registration, the processors, and the
    /// failures of configuration and of the connection.
    /// </summary>
    [Collection("service")]
    public class WiringTests
    {
        private readonly ServiceFixture fixture;

        public WiringTests(ServiceFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void OptionsRegistrationGivesAWorkingService()
        {
            // A fresh parent keeps the single-result assertion free of comments added by other
            // tests.
            var page = Reference.Create("options-" + Guid.NewGuid().ToString("N"));
            // Disposing the provider also disposes the HTTP clients and services it created for
            // this test.
            using (var provider = ServiceFixture.OptionsProvider(fixture.Endpoint))
            {
                var service = provider.GetRequiredService<ICommentService>();
                service.Add(new Comment(page, "Through options", true));

                var found = service.Get(new Criteria<CommentFilter> { Filter = new CommentFilter { Parent = page }, PageInfo = new PageInfo { PageSize = 5 } });

                Assert.Equal("Through options", Assert.Single(found.Results).Body);
            }
        }

        [Fact]
        public void ProcessorsChainAddThenUpdate()
        {
            var page = Reference.Create("chain-" + Guid.NewGuid().ToString("N"));
            using (var provider = ServiceFixture.OptionsProvider(fixture.Endpoint))
            {
                var repository = provider.GetRequiredService<ICommentRepository>();
                // The assertions expect the add step to store the comment, EditProcessor to append
                // " edited" while keeping the new id, and the update step to write it back, so
                // "draft" is stored as "draft edited".
                var chain = new AddCommentProcessor(repository) { Successor = new EditProcessor { Successor = new UpdateCommentProcessor(repository) } };

                var plain = chain.Process(new Comment(page, "draft", true));
                // The composite path must carry the Rating through each link, so the stored Stars
                // stays 2.
                var rated = chain.Process(new Composite<Comment, Rating>(new Comment(page, "rated draft", true), new Rating { Stars = 2 }));

                Assert.Equal("draft edited", repository.Get(plain.Id).Body);
                Assert.Equal("rated draft edited", rated.Data.Body);
                Assert.Equal(2, repository.Get<Rating>(rated.Data.Id).Extension.Stars);
            }
        }

        [Fact]
        public void MissingEndpointInConfigFileIsASocialException()
        {
            ServiceFixture.WriteConfig(null);
            try
            {
                var ex = Assert.Throws<SocialException>(() => new DefaultCommentServiceFactory().Create());
                // The message is expected to name the missing "Comments" endpoint.
                Assert.Contains("Comments", ex.Message);
            }
            finally
            {
                // Restoring in finally keeps the fixture's endpoint in place for later tests even
                // when an assertion above fails.
                ServiceFixture.WriteConfig(fixture.Endpoint);
            }
        }

        [Fact]
        public void UnreachableServiceIsASocialCommunicationException()
        {
            // Binding port 0 and stopping at once yields a port that almost surely has no
            // listener, so the request is refused and should surface as
            // SocialCommunicationException.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var closed = "http://127.0.0.1:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();

            using (var provider = ServiceFixture.OptionsProvider(closed))
            {
                var service = provider.GetRequiredService<ICommentService>();
                Assert.Throws<SocialCommunicationException>(() => service.Add(new Comment(Reference.Create("page"), "Lost", true)));
            }
        }

        /// <summary>
        /// A middle link for the chain test: both overloads are needed because the chain calls
        /// either the plain or the composite Process, and each passes its edited comment to
        /// Successor.
        /// </summary>
        private class EditProcessor : Processor<Comment>
        {
            public override Comment Process(Comment comment)
            {
                return Successor.Process(Edit(comment));
            }

            public override Composite<Comment, TExtension> Process<TExtension>(Composite<Comment, TExtension> composite)
            {
                return Successor.Process(new Composite<Comment, TExtension>(Edit(composite.Data), composite.Extension));
            }

            private static Comment Edit(Comment comment)
            {
                // Id, parent, author and visibility are copied unchanged; only the body gains "
                // edited".
                return new Comment(comment.Id, comment.Parent, comment.Author, comment.Body + " edited", comment.IsVisible);
            }
        }
    }
}
