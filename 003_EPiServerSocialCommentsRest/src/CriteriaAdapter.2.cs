using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Turns query criteria into the service's search request.
    /// </summary>
    public class CriteriaAdapter
    {
        /// <summary>
        /// Maps sort fields to the names the service understands. A sort field missing from this
        /// table is handled by SortInfoAdapter.
        /// </summary>
        private static readonly Dictionary<SortField, string> commentSortFields = new Dictionary<SortField, string>
        {
            { CommentSortFields.Author, "author" },
            { CommentSortFields.Id, "id" },
            { CommentSortFields.Created, "created" }
        };

        private readonly FilterExpressionAdapter filterAdapter;
        private readonly VisibilityAdapter visibilityAdapter;
        private readonly SortInfoAdapter sortInfoAdapter;

        public CriteriaAdapter()
        {
            sortInfoAdapter = new SortInfoAdapter(commentSortFields);
            filterAdapter = new FilterExpressionAdapter();
            visibilityAdapter = new VisibilityAdapter();
        }

        public GetByCriteriaRequest Adapt(Criteria<CommentFilter> criteria)
        {
            // A null author, ancestor or parent filter is sent as an empty string, which leaves
            // that filter unset.
            return new GetByCriteriaRequest 
            {
                Author = criteria.Filter.Author == null ? String.Empty : criteria.Filter.Author.Id,
                Ancestor = criteria.Filter.Ancestor == null ? String.Empty : criteria.Filter.Ancestor.Id,
                Parent = criteria.Filter.Parent == null ? String.Empty : criteria.Filter.Parent.Id,
                Visibility = visibilityAdapter.Adapt(criteria.Filter.Visibility),
                Size = criteria.PageInfo.PageSize,
                Offset = criteria.PageInfo.PageOffset,
                CalculateTotalCount = criteria.PageInfo.CalculateTotalCount,
                Sort = criteria.OrderBy != null && criteria.OrderBy.Count() > 0  ? sortInfoAdapter.Adapt(criteria.OrderBy) : null,
            };
        }

        /// <summary>
        /// Starts from the plain criteria mapping and adds only the extension-specific fields.
        /// </summary>
        public GetByCriteriaRequest Adapt<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
        {
            var getByCriteriaRequest = Adapt(criteria);
            // A null extension filter stays null, so no extension condition is added.
            getByCriteriaRequest.ExtensionFilter = criteria.ExtensionFilter == null ? null : filterAdapter.Adapt(criteria.ExtensionFilter);
            getByCriteriaRequest.IncludeSubclasses = criteria.IncludeSubclasses;
            // The full type name tells the service which extension type to match and return.
            getByCriteriaRequest.ExtensionType = typeof(TExtension).FullName;
           
            return getByCriteriaRequest;
        }
    }
}
