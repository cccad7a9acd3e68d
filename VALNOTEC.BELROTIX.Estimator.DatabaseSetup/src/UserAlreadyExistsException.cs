/*
 * Thrown by AddSysAdmin when its administrator user already exists. The message shows the user's
 * email.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class UserAlreadyExistsException : Exception
	{
		public UserAlreadyExistsException(string user)
			: base("User " + user + " already exists in the database.")
		{
		}
	}
}
