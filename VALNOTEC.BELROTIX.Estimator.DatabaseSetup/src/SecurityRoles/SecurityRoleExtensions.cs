/*
 * Builds SQL insert text for a security role and its permissions. Each object is turned into a
 * list of column and value pairs, and the database facade produces the script from that list. The
 * pieces are appended to a StringBuilder the caller owns, with a line break before and after each
 * insert. The same file holds the guard checks that SecurityRoleInfo's setters call on every
 * assignment, so changing a limit here changes what a role will accept.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles {
    public static class SecurityRoleExtensions {
        public static void AddSecurityRoleScript(this StringBuilder builder, SecurityRoleInfo source, IDatabaseFacade dbFacade, string dbName) {
            builder.Append(Environment.NewLine);

            var fieldValues = TranslateToDbFacade(source);

            builder.Append(dbFacade.GetInsertTableDataScript(dbName, SecurityRoleInfo.TableName, fieldValues));

            builder.Append(Environment.NewLine);
        }

        /// <summary>
        /// The column names and types here must match the SecurityRole table. Values are read as
        /// they stand, so a role whose Name or Description was never set passes null through.
        /// </summary>
        public static List<DatabaseFieldValue> TranslateToDbFacade(this SecurityRoleInfo source) {
            var idField = new DatabaseFieldInfo("Id", DatabaseFieldType.Guid);
            var nameField = new DatabaseFieldInfo("Name", DatabaseFieldType.String);
            var descField = new DatabaseFieldInfo("Description", DatabaseFieldType.String);

            return new List<DatabaseFieldValue> {
                new DatabaseFieldValue(idField, source.Id),
                new DatabaseFieldValue(nameField, source.Name),
                new DatabaseFieldValue(descField, source.Description) 
            };
        }
        /// <summary>
        /// Feature and PermissionSet are stored as their integer enum values, so renumbering either
        /// enum changes what stored rows mean. The row ties back to its role through Role.Id.
        /// </summary>
        public static List<DatabaseFieldValue> TranslateToDbFacade(this SecurityRolePermission source) {
            var idField = new DatabaseFieldInfo("SecurityRoleId", DatabaseFieldType.Guid);
            var featureField = new DatabaseFieldInfo("Feature", DatabaseFieldType.Int);
            var setField = new DatabaseFieldInfo("PermissionSet", DatabaseFieldType.Int);

            return new List<DatabaseFieldValue> {
                new DatabaseFieldValue(idField, source.Role.Id),
                new DatabaseFieldValue(featureField, (int)source.Feature),
                new DatabaseFieldValue(setField, (int)source.PermissionSet) 
            };
        }

        /// <summary>
        /// Writes rows only for permissions other than Empty; features left at Empty get no row.
        /// </summary>
        public static void AddSecurityRolePermissionsScript(this StringBuilder builder, SecurityRoleInfo source, IDatabaseFacade dbFacade, string dbName) {
            // GetActivePermissions is evaluated here, so permissions changed after the role script
            // was built but before this call are still reflected.
            foreach (var permission in source.GetActivePermissions()) {
                builder.Append(Environment.NewLine);

                var fieldValues = TranslateToDbFacade(permission);
                var script = dbFacade.GetInsertTableDataScript(dbName, SecurityRolePermission.TableName, fieldValues);
                builder.Append(script);

                builder.Append(Environment.NewLine);
            }
        }

        /// <summary>
        /// Passing a factory means a Guid with no value raises PropertyValueIsRequiredException.
        /// </summary>
        public static void EnsureValidSecurityRoleId(this Guid id) {
            id.EnsureHasValue(() => new PropertyValueIsRequiredException("Security Role Id"));
        }
        /// <summary>
        /// The checks run in order, so the first rule that fails decides which exception comes out.
        /// The order is: missing, longer than 255 characters, invalid characters, then a name
        /// wrapped in parentheses.
        /// </summary>
        public static void EnsureValidSecurityRoleName(this string name) {
            var propName = "Security Role Name";
            name.EnsureHasValue(propName);
            name.EnsureMaxLength(255, propName);
            name.EnsureAllValidCharacters(propName);
            name.EnsureIsNotContainedWithinParenthesis(propName);
        }
        /// <summary>
        /// Unlike the name, only the 255-character length limit is checked here.
        /// </summary>
        public static void EnsureValidSecurityRoleDescription(this string name) {
            var propName = "Security Role Description";
            name.EnsureMaxLength(255, propName);
        }
    }
}
