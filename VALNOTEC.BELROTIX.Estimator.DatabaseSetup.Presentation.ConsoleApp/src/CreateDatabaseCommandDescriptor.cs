namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    /// <summary>
    /// ScriptToFile is added first so that its assignment sets ScriptToFile before the later
    /// parameters check whether they are supported.
    /// </summary>
    public sealed class CreateDatabaseCommandDescriptor : CommandDescriptor
    {
        public CreateDatabaseCommandDescriptor()
            :base("Create", "Creates a new EstimatorFLEX database.")
        {
            AddParamerer(new ScriptToFileCommandParameter());
            AddParamerer(new ServerNameCommandParameter());
            AddParamerer(new UseWindowsAuthenticationCommandParameter());
            // Passing true means the database name is not asked for when scripting to a file.
            AddParamerer(new DatabaseNameCommandParameter(true));
            AddParamerer(new DropExistingDatabaseCommandParameter());
            AddParamerer(new SysAdminLoginCommandParameter());
            AddParamerer(new SysAdminPasswordCommandParameter());
            AddParamerer(new SysAdminNameCommandParameter());
            AddParamerer(new DatabaseAdminUserCommandParameter());
            AddParamerer(new DatabaseAdminUserPasswordCommandParameter());
        }
    }
}
