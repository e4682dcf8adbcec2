/*
 * Collects the database connection settings and the source and target instances for copying
 * settings between two installed instances, and publishes them together as one event. Initialize
 * scans the IIS site named in settings for core applications that carry an instance suffix, and
 * fills both instance lists with the same distinct, sorted names. Each database property setter
 * rebuilds ConnectionString through UpdateConnectionString, which in turn refreshes
 * CanTestConnection, so the test button follows the fields. After Validate returns null,
 * ApplyChanges packs the connection string and the two instance names into a CopySettingsEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.CopySettings;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;
using Ninject;

namespace PelraLia.Eam.ConfigTool.ViewModels.CopySettings
{
    public class SelectInstancesViewModel : WizardScreenViewModel
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SelectInstancesViewModel));

        private BindableCollection<string> fromInstances;
        /// <summary>
        /// Starts as string.Empty rather than null, and Validate treats empty as no source
        /// selected.
        /// </summary>
        private string fromInstance = string.Empty;
        private BindableCollection<string> toInstances;
        private string toInstance = string.Empty;

        private string databaseServerName = string.Empty;
        private string databaseServerPort = string.Empty;
        private string databaseInstanceName = string.Empty;
        private bool useSqlAuthentication;
        private string sqlAuthenticationUserName = string.Empty;
        private string sqlAuthenticationPassword = string.Empty;
        /// <summary>
        /// Stays null until one of the six database properties is first set, which keeps
        /// CanTestConnection false and so leaves TestConnection disabled until then.
        /// </summary>
        private string connectionString;

        public SelectInstancesViewModel(IServices services)
            : base("Select Instances", "This step selects the instances of the the Advanced Mobile Server to copy settings from and to.", services)
        {
            // Runs from the constructor, so IIS is queried and both instance lists are filled as
            // soon as the screen is built; the base constructor has already received the services
            // by this point.
            this.Initialize();
        }

        public BindableCollection<string> FromInstances
        {
            get { return this.fromInstances; }

            set
            {
                this.fromInstances = value;
                this.NotifyOfPropertyChange(() => this.FromInstances);
            }
        }

        public string FromInstance
        {
            get { return this.fromInstance; }

            set
            {
                this.fromInstance = value;
                this.NotifyOfPropertyChange(() => this.FromInstance);
            }
        }

        public BindableCollection<string> ToInstances
        {
            get { return this.toInstances; }

            set
            {
                this.toInstances = value;
                this.NotifyOfPropertyChange(() => this.ToInstances);
            }
        }

        public string ToInstance
        {
            get { return this.toInstance; }

            set
            {
                this.toInstance = value;
                this.NotifyOfPropertyChange(() => this.ToInstance);
            }
        }

        public string DatabaseServerName
        {
            get
            {
                return this.databaseServerName;
            }

            set
            {
                this.databaseServerName = value;
                this.NotifyOfPropertyChange(() => this.DatabaseServerName);

                // Each of the six database setters ends this way, so ConnectionString is rebuilt
                // from the current field values after every edit.
                this.UpdateConnectionString();
            }
        }

        public string DatabaseServerPort
        {
            get
            {
                return this.databaseServerPort;
            }

            set
            {
                this.databaseServerPort = value;
                this.NotifyOfPropertyChange(() => this.DatabaseServerPort);

                this.UpdateConnectionString();
            }
        }

        public string DatabaseInstanceName
        {
            get
            {
                return this.databaseInstanceName;
            }

            set
            {
                this.databaseInstanceName = value;
                this.NotifyOfPropertyChange(() => this.DatabaseInstanceName);

                this.UpdateConnectionString();
            }
        }

        public bool UseSqlAuthentication
        {
            get
            {
                return this.useSqlAuthentication;
            }

            set
            {
                this.useSqlAuthentication = value;
                this.NotifyOfPropertyChange(() => this.UseSqlAuthentication);

                // Toggling this decides whether the SQL user name and password go into the
                // DatabaseInfo that UpdateConnectionString builds.
                this.UpdateConnectionString();
            }
        }

        public string SqlAuthenticationUserName
        {
            get
            {
                return this.sqlAuthenticationUserName;
            }

            set
            {
                this.sqlAuthenticationUserName = value;
                this.NotifyOfPropertyChange(() => this.SqlAuthenticationUserName);

                this.UpdateConnectionString();
            }
        }

        public string SqlAuthenticationPassword
        {
            get
            {
                return this.sqlAuthenticationPassword;
            }

            set
            {
                this.sqlAuthenticationPassword = value;
                this.NotifyOfPropertyChange(() => this.SqlAuthenticationPassword);

                this.UpdateConnectionString();
            }
        }

        public string ConnectionString
        {
            get
            {
                return this.connectionString;
            }

            set
            {
                this.connectionString = value;
                this.NotifyOfPropertyChange(() => this.ConnectionString);

                // notify button
                this.NotifyOfPropertyChange(() => this.CanTestConnection);
            }
        }

        public override void Initialize()
        {
            // get available instances
            var site = this.Services.Iis.GetSites().Where(s => s.Name == this.Services.Settings.DefaultWebSiteName).FirstOrDefault();

            // get applications; none when IIS has no such site
            var applications = (site == null ? Enumerable.Empty<Models.IisApplicationInfo>() : this.Services.Iis.GetApplications(site.Name)).Where(s => s.Name.StartsWith(this.Services.Settings.AMCoreWebApplicationName + "_")).Select(s => s.Name.Substring(s.Name.IndexOf("_") + 1));
            this.FromInstances = new BindableCollection<string>();
            // Grouping on the name and keeping the first of each group drops duplicates, and the
            // names are then sorted. With a core application name of AMCore, applications
            // AMCore_North and AMCore_East give East, North. An application named AMCore alone
            // does not start with AMCore_ and is skipped.
            this.FromInstances.AddRange(applications.GroupBy(c => c).Select(c => c.First()).OrderBy(c => c));

            this.ToInstances = new BindableCollection<string>();
            // ToInstances gets its own collection holding the same names, so the two lists can be
            // bound and selected independently.
            this.ToInstances.AddRange(this.FromInstances);
        }

        /// <summary>
        /// Returns the message of the first rule that fails, or null when all pass. The rules run
        /// in this order, so a missing server name is reported before any instance problem.
        /// </summary>
        public override string Validate()
        {
            if (string.IsNullOrEmpty(this.databaseServerName))
            {
                return "Please enter a server name";
            }

            if (this.FromInstances.Count == 0)
            {
                return "No instances to copy from/to";
            }

            // With a single instance there is no second instance to copy to, so this case is
            // rejected before the selections are looked at.
            if (this.FromInstances.Count == 1)
            {
                return "Only one instance installed - cannot copy an instance's settings to itself";
            }

            if (string.IsNullOrEmpty(this.FromInstance))
            {
                return "Please select an instance to copy from";
            }

            if (string.IsNullOrEmpty(this.ToInstance))
            {
                return "Please select an instance to copy to";
            }

            // Uses plain ordinal string equality, so names that differ only in case count as
            // different here.
            if (this.FromInstance == this.ToInstance)
            {
                return "Please different instance to copy from/to";
            }

            return null;
        }

        public override void ApplyChanges()
        {
            // Handlers read the values by position: index 0 is the connection string, 1 the source
            // instance and 2 the target, so reordering these adds changes what they receive.
            var data = new List<string>();
            data.Add(this.ConnectionString);
            data.Add(this.FromInstance);
            data.Add(this.ToInstance);

            this.Services.EventAggregator.Publish(new CopySettingsEvent(data));
        }

        /// <summary>
        /// Passes the current string straight to the database service; nothing here inspects a
        /// result or catches an error.
        /// </summary>
        public void TestConnection()
        {
            this.Services.Database.TestConnection(this.ConnectionString);
        }

        /// <summary>
        /// Acts as the guard for TestConnection under Caliburn.Micro's Can-prefix naming
        /// convention, and is re-read whenever the ConnectionString setter raises its change
        /// notice.
        /// </summary>
        public bool CanTestConnection
        {
            get { return this.ConnectionString != null; }
        }

        private void UpdateConnectionString()
        {
            // Builds a fresh DatabaseInfo from the current server, port and instance values on
            // every call, passing null as the fourth argument.
            var databaseInfo = new Models.DatabaseInfo(this.DatabaseServerName, this.DatabaseServerPort, this.DatabaseInstanceName, null);
            // SQL credentials are attached only when UseSqlAuthentication is set; otherwise the
            // account is set to null.
            if (this.UseSqlAuthentication)
            {
                databaseInfo.SqlAuthenticationAccountInfo = new Models.AccountInfo(null, this.SqlAuthenticationUserName, this.SqlAuthenticationPassword);
            }
            else
            {
                databaseInfo.SqlAuthenticationAccountInfo = null;
            }

            // Assigning through the property raises change notices for both ConnectionString and
            // CanTestConnection.
            this.ConnectionString = this.Services.Database.CreateConnectionString(databaseInfo);
        }
    }
}
