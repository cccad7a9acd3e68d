namespace VALNOTEC.BELROTIX.Estimator.DatabaseSetup.Abstractions
{
    /// <summary>
    /// Where and as whom to connect. The user starts empty rather than null, because it is written
    /// into the version stamps even when no user was given.
    /// </summary>
    public class ServerConnectionInfo
    {
        public string ServerName { get; set; }

        public string DatabaseUser { get; set; } = string.Empty;

        public string DatabaseUserPassword { get; set; }

        public virtual bool RequiresUserLogin()
        {
            return true;
        }
    }

    public interface IServerConnectionInfoFactory
    {
        ServerConnectionInfo Create(DatabaseType targetDbType);
    }
}
