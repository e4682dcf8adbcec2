/*
 * Holds the SSL on or off choice for three web.config files of one instance directory and writes
 * those choices back when the wizard applies changes. Handle runs on an InstanceDirectorySetEvent.
 * It builds each file path from the directory plus a subdirectory name from settings, then seeds
 * each flag from that file's current state through the config service. ApplyChanges later logs
 * each file and passes it with its flag to ChangeConfigSSL, so Handle has to run first or the file
 * properties are still null.
 */
using System.Collections.Generic;
using System.IO;
using PelraLia.Eam.ConfigTool.Events.ManageInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;
using Ninject;

namespace PelraLia.Eam.ConfigTool.ViewModels.ManageInstance
{
    public class SetSSLStateViewModel : WizardScreenViewModel, IHandle<InstanceDirectorySetEvent>
    {
        /// <summary>
        /// Joined to each application subdirectory in Handle to form the full path of that
        /// application's config file.
        /// </summary>
        private const string WEB_CONFIG_FILE_NAME = "Web.config";

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetSSLStateViewModel));

        /// <summary>
        /// Messages kept by AddLogEvent; each ApplyChanges replaces it with a new list, so it holds
        /// only the latest run.
        /// </summary>
        private List<string> events;

        private FileInfo coreWebConfig;
        /// <summary>
        /// Each property setter here raises a change notification, so values assigned in Handle
        /// reach a bound view without further calls.
        /// </summary>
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
            }
        }

        private FileInfo workWebConfig;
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
            }
        }

        private FileInfo inventoryWebConfig;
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
            }
        }

        private DirectoryInfo instanceDirectory;
        public DirectoryInfo InstanceDirectory
        {
            get
            {
                return this.instanceDirectory;
            }

            set
            {
                this.instanceDirectory = value;
                this.NotifyOfPropertyChange(() => this.InstanceDirectory);
            }
        }

        private bool useCoreSSL;
        /// <summary>
        /// Seeded from the Core file in Handle and written back to it in ApplyChanges; the WOM and
        /// Inventory flags work the same way with their own files.
        /// </summary>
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
            }
        }

        private bool useWOMSSL;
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
            }
        }

        private bool useInventorySSL;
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
            }
        }

        public SetSSLStateViewModel(IServices services)
            : base("Select Instance", "This step allows you to enable/disable SSL for an instance and application/service.", services)
        {
            this.Initialize();
        }
        
        public override void Initialize()
        {
        }

        /// <summary>
        /// Always returns null; nothing on this screen is checked.
        /// </summary>
        public override string Validate()
        {
            return null;
        }

        /// <summary>
        /// Changes the three files in a fixed order, Core, WOM, Inventory, and logs each one before
        /// its call. If a call throws, the last logged message names the file being changed; for
        /// example, UseCoreSSL false logs "Setting &lt;Core path&gt; to Non-SSL".
        /// </summary>
        public override void ApplyChanges()
        {
            events = new List<string>();

            this.AddLogEvent(string.Format("Setting {0} to {1}", this.CoreWebConfig.FullName, this.UseCoreSSL ? "SSL" : "Non-SSL"));
            this.Services.Config.ChangeConfigSSL(this.CoreWebConfig, this.UseCoreSSL);

            this.AddLogEvent(string.Format("Setting {0} to {1}", this.WorkWebConfig.FullName, this.UseWOMSSL ? "SSL" : "Non-SSL"));
            this.Services.Config.ChangeConfigSSL(this.WorkWebConfig, this.UseWOMSSL);

            this.AddLogEvent(string.Format("Setting {0} to {1}", this.InventoryWebConfig.FullName, this.UseInventorySSL ? "SSL" : "Non-SSL"));
            this.Services.Config.ChangeConfigSSL(this.InventoryWebConfig, this.UseInventorySSL);
        }

        /// <summary>
        /// Builds each path as directory, then subdirectory, then Web.config; for example, an
        /// instance at C:\Inst with a Core directory setting of Core gives C:\Inst\Core\Web.config.
        /// </summary>
        public void Handle(InstanceDirectorySetEvent message)
        {
            // Stored first because the path steps below read it back through the property.
            this.InstanceDirectory = message.Data;

            // set paths for Core
            var coreWebConfigPath = Path.Combine(this.InstanceDirectory.FullName, this.Services.Settings.AMCoreWebDirectoryName);
            this.CoreWebConfig = new FileInfo(Path.Combine(coreWebConfigPath, WEB_CONFIG_FILE_NAME));

            // set paths for WOM
            var womWebConfigPath = Path.Combine(this.InstanceDirectory.FullName, this.Services.Settings.AMWorkWebDirectoryName);
            this.WorkWebConfig = new FileInfo(Path.Combine(womWebConfigPath, WEB_CONFIG_FILE_NAME));

            // set paths for Inventory
            var inventoryWebConfigPath = Path.Combine(this.InstanceDirectory.FullName, this.Services.Settings.AMInventoryWebDirectoryName);
            this.InventoryWebConfig = new FileInfo(Path.Combine(inventoryWebConfigPath, WEB_CONFIG_FILE_NAME));

            // start from each web.config's current state
            this.UseCoreSSL = this.Services.Config.IsSSL(this.CoreWebConfig);
            this.UseWOMSSL = this.Services.Config.IsSSL(this.WorkWebConfig);
            this.UseInventorySSL = this.Services.Config.IsSSL(this.InventoryWebConfig);
        }

        /// <summary>
        /// Writes the message to the log at Info level and keeps it in the list, which ApplyChanges
        /// must have created before the first call.
        /// </summary>
        private void AddLogEvent(string message)
        {
            logger.Info(message);
            events.Add(message);
        }
    }
}
