using System.Collections.Generic;

namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    public enum VersionType
    {
        Database,
        StoredProcedures
    }

    public interface IVersionProvider
    {
        int Version { get; }

        string Timestamp { get; }

        string User { get; }

        /// <summary>
        /// The table that keeps the history of this kind of version.
        /// </summary>
        string TableName { get; }
    }

    public interface IDBVersions
    {
        int Database { get; }

        int StoredProcedures { get; }
    }

    public interface IDBVersionInfo
    {
        IVersionProvider Database { get; set; }

        IVersionProvider StoredProcedures { get; set; }

        IEnumerable<IVersionProvider> GetDBVersions(VersionType[] selectors = null);
    }

    /// <summary>
    /// The selectors are params, so a caller names one type, several, or null for all.
    /// </summary>
    public interface IVersioningService
    {
        IDBVersions GetSystemCurrentVersions();

        IDBVersionInfo GetCurrentVersions(IDatabaseFacade dbFacade, string dbName);

        void SetVersions(IDatabaseFacade dbFacade, string dbName, IDBVersionInfo info, params VersionType[] selectors);

        string GetSetVersionScript(IDatabaseFacade dbFacade, string dbName, IDBVersionInfo info, params VersionType[] selectors);
    }

    /// <summary>
    /// One version stamp; each VersionType has a table of its own, "DatabaseVersion" and
    /// "StoredProceduresVersion".
    /// </summary>
    public class VersionBaseInfo : IVersionProvider
    {
        private VersionBaseInfo(int version, string timestamp, string user, VersionType type)
        {
            Version = version;
            Timestamp = timestamp;
            User = user;
            Type = type;
        }

        public int Version { get; private set; }

        public string Timestamp { get; private set; }

        public string User { get; private set; }

        public VersionType Type { get; private set; }

        public string TableName => Type.ToString() + "Version";

        public static class Factory
        {
            public static IVersionProvider Create(int version, string timestamp, string user, VersionType type)
            {
                return new VersionBaseInfo(version, timestamp, user, type);
            }
        }
    }
}
