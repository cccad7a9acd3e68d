using System;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// SqlServer is the first value, so it is the type of every context that sets none.
    /// </summary>
    public enum DatabaseType
    {
        SqlServer
    }

    /// <summary>
    /// Binds a facade, a connection info or a command to one database type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DatabaseTypeAttribute : Attribute
    {
        public DatabaseTypeAttribute(DatabaseType dbType)
        {
            DbType = dbType;
        }

        public DatabaseType? DbType { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CommandNameAttribute : Attribute
    {
        public CommandNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
