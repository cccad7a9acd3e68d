/*
 * Writes a security role and its permissions into a named database through an IDatabaseFacade, and
 * tells whether a role with a given Id is stored. AddRole inserts the role row first and then one
 * permission row per entry from GetActivePermissions. It does no existence check, so RoleExists is
 * the call to run before it to avoid adding the same role twice.
 */
using System;
using System.Collections.Generic;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    public sealed class SecurityRoleService : ISecurityRoleService
    {
        public void AddRole(IDatabaseFacade dbFacade, string databaseName, SecurityRoleInfo roleInfo)
        {
            if (dbFacade == null)
                throw new ArgumentNullException(nameof(dbFacade));

            if (!StringUtils.HasValue(databaseName))
                throw new DatabaseNameRequiredException();

            if (roleInfo == null)
                throw new ArgumentNullException(nameof(roleInfo));

            //------------------
            List<DatabaseFieldValue> values = roleInfo.TranslateToDbFacade();
            dbFacade.InsertTableData(databaseName, SecurityRoleInfo.TableName, values);

            // Each permission row goes in after the role row; features that GetActivePermissions
            // leaves out get no row at all.
            foreach(var perm in roleInfo.GetActivePermissions())
            {
                List<DatabaseFieldValue> permissionValues = perm.TranslateToDbFacade();
                dbFacade.InsertTableData(databaseName, SecurityRolePermission.TableName, permissionValues);
            }
        }

        //----------------------------------------------------------------------
        public bool RoleExists(IDatabaseFacade dbFacade, string databaseName, Guid roleId)
        {
            if (dbFacade == null)
                throw new ArgumentNullException(nameof(dbFacade));

            if (!StringUtils.HasValue(databaseName))
                throw new DatabaseNameRequiredException();

            if (GuidUtils.IsEmpty(roleId))
                throw new ArgumentNullException(nameof(roleId));

            //------------------
            var conditions = new List<DatabaseQueryCondition> {
                new DatabaseQueryCondition(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), DatabaseConditionType.And, DatabaseConditionComparison.Equal) { Value = roleId }
            };

            // Only Id is matched, so a stored role with the same name under another Id is not
            // found.
            return dbFacade.TableHasData(databaseName, SecurityRoleInfo.TableName, conditions);
        }
    }
}
