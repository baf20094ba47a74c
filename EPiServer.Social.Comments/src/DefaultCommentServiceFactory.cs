/*
 * Builds a comment service backed by a remote HTTP repository. Create calls GetRepository, which
 * loads the social configuration and reads the Comments endpoint, timeout and application
 * credentials. It chains these into an HMAC header factory, an authenticating handler and an HTTP
 * client factory for the repository. Configuration errors become a SocialException.
 */
using System;
using System.Configuration;
using System.Net.Http;

using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Common.Rest.Configuration;

namespace EPiServer.Social.Comments
{
    /// <summary>
    /// Creates comment services.
    /// </summary>
    public class DefaultCommentServiceFactory
    {
        /// <summary>
        /// Returns an object that implements the ICommentService interface.
        /// </summary>
        public virtual ICommentService Create()
        {
            // Each call reloads configuration and builds a new repository through GetRepository.
            return new CommentService(this.GetRepository());
        }

        /// <summary>
        /// Being virtual, a subclass can override this to supply another repository, which Create
        /// then wraps.
        /// </summary>
        protected virtual ICommentRepository GetRepository()
        {
            ICommentRepository repository;

            try
            {
                SocialConfiguration config = SocialConfiguration.Load();

                SocialEndpointConfigurationElement endpoint = config.GetEndpoint("Comments");
                int timeout = config.Settings.Timeout;
                string appId = config.Authentication.ApplicationId;
                string secret = config.Authentication.Secret;

                // The application id and secret feed the HMAC algorithm whose headers the handler
                // adds to requests.
                var hmac = new HmacAuthenticationHeaderValueFactory(new HmacAlgorithm(appId, secret));

                var handler = new AuthenticatingMessageHandler(hmac);
                IHttpClientFactory httpClientFactory = new CachingHttpClientFactory(endpoint.Value, timeout, handler);

                ICommentRequestFactory requestFactory = new CommentRequestFactory();

                repository = new HttpCommentRepository(httpClientFactory, requestFactory);
            }
            catch (ConfigurationErrorsException ex)
            {
                // Only configuration errors are translated, keeping just the message; other
                // exceptions propagate unchanged.
                throw new SocialException(string.Format("A service error occurred while attempting to retrieve configuration details from the application config: {0}", ex.Message));
            }

            return repository;
        }
    }
}
