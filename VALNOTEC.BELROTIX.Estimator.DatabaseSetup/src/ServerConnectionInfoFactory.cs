/*
 * Picks the server connection info class for a database type by scanning the registered assemblies
 * on every call, without caching.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Linq;
using System.Reflection;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public class ServerConnectionInfoFactory : IServerConnectionInfoFactory
    {
        private IDatabaseAssemblyRegistry assemblyRegistry;

        public ServerConnectionInfoFactory(IDatabaseAssemblyRegistry assemblyRegistry)
        {
            this.assemblyRegistry = assemblyRegistry ?? throw new System.ArgumentNullException(nameof(assemblyRegistry));
        }

        /// <summary>
        /// Searches registered assemblies in order for a non-abstract subclass of
        /// ServerConnectionInfo whose DatabaseTypeAttribute matches, and creates the first one
        /// through its parameterless constructor. Because IsSubclassOf excludes
        /// ServerConnectionInfo itself, a plain base instance is returned only when no subclass
        /// matches.
        /// </summary>
        public ServerConnectionInfo Create(DatabaseType targetDbType)
        {
            foreach (var assembly in this.assemblyRegistry.Assemblies)
            {
                var types = assembly.GetTypes().Where(t => t.GetTypeInfo().IsSubclassOf(typeof(ServerConnectionInfo)));
                foreach (var type in types)
                {
                    var typeInfo = type.GetTypeInfo();
                    if (typeInfo.IsAbstract)
                    {
                        continue;
                    }

                    var dbTypeAttr = typeInfo.GetCustomAttribute<DatabaseTypeAttribute>();
                    if (dbTypeAttr?.DbType != null && dbTypeAttr.DbType == targetDbType)
                    {
                        return Activator.CreateInstance(type) as ServerConnectionInfo;
                    }
                }
            }

            return new ServerConnectionInfo();
        }
    }
}
