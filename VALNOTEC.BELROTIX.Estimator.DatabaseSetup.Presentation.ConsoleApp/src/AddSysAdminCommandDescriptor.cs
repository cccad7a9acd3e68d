namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    /// <summary>
    /// Parameters are assigned in this order. Server and WindowsAuth come before the DBA login
    /// pair, whose support depends on the connection info those two may set.
    /// </summary>
    public sealed class AddSysAdminCommandDescriptor : CommandDescriptor
    {
        public AddSysAdminCommandDescriptor()
            :base("AddSysAdmin", "Adds a system administrator account to an EstimatorFLEX dababase.")
        {
            AddParamerer(new ServerNameCommandParameter());
            AddParamerer(new UseWindowsAuthenticationCommandParameter());
            AddParamerer(new DatabaseNameCommandParameter());
            AddParamerer(new SysAdminLoginCommandParameter());
            AddParamerer(new SysAdminPasswordCommandParameter());
            AddParamerer(new SysAdminNameCommandParameter());
            AddParamerer(new DatabaseAdminUserCommandParameter());
            AddParamerer(new DatabaseAdminUserPasswordCommandParameter());
        }
    }
}
