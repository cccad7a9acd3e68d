/*
 * Scans the registered assemblies once, at construction, and records every non-abstract Command
 * subclass together with its name and optional database type. GetCommandInfo then resolves a name
 * by preferring an implementation tagged with the requested database type and falling back to an
 * untagged, generic one. If neither is found, it throws, so callers never receive null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class CommandInfoManager : ICommandInfoManager
	{
		private List<CommandInfo> items;

		private static List<CommandInfo> GetItems(IDatabaseAssemblyRegistry assemblyRegistry)
		{
			List<CommandInfo> list = new List<CommandInfo>();
			foreach (Assembly assembly in assemblyRegistry.Assemblies)
			{
				foreach (Type item in from t in assembly.GetTypes()
					where t.GetTypeInfo().IsSubclassOf(typeof(Command))
					select t)
				{
					TypeInfo typeInfo = item.GetTypeInfo();
					if (typeInfo.IsAbstract)
					{
						continue;
					}
					string name = typeInfo.GetCustomAttribute<CommandNameAttribute>()?.Name;
					if (string.IsNullOrEmpty(name))
					{
						// One concrete command without a non-empty CommandName attribute fails the
						// whole scan, and so the constructor fails too.
						throw new Exception("Command has no name attribute.");
					}
					DatabaseType? dbType = typeInfo.GetCustomAttribute<DatabaseTypeAttribute>()?.DbType;
					list.Add(new CommandInfo(item, name, dbType));
				}
			}
			return list;
		}

		public CommandInfoManager(IDatabaseAssemblyRegistry assemblyRegistry)
		{
			if (assemblyRegistry == null)
			{
				throw new ArgumentNullException("assemblyRegistry");
			}
			items = GetItems(assemblyRegistry);
		}

		public CommandInfo GetCommandInfo(DatabaseType dbType, string commandName)
		{
			// The match ignores case under the current culture. When several entries match, the
			// first one in assembly and type order wins.
			CommandInfo commandInfo = items.FirstOrDefault((CommandInfo i) => i.IsConcreteImplementation && i.DbType == dbType && i.Name.Equals(commandName, StringComparison.CurrentCultureIgnoreCase));
			if (commandInfo != null)
			{
				return commandInfo;
			}
			commandInfo = items.FirstOrDefault((CommandInfo i) => !i.IsConcreteImplementation && i.Name.Equals(commandName, StringComparison.CurrentCultureIgnoreCase));
			// The message names only the database type, not the command name that was requested.
			return commandInfo ?? throw new CommandNotFoundForDatabaseTypeException(dbType);
		}
	}
}
