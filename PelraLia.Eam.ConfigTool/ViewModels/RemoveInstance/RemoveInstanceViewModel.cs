/*
 * Runs the removal step of the wizard. The user picks which web applications (core, WOM,
 * inventory) and which of their databases to remove for the instance named by an
 * InstanceNameSetEvent. ApplyChanges then deletes IIS applications, app pools, folders, the
 * integration runner scheduled task and databases through Services. The checkbox setters tie each
 * database flag to its application flag, and every server field change rebuilds ConnectionString.
 * Each outcome is logged and collected in a list that is published as a RemoveInstanceEvent when
 * ApplyChanges ends. An empty InstanceName stands for the default instance, whose names carry no
 * suffix and whose databases cannot be selected.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using PelraLia.Eam.ConfigTool.Events.RemoveInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;
using Microsoft.Win32.TaskScheduler;

namespace PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance {
	public class RemoveInstanceViewModel : WizardScreenViewModel, IHandle<InstanceNameSetEvent> {
		const string RemovingApplication = "Removing application {0}";
		const string FailedToRemoveApplication = "Failed to remove web application {0}";
		const string RemovedApplication = "Removed web application {0}";
		const string RemovingFolder = "Removing folder {0}";
		const string FailedToRemoveFolder = "Failed to remove folder {0}\n{1}";
		const string FailedToRemoveFile = "Failed to remove file {0}\n{1}";
		const string RemovedFolder = "Removed folder {0}";
		const string DroppingDatabase = "Dropping database {0}";
		const string FailedToDropDatabase = "Failed to drop database {0}";
		const string DroppedDatabase = "Dropped database {0}";
		/// <summary>
		/// Builds per-instance names: application App with instance Inst becomes App_Inst, while
		/// the default instance uses the bare name.
		/// </summary>
		const string fmtSite = "{0}_{1}";

		static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(RemoveInstanceViewModel));

		/// <summary>
		/// Empty means the default instance, because Handle maps the default instance name to this
		/// value.
		/// </summary>
		string instanceName = string.Empty;

		bool removeCore;
		bool removeCoreDB;
		bool removeWOM;
		bool removeWOMDB;
		bool removeInventory;
		bool removeInventoryDB;

		string databaseServerName = string.Empty;
		string databaseServerPort = string.Empty;
		string databaseInstanceName = string.Empty;

		bool useSqlAuthentication = false;
		string sqlAuthenticationUserName = string.Empty;
		string sqlAuthenticationPassword = string.Empty;

		string connectionString;

		/// <summary>
		/// Holds the outcome messages of one ApplyChanges run and is created fresh at its start, so
		/// AddLogEvent must not run before ApplyChanges.
		/// </summary>
		List<string> events;
		/// <summary>
		/// Holds the folder that contains the instance's application folders. It is taken from the
		/// first application removed with a named instance and stays empty for the default
		/// instance.
		/// </summary>
		string rootFolderPath = string.Empty;

		public RemoveInstanceViewModel(IServices services) : 
			base("Remove Instance", "This step removes the selected instance of the Advanced Mobile Server.", services) {

			Initialize();
		}

		/// <summary>
		/// Raises change notifications for every Can* property so bound controls read them again;
		/// the three application checks query IIS on each read.
		/// </summary>
		public override void Initialize() {
			NotifyOfPropertyChange(() => CanRemoveCore);
			NotifyOfPropertyChange(() => CanRemoveWOM);
			NotifyOfPropertyChange(() => CanRemoveInventory);
			NotifyOfPropertyChange(() => CanRemoveCoreDB);
			NotifyOfPropertyChange(() => CanRemoveWOMDB);
			NotifyOfPropertyChange(() => CanRemoveInventoryDB);
		}

		/// <summary>
		/// Returns an error message, or null when the step may proceed. The connection check comes
		/// first, so a database selected without server details is reported ahead of the
		/// missing-action message.
		/// </summary>
		public override string Validate() {
			if (RemoveCoreDB || RemoveWOMDB || RemoveInventoryDB) {
				if (ConnectionString.IsNullOrWhiteSpace()) {
					return "Please supply server parameters";
				}
			}

			if (!RemoveCore && !RemoveWOM && !RemoveInventory) {
				return "Please select an action";
			}

			return null;
		}

		/// <summary>
		/// Works in a fixed order: applications first, then databases. Last come the instance app
		/// pool and the root folder, which are removed only when all three applications were
		/// selected, because their names come from the instance rather than from one application.
		/// </summary>
		public override void ApplyChanges() {
			events = new List<string>();
			// Reset so that RemoveApplication records the root folder afresh on this run.
			rootFolderPath = string.Empty;
			if (RemoveCore) {
				RemoveApplication(Services.Settings.AMCoreWebApplicationName, RemoveCoreDB);
			}
			if (RemoveWOM) {
				RemoveApplication(Services.Settings.AMWorkWebApplicationName, RemoveWOMDB);
				// The iOS application is removed only if it exists under its per-instance name,
				// and its own app pool is deleted with it.
				string iOSApplicationName = InstanceName == string.Empty ? Services.Settings.AMiOSWebApplicationName : string.Format(fmtSite, Services.Settings.AMiOSWebApplicationName, InstanceName);
				if (Services.Iis.ApplicationExists(Services.Settings.DefaultWebSiteName, iOSApplicationName)) {
					RemoveApplication(Services.Settings.AMiOSWebApplicationName, false);
					Services.Iis.DeleteAppPool(Services.Iis.GetiOSAppPoolName(InstanceName));
				}
				// The task's Name is read before deletion for the messages, and the task is
				// queried again afterwards to confirm that it is gone.
				Task task = Services.ScheduledTasks.GetIntegrationRunnerScheduledTask(InstanceName);
				if (task != null) {
					AddLogEvent(string.Format("Removing integration runner scheduled task {0}", task.Name));
					Services.ScheduledTasks.DeleteIntegrationRunnerScheduledTask(InstanceName);
					if (Services.ScheduledTasks.GetIntegrationRunnerScheduledTask(InstanceName) == null) {
						AddLogEvent(string.Format("Removed scheduled task {0}", task.Name));
					} else {
						AddLogEvent(string.Format("Failed to scheduled task {0}", task.Name));
					}
				}
			}
			if (RemoveInventory) {
				RemoveApplication(Services.Settings.AMInventoryWebApplicationName, RemoveInventory);
			}
			if (RemoveCoreDB) {
				RemoveDatabase(Services.Settings.AMCoreDatabaseName);
			}
			if (RemoveWOMDB) {
				RemoveDatabase(Services.Settings.AMWorkDatabaseName);
			}
			if (RemoveInventoryDB) {
				RemoveDatabase(Services.Settings.AMInventoryDatabaseName);
			}

			// For the default instance rootFolderPath stays empty, and Directory.Exists returns
			// false for an empty path, so no folder is deleted here.
			if (RemoveCore && RemoveWOM && RemoveInventory) {
				Services.Iis.DeleteAppPool(Services.Iis.GetAppPoolName(InstanceName));
				DeleteDirectory(rootFolderPath);
			}

			Services.EventAggregator.Publish(new RemoveInstanceEvent(events));
		}

		public void Handle(InstanceNameSetEvent message) {
			// Mapping the default instance name to empty switches every name lookup to the
			// unsuffixed form and blocks database selection.
			InstanceName = message.Data == Services.Settings.DefaultInstanceName ? string.Empty : message.Data;
		}

		public bool RemoveCore {
			get { return removeCore; }
			// Clearing an application also clears its database flag, and setting a database flag
			// sets its application, so a database is never selected without its application. The
			// paired setters stop recursing because each writes the other only when the two values
			// disagree.
			set {
				removeCore = value;
				if (RemoveCoreDB && !value) {
					RemoveCoreDB = false;
				}
				NotifyOfPropertyChange(() => RemoveCore);
			}
		}

		public bool RemoveCoreDB {
			get { return removeCoreDB; }
			// Ignored while InstanceName is null or empty, yet the notification still fires, so a
			// bound checkbox falls back to the stored value.
			set {
				if (!string.IsNullOrEmpty(InstanceName)) {
					removeCoreDB = value;
					if (value && !RemoveCore) {
						RemoveCore = true;
					}
				}
				NotifyOfPropertyChange(() => RemoveCoreDB);
			}
		}

		public bool RemoveWOM {
			get { return removeWOM; }
			// Same pairing with RemoveWOMDB as RemoveCore has with RemoveCoreDB.
			set {
				removeWOM = value;
				if (RemoveWOMDB && !value) {
					RemoveWOMDB = false;
				}
				NotifyOfPropertyChange(() => RemoveWOM);
			}
		}

		public bool RemoveWOMDB {
			get { return removeWOMDB; }
			// Same instance guard and pairing as RemoveCoreDB, applied to RemoveWOM.
			set {
				if (!string.IsNullOrEmpty(InstanceName)) {
					removeWOMDB = value;
					if (value && !RemoveWOM) {
						RemoveWOM = true;
					}
				}
				NotifyOfPropertyChange(() => RemoveWOMDB);
			}
		}

		public bool RemoveInventory {
			get { return removeInventory; }
			// Same pairing with RemoveInventoryDB as RemoveCore has with RemoveCoreDB.
			set {
				removeInventory = value;
				if (RemoveInventoryDB && !value) {
					RemoveInventoryDB = false;
				}
				NotifyOfPropertyChange(() => RemoveInventory);
			}
		}

		public bool RemoveInventoryDB {
			get { return removeInventoryDB; }
			set {
				if (!string.IsNullOrEmpty(InstanceName)) {
					removeInventoryDB = value;
					if (value && !RemoveInventory) {
						RemoveInventory = true;
					}
				}
				NotifyOfPropertyChange(() => RemoveInventoryDB);
			}
		}

		public bool CanTestConnection {
			get { return ConnectionString != null; }
		}

		/// <summary>
		/// Queries IIS on every read, so the result shows whether the application for the current
		/// instance still exists. For example, instance Inst checks App_Inst under the default web
		/// site.
		/// </summary>
		public bool CanRemoveCore {
			get {
				string applicationName = instanceName == string.Empty ? Services.Settings.AMCoreWebApplicationName : string.Format(fmtSite, Services.Settings.AMCoreWebApplicationName, instanceName);
				return Services.Iis.ApplicationExists(Services.Settings.DefaultWebSiteName, applicationName);
			}
		}

		public bool CanRemoveWOM {
			get {
				string applicationName = instanceName == string.Empty ? Services.Settings.AMWorkWebApplicationName : string.Format(fmtSite, Services.Settings.AMWorkWebApplicationName, instanceName);
				return Services.Iis.ApplicationExists(Services.Settings.DefaultWebSiteName, applicationName);
			}
		}

		public bool CanRemoveInventory {
			get {
				string applicationName = instanceName == string.Empty ? Services.Settings.AMInventoryWebApplicationName : string.Format(fmtSite, Services.Settings.AMInventoryWebApplicationName, instanceName);
				return Services.Iis.ApplicationExists(Services.Settings.DefaultWebSiteName, applicationName);
			}
		}

		/// <summary>
		/// Database removal needs a named instance, because database names are always built as
		/// name_instance.
		/// </summary>
		public bool CanRemoveCoreDB {
			get { return InstanceName != string.Empty; }
		}


		public bool CanRemoveWOMDB {
			get { return InstanceName != string.Empty; }
		}

		public bool CanRemoveInventoryDB {
			get { return InstanceName != string.Empty; }
		}

		public string InstanceName {
			get { return instanceName; }
			// Changing the instance changes every application and database name, so all six Can*
			// flags are announced again.
			set {
				instanceName = value;
				NotifyOfPropertyChange(() => CanRemoveCore);
				NotifyOfPropertyChange(() => CanRemoveWOM);
				NotifyOfPropertyChange(() => CanRemoveInventory);
				NotifyOfPropertyChange(() => CanRemoveCoreDB);
				NotifyOfPropertyChange(() => CanRemoveWOMDB);
				NotifyOfPropertyChange(() => CanRemoveInventoryDB);
			}
		}

		public string DatabaseServerName {
			get { return databaseServerName; }
			set {
				databaseServerName = value;
				NotifyOfPropertyChange(() => DatabaseServerName);
				// Each server field setter rebuilds ConnectionString, whose setter in turn
				// announces CanTestConnection and the three database flags again.
				UpdateConnectionString();
			}
		}

		public string DatabaseServerPort {
			get { return databaseServerPort; }
			set {
				databaseServerPort = value;
				NotifyOfPropertyChange(() => DatabaseServerPort);
				UpdateConnectionString();
			}
		}

		public string DatabaseInstanceName {
			get { return databaseInstanceName; }
			set {
				databaseInstanceName = value;
				NotifyOfPropertyChange(() => DatabaseInstanceName);
				UpdateConnectionString();
			}
		}

		public bool UseSqlAuthentication {
			get { return useSqlAuthentication; }
			set {
				useSqlAuthentication = value;
				NotifyOfPropertyChange(() => UseSqlAuthentication);
				UpdateConnectionString();
			}
		}

		public string SqlAuthenticationUserName {
			get { return sqlAuthenticationUserName; }
			set {
				sqlAuthenticationUserName = value;
				NotifyOfPropertyChange(() => SqlAuthenticationUserName);
				UpdateConnectionString();
			}
		}

		public string SqlAuthenticationPassword {
			get { return sqlAuthenticationPassword; }
			set {
				sqlAuthenticationPassword = value;
				NotifyOfPropertyChange(() => SqlAuthenticationPassword);
				UpdateConnectionString();
			}
		}

		public string ConnectionString {
			get { return connectionString; }
			set {
				connectionString = value;
				NotifyOfPropertyChange(() => ConnectionString);
				NotifyOfPropertyChange(() => CanTestConnection);

				NotifyOfPropertyChange(() => CanRemoveCoreDB);
				NotifyOfPropertyChange(() => CanRemoveWOMDB);
				NotifyOfPropertyChange(() => CanRemoveInventoryDB);
			}
		}

		public void TestConnection() {
			Services.Database.TestConnection(ConnectionString);
		}

		/// <summary>
		/// Removes one IIS application of the instance and its folders, logging each outcome. Any
		/// exception is caught, logged with its message and turned into false.
		/// </summary>
		bool RemoveApplication(string applicationName, bool dropDatabase) {
			try {
				// The folder is looked up first, while the application still exists in IIS.
				DirectoryInfo applicationDir;
				if (instanceName == string.Empty) {
					applicationDir = Services.Iis.GetVirtualDirectory(Services.Settings.DefaultWebSiteName, applicationName);
				} else {
					applicationDir = Services.Iis.GetVirtualDirectory(Services.Settings.DefaultWebSiteName, string.Format(fmtSite, applicationName, instanceName));
				}
				// Stops the instance app pool before deleting; an empty pool name skips this.
				string appPoolName = Services.Iis.GetAppPoolName(instanceName);
				if (!string.IsNullOrEmpty(appPoolName)) {
					Services.Iis.StartStopAppPool(appPoolName, false);
				}

				if (!string.IsNullOrEmpty(applicationName)) {
					string siteApplicationName = instanceName == string.Empty ? applicationName : string.Format(fmtSite, applicationName, instanceName);
					logger.InfoFormat(RemovingApplication, siteApplicationName);
					Services.Iis.DeleteApplication(Services.Settings.DefaultWebSiteName, siteApplicationName);
					// Success is judged by querying IIS again rather than by the delete call.
					if (Services.Iis.ApplicationExists(Services.Settings.DefaultWebSiteName, siteApplicationName)) {
						AddLogEvent(string.Format(FailedToRemoveApplication, siteApplicationName));
					} else {
						AddLogEvent(string.Format(RemovedApplication, siteApplicationName));
					}
				}

				// Folders are cleaned up only for named instances; the default instance's files
				// are left in place.
				if (instanceName != string.Empty && applicationDir != null) {
					if (rootFolderPath == string.Empty) {
						// The parent of the first application folder becomes the root folder that
						// ApplyChanges may delete at the end.
						rootFolderPath = applicationDir.Parent.FullName;
					}
					DeleteDirectory(applicationDir.FullName);
					string databaseDirectory = string.Empty;
					string originalDatabaseDirectory = string.Empty;
					// Each application has a database folder beside its own folder. WOM and
					// inventory also remove a folder under the root path, named by the Eam
					// settings.
					if (applicationName == Services.Settings.AMCoreWebApplicationName) {
						databaseDirectory = Path.Combine(applicationDir.Parent.FullName, Services.Settings.AMCoreDatabaseDirectoryName);
					} else if (applicationName == Services.Settings.AMWorkWebApplicationName) {
						databaseDirectory = Path.Combine(applicationDir.Parent.FullName, Services.Settings.AMWorkDatabaseDirectoryName);
						originalDatabaseDirectory = Path.Combine(rootFolderPath, Services.Settings.EamWorkDatabaseDirectoryName);
					} else if (applicationName == Services.Settings.AMInventoryWebApplicationName) {
						databaseDirectory = Path.Combine(applicationDir.Parent.FullName, Services.Settings.AMInventoryDatabaseDirectoryName);
						originalDatabaseDirectory = Path.Combine(rootFolderPath, Services.Settings.EamInventoryDatabaseDirectoryName);
					}
					if (databaseDirectory != string.Empty) {
						DeleteDirectory(databaseDirectory);
					}
					if (originalDatabaseDirectory != string.Empty) {
						DeleteDirectory(originalDatabaseDirectory);
					}
				}

				return true;
			} catch (Exception e) {
				// The name is rebuilt because the one built in the try block is out of scope here.
				string siteApplicationName = instanceName == string.Empty ? applicationName : string.Format(fmtSite, applicationName, instanceName);
				AddLogEvent(string.Format(FailedToRemoveApplication, siteApplicationName) + "\n" + e.Message);
			}

			return false;
		}

		/// <summary>
		/// Drops name_instance: Db with instance Inst becomes Db_Inst. With no instance nothing
		/// happens and nothing is logged. The service's boolean result decides which message is
		/// recorded.
		/// </summary>
		void RemoveDatabase(string databaseName) {
			if (!string.IsNullOrEmpty(InstanceName)) {
				string siteDatabaseName = string.Format(fmtSite, databaseName, InstanceName);
				logger.InfoFormat(DroppingDatabase, siteDatabaseName);
				if (Services.Database.DropDatabase(ConnectionString, siteDatabaseName)) {
					AddLogEvent(string.Format(DroppedDatabase, siteDatabaseName));
				} else {
					AddLogEvent(string.Format(FailedToDropDatabase, siteDatabaseName));
				}
			}
		}

		/// <summary>
		/// Logs success for the folder and, through the recursion, for every subfolder.
		/// </summary>
		void DeleteDirectory(string target_dir) {
			DeleteDirectory(target_dir, true);
		}

		/// <summary>
		/// Deletes depth-first: subfolders through recursion, then the remaining files, then the
		/// folder itself. Each file and the folder get up to five attempts, with a one-second pause
		/// after each failed one. A locked item therefore costs about five seconds before its
		/// failure is logged with the last error message.
		/// </summary>
		void DeleteDirectory(string target_dir, bool logSuccess) {
			if (Directory.Exists(target_dir)) {
				string[] directories = Directory.GetDirectories(target_dir);
				foreach (string dir in directories) {
					DeleteDirectory(dir);
				}
				int attemptCount;
				string[] files = Directory.GetFiles(target_dir, "*.*", SearchOption.AllDirectories);
				string fileError = string.Empty;
				foreach (string file in files) {
					attemptCount = 5;
					// Starting from 5, the post-decrement test allows exactly five tries.
					while (File.Exists(file) && attemptCount-- > 0) {
						try {
							// Clearing the attributes lets read-only files be deleted.
							File.SetAttributes(file, FileAttributes.Normal);
							File.Delete(file);
						} catch (Exception ex) {
							fileError = ex.Message;
							if (File.Exists(file)) {
								Thread.Sleep(1000);
							}
						}
					}
					if (File.Exists(file)) {
						AddLogEvent(string.Format(FailedToRemoveFile, file, fileError));
					}
				}
				attemptCount = 5;
				if (logSuccess) {
					logger.InfoFormat(RemovingFolder, target_dir);
				}
				while (Directory.Exists(target_dir) && attemptCount-- > 0) {
					try {
						Directory.Delete(target_dir, true);
					} catch (Exception ex) {
						fileError = ex.Message;
						if (Directory.Exists(target_dir)) {
							Thread.Sleep(1000);
						}
					}
				}

				if (Directory.Exists(target_dir)) {
					// fileError holds the last error from either the file loop or the folder loop,
					// so this message may show a file's error.
					AddLogEvent(string.Format(FailedToRemoveFolder, target_dir, fileError));
				} else {
					if (logSuccess) {
						AddLogEvent(string.Format(RemovedFolder, target_dir));
					}
				}
			}
		}

		/// <summary>
		/// Builds a DatabaseInfo from the current server fields and creates the connection string
		/// from scratch. The SQL account is attached only when UseSqlAuthentication is on and is
		/// cleared otherwise.
		/// </summary>
		void UpdateConnectionString() {
			var databaseInfo = new DatabaseInfo(DatabaseServerName, DatabaseServerPort, DatabaseInstanceName, null);
			if (UseSqlAuthentication) {
				databaseInfo.SqlAuthenticationAccountInfo = new AccountInfo(null, SqlAuthenticationUserName, SqlAuthenticationPassword);
			} else {
				databaseInfo.SqlAuthenticationAccountInfo = null;
			}
			ConnectionString = Services.Database.CreateConnectionString(databaseInfo);
		}

		/// <summary>
		/// Writes to the log and to the run's events list, which exists only after ApplyChanges has
		/// started.
		/// </summary>
		void AddLogEvent(string message) {
			logger.Info(message);
			events.Add(message);
		}
	}
}
