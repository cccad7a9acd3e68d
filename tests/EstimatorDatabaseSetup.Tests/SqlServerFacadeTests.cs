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
            var id = Guid.NewGuid();

            facade.CreateDb("Facade1");

            Assert.True(facade.ExistsDb("facade1"));
            Assert.True(facade.TableExists("Facade1", "User"));
            Assert.False(facade.TableExists("Facade1", "Missing"));
            Assert.False(facade.TableHasData("Facade1", "CompanyData"));

            facade.InsertTableData("Facade1", "CompanyData", new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(idField, id),
                new DatabaseFieldValue(name, "O'Neil & Co")
            });

            Assert.True(facade.TableHasData("Facade1", "CompanyData", Condition("Id", DatabaseFieldType.Guid, id)));
            Assert.False(facade.TableHasData("Facade1", "CompanyData", Condition("Id", DatabaseFieldType.Guid, Guid.NewGuid())));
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

            var error = Assert.Throws<SqlException>(() => facade.ExecuteScriptWithTransaction(
                "insert into [CompanyData] ([Id], [CompanyName]) values ('" + Guid.NewGuid() + "', N'Kept?');\ngo\ninsert into [NoSuchTable] ([Id]) values (1);", "Facade2"));

            Assert.Contains("NoSuchTable", error.Message);
            Assert.False(facade.TableHasData("Facade2", "CompanyData"));
            Assert.Throws<SqlException>(() => facade.CreateDb("Facade2"));
            facade.DropDb("Facade2");
        }

        private static List<DatabaseQueryCondition> Condition(string field, DatabaseFieldType type, object value)
        {
            return new List<DatabaseQueryCondition>
            {
                new DatabaseQueryCondition(new DatabaseFieldInfo(field, type), DatabaseConditionType.And, DatabaseConditionComparison.Equal) { Value = value }
            };
        }
    }
}
