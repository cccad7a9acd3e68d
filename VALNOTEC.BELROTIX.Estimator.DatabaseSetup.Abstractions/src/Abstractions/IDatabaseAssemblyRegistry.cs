/*
 * Declares the contracts for registering and finding the assembly that serves each database type
 * and reading its resource strings. It also covers getting the create, stored-procedure and
 * per-version upgrade scripts of a type, and adding a database's initial data either directly or
 * as a returned script.
 */
using System.Collections.Generic;
using System.Reflection;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    public interface IAssemblyInfo
    {
        DatabaseType? DbType { get; }

        Assembly Assembly { get; }

        string Name { get; }

        string GetResourceString(string path);
    }

    public interface IDatabaseAssemblyRegistry
    {
        IAssemblyInfo GetAssembly(DatabaseType type);

        void Register(IAssemblyInfo assemblyInfo);

        IEnumerable<Assembly> Assemblies { get; }
    }

    public interface IDatabaseScriptManager
    {
        string GetCreateScript(DatabaseType type);

        string GetStoredProcedureScript(DatabaseType type);

        string GetUpgradeScript(DatabaseType type, int version);
    }

    public interface IDatabaseInitialDataService
    {
        void AddInitialData(IDatabaseFacade dbFacade, string dbName);

        string GetAddInitialDataScript(IDatabaseFacade dbFacade, string dbName);
    }
}
