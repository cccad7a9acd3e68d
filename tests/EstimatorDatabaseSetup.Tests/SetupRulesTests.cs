/*
 * Tests rules that need no server. The assembly registry refuses a second assembly for one
 * database type and a repeat registration of one assembly. The script manager finds create and
 * upgrade scripts by type and version and throws past the current version. SecurityRoleInfo
 * rejects bad property values and reports only granted permissions.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer;
using Xunit;

namespace EstimatorDatabaseSetup.Tests
{
    public class SetupRulesTests
    {
        [Fact]
        public void RegistryKeepsOneAssemblyPerTypeAndNameAndFindsItsScripts()
        {
            var registry = new DatabaseAssemblyRegistry();
            // Registered without a database type, unlike the next line, which ties an assembly to
            // SqlServer.
            registry.RegisterFrom<DatabaseAssemblyRegistry>();
            registry.RegisterFrom<SqlServerFacade>(DatabaseType.SqlServer);

            // SqlServer already has an assembly, so a different one for the same type is refused.
            Assert.Throws<DatabaseTypeAssemblyAlreadyRegisteredException>(() => registry.RegisterFrom<SetupRulesTests>(DatabaseType.SqlServer));
            // SqlServerConnectionInfo's assembly is one already registered above, so the repeat is
            // refused.
            Assert.Throws<AssemblyAlreadyRegisteredException>(() => registry.RegisterFrom<SqlServerConnectionInfo>());

            var scripts = new DatabaseScriptManager(registry);
            // Scripts are looked up in the registered assemblies by database type. Upgrade 101 is
            // the script that creates the DatabaseVersion table.
            Assert.Contains("create table [User]", scripts.GetCreateScript(DatabaseType.SqlServer));
            Assert.Contains("create table [DatabaseVersion]", scripts.GetUpgradeScript(DatabaseType.SqlServer, 101));
            // With current at 107, this asks for script 108, which does not exist.
            Assert.Throws<ScriptDoesNotExistsException>(() => scripts.GetUpgradeScript(DatabaseType.SqlServer, VersioningService.CurrentVersion + 1));
        }

        [Fact]
        public void SecurityRolesRefuseBadValuesAndWriteOnlyGrantedPermissions()
        {
            var role = new SecurityRoleInfo();

            // Guid.Empty and whitespace-only names count as missing values. Parentheses, a
            // semicolon, or a 256-character description are rejected with ArgumentException.
            Assert.Throws<PropertyValueIsRequiredException>(() => role.Id = Guid.Empty);
            Assert.Throws<PropertyValueIsRequiredException>(() => role.Name = " ");
            Assert.Throws<ArgumentException>(() => role.Name = "(Administrators)");
            Assert.Throws<ArgumentException>(() => role.Name = "Admins; drop");
            Assert.Throws<ArgumentException>(() => role.Description = new string('x', 256));

            role.SetPermission(SecurityFeature.Users, PermissionSet.Full);
            role.SetPermission(SecurityFeature.Roles, PermissionSet.Empty);
            // A feature set to PermissionSet.Empty is left out, so only the Users grant remains.
            var granted = Assert.Single(role.GetActivePermissions());
            Assert.Equal(SecurityFeature.Users, granted.Feature);
        }
    }
}
