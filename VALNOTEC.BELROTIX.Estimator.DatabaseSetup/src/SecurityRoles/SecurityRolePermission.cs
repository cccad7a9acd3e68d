/*
 * Pairs one security role with one feature and the permission set the role holds for it; TableName
 * names the table SecurityRoleService writes these rows to. Role and Feature are fixed once built,
 * and only the permission set can change later, through SetPermission.
 */
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles
{
    public sealed class SecurityRolePermission : IEquatable<SecurityRolePermission>
    {
        public const string TableName = "SecurityRolePermission";

//==============================================================================
        private SecurityRoleInfo role;

        /// <summary>
        /// With no permission set given, the pair starts at PermissionSet.Empty.
        /// </summary>
        public SecurityRolePermission(SecurityRoleInfo role, SecurityFeature feature)
            : this(role, feature, PermissionSet.Empty) { }

        public SecurityRolePermission(SecurityRoleInfo role, SecurityFeature feature, PermissionSet permissionSet)
        {
            Role = role;
            Feature = feature;
            PermissionSet = permissionSet;
        }

        //----------------------------------------------------------------------
        public SecurityRoleInfo Role
        {
            get { return role; }
            // The constructor goes through this setter, so a null role throws, and Equals and
            // GetHashCode can use Role without a check.
            private set { role = value ?? throw new ArgumentNullException(); }
        }
        public SecurityFeature Feature { get; private set; }
        public PermissionSet PermissionSet { get; private set; }

        //----------------------------------------------------------------------
        public void SetPermission(PermissionSet permissionSet)
        {
            PermissionSet = permissionSet;
        }

        //----------------------------------------------------------------------
        public override bool Equals(object obj)
        {
            return Equals(obj as SecurityRolePermission);
        }

        public override int GetHashCode()
        {
            // Built from Role and Feature only, matching Equals. So SetPermission never changes an
            // entry's hash, and two entries that differ only in PermissionSet are equal.
            return HashHelper.Combine(Role.GetHashCode(), Feature.GetHashCode());
        }

        public override string ToString()
        {
            return Feature.ToString();
        }

        //----------------------------------------------------------------------
        // Interface IEquatable
        public bool Equals(SecurityRolePermission other)
        {
            return other != null && other.Role.Equals(Role) && other.Feature == Feature;
        }
    }
}
