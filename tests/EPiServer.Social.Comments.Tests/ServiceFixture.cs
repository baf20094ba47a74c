/*
 * Starts the comments host once for the "service" collection and rewrites this process's config
 * file so the default factory points at it. It then builds the shared ICommentService from that
 * file. The config writer and the container builder are static, so tests can build other services
 * against this host or against other endpoints. Disposal stops the host after the collection's
 * tests finish.
 */
using System;
using System.Collections.Generic;
using ConfigurationManager = System.Configuration.ConfigurationManager;
using ConfigurationUserLevel = System.Configuration.ConfigurationUserLevel;
using System.IO;
using System.Linq;
using EPiServer.Social.Comments;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common.Rest;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace EPiServer.Social.Comments.Tests
{
    public class Rating
    {
        public int Stars { get; set; }
    }

    /// <summary>
    /// Starts the comments service stand-in on 127.0.0.1 at a port chosen now, and points the
    /// application's config file at it.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        private readonly WebApplication app;

        public ServiceFixture()
        {
            // Port 0 lets the operating system pick a free port; the bound address is read back
            // from app.Urls only after StartAsync.
            app = CommentsServiceApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            app.StartAsync().GetAwaiter().GetResult();
            Endpoint = app.Urls.First() + "/";
            // The config must be written before Create, because the factory reads the endpoint
            // from this file.
            WriteConfig(Endpoint);
            Service = new DefaultCommentServiceFactory().Create();
        }

        public string Endpoint { get; private set; }

        public ICommentService Service { get; private set; }

        /// <summary>
        /// Writes the episerver.social section with the Comments endpoint, or with none when null.
        /// </summary>
        public static void WriteConfig(string endpoint)
        {
            // This is the running executable's own .config file, so overwriting it changes what
            // ConfigurationManager reads for this process.
            var path = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).FilePath;
            File.WriteAllText(path,
                "<configuration><configSections><section name=\"episerver.social\" type=\"EPiServer.Social.Common.Rest.Configuration.SocialConfiguration, EPiServer.Social.Common\" /></configSections>" +
                "<episerver.social><authentication applicationId=\"tests\" secret=\"tests-secret\" /><settings timeout=\"10\" /><endpoints>" +
                (endpoint == null ? "" : "<add name=\"Comments\" value=\"" + endpoint + "\" />") +
                "</endpoints></episerver.social></configuration>");
            // Without the refresh, ConfigurationManager would keep serving the section it had
            // already cached instead of the file just written.
            ConfigurationManager.RefreshSection("episerver.social");
        }

        /// <summary>
        /// A container built through AddSocialComments for the given endpoint; the caller's own
        /// authenticating handler is added to the named client, as the example does.
        /// </summary>
        public static ServiceProvider OptionsProvider(string endpoint)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["Episerver:SocialOptions:EndPoints:Comments"] = endpoint,
                ["Episerver:SocialOptions:Settings:TimeOut"] = "10"
            }).Build();
            var services = new ServiceCollection().AddSocialComments(configuration);
            // The named client gets an HMAC-signing handler with the same application id and
            // secret that the config file carries.
            services.AddHttpClient("socialcomments").AddHttpMessageHandler(() => new AuthenticatingMessageHandler(new HmacAuthenticationHeaderValueFactory(new HmacAlgorithm("tests", "tests-secret"))));
            return services.BuildServiceProvider();
        }

        public void Dispose()
        {
            app.StopAsync().GetAwaiter().GetResult();
        }
    }

    /// <summary>
    /// Binds the "service" name to one shared ServiceFixture, so every class in that collection
    /// uses the same host and xUnit runs their tests one at a time.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceTestCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
