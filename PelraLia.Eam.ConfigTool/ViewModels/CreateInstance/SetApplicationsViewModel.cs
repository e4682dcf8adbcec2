/*
 * Sets up the IIS applications for a new instance's core, work, inventory and optional iOS web
 * modules, using values that earlier wizard steps publish as events. The InstanceNameSetEvent
 * handler derives the four application names, and the InstanceDirectorySetEvent handler derives
 * their physical folders. The AppPoolSetEvent handler records the pool and the iOS choice, then
 * reloads the IIS site list. Validate checks names, uniqueness, presence in the selected site and
 * folders. ApplyChanges creates each application not marked as already created and publishes all
 * four application infos in a WebSitesSetEvent.
 */
#region

using System;
using System.IO;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;

#endregion

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetApplicationsViewModel : WizardScreenViewModel, IHandle<InstanceNameSetEvent>,
                                            IHandle<InstanceDirectorySetEvent>, IHandle<AppPoolSetEvent>
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetApplicationsViewModel));

        #region Fields

        private string instanceName;
        private DirectoryInfo instanceDirectory;
        /// <summary>
        /// Pool shared by the core, work and inventory applications.
        /// </summary>
        private IisAppPoolInfo appPoolInfo;
        /// <summary>
        /// Separate pool for the iOS application, set only when an AppPoolSetEvent turns iOS
        /// support on.
        /// </summary>
        private IisAppPoolInfo iosAppPoolInfo;
        private string coreApplicationName;
	    private string workApplicationName;
        private string inventoryApplicationName;
        private string iosApplicationName;
        private DirectoryInfo coreWebDirectory;
        private DirectoryInfo workWebDirectory;
        private DirectoryInfo inventoryWebDirectory;
        private DirectoryInfo iosWebDirectory;
        /// <summary>
        /// Sites offered for hosting; ReloadSiteInfos empties and refills this collection in place.
        /// </summary>
        private BindableCollection<IisSiteInfo> siteInfos;
        private IisSiteInfo selectedSiteInfo;
        /// <summary>
        /// Each AlreadyCreated flag tells Validate that the application must already exist, and
        /// tells ApplyChanges to skip creating it.
        /// </summary>
        private bool alreadyCreatedCoreApplication;
        private bool alreadyCreatedWorkApplication;
        private bool alreadyCreatedInventoryApplication;
        private bool alreadyCreatediOSApplication;
	    /// <summary>
	    /// Gates every iOS check in Validate and iOS creation in ApplyChanges.
	    /// </summary>
	    private bool includeiOSSupport;

        #endregion

        #region Constructors

        public SetApplicationsViewModel(IServices services)
            : base("Setup IIS Applications/Virtual Directories", "This step will create the IIS applications/virtual directories needed by Advanced Mobile Server.", services)
        {
	        // Clears the names, folders, main pool, site selection and flags, and gives SiteInfos
	        // an empty collection for the event handlers to fill.
	        Initialize();
        }

        #endregion

        #region Properties

        public string InstanceName
        {
            get { return instanceName; }
            set
            {
                instanceName = value;
                NotifyOfPropertyChange(() => InstanceName);
            }
        }

        public DirectoryInfo InstanceDirectory
        {
            get { return instanceDirectory; }
            set
            {
                instanceDirectory = value;
                NotifyOfPropertyChange(() => InstanceDirectory);
            }
        }

        public IisAppPoolInfo AppPoolInfo
        {
            get { return appPoolInfo; }
            set
            {
                appPoolInfo = value;
                NotifyOfPropertyChange(() => AppPoolInfo);
            }
        }

	    public IisAppPoolInfo iOSAppPoolInfo
	    {
		    get { return iosAppPoolInfo; }
		    set
		    {
			    iosAppPoolInfo = value;
			    NotifyOfPropertyChange(() => iOSAppPoolInfo);
		    }
	    }

	    public string CoreApplicationName
        {
            get { return coreApplicationName; }
            set
            {
                coreApplicationName = value;
                NotifyOfPropertyChange(() => CoreApplicationName);
            }
        }

	    public string WorkApplicationName
	    {
		    get { return workApplicationName; }
		    set
		    {
			    workApplicationName = value;
			    NotifyOfPropertyChange(() => WorkApplicationName);
		    }
	    }

	    public string InventoryApplicationName
        {
            get { return inventoryApplicationName; }
            set
            {
                inventoryApplicationName = value;
                NotifyOfPropertyChange(() => InventoryApplicationName);
            }
        }

	    public string iOSApplicationName
	    {
		    get { return iosApplicationName; }
		    set
		    {
			    iosApplicationName = value;
			    NotifyOfPropertyChange(() => iOSApplicationName);
		    }
	    }

	    public DirectoryInfo CoreWebDirectory
        {
            get { return coreWebDirectory; }
            set
            {
                coreWebDirectory = value;
                NotifyOfPropertyChange(() => CoreWebDirectory);
            }
        }

	    public DirectoryInfo WorkWebDirectory
	    {
		    get { return workWebDirectory; }
		    set
		    {
			    workWebDirectory = value;
			    NotifyOfPropertyChange(() => WorkWebDirectory);
		    }
	    }

	    public DirectoryInfo InventoryWebDirectory
        {
            get { return inventoryWebDirectory; }
            set
            {
                inventoryWebDirectory = value;
                NotifyOfPropertyChange(() => InventoryWebDirectory);
            }
        }

        public DirectoryInfo iOSWebDirectory
        {
            get { return iosWebDirectory; }
            set
            {
                iosWebDirectory = value;
                NotifyOfPropertyChange(() => iOSWebDirectory);
            }
        }

        public BindableCollection<IisSiteInfo> SiteInfos
        {
            get { return siteInfos; }
            set
            {
                siteInfos = value;
                NotifyOfPropertyChange(() => SiteInfos);
            }
        }

        public IisSiteInfo SelectedSiteInfo
        {
            get { return selectedSiteInfo; }
            set
            {
                selectedSiteInfo = value;
                NotifyOfPropertyChange(() => SelectedSiteInfo);
            }
        }

        public bool AlreadyCreatedCoreApplication
        {
            get { return alreadyCreatedCoreApplication; }
            set
            {
                alreadyCreatedCoreApplication = value;
                NotifyOfPropertyChange(() => AlreadyCreatedCoreApplication);
            }
        }

	    public bool AlreadyCreatedWorkApplication
	    {
		    get { return alreadyCreatedWorkApplication; }
		    set
		    {
			    alreadyCreatedWorkApplication = value;
			    NotifyOfPropertyChange(() => AlreadyCreatedWorkApplication);
		    }
	    }

	    public bool AlreadyCreatedInventoryApplication
        {
            get { return alreadyCreatedInventoryApplication; }
            set
            {
                alreadyCreatedInventoryApplication = value;
                NotifyOfPropertyChange(() => AlreadyCreatedInventoryApplication);
            }
        }

        public bool AlreadyCreatediOSApplication
        {
            get { return alreadyCreatediOSApplication; }
            set
            {
                alreadyCreatediOSApplication = value;
                NotifyOfPropertyChange(() => AlreadyCreatediOSApplication);
            }
        }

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
			iOSApplicationName = null;
			CoreWebDirectory = null;
	        WorkWebDirectory = null;
			InventoryWebDirectory = null;
	        iOSWebDirectory = null;
	        // Gets a fresh empty collection rather than null, because ReloadSiteInfos calls Clear
	        // and AddRange on it directly.
	        SiteInfos = new BindableCollection<IisSiteInfo>();
	        SelectedSiteInfo = null;
			AlreadyCreatedCoreApplication = false;
	        AlreadyCreatedWorkApplication = false;
			AlreadyCreatedInventoryApplication = false;
			AlreadyCreatediOSApplication = false;
	        IncludeiOSSupport = false;
        }

        public override string Validate()
        {
	        // With IIS management off, ReloadSiteInfos never fills SiteInfos. Returning null here
	        // keeps the empty-site check below from blocking the step.
	        if (!Services.Iis.IisManagementEnabled)
	        {
		        return null;
	        }

			// Verify that there are sites to host the applications
			if (SiteInfos == null || SiteInfos.Count == 0)
			{
				return "Advanced Mobile Server requires a pre-existing IIS Web Site.  Please ensure that an web site has been created in IIS (e.g. Default Web Site).";
			}

			// Verify that a site has been selected
			if (SelectedSiteInfo == null)
			{
				return "Please select a web site to use for the web applications.";
			}

			// Verify that the value for Core Portal application has been specified.
			if (CoreApplicationName.IsNullOrWhiteSpace())
			{
				return "Core Portal application name is required.";
			}

			// Verify that the value for Work Web application has been specified.
			if (WorkApplicationName.IsNullOrWhiteSpace())
			{
				return "Work Web application name is required.";
			}

			// Verify that the value for Inventory Web application has been specified.
			if (InventoryApplicationName.IsNullOrWhiteSpace())
			{
				return "Inventory Web application name is required.";
			}

			// The iOS name is required only with iOS support on. When support is off, a blank iOS
			// name passes and is never compared or looked up below.
			if (iOSApplicationName.IsNullOrWhiteSpace() && IncludeiOSSupport)
			{
				return "iOS Web application name is required.";
			}

			// Verify that all of application names are unique
			if (CoreApplicationName.Equals(WorkApplicationName, StringComparison.InvariantCultureIgnoreCase) 
				|| CoreApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase) 
				|| WorkApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase) 
				|| (IncludeiOSSupport && 
						(iOSApplicationName.Equals(CoreApplicationName, StringComparison.InvariantCultureIgnoreCase) 
							|| iOSApplicationName.Equals(WorkApplicationName, StringComparison.InvariantCultureIgnoreCase) 
							|| iOSApplicationName.Equals(InventoryApplicationName, StringComparison.InvariantCultureIgnoreCase))))
			{
				// Reached when any two of the core, work and inventory names match, ignoring case,
				// or when iOS support is on and the iOS name matches one of them. For example,
				// Core and CORE collide. The non-blank checks above run first, so each Equals call
				// has a name to compare on.
				return "Applications cannot have the same name (names are not case-sensitive).";
			}

			// Fetched once and reused for every presence check below; each name is matched against
			// this list ignoring case.
			var applications = Services.Iis.GetApplications(SelectedSiteInfo.Name);

			// Verify that the Core Portal application exists if it was already created, and does not exist otherwise.
			if (AlreadyCreatedCoreApplication)
			{
				// An application marked as already created must be present in the selected site,
				// and one not marked must be absent, so ApplyChanges never tries to create a name
				// the site already has. For example, if AlreadyCreatedCoreApplication is set and
				// the site has no application with CoreApplicationName, the does-not-exist message
				// is returned.
				if (!applications.Any(a => CoreApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Core Portal application name {0} does not exist within site {1}.", CoreApplicationName, SelectedSiteInfo.Name);
				}
			}
			else
			{
				if (applications.Any(a => CoreApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Core Portal application name {0} already exists within site {1}.", CoreApplicationName, SelectedSiteInfo.Name);
				}
			}

			if (AlreadyCreatedWorkApplication)
			{
				if (!applications.Any(a => WorkApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Work web application name {0} does not exist within site {1}.", WorkApplicationName, SelectedSiteInfo.Name);
				}
			}
			else
			{
				if (applications.Any(a => WorkApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Work web application name {0} already exists within site {1}.", WorkApplicationName, SelectedSiteInfo.Name);
				}
			}

			if (AlreadyCreatedInventoryApplication)
			{
				if (!applications.Any(a => InventoryApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Inventory web application name {0} does not exist within site {1}.", InventoryApplicationName, SelectedSiteInfo.Name);
				}
			}
			else
			{
				if (applications.Any(a => InventoryApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
				{
					return string.Format("Inventory web application name {0} already exists within site {1}.", InventoryApplicationName, SelectedSiteInfo.Name);
				}
			}

			// The iOS presence rule applies only with iOS support on, matching the name check
			// above.
			if (IncludeiOSSupport)
			{
				if (AlreadyCreatediOSApplication)
				{
					if (!applications.Any(a => iOSApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
					{
						return string.Format("iOS web application name {0} does not exist within site {1}.", iOSApplicationName, SelectedSiteInfo.Name);
					}
				}
				else
				{
					if (applications.Any(a => iOSApplicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase)))
					{
						return string.Format("iOS web application name {0} already exists within site {1}.", iOSApplicationName, SelectedSiteInfo.Name);
					}
				}
			}

			// Verify that the value for Web directory is valid and exists.
			if (CoreWebDirectory == null)
			{
				// Null here means GetWebDirectory gave no folder for the module, or no
				// InstanceDirectorySetEvent has arrived since Initialize.
				return "Core physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			if (WorkWebDirectory == null)
			{
				return "Work physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			if (InventoryWebDirectory == null)
			{
				return "Inventory physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			if (iOSWebDirectory == null && IncludeiOSSupport)
			{
				return "iOS physical path could not be determined (possible configuration error, or problem with Release files)";
			}

			// Exists is read only after the null checks above have passed, so these lines never
			// dereference a null folder.
			if (!CoreWebDirectory.Exists)
			{
				return "Core physical path does not exist (possible configuration error)";
			}

			if (!WorkWebDirectory.Exists)
			{
				return "Work physical path does not exist (possible configuration error)";
			}

			if (!InventoryWebDirectory.Exists)
			{
				return "Inventory physical path does not exist (possible configuration error)";
			}

			// The && short-circuits, so a null iOS folder is never touched when iOS support is
			// off.
			if (IncludeiOSSupport && !iOSWebDirectory.Exists)
			{
				return "iOS physical path does not exist (possible configuration error)";
			}

			return null;
		}

		/// <summary>
		/// Relies on Validate having passed, because it reads FullName on the core, work and
		/// inventory folders without null checks.
		/// </summary>
		public override void ApplyChanges()
		{
			// The info is built whether or not the application is created, because the published
			// event carries it in both cases.
			var coreInfo = new IisApplicationInfo(CoreApplicationName, CoreWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
            if (!AlreadyCreatedCoreApplication)
            {
                Services.Iis.CreateApplication(coreInfo);
            }
            else
            {
				logger.WarnFormat("User indicated that core application was already created - skipping creation.");
            }

	        var workInfo = new IisApplicationInfo(WorkApplicationName, WorkWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
	        if (!AlreadyCreatedWorkApplication)
	        {
		        Services.Iis.CreateApplication(workInfo);
	        }
	        else
	        {
				logger.WarnFormat("User indicated that work application was already created - skipping creation.");
	        }

			var inventoryInfo = new IisApplicationInfo(InventoryApplicationName, InventoryWebDirectory.FullName, AppPoolInfo, SelectedSiteInfo);
            if (!AlreadyCreatedInventoryApplication)
            {
                Services.Iis.CreateApplication(inventoryInfo);
            }
            else
            {
				logger.WarnFormat("User indicated that inventory application was already created - skipping creation.");
            }

			// The iOS info is always built and published, even without iOS support. In that case
			// its path is null when no iOS folder is known, and its pool is whatever
			// iOSAppPoolInfo holds.
			var iOSInfo = new IisApplicationInfo(iOSApplicationName, iOSWebDirectory != null ? iOSWebDirectory.FullName : null, iOSAppPoolInfo, SelectedSiteInfo);
            if (IncludeiOSSupport)
            {
                if (!AlreadyCreatediOSApplication)
                {
                    Services.Iis.CreateApplication(iOSInfo);
                }
                else
                {
                    logger.WarnFormat("User indicated that iOS application was already created - skipping creation.");
                }
            }

			// Published after all creation calls, with the infos in core, work, inventory, iOS
			// order.
			Services.EventAggregator.Publish(new WebSitesSetEvent(coreInfo, workInfo, inventoryInfo, iOSInfo));
        }

		/// <summary>
		/// Derives all four application names from the instance name and overwrites any values
		/// typed earlier, so each new InstanceNameSetEvent replaces user edits.
		/// </summary>
		public void Handle(InstanceNameSetEvent message)
		{
			InstanceName = message.Data;
            CoreApplicationName = Services.Iis.GetApplicationName(AMModuleType.Core, InstanceName);
			WorkApplicationName = Services.Iis.GetApplicationName(AMModuleType.Work, InstanceName);
            InventoryApplicationName = Services.Iis.GetApplicationName(AMModuleType.Inventory, InstanceName);
            iOSApplicationName = Services.Iis.GetApplicationName(AMModuleType.iOS, InstanceName);
        }

		/// <summary>
		/// Each module's physical folder is derived from the instance folder; when GetWebDirectory
		/// returns null for a module, Validate reports it.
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
		/// Uses InstanceName to name the iOS pool, so it relies on an earlier InstanceNameSetEvent;
		/// otherwise InstanceName is still null from Initialize. When iOS support is off,
		/// iOSAppPoolInfo keeps its previous value.
		/// </summary>
		public void Handle(AppPoolSetEvent message)
		{
			AppPoolInfo = message.Data;
	        IncludeiOSSupport = message.IncludeiOSSupport;
	        if (IncludeiOSSupport)
	        {
		        var iosAppPoolName = Services.Iis.GetiOSAppPoolName(InstanceName);
                // Inside this branch IncludeiOSSupport is already true, so the conditional always
                // takes the new-pool side. The iOS pool reuses the main pool's account.
                iOSAppPoolInfo = IncludeiOSSupport ? new IisAppPoolInfo(iosAppPoolName, AppPoolInfo.AccountInfo) : null;
            }
	        // The site list is rebuilt on every pool event, which also resets the current site
	        // selection.
	        ReloadSiteInfos();
		}

		/// <summary>
		/// Empties the list and the selection first. With IIS management off, or with no sites, the
		/// step ends with nothing selected; otherwise the first site returned becomes the default
		/// choice.
		/// </summary>
		private void ReloadSiteInfos()
		{
			SiteInfos.Clear();
			SelectedSiteInfo = null;

			if (Services.Iis.IisManagementEnabled)
			{
				var infos = Services.Iis.GetSites();
				// Count() enumerates the sequence; a null result and an empty result both leave
				// the list empty.
				if (infos != null && infos.Count() > 0)
				{
					SiteInfos.AddRange(infos);
					SelectedSiteInfo = SiteInfos.FirstOrDefault();
				}
			}
		}

        #endregion
    }
}
