/*
 * Supplies SocialOptions values from application configuration whenever the options system builds
 * them.
 */
using EPiServer.Social.Common.Rest.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace EPiServer.Social.Comments
{
    /// <summary>
    /// Binds the SocialOptions from configuration
    /// </summary>
    internal class SocialOptionsConfigurer : IConfigureOptions<SocialOptions>
    {
        private readonly IConfiguration _configuration;

        public SocialOptionsConfigurer(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void Configure(SocialOptions options)
        {
            // The colon separates nested sections, and keys missing from configuration leave the
            // matching properties at their existing values.
            _configuration.GetSection("Episerver:SocialOptions").Bind(options);
        }
    }
}
