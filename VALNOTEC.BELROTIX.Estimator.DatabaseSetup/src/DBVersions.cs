/*
 * A plain pair of integer version numbers, one for the schema and one for stored procedures.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DBVersions : IDBVersions
    {
        public int Database { get; set; }

        public int StoredProcedures { get; set; }
    }
}
