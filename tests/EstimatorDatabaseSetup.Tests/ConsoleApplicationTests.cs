/*
 * Calls the console entry point with argument lists and checks the exit code and captured text it
 * returns, then tests a CommandParameter subclass on its own. The create case writes its script to
 * a temporary file with no server running, so the whole script can be read back and searched. The
 * addsysadmin case points at port 1 of the loopback address, where nothing is expected to listen,
 * so it can only pass if the e-mail check comes before any connection.
 */
using System.IO;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;
using Xunit;

namespace EstimatorDatabaseSetup.Tests
{
    public class ConsoleApplicationTests
    {
        [Theory]
        [InlineData("--help")]
        [InlineData("--version")]
        public void HelpAndVersionExitZero(string option)
        {
            var (exitCode, output) = ConsoleProgram.Run(option);

            Assert.Equal(0, exitCode);
            Assert.Contains("EstimatorFLEX database setup.", output);
            if (option == "--help")
            {
                Assert.Contains("create", output);
                Assert.Contains("upgrade", output);
                Assert.Contains("addsysadmin", output);
            }
            else
            {
                // The version is not fixed: any three dotted numbers, such as 2.10.3, pass.
                Assert.Matches(@"\d+\.\d+\.\d+", output);
            }
        }

        [Fact]
        public void MalformedAdminEmailFailsBeforeAnyServer()
        {
            // Port 1 has no server: the e-mail is refused before a connection is tried.
            var (exitCode, output) = ConsoleProgram.Run("addsysadmin", "-s", "127.0.0.1,1", "-d", "Sales", "-al", "ann.example.com", "-u", "sa", "-p", "pw");

            Assert.Equal(1, exitCode);
            Assert.Contains("SysAdmin Email 'ann.example.com' is not a valid e-mail address.", output);
        }

        [Fact]
        public void CreateScriptToFileWritesTheWholeScriptWithoutAServer()
        {
            // GetTempFileName creates the file empty, and the finally block removes it even when
            // an assertion fails.
            var file = Path.GetTempFileName();
            try
            {
                var (exitCode, output) = ConsoleProgram.Run("create", "-f", file);

                // The captured output is the assertion message, so a failed create shows what the
                // tool printed.
                Assert.True(exitCode == 0, output);
                var script = File.ReadAllText(file);
                Assert.Contains("create table [User]", script);
                Assert.Contains("-- EstimatorFLEX stored procedures", script);
                // The id part accepts any lowercase hex with hyphens, so a new Guid on each run
                // still matches, while the version numbers 107 and 105 must be exact.
                Assert.Matches(@"insert into \[DatabaseVersion\] .* values \('[0-9a-f-]+', 107,", script);
                Assert.Matches(@"insert into \[StoredProceduresVersion\] .* values \('[0-9a-f-]+', 105,", script);
                Assert.Contains("insert into [SystemActivity]", script);
                foreach (var role in new[] { "Administrator", "Proposal Manager", "Estimator", "Reviewer" })
                {
                    Assert.Contains($"'{role}'", script);
                }
                // The feature and permission numbers come from the enums cast to int, so this
                // holds if their values change, but the role id literal must match the script
                // exactly.
                Assert.Contains($"insert into [SecurityRolePermission] ([SecurityRoleId], [Feature], [PermissionSet]) values ('09b64e19-a8d1-4c3d-a154-b6e5311f5a7e', {(int)SecurityFeature.Users}, {(int)PermissionSet.Full})", script);
                Assert.Contains("'Example Corp'", script);
                Assert.Contains("insert into [ReportDefaults]", script);
                Assert.True(script.IndexOf("create table") < script.IndexOf("insert into [DatabaseVersion]"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void PositionalArgumentIsAskedForOnlyWhenNotGiven()
        {
            var argument = new NameArgument();

            Assert.False(argument.ShouldRequestValue("Sales"));
            // An empty string counts as no value given.
            Assert.True(argument.ShouldRequestValue(""));
        }

        private sealed class NameArgument : CommandParameter
        {
            public NameArgument()
                : base("Name", "Name", "A positional argument.")
            {
            }

            /// <summary>
            /// Left empty because these tests never assign a value.
            /// </summary>
            protected override void AssignParameterCore(CommandContext context, string value)
            {
            }
        }
    }
}
