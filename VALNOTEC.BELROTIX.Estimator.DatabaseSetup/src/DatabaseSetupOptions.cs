/*
 * Holds the settings for creating or upgrading the database and its first system administrator,
 * bound from the "DatabaseSetup" configuration section by property name. DropDbIfExists defaults
 * to false, UpgradeDbIfNeeded to true, and SysAdminId to Guid.Empty.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public class DatabaseSetupOptions
    {
        public DatabaseType DatabaseType { get; set; }

        /// <summary>
        /// The configuration binder matches on property names, so the configuration key must be
        /// spelled ServeName.
        /// </summary>
        public string ServeName { get; set; }

        public string DatabaseUser { get; set; }

        public string DatabaseUserPassword { get; set; }

        public string DatabaseName { get; set; }

        public bool UseWindowsAuthentication { get; set; }

        public Guid SysAdminId { get; set; } = Guid.Empty;

        public string SysAdminEmail { get; set; }

        public string SysAdminName { get; set; }

        public string SysAdminPassword { get; set; }

        public bool DropDbIfExists { get; set; }

        public bool UpgradeDbIfNeeded { get; set; } = true;
    }
}
