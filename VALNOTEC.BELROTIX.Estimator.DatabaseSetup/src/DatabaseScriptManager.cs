/*
 * Loads SQL scripts embedded as resources in the assembly registered for each database type. Each
 * public method builds a resource name of the form {assembly}.Scripts.{name}.sql and trims the
 * text. A result that fails HasValue raises ScriptDoesNotExistsException, so callers get either a
 * script that passes HasValue or that exception.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Text;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseScriptManager : IDatabaseScriptManager
    {
        private IDatabaseAssemblyRegistry registry;

        public DatabaseScriptManager(IDatabaseAssemblyRegistry registry)
        {
            this.registry = registry ?? throw new ArgumentNullException(nameof(registry));
        }

        public string GetCreateScript(DatabaseType type)
        {
            var result = GetCreateScriptCore(type);

            if (!result.HasValue()) throw new ScriptDoesNotExistsException();

            return result;
        }

        public string GetStoredProcedureScript(DatabaseType type)
        {
            var result = GetStoredProcedureScriptCore(type);

            if (!result.HasValue()) throw new ScriptDoesNotExistsException();

            return result;
        }

        /// <summary>
        /// The version selects an UpgradeNNN resource; for example, version 7 looks up
        /// {assembly}.Scripts.Upgrade007.sql.
        /// </summary>
        public string GetUpgradeScript(DatabaseType type, int version)
        {
            var result = GetUpgradeScriptCore(type, version);

            if (!result.HasValue()) throw new ScriptDoesNotExistsException();

            return result;
        }

        private string GetCreateScriptCore(DatabaseType type)
        {
            var result = GetScript(type, "Create");

            // The null-conditional keeps a missing resource as null rather than throwing here,
            // which leaves the public method to raise the specific exception.
            return result?.Trim();
        }

        private string GetStoredProcedureScriptCore(DatabaseType type)
        {
            var result = GetScript(type, "StoredProcedures");

            return result?.Trim();
        }

        private string GetUpgradeScriptCore(DatabaseType type, int version)
        {
            var result = GetScript(type, $"Upgrade{GetUpgradeVersion(version)}");

            return result?.Trim();
        }

        /// <summary>
        /// Left-pads with zeros to at least three characters: 7 gives 007 and 42 gives 042. 1234
        /// stays 1234 because the loop never runs.
        /// </summary>
        private string GetUpgradeVersion(int version)
        {
            var builder = new StringBuilder(version.ToString());
            var length = builder.Length;
            var max = 3;

            for (; length < max; length++)
            {
                builder.Insert(0, "0");
            }

            return builder.ToString();
        }

        private string GetScript(DatabaseType type, string scriptName)
        {
            // The registry decides which assembly holds the scripts, and that assembly's Name is
            // also the resource prefix.
            var assemblyInfo = registry.GetAssembly(type);
            var name = GetScriptPath(assemblyInfo.Name, scriptName);

            return assemblyInfo.GetResourceString(name);
        }

        private string GetScriptPath(string assemblyName, string name)
        {
            return $"{assemblyName}.Scripts.{name}.sql";
        }
    }
}
