using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common.Rest.Configuration;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;

namespace EPiServer.Social.Comments
{
    /// <summary>
    /// Registers the comment service on the options-based path: the endpoint and timeout come from
    /// the "Episerver:SocialOptions" section, through the named HttpClient "socialcomments".
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        public static IServiceCollection AddSocialComments(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddSingleton<IConfigureOptions<SocialOptions>>(new SocialOptionsConfigurer(configuration));
            services.AddHttpClient("socialcomments");
            services.AddTransient<ICommentRequestFactory, CommentRequestFactory>();
            services.AddTransient<ICommentRepository, HttpCommentRepository>();
            services.AddTransient<ICommentService, CommentService>();
            return services;
        }
    }
}
