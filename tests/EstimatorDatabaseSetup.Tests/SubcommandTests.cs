/*
 * Runs the create, upgrade and addsysadmin subcommands through ConsoleProgram.Run against the
 * shared server, then checks exit codes, printed text and rows through the facade. Run places the
 * fixture's login options right after the subcommand name, and Create adds a fixed admin.
 * MakeVersion100 drops the version tables to give an older database. HasRow and Conditions turn
 * (field, type, value) tuples into equality conditions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;
using Xunit;

namespace EstimatorDatabaseSetup.Tests
{
    /// <summary>
    /// create, upgrade and addsysadmin through the console program against the stand-in.
    /// </summary>
    [Collection("StandIn")]
    public class SubcommandTests
    {
        private readonly StandInFixture standIn;
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets a fresh facade on the
        /// shared server.
        /// </summary>
        private readonly IDatabaseFacade facade;

        public SubcommandTests(StandInFixture standIn)
        {
            this.standIn = standIn;
            facade = standIn.CreateFacade();
        }

        [Fact]
        public void CreateMakesTheDatabaseWithItsDataAndAdmin()
        {
            var (exitCode, output) = Create("Sales1");

            // The program's output is the assertion message, so a failure shows what the program
            // printed.
            Assert.True(exitCode == 0, output);
            // The database is expected at version 107 and the stored procedures at 105.
            AssertVersions("Sales1", 107, 105);
            Assert.True(HasRow("Sales1", "SystemActivity", ("Id", DatabaseFieldType.Guid, new Guid("05a73127-b689-4022-9d14-01f5eee3ff13"))));
            // Every system role must exist with both its Id and its Name.
            foreach (var role in SecurityRoleInitialData.SystemRoles)
            {
                Assert.True(HasRow("Sales1", "SecurityRole", ("Id", DatabaseFieldType.Guid, role.Id), ("Name", DatabaseFieldType.String, role.Name)));
            }
            // The Administrator role gets Full on Users, while the Reviewer role has no Users row
            // at all.
            Assert.True(HasRow("Sales1", "SecurityRolePermission", ("SecurityRoleId", DatabaseFieldType.Guid, SecurityRoleInitialData.AdministratorRole.Id),
                ("Feature", DatabaseFieldType.Int, (int)SecurityFeature.Users), ("PermissionSet", DatabaseFieldType.Int, (int)PermissionSet.Full)));
            Assert.False(HasRow("Sales1", "SecurityRolePermission", ("SecurityRoleId", DatabaseFieldType.Guid, SecurityRoleInitialData.ReviewerRole.Id),
                ("Feature", DatabaseFieldType.Int, (int)SecurityFeature.Users)));
            Assert.True(facade.TableHasData("Sales1", "CompanyData"));
            Assert.True(facade.TableHasData("Sales1", "ReportDefaults"));

            var id = new DatabaseFieldInfo("Id", DatabaseFieldType.Guid);
            var password = new DatabaseFieldInfo("Password", DatabaseFieldType.Binary);
            var salt = new DatabaseFieldInfo("Salt", DatabaseFieldType.Binary);
            var roleId = new DatabaseFieldInfo("SecurityRoleId", DatabaseFieldType.Guid);
            // The admin that create added is looked up by its email.
            var user = facade.GetTableData("Sales1", "User", new[] { id, password, salt, roleId }, Conditions(("Email", DatabaseFieldType.String, "ann@example.com"))).TopRow;
            // The stored password must equal the hash of the plain text with that row's own salt,
            // so the hash is recomputed here instead of compared to a fixed value.
            Assert.Equal(new HashGenerator().ComputeHash("secret1", user.GetValue<byte[]>(salt)), user.GetValue<byte[]>(password));
            Assert.Equal(SecurityRoleInitialData.AdministratorRole.Id, user.GetValue<Guid>(roleId));
            // Creating the admin also adds a UserTaggable row whose SourceId is the user's Id.
            Assert.True(HasRow("Sales1", "UserTaggable", ("SourceId", DatabaseFieldType.Guid, user.GetValue<Guid>(id))));
        }

        [Fact]
        public void UpgradeBringsAVersion100DatabaseToCurrent()
        {
            Create("Old1");
            MakeVersion100("Old1");
            var file = Path.GetTempFileName();

            // With -f the upgrade script goes to the file instead of being applied, so
            // DatabaseVersion is still absent afterwards.
            var (exitCode, output) = Run("upgrade", "-d", "Old1", "-f", file);

            Assert.True(exitCode == 0, output);
            var script = File.ReadAllText(file);
            File.Delete(file);
            Assert.Contains("create table [DatabaseVersion]", script);
            // The script inserts a version row carrying a Guid id and 107.
            Assert.Matches(@"values \('[0-9a-f-]+', 107,", script);
            Assert.False(facade.TableExists("Old1", "DatabaseVersion"));

            (exitCode, output) = Run("upgrade", "-d", "Old1");

            Assert.True(exitCode == 0, output);
            // Upgrades are applied in ascending order: 101 is reported before 107.
            Assert.True(output.IndexOf("Applying upgrade 101") < output.IndexOf("Applying upgrade 107"));
            // Each applied upgrade, 101 through 107, leaves its own DatabaseVersion row.
            for (var version = 101; version <= 107; version++)
            {
                Assert.True(HasRow("Old1", "DatabaseVersion", ("Version", DatabaseFieldType.Int, version)), "version " + version);
            }
            AssertVersions("Old1", 107, 105);
            // A third run finds nothing to do.
            Assert.Contains("already at latest version", Run("upgrade", "-d", "Old1").Output);
        }

        [Fact]
        public void AddSysAdminAddsAnAdminToACurrentDatabase()
        {
            Create("Admins1");

            // The admin's email, password and name follow -al, -ap and -an.
            var (exitCode, output) = Run("addsysadmin", "-d", "Admins1", "-al", "bob@example.com", "-ap", "secret2", "-an", "Bob Admin");

            Assert.True(exitCode == 0, output);
            Assert.True(HasRow("Admins1", "User", ("Email", DatabaseFieldType.String, "bob@example.com"), ("Name", DatabaseFieldType.String, "Bob Admin"),
                ("SecurityRoleId", DatabaseFieldType.Guid, SecurityRoleInitialData.AdministratorRole.Id)));
        }

        [Fact]
        public void SubcommandsRefuseWhatTheyCannotDo()
        {
            Create("Taken1");
            var addBob = new[] { "addsysadmin", "-d", "Taken1", "-al", "bob@example.com", "-ap", "secret2", "-an", "Bob" };
            Assert.Equal(0, Run(addBob).ExitCode);

            // Create on an existing name fails with exit code 1 unless --drop is given.
            var taken = Create("Taken1");
            Assert.Equal(1, taken.ExitCode);
            Assert.Contains("Database name Taken1 already exists.", taken.Output);

            // The same email cannot be added twice.
            var duplicate = Run(addBob);
            Assert.Equal(1, duplicate.ExitCode);
            Assert.Contains("User bob@example.com already exists in the database.", duplicate.Output);

            // With --drop the database is rebuilt, so bob's row from earlier is gone.
            Assert.Equal(0, Create("Taken1", "--drop").ExitCode);
            Assert.False(HasRow("Taken1", "User", ("Email", DatabaseFieldType.String, "bob@example.com")));

            var missing = Run("upgrade", "-d", "Missing1");
            Assert.Equal(1, missing.ExitCode);
            Assert.Contains("Database Missing1 doesn't exist.", missing.Output);

            var versioning = standIn.Provider().GetRequiredService<IVersioningService>();
            // Taking the version row's timestamp before and after shows that an upgrade of a
            // current database writes nothing.
            var stamp = versioning.GetCurrentVersions(facade, "Taken1").Database.Timestamp;
            var current = Run("upgrade", "-d", "Taken1");
            Assert.Equal(0, current.ExitCode);
            Assert.Contains("Database Taken1 is already at latest version 107 and sp version 105.", current.Output);
            Assert.Equal(stamp, versioning.GetCurrentVersions(facade, "Taken1").Database.Timestamp);

            MakeVersion100("Taken1");
            var old = Run(addBob);
            Assert.Equal(1, old.ExitCode);
            // addsysadmin refuses an older database with the same message the service throws.
            Assert.Contains("Database version is not compatible. Database version: 100. System Version: 107.", old.Output);
        }

        private (int ExitCode, string Output) Run(params string[] args)
        {
            // Places the login options after the subcommand: "upgrade -d X" becomes "upgrade -s
            // server -u sa -p pw -d X".
            return ConsoleProgram.Run(args.Take(1).Concat(standIn.Login).Concat(args.Skip(1)).ToArray());
        }

        private (int ExitCode, string Output) Create(string database, params string[] more)
        {
            // Extra options such as "--drop" are appended after the admin options.
            return Run(new[] { "create", "-d", database, "-al", "ann@example.com", "-ap", "secret1", "-an", "Ann Admin" }.Concat(more).ToArray());
        }

        private void MakeVersion100(string database)
        {
            // Leaves the database reading as version 100, as the error messages in these tests
            // show.
            facade.ExecuteScript("drop table [DatabaseVersion];\ndrop table [StoredProceduresVersion];", database);
        }

        private void AssertVersions(string database, int expected, int expectedStoredProcedures)
        {
            // A fresh provider reads both versions through the test's facade.
            var versions = standIn.Provider().GetRequiredService<IVersioningService>().GetCurrentVersions(facade, database);
            Assert.Equal(expected, versions.Database.Version);
            Assert.Equal(expectedStoredProcedures, versions.StoredProcedures.Version);
        }

        private bool HasRow(string database, string table, params (string Field, DatabaseFieldType Type, object Value)[] values)
        {
            return facade.TableHasData(database, table, Conditions(values));
        }

        private static List<DatabaseQueryCondition> Conditions(params (string Field, DatabaseFieldType Type, object Value)[] values)
        {
            // Each tuple becomes an Equal comparison, and all of them are joined with And.
            return values.Select(v => new DatabaseQueryCondition(new DatabaseFieldInfo(v.Field, v.Type), DatabaseConditionType.And, DatabaseConditionComparison.Equal) { Value = v.Value }).ToList();
        }
    }
}
