// A stand-in for SQL Server: runs the T-SQL of one session on SQLite, one file per database.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    internal sealed class StandInException : Exception
    {
        public StandInException(int number, string message)
            : base(message)
        {
            Number = number;
        }

        public int Number { get; private set; }
    }

    internal sealed class StatementResult
    {
        public List<Column> Columns;
        public List<object[]> Rows;
        public long RowCount;
    }

    /// <summary>
    /// Knows the statements SQL Server has and SQLite lacks (create, drop and use of a database,
    /// if exists, N'' and 0x literals, sys.databases, information_schema.tables) and hands the rest to
    /// SQLite as it is.
    /// </summary>
    internal sealed class SqlEngine : IDisposable
    {
        private const string Master = "master";
        private const string Name = @"(?<name>\[(?:[^\]]|\]\])*\]|[^\s;\[\]]+)";
        private static readonly Regex Use = new Regex(@"^use\s+" + Name + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex CreateDatabase = new Regex(@"^create\s+database\s+" + Name + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex DropDatabase = new Regex(@"^drop\s+database\s+" + Name + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex IfExists = new Regex(@"^if\s+exists\s*\((?<query>.*)\)\s*(?<then>\w.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex Databases = new Regex(@"\bsys\.databases\b", RegexOptions.IgnoreCase);
        private static readonly Regex Tables = new Regex(@"\binformation_schema\.tables\b", RegexOptions.IgnoreCase);

        private readonly string folder;
        private SqliteConnection connection;
        private string loginDatabase = Master;
        private bool inTransaction;

        public SqlEngine(string folder)
        {
            this.folder = folder;
        }

        public string Database { get; private set; }

        public void Login(string database)
        {
            loginDatabase = string.IsNullOrEmpty(database) ? Master : database;
            Open(loginDatabase, 4060);
        }

        /// <summary>
        /// Rolls back what is open and goes back to the login database, read afresh.
        /// </summary>
        public void Reset()
        {
            Rollback();
            Open(loginDatabase, 4060);
        }

        public void Begin()
        {
            Run("begin");
            inTransaction = true;
        }

        public void Commit()
        {
            if (inTransaction)
            {
                inTransaction = false;
                Run("commit");
            }
        }

        public void Rollback()
        {
            if (inTransaction)
            {
                inTransaction = false;
                Run("rollback");
            }
        }

        public IEnumerable<StatementResult> Execute(string text, Dictionary<string, object> parameters)
        {
            foreach (var statement in Split(text))
            {
                yield return ExecuteStatement(statement, parameters);
            }
        }

        private StatementResult ExecuteStatement(string statement, Dictionary<string, object> parameters)
        {
            Match match;
            if ((match = Use.Match(statement)).Success)
            {
                var name = Unquote(match);
                if (!name.Equals(Database, StringComparison.OrdinalIgnoreCase))
                {
                    // Switching opens a new connection, which drops an open transaction, whereas
                    // SQL Server keeps a transaction across USE.
                    Open(name, 911);
                }
                return new StatementResult();
            }
            if ((match = CreateDatabase.Match(statement)).Success)
            {
                var name = Unquote(match);
                if (name.Equals(Master, StringComparison.OrdinalIgnoreCase) || FindFile(name) != null)
                {
                    throw new StandInException(1801, $"Database '{name}' already exists. Choose a different database name.");
                }
                // A new database is an empty SQLite file with no tables, whereas SQL Server copies
                // the model database.
                File.WriteAllBytes(Path.Combine(folder, name + ".db"), new byte[0]);
                return new StatementResult();
            }
            if ((match = DropDatabase.Match(statement)).Success)
            {
                var name = Unquote(match);
                var path = FindFile(name) ?? throw new StandInException(3701, $"Cannot drop the database '{name}', because it does not exist or you do not have permission.");
                // No in-use check is made, unlike SQL Server, which refuses to drop a database
                // that sessions are using.
                File.Delete(path);
                return new StatementResult();
            }
            if ((match = IfExists.Match(statement)).Success)
            {
                // Only a leading IF EXISTS with one statement after it is handled. ELSE, IF NOT
                // EXISTS and other control flow go to SQLite as they are, and SQLite has no IF
                // statement.
                return Query(match.Groups["query"].Value, parameters).Rows.Count > 0
                    ? ExecuteStatement(match.Groups["then"].Value.Trim(), parameters)
                    : new StatementResult();
            }
            return Query(statement, parameters);
        }

        private StatementResult Query(string sql, Dictionary<string, object> parameters)
        {
            sql = ToSqliteLiterals(sql);
            RefreshCatalog(sql);
            try
            {
                using (var command = Command(sql, parameters))
                using (var reader = command.ExecuteReader())
                {
                    var result = new StatementResult { Rows = new List<object[]>() };
                    if (reader.FieldCount > 0)
                    {
                        // Read before the rows: for an expression SQLite names the kind of the first value.
                        var declared = Enumerable.Range(0, reader.FieldCount).Select(i => DeclaredType(reader, i)).ToList();
                        while (reader.Read())
                        {
                            var row = new object[reader.FieldCount];
                            reader.GetValues(row);
                            result.Rows.Add(row);
                        }
                        result.Columns = Enumerable.Range(0, reader.FieldCount)
                            .Select(i => new Column { Name = reader.GetName(i), Type = TypeOf(declared[i], i, result.Rows) })
                            .ToList();
                    }
                    reader.Close();
                    result.RowCount = result.Columns != null ? result.Rows.Count : Math.Max(0, reader.RecordsAffected);
                    return result;
                }
            }
            catch (SqliteException ex)
            {
                // Every SQLite error is reported as number 50000 with SQLite's message, not the
                // number SQL Server would give.
                throw new StandInException(50000, ex.Message);
            }
        }

        private static string DeclaredType(SqliteDataReader reader, int ordinal)
        {
            try
            {
                return reader.GetDataTypeName(ordinal).ToLowerInvariant();
            }
            catch (Exception)
            {
                return "nvarchar";
            }
        }

        /// <summary>
        /// The declared type of the column, else the kind of its first value.
        /// </summary>
        private static TdsType TypeOf(string declared, int ordinal, List<object[]> rows)
        {
            var first = rows.Select(r => r[ordinal]).FirstOrDefault(v => v != null && !(v is DBNull));
            // Types come from SQLite's declared name. An int-like column is int unless a value
            // needs 64 bits, so a bigint column of small values reports int, and datetime or
            // decimal columns report nvarchar.
            if (declared.Contains("int"))
            {
                return rows.Any(r => r[ordinal] is long value && (value > int.MaxValue || value < int.MinValue)) ? TdsType.BigInt : TdsType.Int;
            }
            switch (declared)
            {
                case "bit": return TdsType.Bit;
                case "uniqueidentifier": return TdsType.Guid;
                case "varbinary":
                case "binary":
                case "blob":
                    return first == null || first is byte[] ? TdsType.VarBinary : TdsType.NVarChar;
                case "real":
                case "float":
                    return TdsType.Float;
                default:
                    return TdsType.NVarChar;
            }
        }

        /// <summary>
        /// Fills sys.databases from the folder and information_schema.tables from the current
        /// database before a statement reads them.
        /// </summary>
        private void RefreshCatalog(string sql)
        {
            if (Databases.IsMatch(sql))
            {
                // sys.databases has only a name column and lists only the folder's files, so
                // master is missing from it, unlike in SQL Server.
                Run("delete from sys.databases");
                foreach (var file in Directory.GetFiles(folder, "*.db"))
                {
                    Run("insert into sys.databases (name) values (@name)", "@name", Path.GetFileNameWithoutExtension(file));
                }
            }
            if (Tables.IsMatch(sql))
            {
                Run("delete from information_schema.tables");
                // Only tables are listed, all under schema dbo, whereas SQL Server lists views
                // there as well.
                Run("insert into information_schema.tables select @catalog, @schema, name, @type from main.sqlite_master where type = @kind",
                    "@catalog", Database, "@schema", "dbo", "@type", "BASE TABLE", "@kind", "table");
            }
        }

        private void Open(string database, int errorNumber)
        {
            string path = null;
            if (!database.Equals(Master, StringComparison.OrdinalIgnoreCase))
            {
                path = FindFile(database) ?? throw new StandInException(errorNumber, errorNumber == 911
                    ? $"Database '{database}' does not exist. Make sure that the name is entered correctly."
                    : $"Cannot open database \"{database}\" requested by the login. The login failed.");
            }
            connection?.Dispose();
            inTransaction = false;
            // master is an in-memory database, so anything made in it is gone after a USE or a
            // reset.
            var builder = new SqliteConnectionStringBuilder { DataSource = path ?? ":memory:", Pooling = false };
            if (path != null)
            {
                builder.Mode = SqliteOpenMode.ReadWrite;
            }
            connection = new SqliteConnection(builder.ToString());
            connection.Open();
            Database = path == null ? Master : Path.GetFileNameWithoutExtension(path);
            Run("attach database @file as sys", "@file", ":memory:");
            Run("attach database @file as information_schema", "@file", ":memory:");
            Run("create table sys.databases (name nvarchar(128) collate nocase)");
            Run("create table information_schema.tables (table_catalog nvarchar(128) collate nocase, table_schema nvarchar(128) collate nocase, table_name nvarchar(128) collate nocase, table_type nvarchar(128))");
        }

        private string FindFile(string database)
        {
            return Directory.GetFiles(folder, "*.db")
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(database, StringComparison.OrdinalIgnoreCase));
        }

        private void Run(string sql, params object[] parameters)
        {
            var values = new Dictionary<string, object>();
            for (var i = 0; i < parameters.Length; i += 2)
            {
                values[(string)parameters[i]] = parameters[i + 1];
            }
            using (var command = Command(sql, values))
            {
                command.ExecuteNonQuery();
            }
        }

        private SqliteCommand Command(string sql, Dictionary<string, object> parameters)
        {
            var command = connection.CreateCommand();
            command.CommandText = sql;
            foreach (var parameter in parameters)
            {
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
            }
            return command;
        }

        public void Dispose()
        {
            connection?.Dispose();
        }

        private static string Unquote(Match match)
        {
            var name = match.Groups["name"].Value;
            return name.StartsWith("[") ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
        }

        /// <summary>
        /// N'text' is 'text' to SQLite, and the binary 0x0A0B is X'0A0B'.
        /// </summary>
        private static string ToSqliteLiterals(string sql)
        {
            var result = new StringBuilder();
            char quote = '\0';
            for (var i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                var next = i + 1 < sql.Length ? sql[i + 1] : '\0';
                var startsWord = i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_');
                if (quote != '\0')
                {
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '[')
                {
                    quote = ']';
                }
                else if ((c == 'N' || c == 'n') && next == '\'' && startsWord)
                {
                    continue;
                }
                else if (c == '0' && (next == 'x' || next == 'X') && startsWord)
                {
                    var end = i + 2;
                    while (end < sql.Length && Uri.IsHexDigit(sql[end]))
                    {
                        end++;
                    }
                    result.Append("X'").Append(sql, i + 2, end - i - 2).Append('\'');
                    i = end - 1;
                    continue;
                }
                result.Append(c);
            }
            return result.ToString();
        }

        /// <summary>
        /// Splits a batch into statements at each ';' outside quotes, brackets and comments, and
        /// leaves the comments out; a batch of comments alone has no statement.
        /// </summary>
        private static List<string> Split(string text)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            char quote = '\0';
            for (var i = 0; i < text.Length; i++)
            {
                var c = text[i];
                var next = i + 1 < text.Length ? text[i + 1] : '\0';
                if (quote != '\0')
                {
                    current.Append(c);
                    if (c == quote)
                    {
                        quote = '\0';
                    }
                }
                else if (c == '-' && next == '-')
                {
                    while (i < text.Length && text[i] != '\n')
                    {
                        i++;
                    }
                    current.Append('\n');
                }
                else if (c == '/' && next == '*')
                {
                    var end = text.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    i = end < 0 ? text.Length : end + 1;
                    current.Append(' ');
                }
                else if (c == ';')
                {
                    // Every ';' outside quotes ends a statement, so a BEGIN…END block or a
                    // procedure body containing ';' is cut apart, whereas SQL Server runs the
                    // batch whole.
                    statements.Add(current.ToString());
                    current.Clear();
                }
                else
                {
                    quote = c == '\'' || c == '"' ? c : c == '[' ? ']' : '\0';
                    current.Append(c);
                }
            }
            statements.Add(current.ToString());
            return statements.Select(s => s.Trim()).Where(s => s.Length > 0).ToList();
        }
    }
}
