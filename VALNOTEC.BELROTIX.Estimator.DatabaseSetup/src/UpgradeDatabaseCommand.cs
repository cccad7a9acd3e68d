/*
 * Brings an existing database up to the system's schema and stored-procedure versions, either by
 * executing scripts or by writing them to a file. It rejects a database whose versions are newer
 * than the system's, and does nothing when both versions already match. Otherwise it applies
 * schema upgrades one version at a time, then reapplies the full stored-procedure script if that
 * version is behind. In live mode the recorded schema version is updated after each step, so after
 * a failure the record stays at the last completed step.
 */
using System;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	[CommandName("Upgrade")]
	public sealed class UpgradeDatabaseCommand : Command
	{
		private IDatabaseScriptManager scriptManager;

		private IVersioningService versioningService;

		private IFileManager fileManager;

		public UpgradeDatabaseCommand(IDatabaseFacade dbFacade, IServiceProvider serviceProvider) : base(dbFacade, serviceProvider)
		{
			scriptManager = serviceProvider.GetRequiredService<IDatabaseScriptManager>();
			versioningService = serviceProvider.GetRequiredService<IVersioningService>();
			fileManager = serviceProvider.GetRequiredService<IFileManager>();
			this.SetLogger<UpgradeDatabaseCommand>();
		}

		protected override CommandResult RunCore(CommandContext context)
		{
			try
			{
				Log("Checking for existing database...");
				if (!DbFacade.ExistsDb(context.DatabaseName))
				{
					throw new DatabaseDoesNotExistException(context.DatabaseName);
				}
				Log("Loading system version information...");
				IDBVersions systemCurrentVersions = versioningService.GetSystemCurrentVersions();
				Log("Loading database {0} version information...", context.DatabaseName);
				IDBVersionInfo currentVersions = versioningService.GetCurrentVersions(DbFacade, context.DatabaseName);
				// Both "newer than system" checks run before any work, so a database ahead in
				// either version is left untouched.
				if (currentVersions.Database.Version > systemCurrentVersions.Database)
				{
					throw new GreaterDatabaseVersionException(context.DatabaseName);
				}
				if (currentVersions.StoredProcedures.Version > systemCurrentVersions.StoredProcedures)
				{
					throw new GreaterSPVersionException(context.DatabaseName);
				}
				// When both versions already match, no file is written, even in script mode.
				if (currentVersions.Database.Version == systemCurrentVersions.Database && currentVersions.StoredProcedures.Version == systemCurrentVersions.StoredProcedures)
				{
					Log("Database {0} is already at latest version {1} and sp version {2}.", context.DatabaseName, systemCurrentVersions.Database, systemCurrentVersions.StoredProcedures);
					if (context.ScriptToFile)
					{
						Log("Script was not exported to file.");
					}
				}
				else
				{
					StringBuilder stringBuilder = new StringBuilder();
					// Example: database at 3, system at 5. The loop runs for i=3 and i=4, applying
					// upgrade scripts 4 and then 5 in that order.
					for (int i = currentVersions.Database.Version; i < systemCurrentVersions.Database; i++)
					{
						int nextVersion = i + 1;
						Log("Processing upgrade from version {0} to version {1}...", i, nextVersion);
						// The version record is replaced before the script runs, so the next
						// version-setting step records nextVersion. Unlike Create, the
						// DatabaseUser is always recorded here.
						currentVersions.Database = VersionBaseInfo.Factory.Create(nextVersion, new TimeStamp().Serialize(), context.GetServerInfo().DatabaseUser, VersionType.Database);
						string upgradeScript = scriptManager.GetUpgradeScript(context.DbType, nextVersion);
						if (context.ScriptToFile)
						{
							stringBuilder.Append(upgradeScript);
							stringBuilder.AppendLine();
							stringBuilder.AppendLine();
							stringBuilder.Append(versioningService.GetSetVersionScript(DbFacade, context.DatabaseName, currentVersions, VersionType.Database));
							stringBuilder.AppendLine();
						}
						else
						{
							Log("Applying upgrade {0}...", nextVersion);
							// A transaction is used only when the facade supports it; otherwise
							// the script runs directly.
							if (DbFacade.SupportsTransactions)
							{
								DbFacade.ExecuteScriptWithTransaction(upgradeScript, context.DatabaseName);
							}
							else
							{
								DbFacade.ExecuteScript(upgradeScript, context.DatabaseName);
							}
							versioningService.SetVersions(DbFacade, context.DatabaseName, currentVersions, VersionType.Database);
						}
					}
					// This is the full current stored-procedure script, not a per-version step. It
					// is loaded even when the stored procedures are already current.
					string storedProcedureScript = scriptManager.GetStoredProcedureScript(context.DbType);
					// The comparison must be taken before the next line overwrites
					// StoredProcedures with the system version, or it would always find the two
					// equal.
					bool storedProceduresBehind = currentVersions.StoredProcedures.Version < systemCurrentVersions.StoredProcedures;
					currentVersions.StoredProcedures = VersionBaseInfo.Factory.Create(systemCurrentVersions.StoredProcedures, new TimeStamp().Serialize(), context.GetServerInfo().DatabaseUser, VersionType.StoredProcedures);
					// In script mode a file is written whenever the schema needed upgrading. If
					// only the schema was behind, the file holds just the schema steps.
					if (context.ScriptToFile)
					{
						if (storedProceduresBehind)
						{
							stringBuilder.Append(storedProcedureScript);
							stringBuilder.AppendLine();
							stringBuilder.AppendLine();
							stringBuilder.Append(versioningService.GetSetVersionScript(DbFacade, context.DatabaseName, currentVersions, VersionType.StoredProcedures));
						}
						Log("Exporting script to file...");
						fileManager.WriteFile(context.ScriptFileName, stringBuilder.ToString());
						Log("Script exported to file {0}.", context.ScriptFileName);
					}
					else if (storedProceduresBehind)
					{
						Log("Recreating stored procedures with upgrade {0}...", systemCurrentVersions.StoredProcedures);
						if (DbFacade.SupportsTransactions)
						{
							DbFacade.ExecuteScriptWithTransaction(storedProcedureScript, context.DatabaseName);
						}
						else
						{
							DbFacade.ExecuteScript(storedProcedureScript, context.DatabaseName);
						}
						versioningService.SetVersions(DbFacade, context.DatabaseName, currentVersions, VersionType.StoredProcedures);
						Log("Upgrade to SP version {0} successful.", systemCurrentVersions.StoredProcedures);
					}
				}
				return SuccessResult();
			}
			catch (Exception ex)
			{
				return ExceptionResult(ex);
			}
		}
	}
}
