/*
 * Wizard step that sets up the IIS applications for the Core, Work, Inventory and iOS modules of
 * one instance. It gets its inputs from events published by earlier steps: the instance name gives
 * default application names, the instance directory gives each module's physical folder, and the
 * app pool event sets the pools, the iOS option and the list of IIS sites. The user can then edit
 * the names and pick a site. Validate checks these bound values, and ApplyChanges recreates the
 * applications in IIS and publishes them in a WebSitesSetEvent. The iOS pool name is built from
 * InstanceName, so the name event must arrive before the pool event.
 */
using log4net;
using System;
using System.Linq;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Events.SetDefaultInstance;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance
{
	public class SetApplicationsViewModel : WizardScreenViewModel, IHandle<InstanceNameSetEvent>, IHandle<InstanceDirectorySetEvent>, IHandle<AppPoolSetEvent>
	{
		public SetApplicationsViewModel(IServices services)
			: base("Setup IIS Applications/Virtual Directories", "This step will create the IIS applications/virtual directories needed by Advanced Mobile Server.", services)
		{
			Initialize();
		}

		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetApplicationsViewModel));

		#region Properties

		private string instanceName;
		public string InstanceName
		{
			get { return instanceName; }
			set
			{
				instanceName = value;
				NotifyOfPropertyChange(() => InstanceName);
			}
		}

		/// <summary>
		/// This is the root that Handle(InstanceDirectorySetEvent) passes to the file system
		/// service to find each module's web folder.
		/// </summary>
		private System.IO.DirectoryInfo instanceDirectory;
		public System.IO.DirectoryInfo InstanceDirectory
		{
			get { return instanceDirectory; }
			set
			{
				instanceDirectory = value;
				NotifyOfPropertyChange(() => InstanceDirectory);
			}
		}

		/// <summary>
		/// Core, Work and Inventory all run in this pool.
		/// </summary>
		private IisAppPoolInfo appPoolInfo;
		public IisAppPoolInfo AppPoolInfo
		{
			get { return appPoolInfo; }
			set
			{
				appPoolInfo = value;
				NotifyOfPropertyChange(() => AppPoolInfo);
			}
		}

		/// <summary>
		/// This is the separate pool for the iOS application. It is set only when iOS support is
		/// on, and it reuses the account of AppPoolInfo.
		/// </summary>
		private IisAppPoolInfo iosAppPoolInfo;
		public IisAppPoolInfo iOSAppPoolInfo
		{
			get { return iosAppPoolInfo; }
			set
			{
				iosAppPoolInfo = value;
				NotifyOfPropertyChange(() => iOSAppPoolInfo);
			}
		}

		private string coreApplicationName;
		public string CoreApplicationName
		{
			get { return coreApplicationName; }
			set
			{
				coreApplicationName = value;
				NotifyOfPropertyChange(() => CoreApplicationName);
			}
		}

		private string workApplicationName;
		public string WorkApplicationName
		{
			get { return workApplicationName; }
			set
			{
				workApplicationName = value;
				NotifyOfPropertyChange(() => WorkApplicationName);
			}
		}

		private string inventoryApplicationName;
		public string InventoryApplicationName
		{
			get { return inventoryApplicationName; }
			set
			{
				inventoryApplicationName = value;
				NotifyOfPropertyChange(() => InventoryApplicationName);
			}
		}

		private string iosApplicationName;
		public string iOSApplicationName
		{
			get { return iosApplicationName; }
			set
			{
				iosApplicationName = value;
				NotifyOfPropertyChange(() => iOSApplicationName);
			}
		}

		/// <summary>
		/// This is null when the file system service resolved no folder for the module, and
		/// Validate reports that case.
		/// </summary>
		private System.IO.DirectoryInfo coreWebDirectory;
		public System.IO.DirectoryInfo CoreWebDirectory
		{
			get { return coreWebDirectory; }
			set
			{
				coreWebDirectory = value;
				NotifyOfPropertyChange(() => CoreWebDirectory);
			}
		}

		private System.IO.DirectoryInfo workWebDirectory;
		public System.IO.DirectoryInfo WorkWebDirectory
		{
			get { return workWebDirectory; }
			set
			{
				workWebDirectory = value;
				NotifyOfPropertyChange(() => WorkWebDirectory);
			}
		}

		private System.IO.DirectoryInfo inventoryWebDirectory;
		public System.IO.DirectoryInfo InventoryWebDirectory
		{
			get { return inventoryWebDirectory; }
			set
			{
				inventoryWebDirectory = value;
				NotifyOfPropertyChange(() => InventoryWebDirectory);
			}
		}
		private System.IO.DirectoryInfo iosWebDirectory;
		public System.IO.DirectoryInfo iOSWebDirectory
		{
			get { return iosWebDirectory; }
			set
			{
				iosWebDirectory = value;
				NotifyOfPropertyChange(() => iOSWebDirectory);
			}
		}

		/// <summary>
		/// The collection is created once in Initialize and refilled in place by ReloadSiteInfos,
		/// so the view stays bound to the same instance.
		/// </summary>
		private BindableCollection<IisSiteInfo> siteInfos;
		public BindableCollection<IisSiteInfo> SiteInfos
		{
			get { return siteInfos; }
			set
			{
				siteInfos = value;
				NotifyOfPropertyChange(() => SiteInfos);
			}
		}

		private IisSiteInfo selectedSiteInfo;
		public IisSiteInfo SelectedSiteInfo
		{
			get { return selectedSiteInfo; }
			set
			{
				selectedSiteInfo = value;
				NotifyOfPropertyChange(() => SelectedSiteInfo);
			}
		}

		/// <summary>
		/// This flag comes from AppPoolSetEvent and decides whether the iOS folder is checked and
		/// the iOS application is created.
		/// </summary>
		private bool includeiOSSupport;
		public bool IncludeiOSSupport
		{
			get { return includeiOSSupport; }
			set
			{
				includeiOSSupport = value;
				NotifyOfPropertyChange(() => IncludeiOSSupport);
			}
		}
		#endregion

		#region Methods

		public override void Initialize()
		{
			InstanceName = null;
			InstanceDirectory = null;
			AppPoolInfo = null;
			CoreApplicationName = null;
			WorkApplicationName = null;
			InventoryApplicationName = null;
			CoreWebDirectory = null;
			WorkWebDirectory = null;
			InventoryWebDirectory = null;
			// ReloadSiteInfos clears this collection without a null check, so it must exist first;
			// the constructor's call to Initialize guarantees that.
			SiteInfos = new BindableCollection<IisSiteInfo>();
			SelectedSiteInfo = null;
		}

		/// <summary>
		/// The checks run in order: site, names, uniqueness, missing folders, then folders on disk.
		/// The first failing message is returned, and null means all checks passed.
		/// </summary>
		public override string Validate()
		{
			// With IIS management off, ApplyChanges does nothing either, so there is nothing to
			// check.
			if(!Services.Iis.IisManagementEnabled)
			{
				return null;
			}

			if(SiteInfos == null || SiteInfos.Count == 0)
			{
				return "Advanced Mobile Server requires a pre-existing IIS Web Site.  Please ensure that an web site has been created in IIS (e.g. Default Web Site).";
			}

			if(SelectedSiteInfo == null)
			{
				return "Please select a web site to use for the web applications.";
			}

			// The names are filled by Handle(InstanceNameSetEvent); before that event they are
			// null and fail here. The iOS name is required whatever IncludeiOSSupport is set to.
			if(CoreApplicationName.IsNullOrWhiteSpace())
			{
				return "Core Portal application name is required.";
			}

			if(WorkApplicationName.IsNullOrWhiteSpace())
			{
				return "Work Portal application name is required.";
			}

			if(InventoryApplicationName.IsNullOrWhiteSpace())
			{
				return "Inventory Portal application name is required.";
			}

			if(iOSApplicationName.IsNullOrWhiteSpace())
			{
				return "iOS Portal application name is required.";
			}

			// Each of the six pairs of the four names is compared, ignoring case under the
			// invariant culture. For example, "Work" and "WORK" are rejected as the same name.
			if(CoreApplicationName.Equals(WorkApplicationName, StringComparison.InvariantCultureIgnoreCase) ||
				CoreApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase) ||
				WorkApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase) ||
				iOSApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase) ||
				iOSApplicationName.Equals(CoreApplicationName, StringComparison.InvariantCultureIgnoreCase) ||
				iOSApplicationName.Equals(WorkApplicationName, StringComparison.InvariantCultureIgnoreCase))
					{
				return "Applications cannot have the same name (names are not case-sensitive).";
			}

			// All null checks come before the Exists checks below, so those checks can read the
			// folders without guarding against null.
			if(CoreWebDirectory == null)
			{
				return "Core physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			if(WorkWebDirectory == null)
			{
				return "Work physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			if(InventoryWebDirectory == null)
			{
				return "Inventory physical path could not be determined (possible configuration error, or problem with Release files)";
			}
			if (iOSWebDirectory == null && IncludeiOSSupport)
			{
				return "iOS physical path could not be determined (possible configuration error, or problem with Release files)";
			}
			if (!CoreWebDirectory.Exists)
			{
				return "Core physical path does not exist (possible configuration error)";
			}

			if(!WorkWebDirectory.Exists)
			{
				return "Work physical path does not exist (possible configuration error)";
			}

			if(!InventoryWebDirectory.Exists)
			{
				return "Inventory physical path does not exist (possible configuration error)";
			}
			// The && order matters: when iOS is on, the check above has already ruled out a null
			// iOSWebDirectory, and when iOS is off the folder is never read.
			if (IncludeiOSSupport && !iOSWebDirectory.Exists)
			{
				return "iOS physical path does not exist (possible configuration error)";
			}
			return null;
		}

		/// <summary>
		/// This method reads CoreWebDirectory, SelectedSiteInfo and the other values without null
		/// checks, so it relies on Validate having passed first. An existing application with the
		/// same name in the chosen site is deleted and then created again.
		/// </summary>
		public override void ApplyChanges()
		{
			if(!Services.Iis.IisManagementEnabled)
			{
				return;
			}

			var coreApplicationInfo = new IisApplicationInfo(CoreApplicationName, CoreWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
			if (Services.Iis.ApplicationExists(SelectedSiteInfo.Name, CoreApplicationName))
			{
				Services.Iis.DeleteApplication(SelectedSiteInfo.Name, CoreApplicationName);
			}
			Services.Iis.CreateApplication(coreApplicationInfo);

			var workApplicationInfo = new IisApplicationInfo(WorkApplicationName, WorkWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
			if (Services.Iis.ApplicationExists(SelectedSiteInfo.Name, WorkApplicationName))
			{
				Services.Iis.DeleteApplication(SelectedSiteInfo.Name, WorkApplicationName);
			}
			Services.Iis.CreateApplication(workApplicationInfo);

			var inventoryApplicationInfo = new IisApplicationInfo(InventoryApplicationName, InventoryWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
			if (Services.Iis.ApplicationExists(SelectedSiteInfo.Name, InventoryApplicationName))
			{
				Services.Iis.DeleteApplication(SelectedSiteInfo.Name, InventoryApplicationName);
			}
			Services.Iis.CreateApplication(inventoryApplicationInfo);

			// The iOS info is always built and always published in the event, and its path is null
			// when no iOS folder was found. It is created in IIS only when IncludeiOSSupport is
			// on.
			var iOSApplicationInfo = new IisApplicationInfo(iOSApplicationName, iOSWebDirectory != null ? iOSWebDirectory.FullName : null, iOSAppPoolInfo, SelectedSiteInfo);
			if (IncludeiOSSupport)
			{				
				if (Services.Iis.ApplicationExists(SelectedSiteInfo.Name, iOSApplicationName))
				{
					Services.Iis.DeleteApplication(SelectedSiteInfo.Name, iOSApplicationName);
				}
				Services.Iis.CreateApplication(iOSApplicationInfo);
			}
			Services.EventAggregator.Publish(new WebSitesSetEvent(coreApplicationInfo, workApplicationInfo, inventoryApplicationInfo,iOSApplicationInfo));
		}

		/// <summary>
		/// This overwrites any names the user typed with the IIS service's default for each module.
		/// </summary>
		public void Handle(InstanceNameSetEvent message)
		{
			InstanceName = message.Data;
			CoreApplicationName = Services.Iis.GetDefaultApplicationName(AMModuleType.Core);
			WorkApplicationName = Services.Iis.GetDefaultApplicationName(AMModuleType.Work);
			InventoryApplicationName = Services.Iis.GetDefaultApplicationName(AMModuleType.Inventory);
			iOSApplicationName = Services.Iis.GetDefaultApplicationName(AMModuleType.iOS);
		}

		/// <summary>
		/// Each module's folder comes from the file system service and may be null, which Validate
		/// reports.
		/// </summary>
		public void Handle(InstanceDirectorySetEvent message)
		{
			InstanceDirectory = message.Data;
			CoreWebDirectory = Services.FileSystem.GetWebDirectory(AMModuleType.Core, InstanceDirectory);
			WorkWebDirectory = Services.FileSystem.GetWebDirectory(AMModuleType.Work, InstanceDirectory);
			InventoryWebDirectory = Services.FileSystem.GetWebDirectory(AMModuleType.Inventory, InstanceDirectory);
			iOSWebDirectory = Services.FileSystem.GetWebDirectory(AMModuleType.iOS, InstanceDirectory);
		}

		/// <summary>
		/// This handler sets the pools, then reloads the site list, which also resets the selected
		/// site to the first one.
		/// </summary>
		public void Handle(AppPoolSetEvent message)
		{
			AppPoolInfo = message.Data;
			IncludeiOSSupport = message.IncludeiOSSupport;
			if (IncludeiOSSupport)
			{
				// This uses InstanceName, so it depends on InstanceNameSetEvent having arrived
				// first. It also reads AppPoolInfo.AccountInfo, so the event's Data must not be
				// null.
				var iOSAppPoolName = Services.Iis.GetiOSAppPoolName(InstanceName);
				iOSAppPoolInfo = IncludeiOSSupport ? new IisAppPoolInfo(iOSAppPoolName, AppPoolInfo.AccountInfo) : null;
			}
			ReloadSiteInfos();
		}
		
		/// <summary>
		/// The list is refilled in place and the first site is selected. With IIS management off,
		/// or with no sites, the list stays empty and the selection stays null.
		/// </summary>
		private void ReloadSiteInfos()
		{
			SiteInfos.Clear();
			SelectedSiteInfo = null;

			if(Services.Iis.IisManagementEnabled)
			{
				var siteInfos = Services.Iis.GetSites();

				if(siteInfos != null && siteInfos.Count() > 0)
				{
					SiteInfos.AddRange(siteInfos);
					SelectedSiteInfo = SiteInfos.FirstOrDefault();
				}
			}
		}
		#endregion
	}
}
