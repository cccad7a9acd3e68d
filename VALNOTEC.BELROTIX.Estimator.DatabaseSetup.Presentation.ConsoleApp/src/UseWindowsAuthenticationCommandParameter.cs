/*
 * A -w flag that switches SQL Server connections to Windows authentication. It is read only for
 * the SqlServer database type and when not scripting, and it takes no value.
 * UseWindowsAuthentication is set only when the flag is given, through the typed
 * SqlServerConnectionInfo.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class UseWindowsAuthenticationCommandParameter : CommandParameter
    {
        public UseWindowsAuthenticationCommandParameter()
            :base("WindowsAuth", "Windows Authentication", "Use windows authentication (only for database type: SqlServer).", "-w|--windowsauth")
        {}

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetServerInfo<SqlServerConnectionInfo>().UseWindowsAuthentication = true;
        }

        protected override bool GetRequiresArgument()
        {
            return false;
        }

        protected override bool GetIsSupported(CommandContext context)
        {
            return context.DbType == DatabaseType.SqlServer && !context.ScriptToFile;
        }
    }
}
