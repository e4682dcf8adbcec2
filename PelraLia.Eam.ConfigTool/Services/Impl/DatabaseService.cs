/*
 * Talks to SQL Server through System.Data.SqlClient for the wizards: builds connection strings and
 * database names, tests connections, checks for and drops databases, runs scripts batch by batch,
 * and copies or compares settings tables between two instances' databases by primary key. It also
 * fills the database bat templates from the Tools directory with named tokens. Values go to SQL as
 * parameters; database, table and column names go in as bracket-quoted identifiers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    public class DatabaseService : IDatabaseService
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(DatabaseService));

        private ISettingsService SettingsService { get; set; }

        private IDialogService DialogService { get; set; }

        public DatabaseService(ISettingsService settingsService, IDialogService dialogService)
        {
            SettingsService = settingsService;
            DialogService = dialogService;
        }

        /// <summary>
        /// The module's database name from settings, suffixed "_instance" for a named instance.
        /// </summary>
        public string GetDatabaseName(AMModuleType type, string instanceName)
        {
            string databaseName = ForModule(type, SettingsService.AMCoreDatabaseName, SettingsService.AMWorkDatabaseName, SettingsService.AMInventoryDatabaseName);
            return string.IsNullOrEmpty(instanceName) ? databaseName : string.Format("{0}_{1}", databaseName, instanceName);
        }

        /// <summary>
        /// Returns null while no server name is given, so the wizards keep Test Connection off and
        /// report the connection string as missing.
        /// </summary>
        public string CreateConnectionString(DatabaseInfo databaseInfo)
        {
            if (string.IsNullOrWhiteSpace(databaseInfo.ServerName))
            {
                return null;
            }

            // server[\instance][,port]
            var builder = new SqlConnectionStringBuilder();
            builder.DataSource = databaseInfo.ServerName.Trim()
                + (string.IsNullOrWhiteSpace(databaseInfo.InstanceName) ? string.Empty : "\\" + databaseInfo.InstanceName.Trim())
                + (string.IsNullOrWhiteSpace(databaseInfo.ServerPort) ? string.Empty : "," + databaseInfo.ServerPort.Trim());
            if (databaseInfo.SqlAuthenticationAccountInfo == null)
            {
                builder.IntegratedSecurity = true;
            }
            else
            {
                // The builder refuses null, and the wizards leave unfilled boxes null.
                builder.UserID = databaseInfo.SqlAuthenticationAccountInfo.UserName ?? string.Empty;
                builder.Password = databaseInfo.SqlAuthenticationAccountInfo.Password ?? string.Empty;
            }

            return CreateConnectionString(builder.ConnectionString, databaseInfo.DatabaseName);
        }

        public string CreateConnectionString(string connectionString, string databaseName)
        {
            var builder = new SqlConnectionStringBuilder(connectionString);
            if (!string.IsNullOrEmpty(databaseName))
            {
                builder.InitialCatalog = databaseName;
            }

            return builder.ConnectionString;
        }

        /// <summary>
        /// Tells the user whether the server could be reached.
        /// </summary>
        public bool TestConnection(string connectionString)
        {
            try
            {
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                }

                DialogService.AlertInformation("Connection succeeded.", "Test Connection");
                return true;
            }
            catch (Exception ex)
            {
                logger.Error("Test connection failed", ex);
                DialogService.AlertError(string.Format("Connection failed: {0}", ex.Message), "Test Connection");
                return false;
            }
        }

        public FileInfo GenerateDeployDatabaseBat(AMModuleType type, string connectionString, DirectoryInfo baseDirectory, DirectoryInfo instanceDirectory, string databaseName, AccountInfo accountInfo)
        {
            string bat = ForModule(type, SettingsService.AMCoreDeployDatabaseBat, SettingsService.AMWorkDeployDatabaseBat, SettingsService.AMInventoryDeployDatabaseBat);
            return GenerateBat(SettingsService.AMDeployDatabaseBatTemplate, bat, type, connectionString, baseDirectory, instanceDirectory, databaseName, accountInfo);
        }

        public FileInfo GenerateGenerateDatabaseScriptBat(AMModuleType type, string connectionString, DirectoryInfo baseDirectory, DirectoryInfo instanceDirectory, string databaseName, AccountInfo accountInfo)
        {
            string bat = ForModule(type, SettingsService.AMCoreGenerateDatabaseScriptBat, SettingsService.AMWorkGenerateDatabaseScriptBat, SettingsService.AMInventoryGenerateDatabaseScriptBat);
            return GenerateBat(SettingsService.AMGenerateDatabaseScriptBatTemplate, bat, type, connectionString, baseDirectory, instanceDirectory, databaseName, accountInfo);
        }

        /// <summary>
        /// The .sql file the bat files write: "databaseName.sql" in the module's database directory.
        /// </summary>
        public FileInfo GetGeneratedSqlScript(AMModuleType type, DirectoryInfo instanceDirectory, string databaseName)
        {
            return new FileInfo(Path.Combine(GetDatabaseDirectory(type, instanceDirectory), databaseName + ".sql"));
        }

        public bool DatabaseExists(string connectionString, string databaseName)
        {
            try
            {
                using (var connection = new SqlConnection(connectionString))
                using (var command = new SqlCommand("SELECT DB_ID(@name)", connection))
                {
                    command.Parameters.AddWithValue("@name", databaseName);
                    connection.Open();
                    return !(command.ExecuteScalar() is DBNull);
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Failed to look for database {0}", databaseName), ex);
                return false;
            }
        }

        /// <summary>
        /// Closes the database's open connections first, from master, so that the drop can go
        /// ahead.
        /// </summary>
        public bool DropDatabase(string connectionString, string databaseName)
        {
            try
            {
                string name = QuoteName(databaseName);
                using (var connection = new SqlConnection(CreateConnectionString(connectionString, "master")))
                {
                    connection.Open();
                    ExecuteNonQuery(connection, null, string.Format("ALTER DATABASE {0} SET SINGLE_USER WITH ROLLBACK IMMEDIATE", name));
                    ExecuteNonQuery(connection, null, string.Format("DROP DATABASE {0}", name));
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Failed to drop database {0}", databaseName), ex);
                return false;
            }
        }

        /// <summary>
        /// Empties the tables in the order given (children before parents), all or none.
        /// </summary>
        public void PreCopy(string toDatabaseConnection, List<string> tableNames)
        {
            try
            {
                using (var connection = new SqlConnection(toDatabaseConnection))
                {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction())
                    {
                        foreach (string tableName in tableNames)
                        {
                            logger.InfoFormat("Emptying table {0}", tableName);
                            ExecuteNonQuery(connection, transaction, string.Format("DELETE FROM {0}", QuoteTableName(tableName)));
                        }

                        transaction.Commit();
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Failed to empty tables {0}", string.Join(",", tableNames)), ex);
                throw;
            }
        }

        public bool CopySettings(string fromDatabaseConnection, string toDatabaseConnection, string tableName, List<string> exclusions, Mode mode)
        {
            return SyncTable(fromDatabaseConnection, toDatabaseConnection, tableName, exclusions, mode, true) >= 0;
        }

        /// <summary>
        /// True when copying with the same mode would change no row.
        /// </summary>
        public bool CompareSettings(string fromDatabaseConnection, string toDatabaseConnection, string tableName, List<string> exclusions, Mode mode)
        {
            return SyncTable(fromDatabaseConnection, toDatabaseConnection, tableName, exclusions, mode, false) == 0;
        }

        /// <summary>
        /// Runs the script one batch at a time; batches are separated by lines holding only GO.
        /// A failure is told to the user.
        /// </summary>
        public bool ExecuteSQLScript(string connectionString, string scriptPath)
        {
            try
            {
                logger.InfoFormat("Executing SQL script: {0}", scriptPath);
                string[] batches = Regex.Split(File.ReadAllText(scriptPath), @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
                using (var connection = new SqlConnection(connectionString))
                {
                    connection.Open();
                    foreach (string batch in batches.Where(b => !string.IsNullOrWhiteSpace(b)))
                    {
                        ExecuteNonQuery(connection, null, batch);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Failed to execute SQL script: {0}", scriptPath), ex);
                DialogService.AlertError(string.Format("Failed to execute SQL script {0}: {1}", scriptPath, ex.Message), "Deploy iOS Scripts");
                return false;
            }
        }

        /// <summary>
        /// Fills the template from the Tools directory and writes it into the instance. The
        /// template's named tokens are replaced by: {ConnectionString} the server's connection
        /// string, {DatabaseName}, {DatabaseDirectory} the module's database directory in the
        /// instance, {ToolsDirectory}, {UserName} and {Password} the service account, and
        /// {SqlScript} the .sql file that GetGeneratedSqlScript names.
        /// </summary>
        private FileInfo GenerateBat(string template, string bat, AMModuleType type, string connectionString, DirectoryInfo baseDirectory, DirectoryInfo instanceDirectory, string databaseName, AccountInfo accountInfo)
        {
            string toolsDirectory = Path.Combine(baseDirectory.FullName, SettingsService.AMToolsDirectoryName);
            string templatePath = Path.Combine(toolsDirectory, template);
            FileInfo batFile = new FileInfo(Path.Combine(instanceDirectory.FullName, bat));
            logger.InfoFormat("Generating {0} from template {1}", batFile.FullName, templatePath);

            string text = File.ReadAllText(templatePath)
                .Replace("{ConnectionString}", connectionString)
                .Replace("{DatabaseName}", databaseName)
                .Replace("{DatabaseDirectory}", GetDatabaseDirectory(type, instanceDirectory))
                .Replace("{ToolsDirectory}", toolsDirectory)
                .Replace("{UserName}", accountInfo.FullUserName)
                .Replace("{Password}", accountInfo.Password)
                .Replace("{SqlScript}", GetGeneratedSqlScript(type, instanceDirectory, databaseName).FullName);
            File.WriteAllText(batFile.FullName, text);
            batFile.Refresh();
            return batFile;
        }

        private string GetDatabaseDirectory(AMModuleType type, DirectoryInfo instanceDirectory)
        {
            return Path.Combine(instanceDirectory.FullName, ForModule(type, SettingsService.AMCoreDatabaseDirectoryName, SettingsService.AMWorkDatabaseDirectoryName, SettingsService.AMInventoryDatabaseDirectoryName));
        }

        private static string ForModule(AMModuleType type, string core, string work, string inventory)
        {
            switch (type)
            {
                case AMModuleType.Core:
                    return core;
                case AMModuleType.Work:
                    return work;
                case AMModuleType.Inventory:
                    return inventory;
                default:
                    throw new ArgumentOutOfRangeException("type", type, "The module has no database.");
            }
        }

        /// <summary>
        /// Works out the statements that would bring the target table in line with the source
        /// under the mode, matching rows by the target's primary key and leaving the excluded
        /// columns alone: Update changes the rows both hold, Merge also inserts the source rows the
        /// target lacks, and Replace also deletes the target rows the source lacks. Runs them in
        /// one transaction when apply is set. Returns how many statements there were; a failure to
        /// read or write the tables is logged and rethrown.
        /// </summary>
        private int SyncTable(string fromConnection, string toConnection, string tableName, List<string> exclusions, Mode mode, bool apply)
        {
            try
            {
                DataTable source;
                using (var connection = new SqlConnection(fromConnection))
                {
                    source = LoadTable(connection, tableName);
                }

                using (var connection = new SqlConnection(toConnection))
                {
                    DataTable target = LoadTable(connection, tableName);
                    DataColumn[] keys = target.PrimaryKey;
                    if (keys.Length == 0)
                    {
                        throw new InvalidOperationException(string.Format("Table {0} has no primary key.", tableName));
                    }

                    source.PrimaryKey = keys.Select(k => source.Columns[k.ColumnName]).ToArray();
                    var excluded = new HashSet<string>(exclusions.Select(e => e.Trim()), StringComparer.OrdinalIgnoreCase);
                    List<DataColumn> values = target.Columns.Cast<DataColumn>()
                        .Where(c => !keys.Contains(c) && !c.ReadOnly && !c.AutoIncrement && !excluded.Contains(c.ColumnName) && source.Columns.Contains(c.ColumnName))
                        .ToList();
                    string table = QuoteTableName(tableName);

                    var commands = new List<SqlCommand>();
                    if (mode == Mode.Replace)
                    {
                        foreach (DataRow row in target.Rows.Cast<DataRow>().Where(r => source.Rows.Find(keys.Select(k => r[k.ColumnName]).ToArray()) == null))
                        {
                            var command = new SqlCommand();
                            command.CommandText = string.Format("DELETE FROM {0} WHERE {1}", table, AddParameters(command, row, keys, "{0} = {1}", " AND "));
                            commands.Add(command);
                        }
                    }

                    foreach (DataRow row in source.Rows)
                    {
                        DataRow match = target.Rows.Find(keys.Select(k => row[k.ColumnName]).ToArray());
                        if (match == null && mode != Mode.Update)
                        {
                            var command = new SqlCommand();
                            List<DataColumn> columns = keys.Concat(values).ToList();
                            command.CommandText = string.Format(
                                "INSERT INTO {0} ({1}) VALUES ({2})",
                                table,
                                string.Join(", ", columns.Select(c => QuoteName(c.ColumnName))),
                                AddParameters(command, row, columns, "{1}", ", "));
                            commands.Add(command);
                        }
                        else if (match != null && values.Any(c => !StructuralComparisons.StructuralEqualityComparer.Equals(row[c.ColumnName], match[c])))
                        {
                            var command = new SqlCommand();
                            string assignments = AddParameters(command, row, values, "{0} = {1}", ", ");
                            command.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}", table, assignments, AddParameters(command, row, keys, "{0} = {1}", " AND "));
                            commands.Add(command);
                        }
                    }

                    logger.InfoFormat("Table {0} ({1}): {2} row(s) differ", tableName, mode, commands.Count);
                    if (apply && commands.Count > 0)
                    {
                        bool identityInsert = keys.Any(k => k.AutoIncrement);
                        connection.Open();
                        using (SqlTransaction transaction = connection.BeginTransaction())
                        {
                            if (identityInsert)
                            {
                                ExecuteNonQuery(connection, transaction, string.Format("SET IDENTITY_INSERT {0} ON", table));
                            }

                            foreach (SqlCommand command in commands)
                            {
                                command.Connection = connection;
                                command.Transaction = transaction;
                                command.ExecuteNonQuery();
                            }

                            if (identityInsert)
                            {
                                ExecuteNonQuery(connection, transaction, string.Format("SET IDENTITY_INSERT {0} OFF", table));
                            }

                            transaction.Commit();
                        }
                    }

                    return commands.Count;
                }
            }
            catch (Exception ex)
            {
                logger.Error(string.Format("Failed to {0} table {1}", apply ? "copy" : "compare", tableName), ex);
                throw;
            }
        }

        /// <summary>
        /// Reads the whole table with its key and identity columns marked.
        /// </summary>
        private static DataTable LoadTable(SqlConnection connection, string tableName)
        {
            var table = new DataTable();
            using (var adapter = new SqlDataAdapter(string.Format("SELECT * FROM {0}", QuoteTableName(tableName)), connection))
            {
                adapter.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                adapter.Fill(table);
            }

            return table;
        }

        /// <summary>
        /// Formats one "{0} column, {1} value" piece per column, joined by the separator; each
        /// value becomes a parameter, except NULL, which is written as is so it suits any column
        /// type. A DateTime goes as datetime2, which keeps every date and its full precision.
        /// </summary>
        private static string AddParameters(SqlCommand command, DataRow row, IEnumerable<DataColumn> columns, string format, string separator)
        {
            var pieces = new List<string>();
            foreach (DataColumn column in columns)
            {
                object value = row[column.ColumnName];
                string parameter = "NULL";
                if (!(value is DBNull))
                {
                    parameter = "@p" + command.Parameters.Count;
                    SqlParameter sqlParameter = command.Parameters.AddWithValue(parameter, value);
                    if (value is DateTime)
                    {
                        sqlParameter.SqlDbType = SqlDbType.DateTime2;
                    }
                }

                pieces.Add(string.Format(format, QuoteName(column.ColumnName), parameter));
            }

            return string.Join(separator, pieces);
        }

        private static void ExecuteNonQuery(SqlConnection connection, SqlTransaction transaction, string sql)
        {
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = 0;
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Brackets a name the way QUOTENAME does, doubling any closing bracket.
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Quotes each part of a name such as "dbo.Settings".
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            return string.Join(".", tableName.Trim().Split('.').Select(QuoteName));
        }
    }
}
