/*
 * Creates a new database in one of two modes. In script mode it writes the creation,
 * stored-procedure, version and initial-data scripts to a file and returns, without checking or
 * touching the database. In live mode it checks whether the database exists, dropping it only when
 * DropDBIfExists is set and failing otherwise, then creates it, records the schema and
 * stored-procedure versions, adds the initial data, and adds the administrator user taken from the
 * context. As in the other commands, any exception becomes an ExceptionResult.
 */
using System;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	[CommandName("Create")]
	public sealed class CreateDatabaseCommand : Command
	{
		private IDatabaseScriptManager scriptManager;

		private IVersioningService versioningService;

		private IUserService userService;

		private IFileManager fileManager;

		private IDatabaseInitialDataService dbInitializer;

		public CreateDatabaseCommand(IDatabaseFacade dbFacade, IServiceProvider serviceProvider) : base(dbFacade, serviceProvider)
		{
			scriptManager = serviceProvider.GetRequiredService<IDatabaseScriptManager>();
			versioningService = serviceProvider.GetRequiredService<IVersioningService>();
			userService = serviceProvider.GetRequiredService<IUserService>();
			fileManager = serviceProvider.GetRequiredService<IFileManager>();
			dbInitializer = serviceProvider.GetRequiredService<IDatabaseInitialDataService>();
			this.SetLogger<CreateDatabaseCommand>();
		}

		protected override CommandResult RunCore(CommandContext context)
		{
			try
			{
				// Script mode returns before the existence check, so it succeeds whether or not
				// the database already exists.
				if (context.ScriptToFile)
				{
					Log("Exporting script to file...");
					ScriptToFile(context);
					Log("Script exported to file {0}.", context.ScriptFileName);
					return SuccessResult();
				}
				Log("Checking for existing database...");
				if (DbFacade.ExistsDb(context.DatabaseName))
				{
					if (!context.DropDBIfExists)
					{
						throw new DatabaseNameAlreadyExistsException(context.DatabaseName);
					}
					Log("Droping existing database {0}...", context.DatabaseName);
					// The existing database is dropped with no further check; DropDBIfExists is
					// the only guard.
					DbFacade.DropDb(context.DatabaseName);
				}
				Log("Creating database...");
				DbFacade.CreateDb(context.DatabaseName);
				Log("Database {0} created.", context.DatabaseName);
				Log("Adding version information...");
				IDBVersionInfo dbVersionInfo = GetDBVersionInfo(context);
				// Passes null for the version type, whereas UpgradeDatabaseCommand passes a
				// specific VersionType.
				versioningService.SetVersions(DbFacade, context.DatabaseName, dbVersionInfo, null);
				Log("Adding initial data...");
				dbInitializer.AddInitialData(DbFacade, context.DatabaseName);
				Log("Adding default admin user...");
				// The exported script has no matching step; only live creation adds the
				// administrator user.
				userService.AddUser(DbFacade, context.DatabaseName, context.GetSysAdminUser());
				return SuccessResult();
			}
			catch (Exception ex)
			{
				return ExceptionResult(ex);
			}
		}

		/// <summary>
		/// Both version entries use the same TimeStamp instance, so they carry the same moment. The
		/// version numbers come from VersioningService's current constants. The user is recorded
		/// only when the server requires a user login and is an empty string otherwise.
		/// </summary>
		private IDBVersionInfo GetDBVersionInfo(CommandContext context)
		{
			TimeStamp timeStamp = new TimeStamp();
			ServerConnectionInfo serverInfo = context.GetServerInfo();
			string user = serverInfo.RequiresUserLogin() ? serverInfo.DatabaseUser : string.Empty;
			return new DBVersionInfo
			{
				Database = VersionBaseInfo.Factory.Create(VersioningService.CurrentVersion, timeStamp.Serialize(), user, VersionType.Database),
				StoredProcedures = VersionBaseInfo.Factory.Create(VersioningService.CurrentSPVersion, timeStamp.Serialize(), user, VersionType.StoredProcedures)
			};
		}

		/// <summary>
		/// The sections are appended in the order create, stored procedures, version, then initial
		/// data, each separated by blank lines. The version section uses the same version info as
		/// the live path.
		/// </summary>
		private void ScriptToFile(CommandContext context)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(scriptManager.GetCreateScript(context.DbType));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			stringBuilder.Append(scriptManager.GetStoredProcedureScript(context.DbType));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			stringBuilder.Append(versioningService.GetSetVersionScript(DbFacade, context.DatabaseName, GetDBVersionInfo(context), null));
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			stringBuilder.Append(dbInitializer.GetAddInitialDataScript(DbFacade, context.DatabaseName));
			stringBuilder.AppendLine();
			fileManager.WriteFile(context.ScriptFileName, stringBuilder.ToString());
		}
	}
}
