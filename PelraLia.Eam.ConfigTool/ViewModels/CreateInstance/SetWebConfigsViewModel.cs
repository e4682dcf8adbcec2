/*
 * Wizard step that writes connection strings and SSL choices into up to four Web.config files, one
 * each for the Core, Work, Inventory and iOS web applications. Its inputs arrive through four
 * event handlers: connection strings, web application paths, the instance name, and the app pool
 * choice. Two of these, the instance name and the app pool handlers, both set IncludeiOSSupport,
 * so whichever runs last decides whether the iOS file is touched. ApplyChanges sends each file to
 * the config service unless the user marked it as already updated. The Edit methods open the same
 * files in a text editor.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetWebConfigsViewModel : WizardScreenViewModel, IHandle<WebSitesSetEvent>, IHandle<ConnectionStringsSetEvent>, IHandle<InstanceNameSetEvent>, IHandle<AppPoolSetEvent>
    {
        /// <summary>
        /// Appended to each application's physical path to locate its configuration file.
        /// </summary>
        private const string WEB_CONFIG_FILE_NAME = "Web.config";

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetWebConfigsViewModel));

        /// <summary>
        /// All three connection strings are passed to every UpdateWebConfig call, not just to the
        /// matching module.
        /// </summary>
        private string coreConnectionString;
        private string workConnectionString;
        private string inventoryConnectionString;
        /// <summary>
        /// Built from the WebSitesSetEvent paths. They stay null until that event is handled, so
        /// ApplyChanges and the Edit methods depend on it.
        /// </summary>
        private FileInfo coreWebConfig;
        private FileInfo workWebConfig;
        private FileInfo inventoryWebConfig;
        private FileInfo iosWebConfig;
        /// <summary>
        /// When one of these flags is true, ApplyChanges logs a warning and leaves that file
        /// untouched.
        /// </summary>
        private bool alreadyUpdatedCoreWebConfig;
        private bool alreadyUpdatedWorkWebConfig;
        private bool alreadyUpdatedInventoryWebConfig;
        private bool alreadyUpdatediOSWebConfig;
        /// <summary>
        /// Each SSL flag is passed only to the update for its own module.
        /// </summary>
        private bool useCoreSSL;
        private bool useWOMSSL;
        private bool useInventorySSL;
        private bool useiOSSSL;
        /// <summary>
        /// Kept from the Work application so ApplyChanges can build the endpoint written into the
        /// iOS configuration.
        /// </summary>
        private IisApplicationInfo womApplicationInfo;
        /// <summary>
        /// Decides whether the iOS configuration is handled at all. Only the InstanceNameSetEvent
        /// and AppPoolSetEvent handlers set it.
        /// </summary>
        private bool includeiOSSupport;

        public SetWebConfigsViewModel(IServices services)
            : base("Setup Web.configs",
                   "This step updates the web.config files for the Advanced Mobile Server web applications.",
                   services)
        {
            // Calls Initialize so that every field starts cleared.
            this.Initialize();

            return;
        }

        public string CoreConnectionString
        {
            get
            {
                return this.coreConnectionString;
            }

            set
            {
                this.coreConnectionString = value;
                this.NotifyOfPropertyChange(() => this.CoreConnectionString);

                return;
            }
        }

        public string WorkConnectionString
        {
            get
            {
                return this.workConnectionString;
            }

            set
            {
                this.workConnectionString = value;
                this.NotifyOfPropertyChange(() => this.WorkConnectionString);

                return;
            }
        }

        public string InventoryConnectionString
        {
            get
            {
                return this.inventoryConnectionString;
            }

            set
            {
                this.inventoryConnectionString = value;
                this.NotifyOfPropertyChange(() => this.InventoryConnectionString);

                return;
            }
        }

        public FileInfo CoreWebConfig
        {
            get
            {
                return this.coreWebConfig;
            }

            set
            {
                this.coreWebConfig = value;
                this.NotifyOfPropertyChange(() => this.CoreWebConfig);

                return;
            }
        }

        public FileInfo WorkWebConfig
        {
            get
            {
                return this.workWebConfig;
            }

            set
            {
                this.workWebConfig = value;
                this.NotifyOfPropertyChange(() => this.WorkWebConfig);

                return;
            }
        }

        public FileInfo InventoryWebConfig
        {
            get
            {
                return this.inventoryWebConfig;
            }

            set
            {
                this.inventoryWebConfig = value;
                this.NotifyOfPropertyChange(() => this.InventoryWebConfig);

                return;
            }
        }

        public FileInfo iOSWebConfig
        {
            get
            {
                return this.iosWebConfig;
            }

            set
            {
                this.iosWebConfig = value;
                this.NotifyOfPropertyChange(() => this.iOSWebConfig);

                return;
            }
        }



        public bool AlreadyUpdatedCoreWebConfig
        {
            get
            {
                return this.alreadyUpdatedCoreWebConfig;
            }

            set
            {
                this.alreadyUpdatedCoreWebConfig = value;
                this.NotifyOfPropertyChange(() => this.AlreadyUpdatedCoreWebConfig);
                return;
            }
        }

        public bool AlreadyUpdatedWorkWebConfig
        {
            get
            {
                return this.alreadyUpdatedWorkWebConfig;
            }

            set
            {
                this.alreadyUpdatedWorkWebConfig = value;
                this.NotifyOfPropertyChange(() => this.AlreadyUpdatedWorkWebConfig);
                return;
            }
        }

        public bool AlreadyUpdatedInventoryWebConfig
        {
            get
            {
                return this.alreadyUpdatedInventoryWebConfig;
            }

            set
            {
                this.alreadyUpdatedInventoryWebConfig = value;
                this.NotifyOfPropertyChange(() => this.AlreadyUpdatedInventoryWebConfig);
                return;
            }
        }

        public bool AlreadyUpdatediOSWebConfig
        {
            get
            {
                return this.alreadyUpdatediOSWebConfig;
            }

            set
            {
                this.alreadyUpdatediOSWebConfig = value;
                this.NotifyOfPropertyChange(() => this.AlreadyUpdatediOSWebConfig);
                return;
            }
        }

        public bool UseCoreSSL
        {
            get
            {
                return this.useCoreSSL;
            }

            set
            {
                this.useCoreSSL = value;
                this.NotifyOfPropertyChange(() => this.UseCoreSSL);

                return;
            }
        }

        public bool UseWOMSSL
        {
            get
            {
                return this.useWOMSSL;
            }

            set
            {
                this.useWOMSSL = value;
                this.NotifyOfPropertyChange(() => this.UseWOMSSL);

                return;
            }
        }

        public bool UseInventorySSL
        {
            get
            {
                return this.useInventorySSL;
            }

            set
            {
                this.useInventorySSL = value;
                this.NotifyOfPropertyChange(() => this.UseInventorySSL);

                return;
            }
        }

        public bool UseiOSSSL
        {
            get
            {
                return this.useiOSSSL;
            }

            set
            {
                this.useiOSSSL = value;
                this.NotifyOfPropertyChange(() => this.UseiOSSSL);

                return;
            }
        }

        public bool IncludeiOSSupport
        {
            get
            {
                return this.includeiOSSupport;
            }

            set
            {
                this.includeiOSSupport = value;
                this.NotifyOfPropertyChange(() => this.IncludeiOSSupport);

                return;
            }
        }

        /// <summary>
        /// Clears the strings, paths and flags through their setters and drops the stored Work
        /// application info. IncludeiOSSupport is not reset here, so it keeps whatever value the
        /// last handler gave it.
        /// </summary>
        public override void Initialize()
        {
            this.CoreConnectionString = null;
            this.WorkConnectionString = null;
            this.InventoryConnectionString = null;
            this.CoreWebConfig = null;
            this.WorkWebConfig = null;
            this.InventoryWebConfig = null;
            this.iOSWebConfig = null;
            this.AlreadyUpdatedCoreWebConfig = false;
            this.AlreadyUpdatedWorkWebConfig = false;
            this.AlreadyUpdatedInventoryWebConfig = false;
            this.AlreadyUpdatediOSWebConfig = false;
            this.UseCoreSSL = false;
            this.UseWOMSSL = false;
            this.UseInventorySSL = false;
            this.UseiOSSSL = false;

            this.womApplicationInfo = null;

            return;
        }

        /// <summary>
        /// Checks only the three connection strings, in the order Core, Work, Inventory, and
        /// reports the first one that is missing. The file paths and SSL flags are not validated.
        /// </summary>
        public override string Validate()
        {
            if (this.CoreConnectionString.IsNullOrWhiteSpace())
            {
                return "Core connection string is required.";
            }

            if (this.WorkConnectionString.IsNullOrWhiteSpace())
            {
                return "Work connection string is required.";
            }

            if (this.InventoryConnectionString.IsNullOrWhiteSpace())
            {
                return "Inventory connection string is required.";
            }

            return null;
        }

        /// <summary>
        /// Updates Core, then Work, then Inventory, then iOS. If a call throws, the remaining files
        /// are not processed in this pass.
        /// </summary>
        public override void ApplyChanges()
        {
            if (!this.AlreadyUpdatedCoreWebConfig)
            {
                this.Services.Config.UpdateWebConfig(AMModuleType.Core, this.CoreWebConfig, this.CoreConnectionString, this.WorkConnectionString, this.InventoryConnectionString, this.UseCoreSSL);
            }
            else
            {
                logger.WarnFormat("User indicated that core web.config was already updated, skipping automatic update.");
            }

            if (!this.AlreadyUpdatedWorkWebConfig)
            {
                this.Services.Config.UpdateWebConfig(AMModuleType.Work, this.WorkWebConfig, this.CoreConnectionString, this.WorkConnectionString, this.InventoryConnectionString, this.UseWOMSSL);
            }
            else
            {
                logger.WarnFormat("User indicated that work web.config was already updated, skipping automatic update.");
            }

            if (!this.AlreadyUpdatedInventoryWebConfig)
            {
                this.Services.Config.UpdateWebConfig(AMModuleType.Inventory, this.InventoryWebConfig, this.CoreConnectionString, this.WorkConnectionString, this.InventoryConnectionString, this.UseInventorySSL);
            }
            else
            {
                logger.WarnFormat("User indicated that inventory web.config was already updated, skipping automatic update.");
            }

            // The iOS file is skipped entirely, with nothing logged, when iOS support is off.
            if (this.IncludeiOSSupport)
            {
                if (!this.AlreadyUpdatediOSWebConfig)
                {
                    var womEndpoint = string.Format(this.Services.Settings.WOMEndpointFormat, this.womApplicationInfo.SiteInfo.Protocol, this.womApplicationInfo.SiteInfo.HostAndPort, womApplicationInfo.Name);
                    // Only the iOS update receives the extra endpoint argument.
                    this.Services.Config.UpdateWebConfig(AMModuleType.iOS, this.iOSWebConfig, this.CoreConnectionString, this.WorkConnectionString, this.InventoryConnectionString, this.UseiOSSSL, womEndpoint);
                }
                else
                {
                    logger.WarnFormat("User indicated that iOS web.config was already updated, skipping automatic update.");
                }
            }

            return;
        }

        /// <summary>
        /// Opens the file's full path in a text editor, which lets the user edit it manually
        /// instead of relying on the automatic update. The path must already have been set by the
        /// WebSitesSetEvent handler.
        /// </summary>
        public void EditCoreWebConfig()
        {
            this.Services.Process.LaunchTextEditor(this.CoreWebConfig.FullName);

            return;
        }

        public void EditWorkWebConfig()
        {
            this.Services.Process.LaunchTextEditor(this.WorkWebConfig.FullName);

            return;
        }

        public void EditInventoryWebConfig()
        {
            this.Services.Process.LaunchTextEditor(this.InventoryWebConfig.FullName);

            return;
        }

        public void EditiOSWebConfig()
        {
            this.Services.Process.LaunchTextEditor(this.iOSWebConfig.FullName);

            return;
        }

        /// <summary>
        /// Copies the three connection strings from the event; Validate requires all of them.
        /// </summary>
        public void Handle(ConnectionStringsSetEvent message)
        {
            this.CoreConnectionString = message.CoreConnectionString;
            this.WorkConnectionString = message.WorkConnectionString;
            this.InventoryConnectionString = message.InventoryConnectionString;
            return;
        }

        /// <summary>
        /// Builds each configuration path from the application's physical path. For example,
        /// "D:\Instances\Prod\Core" becomes "D:\Instances\Prod\Core\Web.config". The iOS path is
        /// built even when iOS support is off.
        /// </summary>
        public void Handle(WebSitesSetEvent message)
        {
            this.CoreWebConfig = new FileInfo(Path.Combine(message.CoreApplicationInfo.PhysicalPath, WEB_CONFIG_FILE_NAME));
            this.WorkWebConfig = new FileInfo(Path.Combine(message.WorkApplicationInfo.PhysicalPath, WEB_CONFIG_FILE_NAME));
            this.InventoryWebConfig = new FileInfo(Path.Combine(message.InventoryApplicationInfo.PhysicalPath, WEB_CONFIG_FILE_NAME));
            this.iOSWebConfig = new FileInfo(Path.Combine(message.iOSApplicationInfo.PhysicalPath, WEB_CONFIG_FILE_NAME));

            // The Work application is the source of the protocol, host and port, and name used for
            // the iOS endpoint.
            this.womApplicationInfo = message.WorkApplicationInfo;

            return;
        }

        public void Handle(InstanceNameSetEvent message)
        {
            // Turns iOS support on only if an app pool named after the configured iOS pool name
            // joined to the instance name by an underscore exists. For example, "AMiOS" and "Prod"
            // give "AMiOS_Prod".
            this.IncludeiOSSupport = this.Services.Iis.AppPoolExists(string.Format("{0}_{1}", this.Services.Settings.AMiOSAppPoolName, message.Data));
        }

        /// <summary>
        /// Replaces the value from the app pool check with the choice carried by the app pool
        /// event.
        /// </summary>
        public void Handle(AppPoolSetEvent message)
        {
            this.IncludeiOSSupport = message.IncludeiOSSupport;
        }
    }
}
