/*
 * Drives the IDatabaseFacade from StandInFixture.CreateFacade against the server, each test in its
 * own database, which it drops at the end. The tests cover a create, check, insert, query and drop
 * round trip, and a two-batch script whose failing second batch rolls back the first. They also
 * write null, date, bit and binary values both through InsertTableData and through a generated
 * insert script.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using Xunit;

namespace EstimatorDatabaseSetup.Tests
{
    [Collection("StandIn")]
    public class SqlServerFacadeTests
    {
        private readonly StandInFixture standIn;

        public SqlServerFacadeTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void FacadeCreatesWritesReadsAndDropsADatabase()
        {
            var facade = standIn.CreateFacade();
            var idField = new DatabaseFieldInfo("Id", DatabaseFieldType.Guid);
            var name = new DatabaseFieldInfo("CompanyName", DatabaseFieldType.String);
            // A fresh Guid makes the Id condition match only the row this test inserts.
            var id = Guid.NewGuid();

            // CreateDb builds the schema: the User and CompanyData tables exist right after it.
            facade.CreateDb("Facade1");

            // A differently cased name is still found.
            Assert.True(facade.ExistsDb("facade1"));
            Assert.True(facade.TableExists("Facade1", "User"));
            Assert.False(facade.TableExists("Facade1", "Missing"));
            Assert.False(facade.TableHasData("Facade1", "CompanyData"));

            // The apostrophe and ampersand must come back unchanged, which the read below checks.
            facade.InsertTableData("Facade1", "CompanyData", new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(idField, id),
                new DatabaseFieldValue(name, "O'Neil & Co")
            });

            Assert.True(facade.TableHasData("Facade1", "CompanyData", Condition("Id", DatabaseFieldType.Guid, id)));
            // A non-matching Id returns false, proving the condition is applied and not ignored.
            Assert.False(facade.TableHasData("Facade1", "CompanyData", Condition("Id", DatabaseFieldType.Guid, Guid.NewGuid())));
            // TopRow takes the first returned row and reads only the listed fields.
            var row = facade.GetTableData("Facade1", "CompanyData", new[] { idField, name }).TopRow;
            Assert.Equal(id, row.GetValue<Guid>(idField));
            Assert.Equal("O'Neil & Co", row.GetValue<string>(name));

            facade.DropDb("Facade1");

            Assert.False(facade.ExistsDb("Facade1"));
        }

        [Fact]
        public void FailedBatchRollsBackTheWholeScriptAndReportsTheServerError()
        {
            var facade = standIn.CreateFacade();
            facade.CreateDb("Facade2");

            // The script has two batches split on "go". The first is valid and the second targets
            // a table that does not exist.
            var error = Assert.Throws<SqlException>(() => facade.ExecuteScriptWithTransaction(
                "insert into [CompanyData] ([Id], [CompanyName]) values ('" + Guid.NewGuid() + "', N'Kept?');\ngo\ninsert into [NoSuchTable] ([Id]) values (1);", "Facade2"));

            Assert.Contains("NoSuchTable", error.Message);
            // The first batch's insert is gone, so both batches ran in one transaction that was
            // rolled back.
            Assert.False(facade.TableHasData("Facade2", "CompanyData"));
            // The database itself still exists after the failed script, so creating it again
            // fails.
            Assert.Throws<SqlException>(() => facade.CreateDb("Facade2"));
            facade.DropDb("Facade2");
        }

        [Fact]
        public void NullDateBitAndBinaryValuesGoInByParametersAndByInsertScript()
        {
            var facade = standIn.CreateFacade();
            facade.CreateDb("Facade3");
            var description = new DatabaseFieldInfo("Description", DatabaseFieldType.String);
            var data = new DatabaseFieldInfo("Data", DatabaseFieldType.Binary);
            var done = new DatabaseFieldInfo("Done", DatabaseFieldType.Bit);

            // A null value is written as a database null and comes back as DBNull.Value, not as
            // null.
            facade.InsertTableData("Facade3", "SecurityRole", new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), Guid.NewGuid()),
                new DatabaseFieldValue(new DatabaseFieldInfo("Name", DatabaseFieldType.String), "Auditor"),
                new DatabaseFieldValue(description, null)
            });
            Assert.Equal(DBNull.Value, facade.GetTableData("Facade3", "SecurityRole", new[] { description }).TopRow.GetValue(description));

            // One column per field type under test, so both insert paths can be checked on the
            // same table.
            facade.ExecuteScript("create table [Kinds] ([At] datetime2 not null, [Done] bit not null, [Data] varbinary(8) not null, [Description] nvarchar(10) null);", "Facade3");
            // This only builds the insert text. Nothing runs until ExecuteScript below.
            var script = facade.GetInsertTableDataScript("Facade3", "Kinds", new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("At", DatabaseFieldType.DateTime), new DateTime(2026, 12, 13, 8, 30, 0)),
                new DatabaseFieldValue(done, true),
                new DatabaseFieldValue(data, new byte[] { 1, 171 }),
                new DatabaseFieldValue(description, null)
            });
            // The script ends in GO for sqlcmd; the facade splits batches on a lower-case go.
            facade.ExecuteScript(script.Replace("GO", "go"), "Facade3");

            // The DateTime is written in ISO form with seven fractional digits and true becomes 1.
            // Bytes {1, 171} become 0x01AB because 171 is 0xAB, and null becomes NULL.
            Assert.Contains("values ('2026-12-13T08:30:00.0000000', 1, 0x01AB, NULL)", script);
            var row = facade.GetTableData("Facade3", "Kinds", new[] { done, data, description }).TopRow;
            Assert.True(row.GetValue<bool>(done));
            Assert.Equal(new byte[] { 1, 171 }, row.GetValue<byte[]>(data));
            Assert.Equal(DBNull.Value, row.GetValue(description));
            facade.DropDb("Facade3");
        }

        /// <summary>
        /// Builds a single equality condition joined with And, for the TableHasData checks.
        /// </summary>
        private static List<DatabaseQueryCondition> Condition(string field, DatabaseFieldType type, object value)
        {
            return new List<DatabaseQueryCondition>
            {
                new DatabaseQueryCondition(new DatabaseFieldInfo(field, type), DatabaseConditionType.And, DatabaseConditionComparison.Equal) { Value = value }
            };
        }
    }
}
