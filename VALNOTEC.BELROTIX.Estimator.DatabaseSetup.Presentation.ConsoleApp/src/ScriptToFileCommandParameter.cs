/*
 * Handles the optional script output file. Its before-hook sets ScriptToFile from the raw value,
 * before any default, so giving a file name switches later parameters into scripting mode. With no
 * name given, it is never prompted for and the flag is set false.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class ScriptToFileCommandParameter : CommandParameter
    {
        public ScriptToFileCommandParameter()
            :base("ScriptToFile", "Script to File", "Outputs the script to a file.", "-f|--scripttofile <fileName>")
        {
        }

        protected override void OnBeforeAssignParameterValue(CommandContext context, string value)
        {
            context.ScriptToFile = StringUtils.HasValue(value);
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            if (context.ScriptToFile)
            {
                context.ScriptFileName = value;
            }
        }

        public override bool ShouldRequestValue(string value)
        {
            return false;
        }
    }
}
