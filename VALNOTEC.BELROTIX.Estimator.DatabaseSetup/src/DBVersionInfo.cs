/*
 * Holds the version providers for the database schema and its stored procedures, and returns a
 * selected subset of them.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DBVersionInfo : IDBVersionInfo
    {
        public IVersionProvider Database { get; set; }
        public IVersionProvider StoredProcedures { get; set; }

        /// <summary>
        /// With null selectors both providers come back, Database first. Otherwise the output
        /// follows the selector order: a repeated selector adds its provider again, other values
        /// are skipped, and an empty array gives an empty list.
        /// </summary>
        public IEnumerable<IVersionProvider> GetDBVersions(VersionType[] selectors = null)
        {
            if (selectors == null) { return new[] { Database, StoredProcedures }; }

            var result = new List<IVersionProvider>();

            foreach (var item in selectors)
            {
                if (item == VersionType.Database) { result.Add(Database); }
                else if (item == VersionType.StoredProcedures) { result.Add(StoredProcedures); }
            }

            return result;
        }
    }
}
