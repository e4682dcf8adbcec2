/*
 * Exposes the tool's fixed configuration values through ISettingsService, with each property
 * returning the matching entry of the generated Properties.Settings.Default object. Nothing is
 * cached or checked here: every get reads Settings.Default again, and an empty or odd value passes
 * straight through to the caller. AMBaseDirectory is the only computed member, and it picks
 * between the 32-bit and 64-bit directory settings on each read. Code that holds only the
 * interface sees just the members ISettingsService declares.
 */
using System;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	/// <summary>
	/// Reads each value from the application settings in the exe's config file.
	/// </summary>
	public class SettingsService : ISettingsService
	{
		public string AMAppPoolName
		{
			// The value comes from the shared Settings.Default instance on every call, so this
			// class has no state of its own to keep in step with it.
			get { return Properties.Settings.Default.AMAppPoolName; }
		}

		public string AMiOSAppPoolName
		{
			get { return Properties.Settings.Default.AMiOSAppPoolName; }
		}

		/// <summary>
		/// Has no setting of its own: the 64-bit value on a 64-bit OS, else the 32-bit one.
		/// </summary>
		public string AMBaseDirectory
		{
			// The check is on the operating system, not the running process, so a 32-bit build on
			// 64-bit Windows still gets AMBaseDirectory64. For example, on 64-bit Windows
			// Is64BitOperatingSystem is true, so the getter returns AMBaseDirectory64 through that
			// property.
			get { return Environment.Is64BitOperatingSystem ? this.AMBaseDirectory64 : this.AMBaseDirectory32; }
		}

		/// <summary>
		/// These stay public beside AMBaseDirectory, so a caller can read either variant whatever
		/// the current OS is.
		/// </summary>
		public string AMBaseDirectory32
		{
			get { return Properties.Settings.Default.AMBaseDirectory32; }
		}

		public string AMBaseDirectory64
		{
			get { return Properties.Settings.Default.AMBaseDirectory64; }
		}

		/// <summary>
		/// The Core, Inventory and Work groups below share one shape: database name, directory
		/// names, deploy and generate bat names, and web application name. Inventory and Work each
		/// also carry a Core connection string name besides their own.
		/// </summary>
		public string AMCoreCoreConnectionStringName
		{
			get { return Properties.Settings.Default.AMCoreCoreConnectionStringName; }
		}

		public string AMCoreDatabaseDirectoryName
		{
			get { return Properties.Settings.Default.AMCoreDatabaseDirectoryName; }
		}

		public string AMCoreDatabaseName
		{
			get { return Properties.Settings.Default.AMCoreDatabaseName; }
		}

		public string AMCoreDeployDatabaseBat
		{
			get { return Properties.Settings.Default.AMCoreDeployDatabaseBat; }
		}

		public string AMCoreGenerateDatabaseScriptBat
		{
			get { return Properties.Settings.Default.AMCoreGenerateDatabaseScriptBat; }
		}

		public string AMCorePortalUrlFormat
		{
			get { return Properties.Settings.Default.AMCorePortalUrlFormat; }
		}

		public string AMCoreWebApplicationName
		{
			get { return Properties.Settings.Default.AMCoreWebApplicationName; }
		}

		public string AMCoreWebDirectoryName
		{
			get { return Properties.Settings.Default.AMCoreWebDirectoryName; }
		}

		public string AMDeployDatabaseBatTemplate
		{
			// The two template settings are kept apart from the module-specific bat names. This
			// class never combines a template with those names.
			get { return Properties.Settings.Default.AMDeployDatabaseBatTemplate; }
		}

		public string AMGenerateDatabaseScriptBatTemplate
		{
			get { return Properties.Settings.Default.AMGenerateDatabaseScriptBatTemplate; }
		}

		public string AMInstancesDirectoryName
		{
			get { return Properties.Settings.Default.AMInstancesDirectoryName; }
		}

		public string AMInventoryCoreConnectionStringName
		{
			get { return Properties.Settings.Default.AMInventoryCoreConnectionStringName; }
		}

		public string AMInventoryDatabaseDirectoryName
		{
			get { return Properties.Settings.Default.AMInventoryDatabaseDirectoryName; }
		}

		public string AMInventoryDatabaseName
		{
			get { return Properties.Settings.Default.AMInventoryDatabaseName; }
		}

		public string AMInventoryDeployDatabaseBat
		{
			get { return Properties.Settings.Default.AMInventoryDeployDatabaseBat; }
		}

		public string AMInventoryGenerateDatabaseScriptBat
		{
			get { return Properties.Settings.Default.AMInventoryGenerateDatabaseScriptBat; }
		}

		public string AMInventoryInventoryConnectionStringName
		{
			get { return Properties.Settings.Default.AMInventoryInventoryConnectionStringName; }
		}

		public string AMInventoryWebApplicationName
		{
			get { return Properties.Settings.Default.AMInventoryWebApplicationName; }
		}

		public string AMInventoryWebDirectoryName
		{
			get { return Properties.Settings.Default.AMInventoryWebDirectoryName; }
		}

		public string AMiOSWebDirectoryName
		{
			// The iOS group has only directory and application names here. Its connection strings
			// are whole settings of their own further down.
			get { return Properties.Settings.Default.AMiOSWebDirectoryName; }
		}

		public string AMiOSDatabaseDirectoryName
		{
			get { return Properties.Settings.Default.AMiOSDatabaseDirectoryName; }
		}

		public string AMiOSWebApplicationName
		{
			get { return Properties.Settings.Default.AMiOSWebApplicationName; }
		}

		public string AMReleasesDirectoryName
		{
			get { return Properties.Settings.Default.AMReleasesDirectoryName; }
		}

		public string AMToolsDirectoryName
		{
			get { return Properties.Settings.Default.AMToolsDirectoryName; }
		}

		public string AMWorkCoreConnectionStringName
		{
			get { return Properties.Settings.Default.AMWorkCoreConnectionStringName; }
		}

		public string AMWorkDatabaseDirectoryName
		{
			get { return Properties.Settings.Default.AMWorkDatabaseDirectoryName; }
		}

		public string AMWorkDatabaseName
		{
			get { return Properties.Settings.Default.AMWorkDatabaseName; }
		}

		public string AMWorkDeployDatabaseBat
		{
			get { return Properties.Settings.Default.AMWorkDeployDatabaseBat; }
		}

		public string AMWorkGenerateDatabaseScriptBat
		{
			get { return Properties.Settings.Default.AMWorkGenerateDatabaseScriptBat; }
		}

		public string AMWorkIntegrationRunnerDescription
		{
			get { return Properties.Settings.Default.AMWorkIntegrationRunnerDescription; }
		}

		public string AMWorkIntegrationRunnerExePath
		{
			get { return Properties.Settings.Default.AMWorkIntegrationRunnerExePath; }
		}

		public string AMWorkIntegrationRunnerNameFormat
		{
			get { return Properties.Settings.Default.AMWorkIntegrationRunnerNameFormat; }
		}

		public string AMWorkIntegrationRunnerWebServiceUrlFormat
		{
			get { return Properties.Settings.Default.AMWorkIntegrationRunnerWebServiceUrlFormat; }
		}

		public string AMWorkWebApplicationName
		{
			get { return Properties.Settings.Default.AMWorkWebApplicationName; }
		}

		public string AMWorkWebDirectoryName
		{
			get { return Properties.Settings.Default.AMWorkWebDirectoryName; }
		}

		public string AMWorkWorkConnectionStringName
		{
			get { return Properties.Settings.Default.AMWorkWorkConnectionStringName; }
		}

		public string DefaultInstanceName
		{
			get { return Properties.Settings.Default.DefaultInstanceName; }
		}

		public string DefaultWebSiteName
		{
			get { return Properties.Settings.Default.DefaultWebSiteName; }
		}

		public string ConfigToolConfigFileName
		{
			get { return Properties.Settings.Default.ConfigToolConfigFileName; }
		}

		public string ConfigToolLogFileName
		{
			get { return Properties.Settings.Default.ConfigToolLogFileName; }
		}

		public string EamInventoryDatabaseDirectoryName
		{
			// These are distinct settings from AMWorkDatabaseDirectoryName and
			// AMInventoryDatabaseDirectoryName, and they may hold different values.
			get { return Properties.Settings.Default.EamInventoryDatabaseDirectoryName; }
		}

		public string EamWorkDatabaseDirectoryName
		{
			get { return Properties.Settings.Default.EamWorkDatabaseDirectoryName; }
		}

		public int IisMajorVersionFallback
		{
			// This is the only non-string member. The generated settings class already types it as
			// int, so no parsing or range check happens here.
			get { return Properties.Settings.Default.IisMajorVersionFallback; }
		}

		public string InetMgrExe32
		{
			// Both executables are exposed, and unlike AMBaseDirectory no choice by OS bitness is
			// made here, so the caller has to pick one.
			get { return Properties.Settings.Default.InetMgrExe32; }
		}

		public string InetMgrExe64
		{
			get { return Properties.Settings.Default.InetMgrExe64; }
		}

		public string TextEditorExe
		{
			get { return Properties.Settings.Default.TextEditorExe; }
		}

		public string iOSBonzaiConnectionString
		{
			// The stored value is handed back as is, with no connection string building or
			// validation in this class.
			get { return Properties.Settings.Default.iOSBonzaiConnectionString; }
		}

		public string iOSBorisContainerConnectionString
		{
			get { return Properties.Settings.Default.iOSBorisContainerConnectionString; }
		}

		public string WOMEndpointFormat
		{
			// Like the other Format settings, it is returned exactly as stored, and no formatting
			// is applied in this class.
			get { return Properties.Settings.Default.WOMEndpointFormat; }
		}
	}
}
