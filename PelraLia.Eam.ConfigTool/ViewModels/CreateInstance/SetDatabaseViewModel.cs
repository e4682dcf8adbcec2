/*
 * Drives the wizard step that configures the database server for a new instance and turns it into
 * a connection string. It also prepares, runs and edits the batch files and SQL scripts for the
 * Core, Work and Inventory databases. Earlier wizard steps send their data through
 * event-aggregator messages: the base directory, instance directory, account and the three
 * database names. The server name, port, instance name and SQL login come from bound properties
 * and saved user settings. Every setter that affects the connection calls UpdateConnectionString,
 * and the ConnectionString setter in turn raises change notifications for the Can guards that
 * enable each command. Batch files must be generated before the deploy, generate and edit commands
 * unlock, because those guards test that the file objects are set and exist. ApplyChanges then
 * splits the server-level connection string into three per-database strings and publishes them for
 * later steps.
 */
using System.IO;
using Caliburn.Micro;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    /// <summary>
    /// Implements IHandle for each message whose data this step needs. Caliburn.Micro's event
    /// aggregator calls the matching Handle overload when another screen publishes that message
    /// type, provided this instance is subscribed.
    /// </summary>
    public class SetDatabaseViewModel : WizardScreenViewModel,
        IHandle<BaseDirectorySetEvent>,
        IHandle<InstanceNameSetEvent>,
        IHandle<InstanceDirectorySetEvent>,
        IHandle<AccountInfoSetEvent>,
        IHandle<AppPoolSetEvent>
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetDatabaseViewModel));

        #region Private Variables

        /// <summary>
        /// Backing fields for the bound properties. The string fields start empty, but Initialize
        /// immediately sets most of them to null through the setters, so the guards below test for
        /// null rather than for empty.
        /// </summary>
        private string m_databaseServerName = string.Empty;
        private string m_databaseServerPort = string.Empty;
        private string m_databaseInstanceName = string.Empty;
        private bool m_useSqlAuthentication;
        private string m_sqlAuthenticationUserName = string.Empty;
        private string m_sqlAuthenticationPassword = string.Empty;
        private string m_connectionString = string.Empty;
        private DirectoryInfo m_baseDirectory;
        private DirectoryInfo m_instanceDirectory;
        private AccountInfo m_accountInfo;
        private string m_coreDatabaseName = string.Empty;
        private string m_workDatabaseName = string.Empty;
        private string m_inventoryDatabaseName = string.Empty;
        /// <summary>
        /// Three FileInfo slots per database: the batch file that deploys it, the batch file that
        /// generates its SQL script, and the script located afterwards. Each stays null until
        /// GenerateBatFiles or a deploy or generate command fills it.
        /// </summary>
        private FileInfo m_deployCoreDatabaseBat;
        private FileInfo m_generateCoreDatabaseScriptBat;
        private FileInfo m_generatedCoreSqlScript;
        private FileInfo m_deployWorkDatabaseBat;
        private FileInfo m_generateWorkDatabaseScriptBat;
        private FileInfo m_generatedWorkSqlScript;
        private FileInfo m_deployInventoryDatabaseBat;
        private FileInfo m_generateInventoryDatabaseScriptBat;
        private FileInfo m_generatedInventorySqlScript;
        /// <summary>
        /// IncludeiOSSupport is copied from AppPoolSetEvent. DeployiOSCompleted records whether the
        /// last DeployiOSScripts run got through every script.
        /// </summary>
        private bool m_includeiOSSupport;
        private bool m_deployiOSCompleted;

        #endregion

        /// <summary>
        /// Passes the step title and description to the base wizard screen, then resets all state
        /// through Initialize. The setters call UpdateConnectionString, which uses
        /// Services.Database, so Initialize depends on Services being available once the base
        /// constructor has run.
        /// </summary>
        public SetDatabaseViewModel(IServices services)
            : base("Setup Database", "This step allows you to create/update/generate SQL scripts for the Advanced Mobile database for this intance.", services)
        {
            Initialize();
        }

        #region Public Properties

        /// <summary>
        /// Server name, port and instance name each feed DatabaseInfo in UpdateConnectionString.
        /// Every change therefore rebuilds ConnectionString and refreshes all command guards.
        /// </summary>
        public string DatabaseServerName
        {
            get
            {
                return m_databaseServerName;
            }
            set
            {
                m_databaseServerName = value;
                NotifyOfPropertyChange(() => DatabaseServerName);
                UpdateConnectionString();
            }
        }

        public string DatabaseServerPort
        {
            get
            {
                return m_databaseServerPort;
            }
            set
            {
                m_databaseServerPort = value;
                NotifyOfPropertyChange(() => DatabaseServerPort);
                UpdateConnectionString();
            }
        }

        public string DatabaseInstanceName
        {
            get
            {
                return m_databaseInstanceName;
            }
            set
            {
                m_databaseInstanceName = value;
                NotifyOfPropertyChange(() => DatabaseInstanceName);
                UpdateConnectionString();
            }
        }

        /// <summary>
        /// This flag decides whether UpdateConnectionString attaches an AccountInfo built from the
        /// user name and password or clears the account.
        /// </summary>
        public bool UseSqlAuthentication
        {
            get
            {
                return m_useSqlAuthentication;
            }
            set
            {
                m_useSqlAuthentication = value;
                NotifyOfPropertyChange(() => UseSqlAuthentication);
                UpdateConnectionString();
            }
        }

        /// <summary>
        /// The user name and password rebuild the connection string on every change, even while
        /// UseSqlAuthentication is false. In that case they have no effect on the resulting string.
        /// </summary>
        public string SqlAuthenticationUserName
        {
            get
            {
                return m_sqlAuthenticationUserName;
            }
            set
            {
                m_sqlAuthenticationUserName = value;
                NotifyOfPropertyChange(() => SqlAuthenticationUserName);
                UpdateConnectionString();
            }
        }

        public string SqlAuthenticationPassword
        {
            get
            {
                return m_sqlAuthenticationPassword;
            }
            set
            {
                m_sqlAuthenticationPassword = value;
                NotifyOfPropertyChange(() => SqlAuthenticationPassword);
                UpdateConnectionString();
            }
        }

        /// <summary>
        /// Besides its own change, the setter raises notifications for every guard, so buttons
        /// bound by Caliburn.Micro's Can-prefix convention re-read their state. Re-raising the
        /// file-based guards here makes the UI re-check file existence each time the connection
        /// changes. A new guard that depends on the connection or the file objects needs its own
        /// notification here or in the matching setter.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                return m_connectionString;
            }
            set
            {
                m_connectionString = value;
                NotifyOfPropertyChange(() => ConnectionString);
                
                NotifyOfPropertyChange(() => CanTestConnection);
                
                NotifyOfPropertyChange(() => CanGenerateBatFiles);

                NotifyOfPropertyChange(() => CanDeployCoreDatabase);
                NotifyOfPropertyChange(() => CanEditDeployCoreDatabaseBat);
                NotifyOfPropertyChange(() => CanGenerateCoreDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateCoreDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanDeployWorkDatabase);
                NotifyOfPropertyChange(() => CanEditDeployWorkDatabaseBat);
                NotifyOfPropertyChange(() => CanGenerateWorkDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateWorkDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanDeployInventoryDatabase);
                NotifyOfPropertyChange(() => CanEditDeployInventoryDatabaseBat);
                NotifyOfPropertyChange(() => CanGenerateInventoryDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateInventoryDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanDeployiOSScripts);
            }
        }

        /// <summary>
        /// The base directory, instance directory and account notify only CanGenerateBatFiles.
        /// GenerateBatFiles is the only command that passes all three to the database service.
        /// </summary>
        public DirectoryInfo BaseDirectory
        {
            get
            {
                return m_baseDirectory;
            }
            set
            {
                m_baseDirectory = value;
                NotifyOfPropertyChange(() => BaseDirectory);

                NotifyOfPropertyChange(() => CanGenerateBatFiles);
            }
        }

        public DirectoryInfo InstanceDirectory
        {
            get
            {
                return m_instanceDirectory;
            }
            set
            {
                m_instanceDirectory = value;
                NotifyOfPropertyChange(() => InstanceDirectory);

                NotifyOfPropertyChange(() => CanGenerateBatFiles);
            }
        }

        public AccountInfo AccountInfo
        {
            get
            {
                return m_accountInfo;
            }
            set
            {
                m_accountInfo = value;
                NotifyOfPropertyChange(() => AccountInfo);

                NotifyOfPropertyChange(() => CanGenerateBatFiles);
            }
        }

        /// <summary>
        /// The three database names do not go into DatabaseInfo, yet their setters still call
        /// UpdateConnectionString. That recomputes the same server-level string and re-raises the
        /// guards through the ConnectionString setter, so CanGenerateBatFiles sees the new name.
        /// </summary>
        public string CoreDatabaseName
        {
            get
            {
                return m_coreDatabaseName;
            }
            set
            {
                m_coreDatabaseName = value;
                NotifyOfPropertyChange(() => CoreDatabaseName);

                UpdateConnectionString();
            }
        }

        public string WorkDatabaseName
        {
            get
            {
                return m_workDatabaseName;
            }
            set
            {
                m_workDatabaseName = value;
                NotifyOfPropertyChange(() => WorkDatabaseName);

                UpdateConnectionString();
            }
        }

        public string InventoryDatabaseName
        {
            get
            {
                return m_inventoryDatabaseName;
            }
            set
            {
                m_inventoryDatabaseName = value;
                NotifyOfPropertyChange(() => InventoryDatabaseName);

                UpdateConnectionString();
            }
        }

        /// <summary>
        /// Setting a deploy or generate batch file raises the guards of the commands that run or
        /// edit that exact file. The run guard and the edit guard test the same condition: the file
        /// is non-null and Exists is true.
        /// </summary>
        public FileInfo DeployCoreDatabaseBat
        {
            get
            {
                return m_deployCoreDatabaseBat;
            }
            set
            {
                m_deployCoreDatabaseBat = value;
                NotifyOfPropertyChange(() => DeployCoreDatabaseBat);

                NotifyOfPropertyChange(() => CanDeployCoreDatabase);
                NotifyOfPropertyChange(() => CanEditDeployCoreDatabaseBat);
            }
        }

        public FileInfo GenerateCoreDatabaseScriptBat
        {
            get
            {
                return m_generateCoreDatabaseScriptBat;
            }
            set
            {
                m_generateCoreDatabaseScriptBat = value;
                NotifyOfPropertyChange(() => GenerateCoreDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanGenerateCoreDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateCoreDatabaseScriptBat);
            }
        }

        /// <summary>
        /// The generated script gates only its own edit command. DeployCoreDatabase and
        /// GenerateCoreDatabaseScript both assign it after launching their batch file.
        /// </summary>
        public FileInfo GeneratedCoreSqlScript
        {
            get
            {
                return m_generatedCoreSqlScript;
            }
            set
            {
                m_generatedCoreSqlScript = value;
                NotifyOfPropertyChange(() => GeneratedCoreSqlScript);

                NotifyOfPropertyChange(() => CanEditGeneratedCoreSqlScript);
            }
        }

        public FileInfo DeployWorkDatabaseBat
        {
            get
            {
                return m_deployWorkDatabaseBat;
            }
            set
            {
                m_deployWorkDatabaseBat = value;
                NotifyOfPropertyChange(() => DeployWorkDatabaseBat);

                NotifyOfPropertyChange(() => CanDeployWorkDatabase);
                NotifyOfPropertyChange(() => CanEditDeployWorkDatabaseBat);

                // The Work deploy setter also notifies CanDeployiOSScripts. That guard reads the
                // Work generate-script batch file, which the next property's setter notifies as
                // well.
                NotifyOfPropertyChange(() => CanDeployiOSScripts);
            }
        }

        public FileInfo GenerateWorkDatabaseScriptBat
        {
            get
            {
                return m_generateWorkDatabaseScriptBat;
            }
            set
            {
                m_generateWorkDatabaseScriptBat = value;
                NotifyOfPropertyChange(() => GenerateWorkDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanGenerateWorkDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateWorkDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanDeployiOSScripts);
            }
        }

        public FileInfo GeneratedWorkSqlScript
        {
            get
            {
                return m_generatedWorkSqlScript;
            }
            set
            {
                m_generatedWorkSqlScript = value;
                NotifyOfPropertyChange(() => GeneratedWorkSqlScript);

                NotifyOfPropertyChange(() => CanEditGeneratedWorkSqlScript);
            }
        }

        public FileInfo DeployInventoryDatabaseBat
        {
            get
            {
                return m_deployInventoryDatabaseBat;
            }
            set
            {
                m_deployInventoryDatabaseBat = value;
                NotifyOfPropertyChange(() => DeployInventoryDatabaseBat);

                NotifyOfPropertyChange(() => CanDeployInventoryDatabase);
                NotifyOfPropertyChange(() => CanEditDeployInventoryDatabaseBat);
            }
        }

        public FileInfo GenerateInventoryDatabaseScriptBat
        {
            get
            {
                return m_generateInventoryDatabaseScriptBat;
            }
            set
            {
                m_generateInventoryDatabaseScriptBat = value;
                NotifyOfPropertyChange(() => GenerateInventoryDatabaseScriptBat);

                NotifyOfPropertyChange(() => CanGenerateInventoryDatabaseScript);
                NotifyOfPropertyChange(() => CanEditGenerateInventoryDatabaseScriptBat);
            }
        }

        public FileInfo GeneratedInventorySqlScript
        {
            get
            {
                return m_generatedInventorySqlScript;
            }
            set
            {
                m_generatedInventorySqlScript = value;
                NotifyOfPropertyChange(() => GeneratedInventorySqlScript);

                NotifyOfPropertyChange(() => CanEditGeneratedInventorySqlScript);
            }
        }

        /// <summary>
        /// Set from AppPoolSetEvent. It raises only its own notification, so it does not change any
        /// command guard.
        /// </summary>
        public bool IncludeiOSSupport
        {
            get
            {
                return m_includeiOSSupport;
            }
            set
            {
                m_includeiOSSupport = value;
                NotifyOfPropertyChange(() => IncludeiOSSupport);
            }
        }

        /// <summary>
        /// Reset to false at the start of DeployiOSScripts and set to true only when every script
        /// in the folder reports success.
        /// </summary>
        public bool DeployiOSCompleted
        {
            get
            {
                return m_deployiOSCompleted;
            }
            set
            {
                m_deployiOSCompleted = value;
                NotifyOfPropertyChange(() => DeployiOSCompleted);
            }
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Reads the last saved server values, maps empty strings to null so the null checks
        /// elsewhere treat them as unset, and clears everything else. Each setter triggers
        /// UpdateConnectionString or notifications, so ConnectionString is rebuilt many times. The
        /// null assigned to it here is overwritten when the three database names are set
        /// afterwards, which leaves whatever the database service builds from the restored server
        /// values.
        /// </summary>
        public override void Initialize()
        {
            var settings = new UserSettings();
            DatabaseServerName = string.IsNullOrEmpty(settings.ServerName) ? null : settings.ServerName;
            DatabaseServerPort = string.IsNullOrEmpty(settings.ServerPort) ? null : settings.ServerPort;
            DatabaseInstanceName = string.IsNullOrEmpty(settings.ServerInstanceName) ? null : settings.ServerInstanceName;
            UseSqlAuthentication = false;
            SqlAuthenticationUserName = null;
            SqlAuthenticationPassword = null;
            ConnectionString = null;
            BaseDirectory = null;
            InstanceDirectory = null;
            AccountInfo = null;
            CoreDatabaseName = null;
            WorkDatabaseName = null;
            InventoryDatabaseName = null;
            DeployCoreDatabaseBat = null;
            GenerateCoreDatabaseScriptBat = null;
            GeneratedCoreSqlScript = null;
            DeployWorkDatabaseBat = null;
            GenerateWorkDatabaseScriptBat = null;
            GeneratedWorkSqlScript = null;
            DeployInventoryDatabaseBat = null;
            GenerateInventoryDatabaseScriptBat = null;
            GeneratedInventorySqlScript = null;
            DeployiOSCompleted = false;
        }

        /// <summary>
        /// Returns null when the step may proceed and a message otherwise. CanTestConnection
        /// accepts any non-null string, but this check also rejects empty and whitespace-only
        /// values.
        /// </summary>
        public override string Validate()
        {
            if (ConnectionString.IsNullOrWhiteSpace())
            {
                return "Connection string is required.";
            }

            return null;
        }

        /// <summary>
        /// Each per-database string is built from the server-level ConnectionString plus one
        /// database name. With a null name, the outcome depends on Services.Database.
        /// </summary>
        public override void ApplyChanges()
        {
            string coreConnectionString = Services.Database.CreateConnectionString(ConnectionString, CoreDatabaseName);
            string workConnectionString = Services.Database.CreateConnectionString(ConnectionString, WorkDatabaseName);
            string inventoryConnectionString = Services.Database.CreateConnectionString(ConnectionString, InventoryDatabaseName);

            // Copies the raw field values, not the properties, into the ServerName, ServerPort and
            // ServerInstanceName settings that Initialize reads. Nulls from unset fields are
            // copied as they are.
            var settings = new UserSettings();
            settings.ServerName = this.m_databaseServerName;
            settings.ServerPort = this.m_databaseServerPort;
            settings.ServerInstanceName = this.m_databaseInstanceName;

            // The three strings are passed in core, work, inventory order, matching the
            // ConnectionStringsSetEvent constructor arguments.
            Services.EventAggregator.Publish(new ConnectionStringsSetEvent(coreConnectionString, workConnectionString, inventoryConnectionString));
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Each handler stores data from an earlier wizard step through the property setter, so the
        /// dependent guards update immediately.
        /// </summary>
        public void Handle(BaseDirectorySetEvent message)
        {
            BaseDirectory = message.Data;
        }

        /// <summary>
        /// Derives the three database names from one instance name, with one call per module type;
        /// Services.Database decides the naming. Each assignment also rebuilds the connection
        /// string and refreshes the guards.
        /// </summary>
        public void Handle(InstanceNameSetEvent message)
        {
            CoreDatabaseName = Services.Database.GetDatabaseName(AMModuleType.Core, message.Data);
            WorkDatabaseName = Services.Database.GetDatabaseName(AMModuleType.Work, message.Data);
            InventoryDatabaseName = Services.Database.GetDatabaseName(AMModuleType.Inventory, message.Data);
        }

        public void Handle(InstanceDirectorySetEvent message)
        {
            InstanceDirectory = message.Data;
        }

        public void Handle(AccountInfoSetEvent message)
        {
            AccountInfo = message.Data;
        }

        public void Handle(AppPoolSetEvent message)
        {
            IncludeiOSSupport = message.IncludeiOSSupport;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Hands the current server-level connection string to the database service, which handles
        /// any result or error reporting.
        /// </summary>
        public void TestConnection()
        {
            Services.Database.TestConnection(ConnectionString);
        }

        /// <summary>
        /// Only null disables the test. An empty string built from blank fields still enables it.
        /// </summary>
        public bool CanTestConnection
        {
            get
            {
                return (ConnectionString != null);
            }
        }

        /// <summary>
        /// Creates a deploy batch file and a script-generation batch file for each module type. All
        /// six calls use the same connection, directories and account and differ only in module
        /// type and database name. Each assignment fires its setter, which enables the matching run
        /// and edit commands once the returned file exists.
        /// </summary>
        public void GenerateBatFiles()
        {
            DeployCoreDatabaseBat = Services.Database.GenerateDeployDatabaseBat(AMModuleType.Core, ConnectionString, BaseDirectory, InstanceDirectory, CoreDatabaseName, AccountInfo);
            GenerateCoreDatabaseScriptBat = Services.Database.GenerateGenerateDatabaseScriptBat(AMModuleType.Core, ConnectionString, BaseDirectory, InstanceDirectory, CoreDatabaseName, AccountInfo);

            DeployWorkDatabaseBat = Services.Database.GenerateDeployDatabaseBat(AMModuleType.Work, ConnectionString, BaseDirectory, InstanceDirectory, WorkDatabaseName, AccountInfo);
            GenerateWorkDatabaseScriptBat = Services.Database.GenerateGenerateDatabaseScriptBat(AMModuleType.Work, ConnectionString, BaseDirectory, InstanceDirectory, WorkDatabaseName, AccountInfo);

            DeployInventoryDatabaseBat = Services.Database.GenerateDeployDatabaseBat(AMModuleType.Inventory, ConnectionString, BaseDirectory, InstanceDirectory, InventoryDatabaseName, AccountInfo);
            GenerateInventoryDatabaseScriptBat = Services.Database.GenerateGenerateDatabaseScriptBat(AMModuleType.Inventory, ConnectionString, BaseDirectory, InstanceDirectory, InventoryDatabaseName, AccountInfo);
        }

        /// <summary>
        /// Every input of GenerateBatFiles must be non-null. An empty name or an empty connection
        /// string still passes this check.
        /// </summary>
        public bool CanGenerateBatFiles
        {
            get
            {
                return ConnectionString != null && BaseDirectory != null && InstanceDirectory != null && CoreDatabaseName != null && WorkDatabaseName != null && InventoryDatabaseName != null && AccountInfo != null;
            }
        }

        /// <summary>
        /// Edit commands dereference the FileInfo directly and rely on the guard to ensure it is
        /// set and exists. A guard is re-read only when a notification names it, so a file deleted
        /// afterwards keeps its command enabled until then.
        /// </summary>
        public void EditDeployCoreDatabaseBat()
        {
            Services.Process.LaunchTextEditor(DeployCoreDatabaseBat.FullName);
        }

        public bool CanEditDeployCoreDatabaseBat
        {
            get
            {
                return DeployCoreDatabaseBat != null && DeployCoreDatabaseBat.Exists;
            }
        }

        public void EditGenerateCoreDatabaseScriptBat()
        {
            Services.Process.LaunchTextEditor(GenerateCoreDatabaseScriptBat.FullName);
        }

        public bool CanEditGenerateCoreDatabaseScriptBat
        {
            get
            {
                return GenerateCoreDatabaseScriptBat != null && GenerateCoreDatabaseScriptBat.Exists;
            }
        }

        /// <summary>
        /// Launches the deploy batch file, then asks the service for this module's SQL script file
        /// in the instance directory. If the returned FileInfo exists, it enables
        /// EditGeneratedCoreSqlScript.
        /// </summary>
        public void DeployCoreDatabase()
        {
            Services.Process.LaunchBatFile(DeployCoreDatabaseBat.FullName);
            GeneratedCoreSqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Core, InstanceDirectory, CoreDatabaseName);
        }

        public bool CanDeployCoreDatabase
        {
            get
            {
                return DeployCoreDatabaseBat != null && DeployCoreDatabaseBat.Exists;
            }
        }

        /// <summary>
        /// Runs the same lookup as the deploy command, so whichever of the two ran last determines
        /// GeneratedCoreSqlScript.
        /// </summary>
        public void GenerateCoreDatabaseScript()
        {
            Services.Process.LaunchBatFile(GenerateCoreDatabaseScriptBat.FullName);
            GeneratedCoreSqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Core, InstanceDirectory, CoreDatabaseName);
        }

        public bool CanGenerateCoreDatabaseScript
        {
            get
            {
                return GenerateCoreDatabaseScriptBat != null && GenerateCoreDatabaseScriptBat.Exists;
            }
        }

        public void EditGeneratedCoreSqlScript()
        {
            Services.Process.LaunchTextEditor(GeneratedCoreSqlScript.FullName);
        }

        public bool CanEditGeneratedCoreSqlScript
        {
            get
            {
                return GeneratedCoreSqlScript != null && GeneratedCoreSqlScript.Exists;
            }
        }

        public void EditDeployWorkDatabaseBat()
        {
            Services.Process.LaunchTextEditor(DeployWorkDatabaseBat.FullName);
        }

        public bool CanEditDeployWorkDatabaseBat
        {
            get
            {
                return DeployWorkDatabaseBat != null && DeployWorkDatabaseBat.Exists;
            }
        }

        public void EditGenerateWorkDatabaseScriptBat()
        {
            Services.Process.LaunchTextEditor(GenerateWorkDatabaseScriptBat.FullName);
        }

        public bool CanEditGenerateWorkDatabaseScriptBat
        {
            get
            {
                return GenerateWorkDatabaseScriptBat != null && GenerateWorkDatabaseScriptBat.Exists;
            }
        }

        /// <summary>
        /// Besides the lookup, it re-raises CanDeployiOSScripts so the iOS button re-reads its
        /// state after the Work database has been deployed.
        /// </summary>
        public void DeployWorkDatabase()
        {
            Services.Process.LaunchBatFile(DeployWorkDatabaseBat.FullName);
            GeneratedWorkSqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Work, InstanceDirectory, WorkDatabaseName);
            
            NotifyOfPropertyChange(() => CanDeployiOSScripts);
        }

        public bool CanDeployWorkDatabase
        {
            get
            {
                return DeployWorkDatabaseBat != null && DeployWorkDatabaseBat.Exists;
            }
        }

        public void GenerateWorkDatabaseScript()
        {
            Services.Process.LaunchBatFile(GenerateWorkDatabaseScriptBat.FullName);
            GeneratedWorkSqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Work, InstanceDirectory, WorkDatabaseName);
        }

        public bool CanGenerateWorkDatabaseScript
        {
            get
            {
                return GenerateWorkDatabaseScriptBat != null && GenerateWorkDatabaseScriptBat.Exists;
            }
        }

        public void EditGeneratedWorkSqlScript()
        {
            Services.Process.LaunchTextEditor(GeneratedWorkSqlScript.FullName);
        }

        public bool CanEditGeneratedWorkSqlScript
        {
            get
            {
                return GeneratedWorkSqlScript != null && GeneratedWorkSqlScript.Exists;
            }
        }

        public void EditDeployInventoryDatabaseBat()
        {
            Services.Process.LaunchTextEditor(DeployInventoryDatabaseBat.FullName);
        }

        public bool CanEditDeployInventoryDatabaseBat
        {
            get
            {
                return DeployInventoryDatabaseBat != null && DeployInventoryDatabaseBat.Exists;
            }
        }

        public void EditGenerateInventoryDatabaseScriptBat()
        {
            Services.Process.LaunchTextEditor(GenerateInventoryDatabaseScriptBat.FullName);
        }

        public bool CanEditGenerateInventoryDatabaseScriptBat
        {
            get
            {
                return GenerateInventoryDatabaseScriptBat != null && GenerateInventoryDatabaseScriptBat.Exists;
            }
        }

        /// <summary>
        /// The Inventory commands mirror the Core set and raise no iOS-related notification.
        /// </summary>
        public void DeployInventoryDatabase()
        {
            Services.Process.LaunchBatFile(DeployInventoryDatabaseBat.FullName);
            GeneratedInventorySqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Inventory, InstanceDirectory, InventoryDatabaseName);
        }

        public bool CanDeployInventoryDatabase
        {
            get
            {
                return DeployInventoryDatabaseBat != null && DeployInventoryDatabaseBat.Exists;
            }
        }

        public void GenerateInventoryDatabaseScript()
        {
            Services.Process.LaunchBatFile(GenerateInventoryDatabaseScriptBat.FullName);
            GeneratedInventorySqlScript = Services.Database.GetGeneratedSqlScript(AMModuleType.Inventory, InstanceDirectory, InventoryDatabaseName);
        }

        public bool CanGenerateInventoryDatabaseScript
        {
            get
            {
                return GenerateInventoryDatabaseScriptBat != null && GenerateInventoryDatabaseScriptBat.Exists;
            }
        }

        public void EditGeneratedInventorySqlScript()
        {
            Services.Process.LaunchTextEditor(GeneratedInventorySqlScript.FullName);
        }

        public bool CanEditGeneratedInventorySqlScript
        {
            get
            {
                return GeneratedInventorySqlScript != null && GeneratedInventorySqlScript.Exists;
            }
        }

        /// <summary>
        /// Mirrors CanGenerateWorkDatabaseScript, so the iOS scripts become available as soon as
        /// the Work generate-script batch file exists, whether or not the Work database has been
        /// deployed.
        /// </summary>
        public bool CanDeployiOSScripts
        {
            get
            {
                return CanGenerateWorkDatabaseScript;
            }
        }

        public void DeployiOSScripts()
        {
            // Clearing the flag first means an exception or a failing script leaves it false.
            DeployiOSCompleted = false;

            // The scripts folder sits under the instance directory, with its name taken from
            // Services.Settings. If the folder does not exist, Directory.GetFiles throws
            // DirectoryNotFoundException and the flag stays false.
            string iosScriptsDirectory = System.IO.Path.Combine(InstanceDirectory.FullName, Services.Settings.AMiOSDatabaseDirectoryName);

            // Matches *.sql files in that folder only, not in subfolders. Directory.GetFiles does
            // not promise any order, so the order in which the scripts run is not fixed by this
            // code.
            string[] files = Directory.GetFiles(iosScriptsDirectory, "*.sql");
            // Every script targets the Work database, so its connection string is built once
            // before the loop.
            string workConnectionString = Services.Database.CreateConnectionString(ConnectionString, WorkDatabaseName);

            foreach (var shortFile in files)
            {
                // Directory.GetFiles already returns paths that include the folder, and
                // Path.Combine returns its second argument unchanged when that argument is rooted,
                // so file is the same path.
                string file = System.IO.Path.Combine(iosScriptsDirectory, shortFile);
                // Stops at the first script the service reports as failed. Scripts that ran before
                // it are not undone here, and DeployiOSCompleted stays false.
                if (!Services.Database.ExecuteSQLScript(workConnectionString, file))
                {
                    return;
                }
            }

            // Reached only when every script succeeded, which includes the case where the folder
            // holds no .sql files.
            DeployiOSCompleted = true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a DatabaseInfo from the server name, port and instance name with no SQL account,
        /// then attaches an account only when SQL authentication is on. That account's first field
        /// is left null, and the other two carry the user name and password. For example, with a
        /// server name set and UseSqlAuthentication false, the DatabaseInfo has a null account, and
        /// the service decides how that appears in the string.
        /// </summary>
        private void UpdateConnectionString()
        {
            var databaseInfo = new DatabaseInfo(DatabaseServerName, DatabaseServerPort, DatabaseInstanceName, null);
            if (UseSqlAuthentication)
            {
                databaseInfo.SqlAuthenticationAccountInfo = new AccountInfo(null, SqlAuthenticationUserName, SqlAuthenticationPassword);
            }
            else
            {
                databaseInfo.SqlAuthenticationAccountInfo = null;
            }

            // Assigning through the property rather than the field is what raises the guard
            // notifications.
            ConnectionString = Services.Database.CreateConnectionString(databaseInfo);
        }

        #endregion
    }
}
