/*
 * Thrown by AddSysAdmin when the predefined administrator security role, looked up by its Id, is
 * missing from the database.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class NoAdministratorRoleFoundException : Exception
	{
		public NoAdministratorRoleFoundException()
			: base(SecurityRoleInitialData.AdministratorRole.Name + " Security Role not found.")
		{
		}
	}
}
