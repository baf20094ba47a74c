/*
 * Stands in for the remote comments service, which can't be had here: a small ASP.NET Core app
 * that keeps comments in memory and serves the routes that the client's request factory builds
 * under api/comments, with the project's own request and response contracts as JSON. A request
 * without an Authorization header is answered 401; the header's signature is not checked.
 * Start it with: dotnet run --project stubs/CommentsService -- --urls http://127.0.0.1:5080
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common.Rest.Contracts;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Primitives;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

CommentsServiceApp.Build(args).Run();

public static class CommentsServiceApp
{
    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var store = new CommentStore();

        app.Use(async (context, next) =>
        {
            if (StringValues.IsNullOrEmpty(context.Request.Headers.Authorization))
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next(context);
        });

        app.MapPost("api/comments", async (HttpRequest request) => Json(store.Add(await Read<AddRequest>(request))));
        app.MapGet("api/comments/{id}", (string id, HttpRequest request) => Json(store.Get(id, request.Query["extensionType"])));
        app.MapGet("api/comments", (HttpRequest request) => Json(store.Find(request.Query)));
        app.MapPut("api/comments/{id}", async (string id, HttpRequest request) => Json(store.Update(id, await Read<UpdateRequest>(request))));
        app.MapDelete("api/comments/{id}", (string id) => store.Remove(id) ? Results.Ok() : Results.NotFound());
        return app;
    }

    private static async Task<T> Read<T>(HttpRequest request)
    {
        using (var reader = new StreamReader(request.Body))
        {
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }
    }

    private static IResult Json(object value)
    {
        return value == null ? Results.NotFound() : Results.Content(JsonConvert.SerializeObject(value), "application/json");
    }
}

/// <summary>
/// The comments in memory, numbered from 1 in the order they are added.
/// </summary>
public class CommentStore
{
    private readonly List<Stored> comments = new List<Stored>();
    private int lastId;

    private class Stored
    {
        public long Number;
        public CommentResponse Comment;
        public ExtensionRequest Extension;
    }

    public CommentResponse Add(AddRequest request)
    {
        lock (comments)
        {
            var parent = comments.FirstOrDefault(c => c.Comment.Id == request.Parent);
            var stored = new Stored
            {
                Number = ++lastId,
                Extension = request.Extension,
                Comment = new CommentResponse
                {
                    Id = lastId.ToString(),
                    Parent = request.Parent,
                    Author = request.Author,
                    Body = request.Body,
                    IsVisible = request.IsVisible,
                    Created = DateTime.UtcNow,
                    Ancestors = new[] { request.Parent }.Concat(parent == null ? new string[0] : parent.Comment.Ancestors).ToList()
                }
            };
            comments.Add(stored);
            return Answer(stored, request.Extension == null ? null : request.Extension.Type);
        }
    }

    public CommentResponse Get(string id, string extensionType)
    {
        lock (comments)
        {
            var stored = comments.FirstOrDefault(c => c.Comment.Id == id);
            return stored == null ? null : Answer(stored, extensionType);
        }
    }

    public CommentResponse Update(string id, UpdateRequest request)
    {
        lock (comments)
        {
            var stored = comments.FirstOrDefault(c => c.Comment.Id == id);
            if (stored == null)
            {
                return null;
            }

            stored.Comment.Body = request.Body;
            stored.Comment.IsVisible = request.IsVisible;
            stored.Extension = request.Extension ?? stored.Extension;
            return Answer(stored, request.Extension == null ? null : request.Extension.Type);
        }
    }

    public bool Remove(string id)
    {
        lock (comments)
        {
            return comments.RemoveAll(c => c.Comment.Id == id) > 0;
        }
    }

    /// <summary>
    /// Filters, sorts and pages as the client's criteria route asks; includeSubclasses is ignored,
    /// since only the extension's type name is known here.
    /// </summary>
    public PagedResponse<CommentResponse> Find(IQueryCollection query)
    {
        string extensionType = query["extensionType"];
        string ancestor = query["ancestor"], parent = query["parent"], author = query["author"], visibility = query["visibility"];
        string extensionFilter = query["extensionFilter"];
        var filter = string.IsNullOrEmpty(extensionFilter) ? null : JsonConvert.DeserializeObject<FilterExpressionRequest>(extensionFilter);

        lock (comments)
        {
            IEnumerable<Stored> found = comments.Where(c =>
                (string.IsNullOrEmpty(ancestor) || c.Comment.Ancestors.Contains(ancestor)) &&
                (string.IsNullOrEmpty(parent) || c.Comment.Parent == parent) &&
                (string.IsNullOrEmpty(author) || c.Comment.Author == author) &&
                (visibility != "visible" || c.Comment.IsVisible) &&
                (visibility != "notvisible" || !c.Comment.IsVisible) &&
                (string.IsNullOrEmpty(extensionType) || (c.Extension != null && c.Extension.Type == extensionType)) &&
                (filter == null || (c.Extension != null && JToken.DeepEquals(c.Extension.Data.SelectToken(filter.Field), filter.Value))));

            IOrderedEnumerable<Stored> sorted = found.OrderBy(c => 0);
            foreach (var sort in ((string)query["sort"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = sort.Split(':');
                bool descending = parts.Length > 1 && parts[1] == "desc";
                switch (parts[0])
                {
                    case "id":
                        sorted = descending ? sorted.ThenByDescending(c => c.Number) : sorted.ThenBy(c => c.Number);
                        break;
                    case "created":
                        sorted = descending ? sorted.ThenByDescending(c => c.Comment.Created) : sorted.ThenBy(c => c.Comment.Created);
                        break;
                    case "author":
                        sorted = descending ? sorted.ThenByDescending(c => c.Comment.Author, StringComparer.Ordinal) : sorted.ThenBy(c => c.Comment.Author, StringComparer.Ordinal);
                        break;
                }
            }

            var all = sorted.ThenBy(c => c.Number).ToList();
            int offset = int.Parse((string)query["offset"] ?? "0"), size = int.Parse((string)query["size"] ?? "0");
            return new PagedResponse<CommentResponse>
            {
                Results = all.Skip(offset).Take(size).Select(c => Answer(c, extensionType)).ToList(),
                TotalCount = query["calculateTotalCount"] == "true" ? all.Count : 0,
                HasMore = offset + size < all.Count
            };
        }
    }

    /// <summary>
    /// A copy of the comment with its children counted now and its extension when it is of the
    /// type asked for.
    /// </summary>
    private CommentResponse Answer(Stored stored, string extensionType)
    {
        var c = stored.Comment;
        var children = comments.Where(child => child.Comment.Parent == c.Id).ToList();
        bool withExtension = stored.Extension != null && !string.IsNullOrEmpty(extensionType) && stored.Extension.Type == extensionType;
        return new CommentResponse
        {
            Id = c.Id,
            Parent = c.Parent,
            Author = c.Author,
            Body = c.Body,
            IsVisible = c.IsVisible,
            Ancestors = c.Ancestors,
            Created = c.Created,
            HasChildren = children.Count > 0,
            HasVisibleChildren = children.Any(child => child.Comment.IsVisible),
            Extension = withExtension ? new ExtensionResponse { Type = stored.Extension.Type, Data = stored.Extension.Data } : null
        };
    }
}
