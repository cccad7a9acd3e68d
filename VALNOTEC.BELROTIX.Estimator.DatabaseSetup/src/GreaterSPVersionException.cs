/*
 * Thrown by the Upgrade command when the database's stored-procedure version is above the
 * system's, because that command only moves versions upward.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class GreaterSPVersionException : Exception
	{
		public GreaterSPVersionException(string dbName)
			: base("Cannot upgrade database " + dbName + ". Stored procedure version is greater than system version.")
		{
		}
	}
}
