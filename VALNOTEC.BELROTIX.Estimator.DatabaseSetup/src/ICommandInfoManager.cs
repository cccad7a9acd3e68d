/*
 * Declares a lookup of a CommandInfo keyed by database type and command name.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public interface ICommandInfoManager
    {
        CommandInfo GetCommandInfo(DatabaseType dbType, string commandName);
    }
}
