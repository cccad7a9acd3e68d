/*
 * Drives database provisioning from DatabaseSetupOptions. It creates the database, optionally
 * upgrades an existing one, and checks that the stored versions match what the application
 * expects. Each operation builds a fresh CommandContext for a named command and applies the
 * options on top of it. That context then goes to the CommandInvoker or, for the version check, to
 * a database facade. Failures are logged and the error object returned by the command is rethrown.
 */
using System;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SqlServer;
using Microsoft.Extensions.Logging;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseSetupService
    {
        private readonly DatabaseSetupOptions options;
        private readonly IServerConnectionInfoFactory connectionFactory;
        private readonly CommandInvoker commandInvoker;
        private readonly IVersioningService versioningService;
        private readonly IDatabaseFacadeFactory dbFactory;
        private readonly ILogger logger;

        public DatabaseSetupService(
            DatabaseSetupOptions options,
            IServerConnectionInfoFactory connectionFactory,
            CommandInvoker commandInvoker,
            IVersioningService versioningService,
            IDatabaseFacadeFactory dbFactory,
            ILogger<DatabaseSetupService> logger)
        {
            this.options = options;
            this.connectionFactory = connectionFactory;
            this.commandInvoker = commandInvoker;
            this.versioningService = versioningService;
            this.dbFactory = dbFactory;
            this.logger = logger;
        }

        /// <summary>
        /// A successful create returns at once. On DatabaseNameAlreadyExistsException with
        /// UpgradeDbIfNeeded set, the Upgrade command runs and its error is rethrown if it fails.
        /// The same exception without that option returns quietly and leaves the existing database
        /// as is. Any other error is logged and rethrown.
        /// </summary>
        public void EnsureCompatibleDatabaseExists()
        {
            logger.LogInformation("Starting {0} Database creation process for {1} in Server {2}.", options.DatabaseType.ToString(), options.DatabaseName, options.ServeName);

            var createContext = GetCommandContext("Create");

            var result = commandInvoker.Invoke(createContext);

            if (result.Success) { return; }

            if (result.Error is DatabaseNameAlreadyExistsException)
            {
                logger.LogInformation("{0} already exists.", options.DatabaseName);

                if (options.UpgradeDbIfNeeded)
                {
                    logger.LogInformation("Starting upgrade process.");

                    var upgradeContext = GetCommandContext("Upgrade");

                    var r = commandInvoker.Invoke(upgradeContext);

                    if (r.Success) { return; }

                    logger.LogError("An error ocurred while upgrading database: {0}", r.Error);

                    throw r.Error;
                }
            }
            else
            {
                logger.LogError("An error ocurred while creating database: {0}", result.Error);

                throw result.Error;
            }
        }

        public void EnsureDatabaseVersionCompatibility()
        {
            // The Temp command is never invoked. Its context only carries the connection settings
            // and database name used to open the facade.
            var context = GetCommandContext("Temp");

            var db = dbFactory.Create(options.DatabaseType, context);

            var current = versioningService.GetCurrentVersions(db, context.DatabaseName);

            var systemVersions = versioningService.GetSystemCurrentVersions();

            // The schema version is checked first, so when both versions differ only the Database
            // mismatch is reported.
            if (current.Database.Version != systemVersions.Database)
            {
                var error = new IncompatibleVersionException(current.Database.Version, systemVersions.Database, VersionType.Database);

                logger.LogCritical(error.Message + " Unable to start application.");

                throw error;
            }

            if (current.StoredProcedures.Version != systemVersions.StoredProcedures)
            {
                var error = new IncompatibleVersionException(current.StoredProcedures.Version, systemVersions.StoredProcedures, VersionType.StoredProcedures);

                logger.LogCritical(error.Message + " Unable to start application.");

                throw error;
            }

            logger.LogInformation("Database {0} is compatible.", context.DatabaseName);
        }

        /// <summary>
        /// Options are mapped after Initialize, so wherever an option is present it replaces what
        /// Initialize put in the context.
        /// </summary>
        private CommandContext GetCommandContext(string command)
        {
            var context = new CommandContext(command, connectionFactory);

            context.Initialize();

            MapOptionsToContext(context);

            return context;
        }

        private void MapOptionsToContext(CommandContext context)
        {
            context.DbType = options.DatabaseType;
            // Commands from this service run against the server, with script-to-file output
            // switched off.
            context.ScriptToFile = false;
            context.DropDBIfExists = options.DropDbIfExists;

            // The IsPresent guards mean an empty option keeps the context's own value rather than
            // blanking it.
            if (options.DatabaseName.IsPresent()) { context.DatabaseName = options.DatabaseName; }

            MapServerConnectionInfoToContext(context);
            MapSysAdminToContext(context);
        }

        private void MapServerConnectionInfoToContext(CommandContext context)
        {
            var info = context.GetServerInfo();
            if (options.ServeName.IsPresent()) { info.ServerName = options.ServeName; }

            if (options.DatabaseUser.IsPresent()) { info.DatabaseUser = options.DatabaseUser; }
            if (options.DatabaseUserPassword.IsPresent()) { info.DatabaseUserPassword = options.DatabaseUserPassword; }

            // UseWindowsAuthentication is copied, true or false, only for SQL Server and only when
            // the server info is a SqlServerConnectionInfo. Other database types ignore the
            // option.
            if (options.DatabaseType == DatabaseType.SqlServer)
            {
                if (info is SqlServerConnectionInfo sqlServerInfo) { sqlServerInfo.UseWindowsAuthentication = options.UseWindowsAuthentication; }
            }
        }

        private void MapSysAdminToContext(CommandContext context)
        {
            var sysAdmin = context.GetSysAdminUser();

            // The id is checked with IsEmpty rather than IsPresent, so an empty id option leaves
            // the context's sys admin id untouched.
            if (!options.SysAdminId.IsEmpty()) { sysAdmin.Id = options.SysAdminId; }

            if (options.SysAdminEmail.IsPresent()) { sysAdmin.Email = options.SysAdminEmail; }
            if (options.SysAdminName.IsPresent()) { sysAdmin.Name = options.SysAdminName; }
            if (options.SysAdminPassword.IsPresent()) { sysAdmin.Password = options.SysAdminPassword; }
        }
    }
}
