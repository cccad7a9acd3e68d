/*
 * Thrown by the Create command when the database exists and DropDBIfExists is not set.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class DatabaseNameAlreadyExistsException : Exception
	{
		public DatabaseNameAlreadyExistsException(string dbName)
			: base("Database name " + dbName + " already exists.")
		{
		}
	}
}
