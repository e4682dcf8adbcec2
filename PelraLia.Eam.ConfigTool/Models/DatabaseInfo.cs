/*
 * A mutable description of a SQL Server database target. The constructor sets only its location,
 * so SqlAuthenticationAccountInfo and ConnectionString stay null until assigned.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public class DatabaseInfo
    {
        public string ServerName { get; set; }

        public string ServerPort { get; set; }

        public string InstanceName { get; set; }

        public string DatabaseName { get; set; }

        public AccountInfo SqlAuthenticationAccountInfo { get; set; }

        public string ConnectionString { get; set; }


        public DatabaseInfo(string serverName, string serverPort, string instanceName, string databaseName)
        {
            ServerName = serverName;
            ServerPort = serverPort;
            InstanceName = instanceName;
            DatabaseName = databaseName;
        }
    }
}
