/*
 * Stores the server name on the connection info. It is skipped when scripting to a file and
 * prompted for when the option is missing, since it has no default.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class ServerNameCommandParameter : CommandParameter
    {
        public ServerNameCommandParameter()
            :base("Server", "Server", "Name of the database server.", "-s|--server <servername>")
        {
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetServerInfo().ServerName = value;
        }

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile;
        }
    }
}
