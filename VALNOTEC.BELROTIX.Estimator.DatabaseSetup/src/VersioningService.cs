/*
 * Reads and writes schema and stored-procedure version stamps. GetSystemCurrentVersions reports
 * the versions this code targets, and GetCurrentVersions reads what a database already holds.
 * SetVersions inserts a new stamp directly, while GetSetVersionScript returns the insert script
 * instead. Writes only ever add rows, each with a fresh Id, and reads take the row with the
 * highest Version, so older stamps can stay in place. Built-in defaults are returned when the
 * version tables do not exist.
 */
using VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup {
    public sealed class VersioningService : IVersioningService {
        /// <summary>
        /// GetSystemCurrentVersions reports these two values, which can be compared with what
        /// GetCurrentVersions reads from a database.
        /// </summary>
        public static readonly int CurrentVersion = 107;
        public static readonly int CurrentSPVersion = 105;
        public IDBVersions GetSystemCurrentVersions() {
            return new DBVersions { Database = VersioningService.CurrentVersion, StoredProcedures = VersioningService.CurrentSPVersion };
        }
        public IDBVersionInfo GetCurrentVersions(IDatabaseFacade dbFacade, string dbName) {
            if (dbFacade == null) throw new ArgumentNullException("dbFacade");
            if (!dbName.HasValue()) throw new DatabaseNameRequiredException();
            // The starting values are Database 100 and StoredProcedures 0, so a database with no
            // version table at all reports exactly those numbers.
            var versionInfo = GetDefaultVersion();
            if (!dbFacade.TableExists(dbName, versionInfo.Database.TableName)) return versionInfo;

            var versionField = new DatabaseFieldInfo("Version", DatabaseFieldType.Int);
            var timestampField = new DatabaseFieldInfo("Timestamp", DatabaseFieldType.String);
            var userField = new DatabaseFieldInfo("User", DatabaseFieldType.String);

            var fields = new List<DatabaseFieldInfo> { versionField, timestampField, userField };
            // Rows are sorted by Version, highest first, and only the top row is used, so the
            // latest stamp counts.
            var sortFields = new DatabaseFieldInfo[] { versionField };

            var queryResult = dbFacade.GetTableData(dbName, versionInfo.Database.TableName, fields, null, sortFields, false);
            // An existing but empty database version table raises an error. The stored-procedure
            // table below differs: if it is empty, its default of 0 is kept.
            if (!queryResult.HasData()) throw new NoVersionInformationFoundException();

            var row = queryResult.TopRow;
            versionInfo.Database = CreateInfo(versionField, timestampField, userField, row, VersionType.Database);

            // Without a stored-procedure version table, the result holds the database stamp just
            // read, with StoredProcedures left at its default of 0.
            if (!dbFacade.TableExists(dbName, versionInfo.StoredProcedures.TableName)) return versionInfo;

            queryResult = dbFacade.GetTableData(dbName, versionInfo.StoredProcedures.TableName, fields, null, sortFields, false);
            if (queryResult.HasData()) {
                row = queryResult.TopRow;
                versionInfo.StoredProcedures = CreateInfo(versionField, timestampField, userField, row, VersionType.StoredProcedures);
            }

            return versionInfo;
        }
        /// <summary>
        /// For each entry that GetDBVersions returns for the selectors, one row is inserted
        /// immediately into that entry's own table.
        /// </summary>
        public void SetVersions(IDatabaseFacade dbFacade, string dbName, IDBVersionInfo info, VersionType[] selectors = null) {
            if (dbFacade == null) throw new ArgumentNullException("dbFacade");
            if (!dbName.HasValue()) throw new DatabaseNameRequiredException();
            if (info == null) throw new ArgumentNullException("info");

            var versionInfos = info.GetDBVersions(selectors);
            foreach (var versionInfo in versionInfos) {
                var values = GetVersionInfoFields(versionInfo);
                dbFacade.InsertTableData(dbName, versionInfo.TableName, values);
            }
        }
        /// <summary>
        /// Produces the same inserts as SetVersions but as text: one script per selected version,
        /// each followed by a line break. Running the scripts is left to the caller.
        /// </summary>
        public string GetSetVersionScript(IDatabaseFacade dbFacade, string dbName, IDBVersionInfo info, VersionType[] selectors = null) {
            if (dbFacade == null) throw new ArgumentNullException("dbFacade");
            if (!dbName.HasValue()) throw new DatabaseNameRequiredException();
            if (info == null) throw new ArgumentNullException("info");

            var builder = new StringBuilder();
            var versionInfos = info.GetDBVersions(selectors);
            foreach (var versionInfo in versionInfos) {
                var values = GetVersionInfoFields(versionInfo);
                var script = dbFacade.GetInsertTableDataScript(dbName, versionInfo.TableName, values);

                builder.Append(script);
                builder.AppendLine();
            }

            return builder.ToString();
        }

        #region private stuff
        private IDBVersionInfo GetDefaultVersion() {
            return new DBVersionInfo {
                Database = VersionBaseInfo.Factory.Create(100, String.Empty, String.Empty, VersionType.Database),
                StoredProcedures = VersionBaseInfo.Factory.Create(0, String.Empty, String.Empty, VersionType.StoredProcedures)
            };
        }
        private IVersionProvider CreateInfo(DatabaseFieldInfo versionField, DatabaseFieldInfo timestampField, DatabaseFieldInfo userField, DatabaseQueryResultRow row, VersionType type) {
            // Version is read as an int, while Timestamp and User are converted with ToString,
            // matching the String field types they are written with.
            var version = row.GetValue<int>(versionField);
            var timestamp = row.GetValue(timestampField).ToString();
            var user = row.GetValue(userField).ToString();

            return VersionBaseInfo.Factory.Create(version, timestamp, user, type);
        }

        private List<DatabaseFieldValue> GetVersionInfoFields(IVersionProvider info) {
            var idField = new DatabaseFieldInfo("Id", DatabaseFieldType.Guid);
            var versionField = new DatabaseFieldInfo("Version", DatabaseFieldType.Int);
            var timestampField = new DatabaseFieldInfo("Timestamp", DatabaseFieldType.String);
            var userField = new DatabaseFieldInfo("User", DatabaseFieldType.String);

            // A new Guid is drawn for each row, so writing the same version twice yields two rows.
            // For scripts, the Id is fixed at the moment the text is generated.
            return new List<DatabaseFieldValue> {
                new DatabaseFieldValue(idField, Guid.NewGuid()),
                new DatabaseFieldValue(versionField, info.Version),
                new DatabaseFieldValue(timestampField, info.Timestamp),
                new DatabaseFieldValue(userField, info.User) 
            };
        }
        #endregion
    }
}
