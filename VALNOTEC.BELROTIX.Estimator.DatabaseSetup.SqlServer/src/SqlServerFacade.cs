/*
 * Runs database setup work against SQL Server: creating and dropping databases, running scripts
 * split on go lines, checking whether databases and tables exist, and reading and inserting rows.
 * The constructor takes the connection settings from the command context and a script manager from
 * the service provider. Each operation that reaches the server builds a connection string from
 * those settings, opens its own connection, runs its commands and closes the connection again.
 * Table queries are built from field descriptions, and condition and insert values are passed as
 * parameters named after the fields. GetInsertTableDataScript does not execute anything; it
 * returns an insert statement with the values written inline as literals.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Extensions.DependencyInjection;


namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer
{
    [DatabaseType(DatabaseType.SqlServer)]
    public sealed class SqlServerFacade : IDatabaseFacade
    {
        /// <summary>
        /// Read once in the constructor; its server name, authentication choice, user and password
        /// feed every connection string built below.
        /// </summary>
        private SqlServerConnectionInfo serverInfo;
        /// <summary>
        /// Supplies the schema and stored procedure scripts that CreateDb runs after it creates the
        /// database.
        /// </summary>
        private IDatabaseScriptManager scriptManager;

        /// <summary>
        /// The settings must be a SqlServerConnectionInfo. GetRequiredService throws if no
        /// IDatabaseScriptManager is registered.
        /// </summary>
        public SqlServerFacade(CommandContext context, IServiceProvider serviceProvider)
        {
            this.serverInfo = context.GetServerInfo<SqlServerConnectionInfo>();
            this.scriptManager = serviceProvider.GetRequiredService<IDatabaseScriptManager>();
        }

        /// <summary>
        /// Gets a value indicating whether supports transaction.
        /// </summary>
        public bool SupportsTransactions => true;

        /// <summary>
        /// Creates a database with the specifed name.
        /// </summary>
        public void CreateDb(string dbName)
        {
            // The database is created first, with no dbName and outside any transaction, because
            // SQL Server rejects CREATE DATABASE inside a user transaction. A ] in the name is
            // doubled so the name stays inside the brackets; for example, a]b becomes [a]]b].
            this.ExecuteScript($"create database [{this.EscapeIdentifier(dbName)}];");

            // The schema script and the stored procedure script each run in their own transaction
            // against the new database. If the second script fails, only the procedures are rolled
            // back, and the database and schema stay in place.
            var createScript = this.scriptManager.GetCreateScript(DatabaseType.SqlServer);
            this.ExecuteScriptWithTransaction(createScript, dbName);

            var storedProcedureScript = this.scriptManager.GetStoredProcedureScript(DatabaseType.SqlServer);
            this.ExecuteScriptWithTransaction(storedProcedureScript, dbName);
        }

        /// <summary>
        /// Drops the db with the specified name.
        /// </summary>
        public void DropDb(string dbName)
        {
            // The name is escaped two ways: quotes are doubled for the N'...' literal and ] is
            // doubled for the bracketed identifier. The existence check turns dropping a missing
            // database into a no-op. The connection names no database.
            string script = $"if exists (select name from sys.databases where name = N'{this.EscapeLiteral(dbName)}') drop database [{this.EscapeIdentifier(dbName)}]";
            this.ExecuteScript(script);
        }

        /// <summary>
        /// Executes the sql script.
        /// </summary>
        public void ExecuteScript(string script, string dbName = null)
        {
            // When dbName has a value, a use statement and a go line are put in front of the
            // script, and the connection string also names that database.
            script = this.AddUseStatementToScript(script, dbName);

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                try
                {
                    // Each go-separated batch runs as its own command on this one connection, in
                    // order. A failing batch stops the remaining ones, and batches that already
                    // ran stay applied, because there is no transaction here.
                    this.ExecuteScript(script, connection);
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Executes the sql script within a transaction.
        /// </summary>
        public void ExecuteScriptWithTransaction(string script, string dbName)
        {
            // As in ExecuteScript, dbName feeds both the added use statement and the connection
            // string.
            script = this.AddUseStatementToScript(script, dbName);

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                SqlTransaction transaction = null;

                connection.Open();

                try
                {
                    // All batches share this one transaction, so either every batch commits or, at
                    // the first failure, the batches before it are rolled back.
                    transaction = connection.BeginTransaction();
                    this.ExecuteScript(script, connection, transaction);
                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    // transaction is still null when BeginTransaction itself threw, and then there
                    // is nothing to roll back.
                    if (transaction != null)
                    {
                        try
                        {
                            transaction.Rollback();
                        }
                        catch (Exception)
                        {
                            // A failed rollback is passed over, so the original error below is
                            // the one thrown.
                        }
                    }

                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Determines whether db with the specified name exists.
        /// </summary>
        public bool ExistsDb(string dbName)
        {
            // lower() on both sides makes the match case-insensitive, so MyDb finds mydb. A null
            // dbName is sent as DBNull; lower(NULL) matches no row, so the method returns false.
            // The connection names no database, because sys.databases is server-wide.
            var query = "select name from sys.databases where lower(name) = lower(@dbName)";

            var connectionString = this.GetConnectionString();
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                try
                {
                    // A CommandTimeout of 0 lets the command wait without a time limit. Every
                    // command in this class sets it.
                    using (var command = new SqlCommand() { CommandText = query, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0 })
                    {
                        command.Parameters.Add("@dbName", System.Data.SqlDbType.NVarChar).Value = (object)dbName ?? DBNull.Value;

                        using (var reader = command.ExecuteReader())
                        {
                            // Only whether any row came back matters; no row is read.
                            return reader.HasRows;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Reports whether the table has at least one row, or at least one row matching the
        /// conditions. The table is looked up in the database named in the connection string.
        /// </summary>
        public bool TableHasData(string dbName, string table, IEnumerable<DatabaseQueryCondition> conditions = null)
        {

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                try
                {
                    string query = $"select * from [{this.EscapeIdentifier(table)}]";

                    // When the conditions are empty, no where clause is added, and the parameter
                    // loop below adds nothing.
                    if (conditions != null && conditions.Any())
                    {
                        query += $" where {this.GetCondition(conditions)};";
                    }

                    using (var command = new SqlCommand() { CommandText = query, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0 })
                    {
                        if (conditions != null)
                        {
                            foreach (var c in conditions)
                            {
                                // Each value is bound under its field name, matching the @name
                                // placeholder that GetCondition writes. The SQL type comes from
                                // MapType, so an unmapped field type throws before the query runs.
                                command.Parameters.Add(c.Field.Name, this.MapType(c.Field.FieldType)).Value = c.Value;
                            }
                        }

                        using (var reader = command.ExecuteReader())
                        {
                            return reader.HasRows;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Inserts the table data.
        /// </summary>
        /// <param name="dbName">Name of the database.</param>
        /// <param name="table">The table.</param>
        /// <param name="values">The values.</param>
        public void InsertTableData(string dbName, string table, IEnumerable<DatabaseFieldValue> values)
        {
            // These checks run before any connection opens. An empty values list also throws
            // ArgumentNullException.
            if (!dbName.HasValue())
            {
                throw new ArgumentNullException(nameof(dbName));
            }

            if (!table.HasValue())
            {
                throw new ArgumentNullException(nameof(table));
            }

            if (values == null || !values.Any())
            {
                throw new ArgumentNullException(nameof(values));
            }

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                try
                {
                    // The column list and the placeholder list are built from the same sequence in
                    // the same order, so column n pairs with parameter n. For example, fields Id
                    // and Name give ([Id], [Name]) VALUES (@Id, @Name).
                    string query = $"INSERT INTO [{this.EscapeIdentifier(table)}] ({this.GetInsertFields(values)}) VALUES ({this.GetInsertParameters(values)});";

                    using (var command = new SqlCommand() { CommandText = query, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0 })
                    {
                        if (values != null)
                        {
                            foreach (var v in values)
                            {
                                // A null value is sent as DBNull, so the column is set to NULL.
                                command.Parameters.Add(v.Field.Name, this.MapType(v.Field.FieldType)).Value = v.Value ?? DBNull.Value;
                            }
                        }

                        command.ExecuteNonQuery();
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Determines whether the specified table exists.
        /// </summary>
        /// <param name="dbName">The dbName.</param>
        /// <param name="table">The table.</param>
        public bool TableExists(string dbName, string table)
        {
            if (!dbName.HasValue())
            {
                throw new ArgumentNullException(nameof(dbName));
            }

            if (!table.HasValue())
            {
                throw new ArgumentNullException(nameof(table));
            }

            // The catalog must match exactly, while the table name matches case-insensitively. The
            // leading use statement selects the same database the connection string names.
            var query = $"use [{this.EscapeIdentifier(dbName)}]; select * from information_schema.tables where table_catalog = @dbName and lower(table_name) = lower(@table)";

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();
                try
                {
                    using (var command = new SqlCommand() { CommandText = query, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0 })
                    {
                        command.Parameters.Add("@dbName", System.Data.SqlDbType.NVarChar).Value = dbName;
                        command.Parameters.Add("@table", System.Data.SqlDbType.NVarChar).Value = table;

                        using (var reader = command.ExecuteReader())
                        {
                            return reader.HasRows;
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Gets the table data.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="fields">The field names.</param>
        /// <param name="conditions">The conditions.</param>
        /// <param name="orderByFields">The order by fields.</param>
        public DatabaseQueryResult GetTableData(string dbName, string table, IEnumerable<DatabaseFieldInfo> fields, IEnumerable<DatabaseQueryCondition> conditions = null, IEnumerable<DatabaseFieldInfo> orderByFields = null, bool ascendingOrder = true)
        {
            // fields must be non-empty, because it sets both the select list and the positions
            // ReadData reads values from.
            if (!dbName.HasValue())
            {
                throw new ArgumentNullException(nameof(dbName));
            }

            if (!table.HasValue())
            {
                throw new ArgumentNullException(nameof(table));
            }

            if (fields == null || !fields.Any())
            {
                throw new ArgumentNullException(nameof(fields));
            }

            var connectionString = this.GetConnectionString(dbName);
            using (var connection = new SqlConnection(connectionString))
            {
                connection.Open();

                try
                {
                    // Field names go into the select list without brackets, unlike the table name.
                    // Their order sets the column positions that ReadData reads back by index.
                    string query = $"select {this.GetSelectFields(fields)} from [{this.EscapeIdentifier(table)}]";
                    if (conditions != null && conditions.Any())
                    {
                        query += $" where {this.GetCondition(conditions)}";
                    }

                    // The order by clause follows the where clause, as SQL requires.
                    if (orderByFields != null)
                    {
                        query += $" order by {this.GetOrderBy(orderByFields, ascendingOrder)}";
                    }

                    using (var command = new SqlCommand() { CommandText = query, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0 })
                    {
                        if (conditions != null)
                        {
                            foreach (var c in conditions)
                            {
                                command.Parameters.Add(c.Field.Name, this.MapType(c.Field.FieldType)).Value = c.Value;
                            }
                        }

                        using (var reader = command.ExecuteReader())
                        {
                            // The result is built while the reader is still open; leaving the
                            // using blocks closes the reader and then the connection.
                            return this.ReadData(reader, fields);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Values are written inline by GetInsertValues rather than bound as parameters, and the
        /// statement ends with two newlines and GO. For example, table Item with Int Id 5 and
        /// Nvarchar Name Box gives insert into [Item] ([Id], [Name]) values (5, 'Box');
        /// </summary>
        public string GetInsertTableDataScript(string dbName, string table, IEnumerable<DatabaseFieldValue> values)
        {
            return $"insert into [{this.EscapeIdentifier(table)}] ({this.GetInsertFields(values)}) values ({this.GetInsertValues(values)}); {Environment.NewLine}{Environment.NewLine}GO";
        }

        #region private methods

        /// <summary>
        /// Doubles each ] so a name stays inside [...] brackets; for example, a]b becomes a]]b. A
        /// null name stays null.
        /// </summary>
        private string EscapeIdentifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles each apostrophe for use inside a '...' literal; for example, it's becomes it''s.
        /// A null value stays null.
        /// </summary>
        private string EscapeLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// The lowercase go line added here lets GetScriptParts split the use statement into its
        /// own first batch, which switches the connection's database before the rest of the script
        /// runs.
        /// </summary>
        private string AddUseStatementToScript(string script, string dbName)
        {
            if (dbName.HasValue())
            {
                script = $"use [{this.EscapeIdentifier(dbName)}]{Environment.NewLine}go{Environment.NewLine}" + script;
            }

            return script;
        }

        private void ExecuteScript(string script, SqlConnection connection, SqlTransaction transaction = null)
        {
            // Batches run in order. Parts that are blank after trimming, such as the text between
            // two adjacent go lines, are skipped.
            foreach (var s in this.GetScriptParts(script))
            {
                string partialScript = s.Trim();

                if (!string.IsNullOrWhiteSpace(partialScript))
                {
                    // transaction is null on the non-transactional path; when it is set, it
                    // belongs to the same connection, as SqlClient requires.
                    using (var command = new SqlCommand() { CommandText = partialScript, CommandType = System.Data.CommandType.Text, Connection = connection, CommandTimeout = 0, Transaction = transaction })
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
        }

        private DatabaseQueryResult ReadData(System.Data.Common.DbDataReader reader, IEnumerable<DatabaseFieldInfo> fields)
        {
            // The result is created with the field list even when no row comes back, so an empty
            // query returns an empty result rather than null.
            DatabaseQueryResult result = new DatabaseQueryResult(fields);

            if (reader.HasRows)
            {
                while (reader.Read())
                {
                    DatabaseQueryResultRow row = result.AddRow();

                    int index = 0;
                    // Values are read by position: the nth field takes reader column n, which
                    // relies on GetSelectFields having listed the fields in the same order. A
                    // database null arrives as DBNull, not as null.
                    foreach (var f in fields)
                    {
                        object value = reader.GetValue(index);
                        index++;
                        row.AddValue(f, value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Built by joining pieces of text. A Database entry is added only when dbName is not
        /// blank. Windows authentication uses Trusted_Connection; otherwise the stored user and
        /// password are used. MultipleActiveResultSets is set in every case. For example, server S,
        /// database D and Windows authentication give Server=S; Database=D; Trusted_Connection =
        /// True; MultipleActiveResultSets = true;
        /// </summary>
        private string GetConnectionString(string dbName = null)
        {
            var connectionString = $"Server={this.serverInfo.ServerName}; ";

            if (!string.IsNullOrWhiteSpace(dbName))
            {
                connectionString += $"Database={dbName}; ";
            }

            if (this.serverInfo.UseWindowsAuthentication)
            {
                connectionString += "Trusted_Connection = True; ";
            }
            else
            {
                connectionString += $"User Id={this.serverInfo.DatabaseUser}; Password={this.serverInfo.DatabaseUserPassword}; ";
            }

            connectionString += "MultipleActiveResultSets = true;";

            return connectionString;
        }

        /// <summary>
        /// Gets the script parts.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <returns>The string[].</returns>
        private string[] GetScriptParts(string script)
        {
            // Each recognised go line is first replaced by the Constants.SqlSplitString marker,
            // then the script is split on that marker and empty pieces are dropped. A go must
            // follow Environment.NewLine, so a go on the very first line is not recognised. For
            // example, select 1, newline, go, newline, select 2 becomes the parts select 1 and a
            // newline followed by select 2, which ExecuteScript trims.
            string[] splitters = new[] { Constants.SqlSplitString };

            // Only "go" and "Go" standing as a word at the start of a line are recognised; "GO"
            // and "gO" are left in the script, and so is a line that starts with a word like "goto".
            script = Regex.Replace(script, Regex.Escape(Environment.NewLine) + "(go|Go)(?=\\s|$)", Constants.SqlSplitString);

            return script.Split(splitters, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Gets the insert fields.
        /// </summary>
        /// <param name="fields">The field names.</param>
        /// <returns>The string.</returns>
        private string GetInsertFields(IEnumerable<DatabaseFieldValue> fields)
        {
            // Appends [name] and a separator for each field, then removes the last separator; for
            // example, Id and Name give [Id], [Name]. With no fields, Remove gets a negative start
            // and throws; InsertTableData rules this out by rejecting empty values.
            string separator = ", ";
            StringBuilder result = new StringBuilder();
            foreach (var f in fields)
            {
                result.Append("[");
                result.Append(f.Field.Name);
                result.Append("]");
                result.Append(separator);
            }

            var joined = result.ToString();
            return joined.Remove(joined.Length - separator.Length, separator.Length);
        }

        /// <summary>
        /// Gets the field names.
        /// </summary>
        /// <param name="fields">The field names.</param>
        /// <returns>The string.</returns>
        private string GetSelectFields(IEnumerable<DatabaseFieldInfo> fields)
        {
            // The same join as GetInsertFields but without brackets; for example, Id and Name give
            // Id, Name. The non-empty check in GetTableData keeps the final Remove in range.
            string separator = ", ";
            StringBuilder result = new StringBuilder();
            foreach (var f in fields)
            {
                result.Append(f.Name);
                result.Append(separator);
            }

            var joined = result.ToString();
            return joined.Remove(joined.Length - separator.Length, separator.Length);
        }

        /// <summary>
        /// Gets the insert values.
        /// </summary>
        /// <param name="fields">The fields</param>
        /// <returns>The string.</returns>
        private string GetInsertValues(IEnumerable<DatabaseFieldValue> fields)
        {
            string separator = ", ";
            StringBuilder result = new StringBuilder();
            foreach (var f in fields)
            {
                // Nvarchar, Guid and DateTime values are quoted and have their apostrophes doubled,
                // for example O'Neil becomes 'O''Neil'; other types are written unquoted.
                bool isNull = f.Value == null || f.Value is DBNull;
                // A null is never quoted, whatever the field type, so a null Nvarchar value is
                // written as NULL and not 'NULL'.
                bool quoted = !isNull && this.InsertFieldAsString(f.Field);
                if (quoted)
                {
                    result.Append("'");
                }

                // A null is written as NULL, a date in ISO 8601 form, a bool as 1 or 0 and binary
                // as a 0x literal; other values are written with ToString.
                string value = isNull ? "NULL"
                    : f.Value is DateTime date ? date.ToString("yyyy-MM-ddTHH:mm:ss.fffffff", CultureInfo.InvariantCulture)
                    : f.Value is bool flag ? (flag ? "1" : "0")
                    : f.Value is byte[] bytes ? "0x" + Convert.ToHexString(bytes)
                    : f.Value.ToString();
                result.Append(quoted ? this.EscapeLiteral(value) : value);

                if (quoted)
                {
                    result.Append("'");
                }

                result.Append(separator);
            }

            // The trailing separator is removed as in the other join helpers, which throws if
            // fields is empty.
            var joined = result.ToString();
            return joined.Remove(joined.Length - separator.Length, separator.Length);
        }

        /// <summary>
        /// Picks the field types that GetInsertValues writes inside quotes; Binary, Bit and Int
        /// values are written without them.
        /// </summary>
        private bool InsertFieldAsString(DatabaseFieldInfo field)
        {
            return field.FieldType == DatabaseFieldType.Nvarchar || field.FieldType == DatabaseFieldType.Guid || field.FieldType == DatabaseFieldType.DateTime;
        }

        /// <summary>
        /// Gets the insert parameters.
        /// </summary>
        /// <param name="fields">The fields</param>
        /// <returns>The string.</returns>
        private string GetInsertParameters(IEnumerable<DatabaseFieldValue> fields)
        {
            // Writes @name for each field in the same order as GetInsertFields, for example @Id,
            // @Name; these match the parameters InsertTableData binds.
            string separator = ", ";
            StringBuilder result = new StringBuilder();
            foreach (var f in fields)
            {
                result.Append("@");
                result.Append(f.Field.Name);
                result.Append(separator);
            }

            var joined = result.ToString();
            return joined.Remove(joined.Length - separator.Length, separator.Length);
        }

        /// <summary>
        /// Gets the condition.
        /// </summary>
        /// <param name="conditions">The conditions.</param>
        private string GetCondition(IEnumerable<DatabaseQueryCondition> conditions)
        {
            // Conditions are joined left to right without parentheses. Each condition after the
            // first is preceded by its own Type, so the first condition's Type is never used.
            // Because AND binds tighter than OR, A, B (Or) and C (And) give A=@A OR B=@B AND C=@C,
            // which groups as A OR (B AND C).
            if (conditions == null || !conditions.Any())
            {
                return string.Empty;
            }

            StringBuilder result = new StringBuilder();
            foreach (var c in conditions)
            {
                if (result.Length > 0)
                {
                    result.Append($" {this.MapConditionType(c.Type)} ");
                }

                result.Append(c.Field.Name);
                result.Append(this.MapConditionComparison(c.Comparison));
                result.Append("@");
                result.Append(c.Field.Name);
            }

            return result.ToString();
        }

        /// <summary>
        /// Gets the order by.
        /// </summary>
        /// <param name="fields">The field by which to order.</param>
        /// <param name="ascendingOrder">if set to <c>true</c> [ascending order].</param>
        /// <returns>The string.</returns>
        private string GetOrderBy(IEnumerable<DatabaseFieldInfo> fields, bool ascendingOrder = true)
        {
            // For example, Name and Id with ascendingOrder false give Name desc, Id desc.
            if (fields == null || !fields.Any())
            {
                return string.Empty;
            }

            string separator = ", ";
            StringBuilder result = new StringBuilder();
            foreach (var f in fields)
            {
                result.Append(f.Name);
                // The one direction applies to every field.
                result.Append(ascendingOrder ? " asc" : " desc");
                result.Append(separator);
            }

            result.Remove(result.Length - separator.Length, separator.Length);

            return result.ToString();
        }


        /// <summary>
        /// Maps the type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The System.Data.SqlDbType.</returns>
        private System.Data.SqlDbType MapType(DatabaseFieldType type)
        {
            // DateTime maps to DateTime2, which holds the seven fractional second digits that
            // GetInsertValues writes. Any field type not listed throws a plain Exception.
            switch (type)
            {
                case DatabaseFieldType.Guid:
                    return System.Data.SqlDbType.UniqueIdentifier;
                case DatabaseFieldType.Binary:
                    return System.Data.SqlDbType.VarBinary;
                case DatabaseFieldType.Bit:
                    return System.Data.SqlDbType.Bit;
                case DatabaseFieldType.DateTime:
                    return System.Data.SqlDbType.DateTime2;
                case DatabaseFieldType.Int:
                    return System.Data.SqlDbType.Int;
                case DatabaseFieldType.Nvarchar:
                    return System.Data.SqlDbType.NVarChar;
                default:
                    throw new Exception("Unmapped DbFieldType");
            }
        }

        /// <summary>
        /// Maps the condition type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The string.</returns>
        private string MapConditionType(DatabaseConditionType type)
        {
            // Used only between conditions by GetCondition; any other value throws.
            switch (type)
            {
                case DatabaseConditionType.And:
                    return "AND";
                case DatabaseConditionType.Or:
                    return "OR";
                default:
                    throw new Exception("Unmapped condition type.");
            }
        }

        /// <summary>
        /// Maps the condition comparison.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns>The string.</returns>
        private string MapConditionComparison(DatabaseConditionComparison type)
        {
            // No spaces are added around the operator, so GetCondition writes, for example, A<>@A.
            // Any other comparison throws.
            switch (type)
            {
                case DatabaseConditionComparison.Equal:
                    return "=";
                case DatabaseConditionComparison.NotEqual:
                    return "<>";
                case DatabaseConditionComparison.GreaterThan:
                    return ">";
                case DatabaseConditionComparison.LessThan:
                    return "<";
                default:
                    throw new Exception("Unmapped condition comparison.");
            }
        }

        #endregion
    }
}
