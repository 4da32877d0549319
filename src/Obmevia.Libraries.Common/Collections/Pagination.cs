/*
 * Represents one page of a larger result along with its paging numbers. The public constructor
 * counts the whole source and slices out the requested page through AsQueryable, so a query
 * provider can translate Count, Skip and Take. The private constructor and the Create helpers take
 * a page already cut, together with its total count, and apply no range checks. Pages are numbered
 * from 1, and PageBegin and PageEnd are 1-based item positions. Serialization writes all the
 * numbers but rebuilds from only Items, CurrentPage, PageSize and TotalCount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Common.Collections
{
    public static class PagedList
    {
        /// <summary>
        /// An empty result on page 1 with a total of 0, so TotalPages is 0 and neither HasNextPage
        /// nor HasPrevPage is true.
        /// </summary>
        public static PagedList<TItem> Empty<TItem>(int pageSize = 20)
        {
            return PagedList<TItem>.Create(Enumerable.Empty<TItem>(), 1, pageSize, 0);
        }

        public static PagedList<TItem> Create<TItem>(IEnumerable<TItem> items, int pageIndex, int pageSize, int totalCount)
        {
            return PagedList<TItem>.Create(items, pageIndex, pageSize, totalCount);
        }

        /// <summary>
        /// Maps the items of the current page into a new list, while the page number, size and
        /// total count stay the same.
        /// </summary>
        public static PagedList<TDest> Transform<T, TDest>(this PagedList<T> source, Func<T, TDest> mapping)
        {
            return Create(source.Items.Select(mapping).ToList(), source.CurrentPage, source.PageSize, source.TotalCount);
        }
    }

    [Serializable]
    public class PagedList<T> : IEnumerable<T>
    {
        internal readonly List<T> Items;

        public PagedList(IEnumerable<T> all, int? pageIndex, int pageSize)
        {
            if (pageSize < 1) throw new ArgumentOutOfRangeException("pageSize");
            // A null page index means the first page.
            var idx = pageIndex.GetValueOrDefault(1);
            if (idx < 1) throw new ArgumentOutOfRangeException("pageIndex");

            PageSize = pageSize;
            CurrentPage = idx;
            // The source is read twice, once to count it and once to take the page. A plain
            // in-memory sequence is therefore enumerated twice.
            TotalCount = GetCount(all);
            Items = GetItems(all);
        }

        public static PagedList<T> Create(IEnumerable<T> items, int pageIndex, int pageSize, int totalCount)
        {
            return new PagedList<T>(items, pageIndex, pageSize, totalCount);
        }

        [SerializeConstructor]
        private static PagedList<T> SerializeConstructor([SerializeName("Items")] IEnumerable<T> items,
                                                         [SerializeName("CurrentPage")] int pageIndex,
                                                         [SerializeName("PageSize")] int pageSize,
                                                         [SerializeName("TotalCount")] int totalCount)
        {
            return Create(items, pageIndex, pageSize, totalCount);
        }

        [SerializeFake]
        private static object SerializeFake(PagedList<T> item)
        {
            return new
                {
                    item.PageSize,
                    item.CurrentPage,
                    item.TotalCount,
                    item.TotalPages,
                    item.HasNextPage,
                    item.HasPrevPage,
                    item.PageBegin,
                    item.PageCount,
                    item.PageEnd,
                    item.Items
                };
        }

        private PagedList(IEnumerable<T> items, int pageIndex, int pageSize, int totalCount)
        {
            PageSize = pageSize;
            CurrentPage = pageIndex;
            TotalCount = totalCount;
            Items = items.AsList();
        }

        public int PageBegin
        {
            // For example, page 3 with size 20 starts at item 41.
            get { return this.PageSize * (this.CurrentPage - 1) + 1; }
        }
        public int PageCount
        {
            get { return this.Items.Count; }
        }
        public int PageEnd
        {
            // If page 3 of size 20 holds 15 items, PageEnd is 55. An empty page gives PageEnd =
            // PageBegin - 1.
            get { return this.PageBegin + this.PageCount - 1; }
        }
        public int PageSize { get; private set; }
        public int TotalCount { get; private set; }
        public int TotalPages
        {
            // This is ceiling division. For example, 45 items at 20 per page give (45+19)/20 = 3
            // pages.
            get { return (TotalCount + PageSize - 1) / PageSize; }
        }
        public int CurrentPage { get; private set; }
        public bool HasNextPage { get { return CurrentPage < TotalPages; } }
        public bool HasPrevPage { get { return CurrentPage > 1; } }

        private List<T> GetItems(IEnumerable<T> all)
        {
            // PageBegin is 1-based, so it skips PageBegin-1 items. Page 3 of size 20 skips 40
            // items and takes up to 20.
            return all.AsQueryable().Skip(PageBegin - 1).Take(PageSize).ToList();
        }

        private static int GetCount(IEnumerable<T> list)
        {
            return list.AsQueryable().Count();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
