/*
 * Thrown by the AddSysAdmin and Upgrade commands when the target database does not exist.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class DatabaseDoesNotExistException : Exception
	{
		public DatabaseDoesNotExistException(string dbName)
			: base("Database " + dbName + " doesn't exist.")
		{
		}
	}
}
