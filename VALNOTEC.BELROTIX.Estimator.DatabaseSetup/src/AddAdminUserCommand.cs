/*
 * Adds the system administrator user to a database that already exists. Before adding, it checks
 * in turn that the database exists, that its schema and stored-procedure versions match the
 * system's, that the user is not already there, and that the administrator role is present. Each
 * failed check throws inside the try block. The catch then turns every failure into an
 * ExceptionResult instead of letting it escape. The services are resolved once, in the
 * constructor.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.AdmiUser;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
	/// <summary>
	/// CommandInfoManager matches this name case-insensitively, so "addsysadmin" also selects this
	/// command.
	/// </summary>
	[CommandName("AddSysAdmin")]
	public sealed class AddAdminUserCommand : Command
	{
		private IVersioningService versioningService;

		private IUserService userService;

		private ISecurityRoleService roleService;

		public AddAdminUserCommand(IDatabaseFacade dbFacade, IServiceProvider serviceProvider): base(dbFacade, serviceProvider)
		{
			versioningService = serviceProvider.GetRequiredService<IVersioningService>();
			userService = serviceProvider.GetRequiredService<IUserService>();
			roleService = serviceProvider.GetRequiredService<ISecurityRoleService>();
			this.SetLogger<AddAdminUserCommand>();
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
				Log("Checking database version compatibility...");
				IDBVersionInfo currentVersions = versioningService.GetCurrentVersions(DbFacade, context.DatabaseName);
				IDBVersions systemCurrentVersions = versioningService.GetSystemCurrentVersions();
				// Versions must be exactly equal, not merely at least the system version. With the
				// system at 6, a database at 5 or at 7 is rejected alike.
				if (currentVersions.Database.Version != systemCurrentVersions.Database)
				{
					throw new IncompatibleVersionException(currentVersions.Database.Version, systemCurrentVersions.Database, VersionType.Database);
				}
				if (currentVersions.StoredProcedures.Version != systemCurrentVersions.StoredProcedures)
				{
					throw new IncompatibleVersionException(currentVersions.StoredProcedures.Version, systemCurrentVersions.StoredProcedures, VersionType.StoredProcedures);
				}
				// This object is the one stored by CommandContextExtensions.Initialize, so
				// Initialize must have run on this context first.
				SysAdminInfo sysAdminUser = context.GetSysAdminUser();
				Log("Checking for existing user {0}...", sysAdminUser.Email);
				if (userService.UserExists(DbFacade, context.DatabaseName, sysAdminUser))
				{
					throw new UserAlreadyExistsException(sysAdminUser.Email);
				}
				Log("Checking for existing " + SecurityRoleInitialData.AdministratorRole.Name + " Role...");
				// The role is looked up by its Id. The Name is used only in the log text and the
				// exception message.
				if (!roleService.RoleExists(DbFacade, context.DatabaseName, SecurityRoleInitialData.AdministratorRole.Id))
				{
					throw new NoAdministratorRoleFoundException();
				}
				Log("Adding admin user...");
				userService.AddUser(DbFacade, context.DatabaseName, sysAdminUser);
				Log("Admin user added.");
				return SuccessResult();
			}
			catch (Exception ex)
			{
				// Any exception from the checks or from AddUser ends up here, so callers get a
				// CommandResult rather than a thrown exception.
				return ExceptionResult(ex);
			}
		}
	}
}
