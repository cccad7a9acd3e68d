/*
 * Defines the Upgrade subcommand. Values are assigned in list order, so the script-to-file option
 * here comes after the connection values. The database name is built without disableToFile, so it
 * is read even when scripting.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class UpgradeDatabaseCommandDescriptor : CommandDescriptor
    {
        public UpgradeDatabaseCommandDescriptor()
            :base("Upgrade", "Upgrades an EstimatorFLEX database to the current version.")
        {
            AddParameter(new ServerNameCommandParameter());
            AddParameter(new UseWindowsAuthenticationCommandParameter());
            AddParameter(new DatabaseAdminUserCommandParameter());
            AddParameter(new DatabaseAdminUserPasswordCommandParameter());
            AddParameter(new DatabaseNameCommandParameter());
            AddParameter(new ScriptToFileCommandParameter());
        }
    }
}
