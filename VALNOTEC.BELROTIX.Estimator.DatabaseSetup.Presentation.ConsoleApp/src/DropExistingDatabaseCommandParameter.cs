/*
 * A --drop flag that sets DropDBIfExists. It takes no value and is never prompted for. The option
 * adapter calls AssignParameterCore only when the flag is present, which is why the value is
 * ignored.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class DropExistingDatabaseCommandParameter : CommandParameter
    {
        public DropExistingDatabaseCommandParameter()
            :base("Drop", "Drop", "Drop if database with same name already exists.", "--drop")
        { }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.DropDBIfExists = true;
        }

        protected override bool GetRequiresArgument()
        {
            return false;
        }
    }
}
