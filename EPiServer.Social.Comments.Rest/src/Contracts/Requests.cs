/*
 * The request and response contracts that travel between the comments client and the comments
 * service, as JSON bodies or (for the criteria) as the query string.
 */
using System;
using System.Collections.Generic;
using EPiServer.Social.Common.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest.Contracts
{
    /// <summary>
    /// Parent and Author are sent as bare id strings rather than Reference objects, and no Id or
    /// Created travels with a new comment.
    /// </summary>
    public class AddRequest
    {
        public string Parent { get; set; }
        public string Author { get; set; }
        public bool IsVisible { get; set; }
        public string Body { get; set; }
        public ExtensionRequest Extension { get; set; }
    }

    /// <summary>
    /// Unlike AddRequest, it carries no Id, Parent or Author; only visibility, body and extension
    /// are sent.
    /// </summary>
    public class UpdateRequest
    {
        public bool IsVisible { get; set; }
        public string Body { get; set; }
        public ExtensionRequest Extension { get; set; }
    }

    public class GetByIdRequest
    {
        public string Id { get; set; }
        public string ExtensionType { get; set; }
    }

    /// <summary>
    /// Filter, paging, sorting and extension settings are flattened here into plain values;
    /// ExtensionFilter is the only nested object.
    /// </summary>
    public class GetByCriteriaRequest
    {
        public string Ancestor { get; set; }
        public string Author { get; set; }
        public string Parent { get; set; }
        public string Visibility { get; set; }
        public bool CalculateTotalCount { get; set; }
        public int Offset { get; set; }
        public int Size { get; set; }
        public string Sort { get; set; }
        public FilterExpressionRequest ExtensionFilter { get; set; }
        public bool IncludeSubclasses { get; set; }
        public string ExtensionType { get; set; }
    }

    /// <summary>
    /// Id, Ancestors, Created, HasChildren and HasVisibleChildren have no counterpart in AddRequest
    /// or UpdateRequest, so the answering side fills them in.
    /// </summary>
    public class CommentResponse
    {
        public string Id { get; set; }
        public string Parent { get; set; }
        public string Author { get; set; }
        public string Body { get; set; }
        public bool IsVisible { get; set; }
        public IEnumerable<string> Ancestors { get; set; }
        public DateTime Created { get; set; }
        public bool HasChildren { get; set; }
        public bool HasVisibleChildren { get; set; }
        public ExtensionResponse Extension { get; set; }
    }
}
