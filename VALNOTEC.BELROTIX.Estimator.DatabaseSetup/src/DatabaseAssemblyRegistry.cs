/*
 * Keeps the list of assemblies that hold database code and embedded scripts, each optionally tied
 * to one database type. AssemblyInfo wraps an assembly and reads its embedded resources as text,
 * and DatabaseAssemblyRegistry stores these wrappers and finds one by type. The Extensions methods
 * wrap a raw assembly, or the assembly of a given type, in an AssemblyInfo before registering it.
 * Register rejects a second entry for the same type or the same name, and other code reads the
 * registered assemblies back through Assemblies.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseTypeAssemblyAlreadyRegisteredException : Exception
    {
        public DatabaseTypeAssemblyAlreadyRegisteredException(DatabaseType dbType)
            : base($"Assembly for database type {dbType} already registered.")
        {

        }
    }

    public sealed class AssemblyAlreadyRegisteredException : Exception
    {
        public AssemblyAlreadyRegisteredException(string assembly)
            : base($"Assembly {assembly} already registered.")
        {
        }
    }

    public sealed class DatabaseTypeAssemblyDoesNotExist : Exception
    {
        public DatabaseTypeAssemblyDoesNotExist(DatabaseType type)
            : base($"Assembly for database type {type} does not exist.")
        {

        }
    }

    public sealed class ScriptDoesNotExistsException : Exception
    {
        public ScriptDoesNotExistsException()
            : base("Script not found.")
        {
        }
    }

    /// <summary>
    /// Wraps an assembly with an optional database type and takes its identity from the assembly's
    /// short name alone, ignoring the type.
    /// </summary>
    public class AssemblyInfo : IAssemblyInfo, IEquatable<AssemblyInfo>
    {
        public AssemblyInfo(Assembly assembly, DatabaseType? dbType = null)
        {
            this.Assembly = assembly ?? throw new ArgumentNullException(nameof(assembly));
            this.DbType = dbType;
        }

        #region IAssemblyInfo

        public DatabaseType? DbType { get; private set; }

        public Assembly Assembly { get; private set; }

        public string Name => this.Assembly.GetName().Name;

        /// <summary>
        /// Reads a manifest resource by its full resource name and returns the whole text. A
        /// missing resource raises ScriptDoesNotExistsException, and both the stream and the reader
        /// are disposed on every path.
        /// </summary>
        public string GetResourceString(string path)
        {
            using (var resourceStream = this.Assembly.GetManifestResourceStream(path))
            {
                if (resourceStream == null)
                {
                    throw new ScriptDoesNotExistsException();
                }

                using (var reader = new StreamReader(resourceStream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        #endregion IAssemblyInfo

        public override string ToString()
        {
            return this.Name;
        }

        #region object members

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as AssemblyInfo);
        }

        #endregion object members

        #region IEquatable members

        /// <summary>
        /// Compares names ordinally and case-sensitively, while Register checks duplicates with a
        /// case-insensitive current-culture comparison. A null argument gives false.
        /// </summary>
        public bool Equals(AssemblyInfo other)
        {
            return other?.Name.Equals(this.Name) == true;
        }

        #endregion IEquatable members
    }

    public sealed class DatabaseAssemblyRegistry : IDatabaseAssemblyRegistry
    {
        /// <summary>
        /// Insertion order is kept, so the first match in a lookup is the earliest registration.
        /// </summary>
        private List<IAssemblyInfo> items;

        public DatabaseAssemblyRegistry()
        {
            this.items = new List<IAssemblyInfo>();
        }

        #region IDatabaseAssemblyRegistry members

        /// <summary>
        /// An entry registered without a type never matches here. If no entry has the requested
        /// type, this throws instead of returning null.
        /// </summary>
        public IAssemblyInfo GetAssembly(DatabaseType type)
        {
            return this.items.FirstOrDefault(i => i.DbType == type)
                ?? throw new DatabaseTypeAssemblyDoesNotExist(type);
        }

        /// <summary>
        /// The type check runs before the name check, so an entry that repeats both gets the type
        /// exception. Any number of untyped entries may be added as long as their names differ.
        /// </summary>
        public void Register(IAssemblyInfo assemblyInfo)
        {
            if (assemblyInfo == null)
            {
                throw new ArgumentNullException(nameof(assemblyInfo));
            }

            if (assemblyInfo.DbType != null && this.items.Any(i => i.DbType == assemblyInfo.DbType.Value))
            {
                throw new DatabaseTypeAssemblyAlreadyRegisteredException(assemblyInfo.DbType.Value);
            }

            if (this.items.Any(a => a.Name.Equals(assemblyInfo.Name, StringComparison.CurrentCultureIgnoreCase)))
            {
                throw new AssemblyAlreadyRegisteredException(assemblyInfo.Name);
            }

            this.items.Add(assemblyInfo);
        }

        /// <summary>
        /// The projection runs over the live list, so it also yields assemblies added after this
        /// property was read.
        /// </summary>
        public IEnumerable<Assembly> Assemblies => this.items.Select(i => i.Assembly);

        #endregion IDatabaseAssemblyRegistry members
    }

    public static class Extensions
    {
        /// <summary>
        /// Registers the assembly that contains T. This is how ConfigureDbSetup adds both this
        /// assembly and the SQL Server assembly.
        /// </summary>
        public static void RegisterFrom<T>(this IDatabaseAssemblyRegistry registry, DatabaseType? dbType = null)
        {
            var assembly = typeof(T).GetTypeInfo().Assembly;

            registry.Register(assembly, dbType);
        }

        public static void Register(this IDatabaseAssemblyRegistry registry, Assembly assembly, DatabaseType? dbType = null)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            var assemblyInfo = new AssemblyInfo(assembly, dbType);

            registry.Register(assemblyInfo);
        }
    }
}
