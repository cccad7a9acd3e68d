/*
 * Besides creating, dropping and testing for a database, the facade runs scripts, optionally
 * inside a transaction. It reads, tests and inserts table rows filtered by DatabaseQueryCondition
 * lists, and GetInsertTableDataScript returns the insert as text instead of running it.
 * IDatabaseFacadeFactory gives the implementation for a DatabaseType and context.
 */
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// The database operations the setup commands and services use, one implementation per
    /// database type.
    /// </summary>
    public interface IDatabaseFacade
    {
        bool SupportsTransactions { get; }

        void CreateDb(string dbName);

        void DropDb(string dbName);

        /// <summary>
        /// dbName may be left out here, unlike in ExecuteScriptWithTransaction.
        /// </summary>
        void ExecuteScript(string script, string dbName = null);

        void ExecuteScriptWithTransaction(string script, string dbName);

        bool ExistsDb(string dbName);

        bool TableHasData(string dbName, string table, IEnumerable<DatabaseQueryCondition> conditions = null);

        void InsertTableData(string dbName, string table, IEnumerable<DatabaseFieldValue> values);

        bool TableExists(string dbName, string table);

        DatabaseQueryResult GetTableData(string dbName, string table, IEnumerable<DatabaseFieldInfo> fields, IEnumerable<DatabaseQueryCondition> conditions = null, IEnumerable<DatabaseFieldInfo> orderByFields = null, bool ascendingOrder = true);

        string GetInsertTableDataScript(string dbName, string table, IEnumerable<DatabaseFieldValue> values);
    }

    public interface IDatabaseFacadeFactory
    {
        IDatabaseFacade Create(DatabaseType type, CommandContext context);
    }
}
