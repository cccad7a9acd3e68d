/*
 * Tests that build DatabaseSetupService from an in-memory configuration through
 * StandInFixture.Provider and run it against the shared server. They check that
 * EnsureCompatibleDatabaseExists creates and seeds a database and can be called again. They check
 * that EnsureDatabaseVersionCompatibility throws IncompatibleVersionException once the version
 * tables are dropped and passes again after the database is re-ensured. A third test checks that
 * ConnectionStringParser returns values as they are written. Each test uses its own database name
 * because one server serves the whole collection.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using Xunit;

namespace EstimatorDatabaseSetup.Tests
{
    /// <summary>
    /// The setup library as a host joins it: AddDbSetup(configuration), ConfigureDbSetup, then
    /// DatabaseSetupService.
    /// </summary>
    [Collection("StandIn")]
    public class DatabaseSetupServiceTests
    {
        /// <summary>
        /// Injected by xUnit for the "StandIn" collection, so every test class in that collection
        /// talks to the same server instance.
        /// </summary>
        private readonly StandInFixture standIn;

        public DatabaseSetupServiceTests(StandInFixture standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void EnsureCompatibleDatabaseExistsCreatesThenKeepsTheDatabase()
        {
            // The service and the facade come from separate providers but reach the same server,
            // so the facade sees what the service wrote.
            var service = Service("Host1");
            var facade = standIn.CreateFacade();

            service.EnsureCompatibleDatabaseExists();

            Assert.True(facade.ExistsDb("Host1"));
            // A User row shows that creation also seeds data, not only schema.
            Assert.True(facade.TableHasData("Host1", "User"));
            // A second call on an existing database must not throw, and the version check that
            // follows must pass.
            service.EnsureCompatibleDatabaseExists();
            service.EnsureDatabaseVersionCompatibility();
        }

        [Fact]
        public void EnsureDatabaseVersionCompatibilityStopsAStartAgainstAnOlderDatabase()
        {
            var service = Service("Host2");
            var facade = standIn.CreateFacade();
            service.EnsureCompatibleDatabaseExists();
            service.EnsureDatabaseVersionCompatibility();
            // With both version tables gone, the service reads the database as version 100, as the
            // expected message below shows.
            facade.ExecuteScript("drop table [DatabaseVersion];\ndrop table [StoredProceduresVersion];", "Host2");

            var error = Assert.Throws<IncompatibleVersionException>(() => service.EnsureDatabaseVersionCompatibility());

            Assert.Equal("Database version is not compatible. Database version: 100. System Version: 107.", error.Message);
            // Ensuring the older database again brings it up to 107, so the following check no
            // longer throws.
            service.EnsureCompatibleDatabaseExists();
            service.EnsureDatabaseVersionCompatibility();
        }

        [Fact]
        public void ConnectionStringParserReadsKeysAsWritten()
        {
            // The lower-case key "server" still matches, but its value keeps its surrounding
            // spaces. " True " with spaces is still read as true.
            var parser = new ConnectionStringParser(DatabaseType.SqlServer, "server = db1,1433 ;Database=Sales;User Id=sa;Password=p w;Trusted_Connection = True ");
            Assert.Equal(" db1,1433 ", parser.GetServerName());
            Assert.Equal("Sales", parser.GetDatabaseName());
            Assert.Equal("sa", parser.GetDatabaseUser());
            Assert.Equal("p w", parser.GetDatabaseUserPassword());
            Assert.True(parser.GetUseWindowsAuthentication());

            // Absent keys give string.Empty rather than null, and a Trusted_Connection of "no" or
            // no such key at all reads as false.
            var bare = new ConnectionStringParser(DatabaseType.SqlServer, "Server=db1;Trusted_Connection=no");
            Assert.Equal(string.Empty, bare.GetDatabaseName());
            Assert.Equal(string.Empty, bare.GetDatabaseUser());
            Assert.False(bare.GetUseWindowsAuthentication());
            Assert.False(new ConnectionStringParser(DatabaseType.SqlServer, "Server=db1").GetUseWindowsAuthentication());
        }

        private DatabaseSetupService Service(string database)
        {
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string>
            {
                ["DatabaseSetup:ServeName"] = standIn.Server,
                ["DatabaseSetup:DatabaseUser"] = "sa",
                ["DatabaseSetup:DatabaseUserPassword"] = "pw",
                ["DatabaseSetup:DatabaseName"] = database
            }).Build();
            // Each call builds a new container, so each service gets its own registrations bound
            // to that configuration.
            return standIn.Provider(configuration).GetRequiredService<DatabaseSetupService>();
        }
    }
}
