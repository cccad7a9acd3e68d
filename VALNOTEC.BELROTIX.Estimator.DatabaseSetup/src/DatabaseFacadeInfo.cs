/*
 * Pairs a database type with the concrete facade class that serves it, and rejects a null class.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseFacadeInfo
    {
        public DatabaseFacadeInfo(DatabaseType dbType, Type facadeType)
        {
            this.DbType = dbType;
            this.FacadeType = facadeType ?? throw new ArgumentNullException(nameof(facadeType));
        }

        public DatabaseType DbType { get; private set; }

        public Type FacadeType { get; private set; }
    }
}
