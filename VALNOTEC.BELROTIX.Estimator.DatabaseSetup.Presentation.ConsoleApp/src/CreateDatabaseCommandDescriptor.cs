/*
 * Defines the Create subcommand. The script-to-file option comes first so the ScriptToFile flag it
 * sets is in place when later parameters check support. When scripting, the server,
 * authentication, database name, admin account and database user values are skipped, while --drop
 * is still read.
 */
namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class CreateDatabaseCommandDescriptor : CommandDescriptor
    {
        public CreateDatabaseCommandDescriptor()
            :base("Create", "Creates a new EstimatorFLEX database.")
        {
            AddParameter(new ScriptToFileCommandParameter());
            AddParameter(new ServerNameCommandParameter());
            AddParameter(new UseWindowsAuthenticationCommandParameter());
            AddParameter(new DatabaseNameCommandParameter(true));
            AddParameter(new DropExistingDatabaseCommandParameter());
            AddParameter(new SysAdminLoginCommandParameter());
            AddParameter(new SysAdminPasswordCommandParameter());
            AddParameter(new SysAdminNameCommandParameter());
            AddParameter(new DatabaseAdminUserCommandParameter());
            AddParameter(new DatabaseAdminUserPasswordCommandParameter());
        }
    }
}
