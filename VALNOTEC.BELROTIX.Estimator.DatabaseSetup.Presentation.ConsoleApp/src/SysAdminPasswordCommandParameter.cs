/*
 * Stores the administrator password on the system admin user, and is skipped when scripting to a
 * file. A missing option leads to a prompt showing the built-in default, which an empty reply
 * assigns.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class SysAdminPasswordCommandParameter : CommandParameter
    {
        public SysAdminPasswordCommandParameter()
            :base("SysAdminPassword", "SysAdmin Password", "EstimatorFLEX admin user password. Default value is 'sysadmin'.", "-ap|--adminpass <password>"){}

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile;
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetSysAdminUser().Password = value;
        }

        protected override string GetDefaultValueCore(CommandContext context)
        {
            return "sysadmin";
        }
    }
}
