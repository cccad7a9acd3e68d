/*
 * Stores the administrator display name on the system admin user, and is skipped when scripting. A
 * missing or empty value falls back to "System Administrator", which the prompt also shows.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class SysAdminNameCommandParameter : CommandParameter
    {
        public SysAdminNameCommandParameter()
            :base("SysAdminName", "SysAdmin Name", "EstimatorFLEX admin user name. Default value is 'System Administrator'.", "-an|--adminname <name>"){}

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile;
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetSysAdminUser().Name = value;
        }

        protected override string GetDefaultValueCore(CommandContext context)
        {
            return "System Administrator";
        }
    }
}
