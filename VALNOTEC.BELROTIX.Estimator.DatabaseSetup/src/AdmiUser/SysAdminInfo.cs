/*
 * Carries the account data for the system administrator that database setup creates. The
 * constructor fills every field from the public defaults, and each setter except Role passes the
 * value through a ValidationHelpers check before storing it. UserService reads these values,
 * hashes the password and writes them as a User row.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser
{
    public sealed class SysAdminInfo
    {
        private Guid id;
        private string email;
        private string password;
        private string name;
        private SecurityRoleInfo role;
        public const string DefaultSysAdminLogin = "sysadmin@belrotix.example";
        public const string DefaultSysAdminPassword = "sysadmin";
        public const string DefaultSysAdminName = "System Administrator";
        /// <summary>
        /// Refers to the one shared AdministratorRole object, not a copy, so changes to that object
        /// show up here too.
        /// </summary>
        public static readonly SecurityRoleInfo DefaultSysAdminRole = SecurityRoleInitialData.AdministratorRole;

        //------------------
        public SysAdminInfo()
        {
            // The constructor writes the fields directly, so the defaults skip the setter checks;
            // each instance draws its own new Guid.
            id = Guid.NewGuid();
            email = DefaultSysAdminLogin;
            password = DefaultSysAdminPassword;
            name = DefaultSysAdminName;
            role = DefaultSysAdminRole;
        }

        //------------------
        public Guid Id
        {
            get => id;
            set {
                ValidationHelpers.EnsureValidId(value, "SysAdminId");
                id = value;
            }
        }
        public string Email
        {
            get => email;
            set {
                ValidationHelpers.EnsureValidEmail(value, "SysAdmin Email");
                email = value;
            }
        }
        public string Password
        {
            get => password;
            set {
                ValidationHelpers.EnsureValidPassword(value, "SysAdmin Password");
                password = value;
            }
        }
        public string Name
        {
            get => name;
            set {
                ValidationHelpers.EnsureValidUserName(value, "SysAdmin Name");
                name = value;
            }
        }
        public SecurityRoleInfo Role
        {
            get => role;
            // Null throws before the field is written, so Role stays non-null and AddUser can read
            // Role.Id without a check.
            set => role = value ?? throw new NullReferenceException();
        }

        //------------------
        public override string ToString()
        {
            return $"{Email} | {Name}";
        }    
    }
}
