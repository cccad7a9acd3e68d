/*
 * Defines the AddSysAdmin subcommand. Connection options come first, then the administrator
 * account values, then the database user credentials. ConsoleCommand assigns and prompts for them
 * in this list order and skips any whose IsSupported check fails.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class AddSysAdminCommandDescriptor : CommandDescriptor
    {
        public AddSysAdminCommandDescriptor()
            :base("AddSysAdmin", "Adds a system administrator account to an EstimatorFLEX dababase.")
        {
            AddParameter(new ServerNameCommandParameter());
            AddParameter(new UseWindowsAuthenticationCommandParameter());
            AddParameter(new DatabaseNameCommandParameter());
            AddParameter(new SysAdminLoginCommandParameter());
            AddParameter(new SysAdminPasswordCommandParameter());
            AddParameter(new SysAdminNameCommandParameter());
            AddParameter(new DatabaseAdminUserCommandParameter());
            AddParameter(new DatabaseAdminUserPasswordCommandParameter());
        }
    }
}
