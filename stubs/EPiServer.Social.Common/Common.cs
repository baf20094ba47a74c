/*
 * Replacement for the maker's common library (EPiServer.Social.Common), which can't be had here:
 * identifiers and references, criteria, paging, result pages, composites, sort fields, filter
 * expressions, processors and exceptions, with only the members the comments code calls.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace EPiServer.Social.Common
{
    /// <summary>
    /// A string identity; two identifiers with the same Id are equal.
    /// </summary>
    public class Identifier
    {
        protected Identifier(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as Identifier;
            return other != null && other.GetType() == GetType() && string.Equals(Id, other.Id);
        }

        public override int GetHashCode()
        {
            return (Id ?? string.Empty).GetHashCode();
        }

        public override string ToString()
        {
            return Id;
        }
    }

    /// <summary>
    /// Points at anything by its id, e.g. a page, a user or another comment.
    /// </summary>
    public class Reference : Identifier
    {
        private Reference(string id) : base(id)
        {
        }

        public static Reference Empty
        {
            get { return new Reference(string.Empty); }
        }

        public static Reference Create(string id)
        {
            return new Reference(id);
        }

        public static bool IsNullOrEmpty(Reference reference)
        {
            return reference == null || string.IsNullOrEmpty(reference.Id);
        }
    }

    /// <summary>
    /// Pairs an item with its extension data.
    /// </summary>
    public class Composite<TData, TExtension>
    {
        public Composite(TData data, TExtension extension)
        {
            Data = data;
            Extension = extension;
        }

        public TData Data { get; private set; }
        public TExtension Extension { get; private set; }
    }

    public class PageInfo
    {
        public int PageOffset { get; set; }
        public int PageSize { get; set; }
        public bool CalculateTotalCount { get; set; }
    }

    public class Criteria<TFilter>
    {
        public TFilter Filter { get; set; }
        public PageInfo PageInfo { get; set; }
        public IEnumerable<SortInfo> OrderBy { get; set; }
    }

    /// <summary>
    /// Criteria that also select items by their extension data.
    /// </summary>
    public class CompositeCriteria<TFilter, TExtension> : Criteria<TFilter>
    {
        public FilterExpression ExtensionFilter { get; set; }
        public bool IncludeSubclasses { get; set; }
    }

    public class ResultPage<T>
    {
        public ResultPage(IEnumerable<T> results, long totalCount, PageInfo pageInfo, bool hasMore)
        {
            Results = results;
            TotalCount = totalCount;
            PageInfo = pageInfo;
            HasMore = hasMore;
        }

        public IEnumerable<T> Results { get; private set; }
        public long TotalCount { get; private set; }
        public PageInfo PageInfo { get; private set; }
        public bool HasMore { get; private set; }
    }

    /// <summary>
    /// A field of a type, named by its member path, e.g. "Rating.Stars".
    /// </summary>
    public class FieldExpression
    {
        public FieldExpression(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }

    public static class FieldExpressionBuilder<T>
    {
        public static FieldExpression Create<TField>(Expression<Func<T, TField>> expression)
        {
            var names = new Stack<string>();
            for (var member = expression.Body as MemberExpression; member != null; member = member.Expression as MemberExpression)
            {
                names.Push(member.Member.Name);
            }

            if (names.Count == 0)
            {
                throw new ArgumentException("The expression must select a field or property.", "expression");
            }

            return new FieldExpression(string.Join(".", names));
        }
    }

    /// <summary>
    /// Matches the items whose field equals the value.
    /// </summary>
    public class FilterExpression
    {
        public FilterExpression(FieldExpression field, object value)
        {
            Field = field;
            Value = value;
        }

        public FieldExpression Field { get; private set; }
        public object Value { get; private set; }
    }

    public class SortField
    {
        public SortField(FieldExpression field)
        {
            Field = field;
        }

        public FieldExpression Field { get; private set; }
    }

    public class SortInfo
    {
        public SortInfo(SortField field, bool isAscending)
        {
            Field = field;
            IsAscending = isAscending;
        }

        public SortField Field { get; private set; }
        public bool IsAscending { get; private set; }
    }

    /// <summary>
    /// A step of a chain of responsibility. Without a successor set, the chain ends in a step that
    /// hands its input back.
    /// </summary>
    public abstract class Processor<T>
    {
        private Processor<T> successor;

        public Processor<T> Successor
        {
            get { return successor ?? (successor = new LastProcessor()); }
            set { successor = value; }
        }

        public abstract T Process(T input);

        public abstract Composite<T, TExtension> Process<TExtension>(Composite<T, TExtension> input) where TExtension : class;

        private sealed class LastProcessor : Processor<T>
        {
            public override T Process(T input)
            {
                return input;
            }

            public override Composite<T, TExtension> Process<TExtension>(Composite<T, TExtension> input)
            {
                return input;
            }
        }
    }

    public class SocialException : Exception
    {
        public SocialException(string message) : base(message)
        {
        }

        public SocialException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// The service could not be reached or did not answer in time.
    /// </summary>
    public class SocialCommunicationException : SocialException
    {
        public SocialCommunicationException(Exception innerException)
            : base("The social service could not be reached: " + innerException.Message, innerException)
        {
        }
    }

    public class InvalidPageInfoException : SocialException
    {
        public InvalidPageInfoException(string message) : base(message)
        {
        }
    }
}
