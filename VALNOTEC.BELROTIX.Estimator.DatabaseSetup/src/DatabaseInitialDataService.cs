/*
 * Seeds a database with its starting rows, either by inserting them through an IDatabaseFacade or
 * by building the equivalent SQL script text. Both public entry points validate their inputs the
 * same way. They then run three steps in the same order: a SystemActivity row, the system security
 * roles, and the company and report default settings. Shared private builders supply the field
 * values to both paths. The direct path resolves its role and settings services from the injected
 * provider at call time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SystemSettings;
using Microsoft.Extensions.DependencyInjection;
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.SecurityRoles;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup
{
    public sealed class DatabaseInitialDataService : IDatabaseInitialDataService
    {
        /// <summary>
        /// Used only for lookups during AddInitialData, so a missing registration surfaces from
        /// GetRequiredService there and not at construction.
        /// </summary>
        private readonly IServiceProvider serviceProvider;

        public DatabaseInitialDataService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
        }

        /// <summary>
        /// Throws before any write if the facade is null or the name fails HasValue, then runs the
        /// three seeding steps one after another.
        /// </summary>
        public void AddInitialData(IDatabaseFacade dbFacade, string dbName)
        {
            if (dbFacade == null) { throw new ArgumentNullException(nameof(dbFacade)); }
            if (!dbName.HasValue()) { throw new DatabaseNameRequiredException(); }

            AddSystemActivityFeed(dbFacade, dbName);

            AddSecurityRoles(dbFacade, dbName);

            AddSystemSettings(dbFacade, dbName);
        }

        /// <summary>
        /// Produces text only and executes nothing. Every step appends to one StringBuilder, so the
        /// script's sections follow the same order as the inserts in AddInitialData.
        /// </summary>
        public string GetAddInitialDataScript(IDatabaseFacade dbFacade, string dbName)
        {
            if (dbFacade == null) { throw new ArgumentNullException(nameof(dbFacade)); }
            if (!dbName.HasValue()) { throw new DatabaseNameRequiredException(); }

            var builder = new StringBuilder();

            AddSystemActivityFeed(builder, dbFacade, dbName);

            AddSecurityRolesScript(builder, dbFacade, dbName);

            AddSystemSettings(builder, dbFacade, dbName);

            return builder.ToString();
        }

        private void AddSystemActivityFeed(IDatabaseFacade dbFacade, string dbName)
        {
            var values = GetSystemActivityFeedFieldValues();

            dbFacade.InsertTableData(dbName, "SystemActivity", values);
        }

        private void AddSystemActivityFeed(StringBuilder builder, IDatabaseFacade dbFacade, string dbName)
        {
            var values = GetSystemActivityFeedFieldValues();

            builder.Append(dbFacade.GetInsertTableDataScript(dbName, "SystemActivity", values));
        }

        /// <summary>
        /// Id and Source carry the same fixed GUID. Each call builds a new list.
        /// </summary>
        private List<DatabaseFieldValue> GetSystemActivityFeedFieldValues()
        {
            return new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), new Guid("05a73127-b689-4022-9d14-01f5eee3ff13")),
                new DatabaseFieldValue(new DatabaseFieldInfo("Source", DatabaseFieldType.Guid), new Guid("05a73127-b689-4022-9d14-01f5eee3ff13"))
            };
        }


        /// <summary>
        /// Passes each role in SecurityRoleInitialData.SystemRoles to ISecurityRoleService.AddRole,
        /// in the list's order.
        /// </summary>
        private void AddSecurityRoles(IDatabaseFacade dbFacade, string dbName)
        {
            var service = serviceProvider.GetRequiredService<ISecurityRoleService>();
            var roles = SecurityRoleInitialData.SystemRoles;

            foreach (var role in roles)
            {
                service.AddRole(dbFacade, dbName, role);
            }
        }

        /// <summary>
        /// The script counterpart of AddSecurityRoles. For each role, the role script is appended
        /// before its permissions script, so each role's permission text follows that role's own
        /// text.
        /// </summary>
        private void AddSecurityRolesScript(StringBuilder builder, IDatabaseFacade dbFacade, string dbName)
        {
            var roles = SecurityRoleInitialData.SystemRoles;

            foreach (var role in roles)
            {
                builder.AddSecurityRoleScript(role, dbFacade, dbName);

                builder.AddSecurityRolePermissionsScript(role, dbFacade, dbName);
            }
        }

        private void AddSystemSettings(IDatabaseFacade dbFacade, string dbName)
        {
            var service = serviceProvider.GetRequiredService<ISystemSettingsService>();

            service.AddCompanyDefaults(dbFacade, dbName, GetCompanyValues());

            service.AddReportDefaults(dbFacade, dbName, GetReportDefaultValues());
        }

        /// <summary>
        /// Line breaks before and after each settings script keep the CompanyData and
        /// ReportDefaults sections apart from each other and from the text the earlier steps
        /// appended.
        /// </summary>
        private void AddSystemSettings(StringBuilder builder, IDatabaseFacade dbFacade, string dbName)
        {
            builder.Append(Environment.NewLine);

            builder.Append(dbFacade.GetInsertTableDataScript(dbName, "CompanyData", GetCompanyValues()));

            builder.Append(Environment.NewLine);

            builder.Append(Environment.NewLine);

            builder.Append(dbFacade.GetInsertTableDataScript(dbName, "ReportDefaults", GetReportDefaultValues()));

            builder.Append(Environment.NewLine);
        }

        /// <summary>
        /// A fresh CompanyDefaultsInfo supplies the Id and CompanyName each time this is called,
        /// once per path.
        /// </summary>
        private List<DatabaseFieldValue> GetCompanyValues()
        {
            var info = new CompanyDefaultsInfo();

            return new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), info.Id),

                new DatabaseFieldValue(new DatabaseFieldInfo("CompanyName", DatabaseFieldType.String), info.CompanyName)
            };
        }

        /// <summary>
        /// Settings is stored as a single string from ReportDefaultsInfo.GetSerializedData, next to
        /// that instance's Id.
        /// </summary>
        private List<DatabaseFieldValue> GetReportDefaultValues()
        {
            var info = new ReportDefaultsInfo();

            return new List<DatabaseFieldValue>
            {
                new DatabaseFieldValue(new DatabaseFieldInfo("Id", DatabaseFieldType.Guid), info.Id),

                new DatabaseFieldValue(new DatabaseFieldInfo("Settings", DatabaseFieldType.String), info.GetSerializedData())
            };
        }
    }
}
