/*
 * Lets the user pick an existing instance to manage and publishes that instance's folder for later
 * steps. Initialize lists the instance suffixes of core applications in the configured default IIS
 * site. ApplyChanges rebuilds the chosen instance's core application name, asks IIS for its
 * virtual directory and publishes the parent folder in an InstanceDirectorySetEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;
using Ninject;
using PelraLia.Eam.ConfigTool.Events.ManageInstance;

namespace PelraLia.Eam.ConfigTool.ViewModels.ManageInstance
{
    public class SelectInstanceViewModel : WizardScreenViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SelectInstanceViewModel));
        
        private BindableCollection<string> instanceNames;
        private string instanceName = string.Empty;

        public SelectInstanceViewModel(IServices services)
            : base("Select Instance", "This step selects the instance of the the Advanced Mobile Server.", services)
        {
            this.Initialize();
        }

        public BindableCollection<string> InstanceNames
        {
            get
            {
                return this.instanceNames;
            }

            set
            {
                this.instanceNames = value;
                this.NotifyOfPropertyChange(() => this.InstanceNames);
            }
        }

        public string InstanceName
        {
            get
            {
                return this.instanceName;
            }

            set
            {
                this.instanceName = value;
                this.NotifyOfPropertyChange(() => this.InstanceName);
            }
        }

        public override void Initialize()
        {
            // get available instances
            this.InstanceNames = new BindableCollection<string>();
            var site = this.Services.Iis.GetSites().Where(s => s.Name == this.Services.Settings.DefaultWebSiteName).FirstOrDefault();
            // Without the configured site the list stays empty, so no instance can be selected.
            if (site == null)
            {
                return;
            }

            // get applications
            var applications = this.Services.Iis.GetApplications(site.Name).Where(s => s.Name.StartsWith(this.Services.Settings.AMCoreWebApplicationName + "_")).Select(s => s.Name.Substring(s.Name.IndexOf("_") + 1));
            // Duplicates are removed but names keep the order IIS returns them; unlike the
            // copy-settings screen, they are not sorted. With a core name of AMCore, the
            // application AMCore_North gives North.
            this.InstanceNames.AddRange(applications.GroupBy(c => c).Select(c => c.First()));
        }

        public override string Validate()
        {
            // Only the empty string is rejected; InstanceName starts as string.Empty, so an
            // untouched selection fails here.
            if (this.InstanceName == string.Empty)
            {
                return "Please select an instance";
            }

            return null;
        }

        public override void ApplyChanges()
        {
            // work out application name - may be core or core_something
            string applicationName = this.InstanceName == string.Empty ? this.Services.Settings.AMCoreWebApplicationName : string.Format("{0}_{1}", this.Services.Settings.AMCoreWebApplicationName, this.InstanceName);

            // work out path to folder
            var coreAMAppDir = this.Services.Iis.GetVirtualDirectory(this.Services.Settings.DefaultWebSiteName, applicationName);
            // With core name AMCore and instance North, the application is AMCore_North. If its
            // virtual directory were C:\Base\North\Core, the parent, C:\Base\North, is published
            // as the instance folder.
            var instanceAppDir = new DirectoryInfo(coreAMAppDir.FullName).Parent;

            this.Services.EventAggregator.Publish(new InstanceDirectorySetEvent(instanceAppDir));
        }
    }
}
