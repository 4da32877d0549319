/*
 * A table with a fixed set of columns and rows of cells of type T. Every appended row is padded
 * with default(T) or cut down so that it matches the column count. Serialization writes the column
 * names and the cell values of each row, and rebuilds the table by appending those rows again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obmevia.Libraries.Common.Serialization;

namespace Obmevia.Libraries.Common.Collections
{
    [Serializable]
    public class Table<T>
    {
        private readonly ColumnNameCollection _columns;
        private readonly RowCollection<T> _rows = new RowCollection<T>();

        public Table(int columnsCount)
        {
            _columns = ColumnNameCollection.Create(columnsCount);
        }

        public Table(IEnumerable<string> columnNames)
        {
            _columns = ColumnNameCollection.Create(columnNames);
        }

        [SerializeFake]
        private static object SerializeFake(Table<T> item)
        {
            return new
                {
                    Columns = item.Columns.ToList(),
                    Values = item.Rows.Select(row => row.Cells.Select(cell => cell.Value))
                };
        }

        [SerializeConstructor]
        private static Table<T> SerializeConstructor(IEnumerable<string> columns, IEnumerable<IEnumerable<T>> values)
        {
            var table = new Table<T>(columns);
            // Rows are appended in stored order, so each one gets back its original row index.
            values.ForEach(table.AppendRow);
            return table;
        }

        public Row<T> this[int rowIndex]
        {
            get { return _rows[rowIndex]; }
        }

        public RowCollection<T> Rows
        {
            get { return _rows; }
        }

        public ColumnNameCollection Columns
        {
            get { return _columns; }
        }

        public void AppendRow(IEnumerable<T> values)
        {
            var list = NormalizeRowValues(values);
            // The current row count becomes the new row's index, since it is taken before the row
            // is added.
            var row = new Row<T>(list, _columns, _rows.Count);
            _rows.Add(row);
        }

        /// <summary>
        /// This yields exactly Columns.Count values. With 3 columns, [a,b] gives [a,b,default] and
        /// [a,b,c,d] gives [a,b,c].
        /// </summary>
        private IEnumerable<T> NormalizeRowValues(IEnumerable<T> values)
        {
            var count = 0;
            foreach (var value in values)
            {
                count++;
                // The counter rises before this check, so reading stops at the first surplus value
                // and the rest of the source is not enumerated.
                if (count > Columns.Count) yield break;
                yield return value;
            }
            while (count < Columns.Count)
            {
                count++;
                yield return default(T);
            }
        }
    }
}
