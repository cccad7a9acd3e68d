/*
 * Stores the database name on the context, falling back to a fixed default when no name is given;
 * the prompt shows that default.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Presentation.ConsoleApp
{
    public sealed class DatabaseNameCommandParameter : CommandParameter
    {
        public DatabaseNameCommandParameter(bool disableToFile = false)
            :base("DatabaseName", "Database Name", "Name of the database. Default value is 'EstimatorFLEX'.", "-d|--dbname <databasename>")
        {
            this.disableToFile = disableToFile;
        }

        bool disableToFile;

        protected override bool GetIsSupported(CommandContext context)
        {
            // With disableToFile false the name is always read; with true, as the Create command
            // uses, it is skipped when scripting to a file.
            return !disableToFile  || !context.ScriptToFile;
        }

        protected override void AssignParameterCore(CommandContext context, string value)
        {
            context.DatabaseName = value;
        }

        protected override string GetDefaultValueCore(CommandContext context)
        {
            return "EstimatorFLEX";
        }
    }
}
