/*
 * Describes one discovered command type: its command name and an optional database type. A null
 * database type marks a generic implementation, which the lookup falls back to when no
 * database-specific one exists.
 */
using System;
using System.Reflection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	public sealed class CommandInfo : IEquatable<CommandInfo>
	{
		public string Name { get; private set; }

		public bool IsConcreteImplementation => DbType.HasValue;

		public DatabaseType? DbType { get; private set; }

		public Type CommandType { get; private set; }

		public CommandInfo(Type commandType, string name, DatabaseType? dbType = null)
		{
			if (commandType == null)
			{
				throw new ArgumentNullException("commandType");
			}
			// Only types derived from Command are accepted, matching the filter CommandInfoManager
			// applies while scanning.
			if (!commandType.GetTypeInfo().IsSubclassOf(typeof(Command)))
			{
				throw new ArgumentException("Invalid command type.");
			}
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			DbType = dbType;
			Name = name;
			CommandType = commandType;
		}

		/// <summary>
		/// Equality compares DbType and CommandType but ignores Name. Equal instances therefore
		/// share CommandType, which keeps GetHashCode (based on CommandType only) consistent.
		/// </summary>
		public bool Equals(CommandInfo other)
		{
			if (other != null && other.DbType == DbType)
			{
				return other.CommandType.Equals(CommandType);
			}
			return false;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CommandInfo);
		}

		public override int GetHashCode()
		{
			return CommandType.GetHashCode();
		}

		public override string ToString()
		{
			return CommandType.Name;
		}
	}
}
