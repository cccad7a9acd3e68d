/*
 * Thrown by CommandInfoManager when no command with the requested name exists, either for the
 * database type or as a generic implementation.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class CommandNotFoundForDatabaseTypeException : Exception
	{
		public CommandNotFoundForDatabaseTypeException(DatabaseType dbType)
			: base("No command found for database type " + dbType.ToString() + ".")
		{
		}
	}
}
