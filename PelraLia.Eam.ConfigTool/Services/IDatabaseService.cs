/*
 * Declares the database operations the tool depends on. These cover naming a module's database,
 * building connection strings, testing connectivity and existence, dropping databases and running
 * script files. They also cover writing deploy and script-generation batch files for an instance
 * and locating the SQL script generated there. Table settings can be copied or compared between
 * two connections. Only signatures are declared, so the implementation decides how each result is
 * reached.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IDatabaseService {
        string GetDatabaseName(AMModuleType type, string instanceName);
        string CreateConnectionString(DatabaseInfo databaseInfo);
        string CreateConnectionString(string connectionString, string databaseName);
        bool TestConnection(string connectionString);
        FileInfo GenerateDeployDatabaseBat(AMModuleType type, string connectionString, DirectoryInfo baseDirectory, DirectoryInfo instanceDirectory, string databaseName, AccountInfo accountInfo);
        FileInfo GenerateGenerateDatabaseScriptBat(AMModuleType type, string connectionString, DirectoryInfo baseDirectory, DirectoryInfo instanceDirectory, string databaseName, AccountInfo accountInfo);
        FileInfo GetGeneratedSqlScript(AMModuleType type, DirectoryInfo instanceDirectory, string databaseName);
        bool DatabaseExists(string connectionString, string databaseName);
        bool DropDatabase(string connectionString, string databaseName);
        /// <summary>
        /// PreCopy takes the target connection and a list of table names. CopySettings and
        /// CompareSettings each take one table name, an exclusion list and a Mode, and return a
        /// bool.
        /// </summary>
        void PreCopy(string toDatabaseConnection, System.Collections.Generic.List<string> tableNames);
        bool CopySettings(string fromDatabaseConnection, string toDatabaseConnection, string tableName, System.Collections.Generic.List<string> exclusions, Mode mode);
        bool CompareSettings(string fromDatabaseConnection, string toDatabaseConnection, string tableName, System.Collections.Generic.List<string> exclusions, Mode mode);
        bool ExecuteSQLScript(string connectionString, string scriptPath);
    }
}
