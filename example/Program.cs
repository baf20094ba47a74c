/*
 * Shows the library at work against the comments service stand-in (stubs/CommentsService), which
 * must listen on http://127.0.0.1:5080 as App.config and appsettings.json say.
 */
using System;
using System.Linq;
using EPiServer.Social.Comments;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

/// <summary>
/// Extension type attached to the second comment and read back by Get&lt;Rating&gt;, so Stars shows
/// the extension's round trip.
/// </summary>
public class Rating
{
    public int Stars { get; set; }
}

public static class Program
{
    public static void Main()
    {
        ICommentService service = new DefaultCommentServiceFactory().Create();
        var page = Reference.Create("page-1");
        var author = Reference.Create("ann");

        var first = service.Add(new Comment(page, author, "First comment", true));
        Print("added", first);
        // Adding with an extension gives back a pair: Extension holds the Rating and Data holds
        // the stored comment.
        var second = service.Add(new Comment(page, Reference.Create("bob"), "Second comment", true), new Rating { Stars = 4 });
        Print("added with rating " + second.Extension.Stars, second.Data);
        // The first comment serves as a parent here: the reply's Parent is a Reference made from
        // the first comment's id string.
        var reply = service.Add(new Comment(Reference.Create(first.Id.Id), author, "A reply", true));
        Print("added reply", reply);

        var found = service.Get<Rating>(second.Data.Id);
        Print("found with rating " + found.Extension.Stars, found.Data);

        // Only first and second have page-1 as Parent, while the reply's Parent is first. PageSize
        // 1 with CalculateTotalCount asks for one comment plus the total, so the line printed next
        // shows one result out of that total.
        var criteria = new Criteria<CommentFilter>
        {
            Filter = new CommentFilter { Parent = page },
            PageInfo = new PageInfo { PageOffset = 0, PageSize = 1, CalculateTotalCount = true },
            OrderBy = new[] { new SortInfo(CommentSortFields.Created, false) }
        };
        var result = service.Get(criteria);
        Console.WriteLine("criteria: {0} of {1} comments on {2}", result.Results.Count(), result.TotalCount, page.Id);
        foreach (var comment in result.Results)
        {
            Print("in page", comment);
        }

        // Passing first.Id makes this an edit of the existing comment rather than a new one.
        Print("updated", service.Update(new Comment(first.Id, page, author, "First comment, edited", true)));

        service.Remove(reply.Id);
        Console.WriteLine("removed {0}", reply.Id.Id);
        try
        {
            // Reading a removed id is expected to throw CommentDoesNotExistException, which is
            // caught so the run goes on.
            service.Get(reply.Id);
        }
        catch (CommentDoesNotExistException ex)
        {
            Console.WriteLine("get after remove: {0}: {1}", ex.GetType().Name, ex.Message);
        }

        try
        {
            // An empty body is expected to be refused with InvalidCommentException.
            service.Add(new Comment(page, author, "", true));
        }
        catch (InvalidCommentException ex)
        {
            Console.WriteLine("empty body: {0}: {1}", ex.GetType().Name, ex.ErrorCode);
        }

        // The options path: endpoint and timeout from appsettings.json; the caller adds the
        // authenticating handler to the named client.
        var services = new ServiceCollection();
        services.AddSocialComments(new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build());
        services.AddHttpClient("socialcomments").AddHttpMessageHandler(() => new AuthenticatingMessageHandler(new HmacAuthenticationHeaderValueFactory(new HmacAlgorithm("example", "example-secret"))));
        var optionsService = services.BuildServiceProvider().GetRequiredService<ICommentService>();
        Print("added through options", optionsService.Add(new Comment(Reference.Create("page-2"), author, "Through the options path", true)));
        // Only PageSize is set, so the offset stays 0 and no total is asked for.
        var onPage2 = optionsService.Get(new Criteria<CommentFilter>
        {
            Filter = new CommentFilter { Parent = Reference.Create("page-2") },
            PageInfo = new PageInfo { PageSize = 10 }
        });
        foreach (var comment in onPage2.Results)
        {
            Print("found through options", comment);
        }
    }

    /// <summary>
    /// Parent, Author and Ancestors must be non-null, or the formatting throws.
    /// </summary>
    private static void Print(string what, Comment comment)
    {
        Console.WriteLine("{0}: #{1} on {2} by {3}: \"{4}\" (ancestors {5})", what, comment.Id.Id, comment.Parent.Id, comment.Author.Id, comment.Body, string.Join(",", comment.Ancestors.Select(a => a.Id)));
    }
}
