/*
 * Checks collection types through their results. It covers trees built from flat items, with
 * sibling links kept up to date on insert and remove. It also covers paging with totals and
 * bounds, reader-writer locking with re-entrant and upgradeable access, and tables that pad or
 * trim rows to fit their columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obmevia.Libraries.Common.Collections;
using Xunit;

namespace Obmevia.Libraries.Tests.Common
{
    public class CollectionsTests
    {
        [Fact]
        public void AssociativeArrayStoresValuesByKey()
        {
            var aa = new AA<int> { { "b", 2 }, { "a", 1 } };
            aa["c"] = 3;
            Assert.Equal(3, aa.Count);
            Assert.Equal(2, aa["b"]);
            Assert.Equal(new[] { "b", "a", "c" }, aa);
            Assert.Equal("{b: 2, a: 1, c: 3}", aa.ToString());
            Assert.True(aa.Contains("a"));
            Assert.True(aa.Remove("a"));
            Assert.False(aa.Remove("a"));
            int value;
            Assert.False(aa.TryGetValue("a", out value));
            Assert.True(aa.TryGetValue("c", out value));
            Assert.Equal(3, value);
            Assert.Throws<ArgumentException>(() => aa.Add("b", 4));
            Assert.False(aa.Contains("B"));
            Assert.Equal("{}", new AA<int>().ToString());

            var ignoringCase = new AA<int>(StringComparer.OrdinalIgnoreCase) { { "Key", 1 } };
            Assert.Equal(1, ignoringCase["KEY"]);
        }

        private class Item
        {
            public Item(int id, int parentId)
            {
                Id = id;
                ParentId = parentId;
            }

            public int Id { get; private set; }
            public int ParentId { get; private set; }

            public override string ToString()
            {
                return Id.ToString();
            }
        }

        [Fact]
        public void NodeTreeBuilderBuildsTheTree()
        {
            // A child listed before its parent, and an item whose parent is missing.
            var items = new[] { new Item(1, 0), new Item(4, 2), new Item(2, 1), new Item(3, 1), new Item(5, 99) };
            // Build returns only the roots, and each node reaches its children through Nodes.
            var roots = new NodeTreeBuilder<Item>(items, (child, parent) => child.ParentId == parent.Id).Build().ToList();

            // Item 5 becomes a second root because no item has id 99, and 4 still lands under 2
            // even though it is listed first.
            Assert.Equal(new[] { 1, 5 }, roots.Select(x => x.Value.Id));
            var root = roots[0];
            Assert.Null(root.Parent);
            // A root has no parent and index -1, the same values a node gets once it is removed
            // from its parent.
            Assert.Equal(-1, root.Index);
            // GetAllNodes walks depth-first with each node before its children: 1, then 2 and its
            // child 4, then 3.
            Assert.Equal(new[] { 1, 2, 4, 3 }, root.GetAllNodes().Select(x => x.Value.Id));

            var two = root.Nodes[0];
            var three = root.Nodes[1];
            var four = two.Nodes[0];
            Assert.Same(root, two.Parent);
            Assert.Equal(1, three.Index);
            Assert.Same(three, two.NextNode);
            Assert.Same(two, three.PrevNode);
            Assert.Null(two.PrevNode);
            Assert.Null(three.NextNode);
            Assert.Equal(2, four.Depth);
            // A node's text is its value indented by one space per level: "1", " 2", "  4", " 3".
            Assert.Equal("1| 2|  4| 3", string.Join("|", root.GetAllNodes()));

            // Siblings after an inserted or removed node move along.
            root.Nodes.Remove(two);
            // Removing 2 moves 3 to index 0 with no previous sibling; inserting 2 back at 0
            // restores both.
            Assert.Equal(0, three.Index);
            Assert.Null(three.PrevNode);
            root.Nodes.Insert(0, two);
            Assert.Equal(1, three.Index);
            Assert.Same(two, three.PrevNode);

            root.Nodes.Remove(three);
            // A removed node is detached, with no parent and index -1.
            Assert.Null(three.Parent);
            Assert.Equal(-1, three.Index);
        }

        [Fact]
        public void PagedListTakesOnePage()
        {
            // Page 2 of size 10 over 1..25 holds items 11 to 20, and 25 items need ceil(25 / 10) =
            // 3 pages.
            var page = new PagedList<int>(Enumerable.Range(1, 25), 2, 10);
            Assert.Equal(Enumerable.Range(11, 10), page);
            Assert.Equal(25, page.TotalCount);
            Assert.Equal(3, page.TotalPages);
            Assert.True(page.HasNextPage);
            Assert.True(page.HasPrevPage);
            // PageBegin and PageEnd are the 1-based positions of the page's first and last items.
            // On the short last page the end is the total, 25.
            Assert.Equal(11, page.PageBegin);
            Assert.Equal(20, page.PageEnd);

            var last = new PagedList<int>(Enumerable.Range(1, 25), 3, 10);
            Assert.Equal(new[] { 21, 22, 23, 24, 25 }, last);
            Assert.False(last.HasNextPage);
            Assert.Equal(25, last.PageEnd);

            // A null page number means the first page, which has no previous page.
            var first = new PagedList<int>(Enumerable.Range(1, 25), null, 10);
            Assert.False(first.HasPrevPage);

            // Transform maps the items and keeps the paging numbers.
            var words = last.Transform(x => "#" + x);
            Assert.Equal(new[] { "#21", "#22", "#23", "#24", "#25" }, words);
            Assert.Equal(3, words.CurrentPage);
            Assert.Equal(25, words.TotalCount);

            // Page numbers start at 1 and the page size must be positive; both are checked even
            // when there are no items.
            Assert.Throws<ArgumentOutOfRangeException>(() => new PagedList<int>(new int[0], 0, 10));
            Assert.Throws<ArgumentOutOfRangeException>(() => new PagedList<int>(new int[0], 1, 0));
        }

        [Fact]
        public void ReaderWriterCollectionLocksForReadersAndWriters()
        {
            var collection = new ReaderWriterCollection<int>(new[] { 1 });
            var countInsideWriter = 0;
            collection.WithWriter(writer =>
            {
                // The reader inside the writer sees the item just added, giving a count of 2.
                writer.Add(2);
                // A reader opened inside the writer on the same thread does not lock twice.
                collection.WithReader(reader => countInsideWriter = reader.Count);
            });
            Assert.Equal(2, countInsideWriter);

            // Reads first and upgrades to a writer only when 3 is missing; disposing the writer
            // ends the write access.
            collection.WithUpgradeable(upgradeable =>
            {
                if (!upgradeable.Contains(3))
                {
                    using (var writer = upgradeable.Upgrade())
                    {
                        writer.Add(3);
                        writer.Remove(1);
                    }
                }
            });

            Assert.Equal(new[] { 2, 3 }, collection.ToList());
            // WithReader returns its delegate's result: 2 + 3 = 5.
            Assert.Equal(5, collection.WithReader(reader => reader.Sum()));
        }

        [Fact]
        public void TableNormalizesItsRows()
        {
            var table = new Table<int>(3);
            Assert.Equal(new[] { "Column1", "Column2", "Column3" }, table.Columns);

            // Rows are fitted to the 3 columns. A short row is padded with default(T), which is 0
            // for int and null for string, and a long row loses its extra values.
            table.AppendRow(new[] { 1, 2 });
            table.AppendRow(new[] { 1, 2, 3, 4 });
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new[] { 1, 2, 0 }, table[0].Cells.Select(x => x.Value));
            Assert.Equal(new[] { 1, 2, 3 }, table.Rows.Last().Cells.Select(x => x.Value));

            var named = new Table<string>(new[] { "Name", "City" });
            named.AppendRow(new[] { "Ada" });
            Assert.Equal(new[] { "Name", "City" }, named.Columns);
            Assert.Equal(new[] { "Ada", null }, named[0].Cells.Select(x => x.Value));
        }
    }
}
