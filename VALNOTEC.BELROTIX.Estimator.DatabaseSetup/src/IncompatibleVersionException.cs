/*
 * Thrown by AddSysAdmin when a database version differs from the system's. The message reads, for
 * example, "Database version is not compatible. Database version: 5. System Version: 6."
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class IncompatibleVersionException : Exception
	{
		public IncompatibleVersionException(int dbVersion, int systemVersion, VersionType type)
			: base($"{type.ToString()} version is not compatible. Database version: {dbVersion}. System Version: {systemVersion}.")
		{
		}
	}
}
