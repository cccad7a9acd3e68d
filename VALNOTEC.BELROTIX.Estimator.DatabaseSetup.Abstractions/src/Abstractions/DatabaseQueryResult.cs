/*
 * Holds a query's field list and its rows. A caller adds each empty row with AddRow and fills it
 * by field through the returned row, and readers check HasData or take TopRow.
 */
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// The rows of a query, in the order the server returned them.
    /// </summary>
    public sealed class DatabaseQueryResult
    {
        private List<DatabaseQueryResultRow> rows = new List<DatabaseQueryResultRow>();

        public DatabaseQueryResult(IEnumerable<DatabaseFieldInfo> fields)
        {
            Fields = fields;
        }

        public IEnumerable<DatabaseFieldInfo> Fields { get; private set; }

        /// <summary>
        /// Null when no row was added.
        /// </summary>
        public DatabaseQueryResultRow TopRow => rows.FirstOrDefault();

        public DatabaseQueryResultRow AddRow()
        {
            var row = new DatabaseQueryResultRow();
            rows.Add(row);
            return row;
        }

        public bool HasData()
        {
            return rows.Count > 0;
        }
    }

    /// <summary>
    /// Values are kept by field, as the reader gave them.
    /// </summary>
    public sealed class DatabaseQueryResultRow
    {
        /// <summary>
        /// Keyed by the DatabaseFieldInfo object itself, which has no Equals of its own. GetValue
        /// must therefore be given the same instance used in AddValue, not one with an equal name.
        /// </summary>
        private Dictionary<DatabaseFieldInfo, object> values = new Dictionary<DatabaseFieldInfo, object>();

        public void AddValue(DatabaseFieldInfo field, object value)
        {
            values[field] = value;
        }

        public object GetValue(DatabaseFieldInfo field)
        {
            // A field that was never added throws KeyNotFoundException.
            return values[field];
        }

        public T GetValue<T>(DatabaseFieldInfo field)
        {
            return (T)GetValue(field);
        }
    }
}
