/*
 * Declares a lookup that returns the DatabaseFacadeInfo for a given database type.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public interface IDatabaseFacadeInfoManager
    {
        DatabaseFacadeInfo GetDatabaseFacadeInfo(DatabaseType dbType);
    }
}
