/*
 * Stores the database user login on the connection info. It is read only when not scripting to a
 * file and when the connection info reports RequiresUserLogin. Descriptors list it after server
 * and Windows authentication, so those are assigned first.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class DatabaseAdminUserCommandParameter : CommandParameter
    {
        public DatabaseAdminUserCommandParameter()
            :base("DbaUser", "DBA User", "Database user login.", "-u|--dbauser <dbalogin>")
        {}

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetServerInfo().DatabaseUser = value;
        }

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile && context.GetServerInfo().RequiresUserLogin();
        }
    }
}
