/*
 * Declares role operations against a named database through a facade: adding a role and checking
 * whether a role exists.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    public interface ISecurityRoleService
    {
        void AddRole(IDatabaseFacade facade, string databaseName, SecurityRoleInfo roleInfo);
        /// <summary>
        /// Existence is checked by Guid id alone, not by the SecurityRoleInfo that AddRole takes.
        /// </summary>
        bool RoleExists(IDatabaseFacade facade, string databaseName, Guid id);
    }
}
