/*
 * Holds one comment's data, which is set only through the constructors and is read-only afterwards
 * because every setter is private. Each of the four shorter constructors chains to the full
 * constructor and fills what it lacks with CommentId.Empty, Reference.Empty, a new empty ancestor
 * list, the current UTC time and false for both child flags.
 */
using System;
using System.Collections.Generic;
using EPiServer.Social.Common;

namespace EPiServer.Social.Comments.Core
{
    public class Comment
    {
        /// <summary>
        /// The id is CommentId.Empty, so CommentValidation.Validate(CommentId) rejects this
        /// comment's id. ValidateForAdd still needs the parent passed here to be non-empty.
        /// </summary>
        public Comment(Reference parent, string body, bool isVisible):
            this(CommentId.Empty, parent, Reference.Empty, body, isVisible, new List<Reference>(), DateTime.UtcNow, false, false)
        {
        }

        /// <summary>
        /// Parent is left as Reference.Empty, so a comment built this way fails ValidateForAdd. It
        /// passes ValidateForUpdate if Body has non-whitespace text.
        /// </summary>
        public Comment(CommentId id, string body, bool isVisible) :
            this(id, Reference.Empty, Reference.Empty, body, isVisible,
                 new List<Reference>(), DateTime.UtcNow, false, false)
        {
        }

        public Comment(Reference parent, Reference author, string body, bool isVisible): 
            this(CommentId.Empty, parent, author, body, isVisible, new List<Reference>(), DateTime.UtcNow, false, false)
        {
        }

        public Comment(CommentId id, Reference parent, Reference author, string body, bool isVisible) :
            this(id, parent, author, body, isVisible, new List<Reference>(), DateTime.UtcNow, false, false)
        {
        }

        /// <summary>
        /// Arguments are stored without null checks, and Ancestors keeps the passed sequence itself
        /// rather than a copy.
        /// </summary>
        public Comment(CommentId id, Reference parent, Reference author, string body, bool isVisible, IEnumerable<Reference> ancestors, DateTime created, bool hasChildren, bool hasVisibleChildren)
        {
            Id = id;
            Parent = parent;
            Author = author;
            Body = body;
            IsVisible = isVisible;
            Ancestors = ancestors;
            Created = created;
            HasChildren = hasChildren;
            HasVisibleChildren = hasVisibleChildren;
        }

        /// <summary>
        /// Body and IsVisible are virtual, so a subclass can supply other values; CommentValidation
        /// reads Body through this property.
        /// </summary>
        public virtual string Body { get; private set; }
        public virtual bool IsVisible { get; private set; }
        public Reference Parent { get; private set; }
        public IEnumerable<Reference> Ancestors { get; private set; }
        public CommentId Id { get; private set; }
        public DateTime Created { get; private set; }
        public Reference Author { get; private set; }

        public bool HasChildren { get; private set; }
        public bool HasVisibleChildren { get; private set; }
    }
}
