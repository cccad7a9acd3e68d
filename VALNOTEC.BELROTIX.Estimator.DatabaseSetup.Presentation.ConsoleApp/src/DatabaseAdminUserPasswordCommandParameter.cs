/*
 * Stores the database user password on the connection info, under the same support rule as the
 * database user login. When prompted, the value is read masked. When it is passed on the command
 * line instead, a warning is logged.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class DatabaseAdminUserPasswordCommandParameter : CommandParameter
    {
        public DatabaseAdminUserPasswordCommandParameter()
            :base("DbaPassword", "DBA Password", "Database user password.", "-p|--dbapass <dbapassword>")
        {}

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetServerInfo().DatabaseUserPassword = value;
        }

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile && context.GetServerInfo().RequiresUserLogin();
        }

        protected override string GetSecurityWarningMessage()
        {
            return "Using a password on the command line interface can be insecure.";
        }

        protected override bool GetIsSecureValue()
        {
            return true;
        }
    }
}
