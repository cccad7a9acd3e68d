/*
 * Stores the administrator login on the context's system admin user, and is skipped when scripting
 * to a file. When the option is missing, the prompt shows the fixed default, and an empty reply
 * assigns it.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class SysAdminLoginCommandParameter : CommandParameter
    {
        public SysAdminLoginCommandParameter()
            :base("SysAdminLogin", "SysAdmin Login", "EstimatorFLEX admin user email. Default value is 'sysadmin@estimator.example'.", "-al|--adminlogin <login>"){}

        protected override bool GetIsSupported(CommandContext context)
        {
            return !context.ScriptToFile;
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.GetSysAdminUser().Email = value;
        }

        protected override string GetDefaultValueCore(CommandContext context)
        {
            return "sysadmin@estimator.example";
        }
    }
}
