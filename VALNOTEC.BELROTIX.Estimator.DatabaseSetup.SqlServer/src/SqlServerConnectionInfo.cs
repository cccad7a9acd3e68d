/*
 * Holds SQL Server connection settings for the SqlServer database type; a user login is required
 * only when Windows authentication is turned off.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer
{    
    [DatabaseType(DatabaseType.SqlServer)]
    public sealed class SqlServerConnectionInfo : ServerConnectionInfo
    {
        public bool UseWindowsAuthentication { get; set; }

        public override bool RequiresUserLogin()
        {
            return !this.UseWindowsAuthentication;
        }
    }
}
