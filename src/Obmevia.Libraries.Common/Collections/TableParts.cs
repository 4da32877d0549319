/*
 * Column names, rows and cells that make up a table of values. Column names come either from a
 * count or from a given list. Each row wraps its values as cells, one for each value that has a
 * column.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Obmevia.Libraries.Common.Collections
{
    /// <summary>
    /// The names of the columns of a <see cref="Table{T}"/>.
    /// </summary>
    [Serializable]
    public class ColumnNameCollection : ReadOnlyList<string>
    {
        /// <summary>
        /// Private, so names are built only through the two Create methods.
        /// </summary>
        private ColumnNameCollection(IEnumerable<string> names)
            : base(names)
        {
        }

        /// <summary>
        /// Creates the columns Column1 to Column<paramref name="count"/>.
        /// </summary>
        public static ColumnNameCollection Create(int count)
        {
            // Numbering starts at 1: a count of 3 gives Column1, Column2 and Column3, and 0 gives
            // no columns.
            return new ColumnNameCollection(Enumerable.Range(1, count).Select(i => "Column" + i));
        }

        public static ColumnNameCollection Create(IEnumerable<string> names)
        {
            return new ColumnNameCollection(names);
        }
    }

    /// <summary>
    /// The rows of a <see cref="Table{T}"/>.
    /// </summary>
    [Serializable]
    public class RowCollection<T> : IEnumerable<Row<T>>
    {
        private readonly List<Row<T>> _rows = new List<Row<T>>();

        public Row<T> this[int rowIndex]
        {
            get { return _rows[rowIndex]; }
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        /// <summary>
        /// Rows are added without any check against the columns.
        /// </summary>
        public void Add(Row<T> row)
        {
            _rows.Add(row);
        }

        public IEnumerator<Row<T>> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A row of a <see cref="Table{T}"/>: a cell a column.
    /// </summary>
    [Serializable]
    public class Row<T>
    {
        private readonly ReadOnlyList<Cell<T>> _cells;

        public Row(IEnumerable<T> values, ColumnNameCollection columns, int index)
        {
            // Zip stops at the shorter sequence, so the row gets as many cells as the smaller of
            // the value count and the column count. The column names themselves are not stored.
            _cells = new ReadOnlyList<Cell<T>>(values.Zip(columns, (value, column) => new Cell<T>(value)));
        }

        public ReadOnlyList<Cell<T>> Cells
        {
            get { return _cells; }
        }
    }

    [Serializable]
    public class Cell<T>
    {
        public Cell(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
