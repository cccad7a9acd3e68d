/*
 * Holds one security role's identity and one permission entry for every SecurityFeature value. The
 * entries are created up front, so each feature has one before any permission is set. Setters run
 * the validation from SecurityRoleExtensions and throw before a bad value is stored. The
 * permission views feed the script builder.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles {
    public sealed class SecurityRoleInfo {
        public const string TableName = "SecurityRole";

        private Guid id;
        private string name;
        private string description;
        private Dictionary<SecurityFeature, SecurityRolePermission> permissions;

        /// <summary>
        /// Filling the map from every enum value lets SetPermission index it without a presence
        /// check. A value outside the enum still throws KeyNotFoundException.
        /// </summary>
        public SecurityRoleInfo() {
            var features = Enum.GetValues(typeof(SecurityFeature));
            permissions = new Dictionary<SecurityFeature, SecurityRolePermission>();
            foreach (SecurityFeature feature in features) {
                permissions[feature] = new SecurityRolePermission(this, feature);
            }
        }

        public Guid Id {
            get { return id; }
            set {
                value.EnsureValidId("Security Role Id");
                id = value;
            }
        }
        public string Name {
            get { return name; }
            set {
                value.EnsureValidSecurityRoleName();
                name = value;
            }
        }
        public string Description {
            get { return description; }
            set {
                value.EnsureValidSecurityRoleDescription();
                description = value;
            }
        }
        public void SetPermission(SecurityFeature feature, PermissionSet permissionSet) {
            var perm = permissions[feature];
            perm.SetPermission(permissionSet);
        }
        /// <summary>
        /// Returns a new array with every feature's entry, including those left at Empty.
        /// </summary>
        public SecurityRolePermission[] GetPermissions() {
            return permissions
                .Values
                .ToArray();
        }
        /// <summary>
        /// The filter is deferred, so it reads each permission's set at the moment the sequence is
        /// enumerated, not when this method is called.
        /// </summary>
        public IEnumerable<SecurityRolePermission> GetActivePermissions() {
            return permissions
                .Values
                .Where(p => p.PermissionSet != PermissionSet.Empty);
        }

        public override string ToString() {
            // Returns null until Name has been assigned.
            return Name;
        }
    }
}
