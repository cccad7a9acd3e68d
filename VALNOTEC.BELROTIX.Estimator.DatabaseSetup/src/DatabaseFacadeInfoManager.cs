/*
 * Builds a lookup from database type to facade class by reflecting over the registered assemblies.
 * The scan runs once, in the constructor, so assemblies registered later are not seen. Because of
 * this, ConfigureDbSetup has to run before this manager is first resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseTypeNotFoundForFacade : Exception
    {
        public DatabaseTypeNotFoundForFacade(string name)
            :base($"No database type found for {name}.")
        {
        }
    }

    public sealed class DatabaseFacadeInfoManager : IDatabaseFacadeInfoManager
    {
        private List<DatabaseFacadeInfo> items;

        /// <summary>
        /// Takes every type in every registered assembly whose implemented interfaces include
        /// IDatabaseFacade. Any such type without a DatabaseTypeAttribute value makes the whole
        /// constructor throw.
        /// </summary>
        private static List<DatabaseFacadeInfo> GetItems(IDatabaseAssemblyRegistry assemblyRegistry)
        {
            var result = new List<DatabaseFacadeInfo>();
            foreach (var a in assemblyRegistry.Assemblies)
            {
                var types = a.GetTypes()
                    .Where(t => t.GetTypeInfo().ImplementedInterfaces.Contains(typeof(IDatabaseFacade)));

                foreach (var t in types)
                {
                    // get the database type
                    var dbType = GetDatabaseType(t);
                    result.Add(new DatabaseFacadeInfo(dbType, t));
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the database type only from DatabaseTypeAttribute on the class itself. A missing
        /// attribute and a null DbType both raise DatabaseTypeNotFoundForFacade with the class
        /// name.
        /// </summary>
        private static DatabaseType GetDatabaseType(Type type)
        {
            var typeInfo = type.GetTypeInfo();
            var attr = typeInfo.GetCustomAttribute<DatabaseTypeAttribute>();
            if (attr?.DbType != null)
            {
                return attr.DbType.Value;
            }

            throw new DatabaseTypeNotFoundForFacade(typeInfo.Name);
        }

        public DatabaseFacadeInfoManager(IDatabaseAssemblyRegistry assemblyRegistry)
        {
            if (assemblyRegistry == null) { throw new ArgumentNullException(nameof(assemblyRegistry)); }
            this.items = GetItems(assemblyRegistry);
        }

        #region IDatabaseFacadeInfoManager members

        /// <summary>
        /// Returns null rather than throwing when nothing matches, and DatabaseFacadeFactory turns
        /// that null into its own exception. If two facades claim the same type, the one found
        /// first in registration order wins.
        /// </summary>
        public DatabaseFacadeInfo GetDatabaseFacadeInfo(DatabaseType dbType)
        {
            return this.items
                .FirstOrDefault(i => i.DbType == dbType);
        }

        #endregion IDatabaseFacadeInfoManager members
    }
}
