/*
 * Translates comment search criteria into a GetByCriteriaRequest. Filter references become id
 * strings and paging values are copied across. Sort order is mapped through a fixed field-name
 * table, and visibility becomes its wire string. The generic overload also fills in the extension
 * filter, the subclass flag and the extension type name for composite searches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Social.Comments.Core;
using EPiServer.Social.Comments.Rest.Contracts;
using EPiServer.Social.Common;
using EPiServer.Social.Common.Rest;
using EPiServer.Social.Common.Rest.Contracts;

namespace EPiServer.Social.Comments.Rest
{
    /// <summary>
    /// Turns query criteria into the service's search request.
    /// </summary>
    public class CriteriaAdapter
    {
        /// <summary>
        /// Wire names for the three sortable comment fields; the SortInfoAdapter receives this
        /// table when the criteria adapter is built.
        /// </summary>
        private static readonly Dictionary<SortField, string> commentSortFields = new Dictionary<SortField, string>()
        {
            { CommentSortFields.Author, "author"},
            { CommentSortFields.Id, "id"},
            { CommentSortFields.Created, "created"}
        };

        private readonly FilterExpressionAdapter filterAdapter;
        private readonly VisibilityAdapter visibilityAdapter;
        private readonly SortInfoAdapter sortInfoAdapter;

        public CriteriaAdapter()
        {
            this.sortInfoAdapter = new SortInfoAdapter(commentSortFields);
            this.filterAdapter = new FilterExpressionAdapter();
            this.visibilityAdapter = new VisibilityAdapter();
        }

        public GetByCriteriaRequest Adapt(Criteria<CommentFilter> criteria)
        {
            return new GetByCriteriaRequest()
            {
                Ancestor = criteria.Filter.Ancestor == null ? "" : criteria.Filter.Ancestor.Id,
                Author = criteria.Filter.Author == null ? "" : criteria.Filter.Author.Id,
                CalculateTotalCount = criteria.PageInfo.CalculateTotalCount,
                Offset = criteria.PageInfo.PageOffset,
                Parent = criteria.Filter.Parent == null ? "" : criteria.Filter.Parent.Id,
                Size = criteria.PageInfo.PageSize,
                Sort = (criteria.OrderBy != null && criteria.OrderBy.Count() > 0) ? this.sortInfoAdapter.Adapt(criteria.OrderBy) : null,
                Visibility = this.visibilityAdapter.Adapt(criteria.Filter.Visibility)
            };
        }

        public GetByCriteriaRequest Adapt<TExtension>(CompositeCriteria<CommentFilter, TExtension> criteria)
        {
            GetByCriteriaRequest request = Adapt((Criteria<CommentFilter>)criteria);

            // A missing extension filter stays null instead of being passed to the filter adapter.
            request.ExtensionFilter = (criteria.ExtensionFilter == null ? null : this.filterAdapter.Adapt(criteria.ExtensionFilter));
            request.IncludeSubclasses = criteria.IncludeSubclasses;
            // The extension type is sent by its full name, as in the generic get-by-id request.
            request.ExtensionType = typeof(TExtension).FullName;

            return request;
        }
    }
}
