/*
 * Thrown by the Upgrade command when the database's schema version is above the system's, because
 * that command only moves versions upward.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class GreaterDatabaseVersionException : Exception
	{
		public GreaterDatabaseVersionException(string dbName)
			: base("Cannot upgrade database " + dbName + ". Database version is greater than system version.")
		{
		}
	}
}
