/*
 * Holds the settings of one command run, including the target database type and name and whether
 * to script to a file or drop an existing database. It also keeps a store of named values that
 * commands can set and read.
 */
using System;
using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// Everything one command run needs. The server info is made through the factory the first
    /// time it is asked for, for the DbType set by then.
    /// </summary>
    public class CommandContext
    {
        private IServerConnectionInfoFactory serverInfoFactory;
        private ServerConnectionInfo serverInfo;
        private Dictionary<string, object> contextData = new Dictionary<string, object>();

        public CommandContext(string commandName, IServerConnectionInfoFactory serverInfoFactory)
        {
            CommandName = commandName;
            this.serverInfoFactory = serverInfoFactory ?? throw new ArgumentNullException(nameof(serverInfoFactory));
        }

        public string CommandName { get; private set; }

        public DatabaseType DbType { get; set; }

        public string DatabaseName { get; set; } = "EstimatorFLEX";

        public bool ScriptToFile { get; set; }

        public string ScriptFileName { get; set; }

        public bool DropDBIfExists { get; set; }

        public ServerConnectionInfo GetServerInfo()
        {
            // Cached once made, so a later change to DbType has no effect. A null from the factory
            // is not cached, and the factory is asked again on the next call.
            return serverInfo ?? (serverInfo = serverInfoFactory.Create(DbType));
        }

        public T GetServerInfo<T>() where T : ServerConnectionInfo
        {
            return (T)GetServerInfo();
        }

        public void SetContextData(string key, object value)
        {
            contextData[key] = value;
        }

        public T GetContextData<T>(string key)
        {
            // A missing key gives default(T), for example null or 0, while a value stored under
            // another type throws InvalidCastException.
            return contextData.TryGetValue(key, out var value) ? (T)value : default(T);
        }
    }
}
