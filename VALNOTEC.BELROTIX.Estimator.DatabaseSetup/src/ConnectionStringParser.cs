/*
 * Pulls single settings out of a connection string by plain text search rather than a full parser.
 * Every getter passes a key to GetValue, which returns the text between that key's assigner and
 * the next delimiter, or an empty string when the key is absent. The user, password and
 * Windows-authentication getters read the string only when the type is SqlServer and otherwise
 * return empty or false without looking at it.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Utils;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    /// <summary>
    /// Holds the type and the raw string given at construction and rereads the string on every
    /// getter call.
    /// </summary>
    public sealed class ConnectionStringParser
    {
        private readonly DatabaseType databaseType;
        private readonly string connectionString;

        public ConnectionStringParser(DatabaseType databaseType, string connectionString)
        {
            this.databaseType = databaseType;
            this.connectionString = connectionString;
        }

        public string GetServerName()
        {
            return this.GetValue("Server");
        }

        public string GetDatabaseUser()
        {
            return this.databaseType == DatabaseType.SqlServer
                ? this.GetValue("User Id") : string.Empty;
        }

        public string GetDatabaseUserPassword()
        {
            return this.databaseType == DatabaseType.SqlServer
                ? this.GetValue("Password") : string.Empty;
        }

        public string GetDatabaseName()
        {
            return this.GetValue("Database");
        }

        /// <summary>
        /// The Trusted_Connection text goes through the ToBoolean extension with false as its
        /// argument, and any type other than SqlServer returns false without reading the string.
        /// </summary>
        public bool GetUseWindowsAuthentication()
        {
            return this.databaseType == DatabaseType.SqlServer
                ? this.GetValue("Trusted_Connection").ToBoolean(false) : false;
        }

        /// <summary>
        /// Finds the first case-insensitive occurrence of the label anywhere in the string, then
        /// takes the text after the next assigner up to the next delimiter or the end. For
        /// "Server=db1;Database=est" and label "Database", the label is at 11, "=" at 19, so the
        /// value starts at 20; no ";" follows, so "est" is returned.
        /// </summary>
        private string GetValue(string label, string assigner = "=", string delimiter = ";")
        {
            int labelIndex = this.connectionString.IndexOf(label, StringComparison.OrdinalIgnoreCase);
            if (labelIndex < 0)
            {
                return string.Empty;
            }

            var valueIndex = this.connectionString.IndexOf(assigner, labelIndex) + assigner.Length;
            var delimiterIndex = this.connectionString.IndexOf(delimiter, valueIndex);
            if (delimiterIndex >= 0)
            {
                return this.connectionString.Substring(valueIndex, delimiterIndex - valueIndex);
            }

            return this.connectionString.Substring(valueIndex);
        }
    }
}
