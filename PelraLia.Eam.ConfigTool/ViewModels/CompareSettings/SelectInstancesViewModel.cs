namespace PelraLia.Eam.ConfigTool.ViewModels.CompareSettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Windows;
    using System.Windows.Interop;

    using PelraLia.Eam.ConfigTool.Events.CopySettings;
    using PelraLia.Eam.ConfigTool.Models;
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    using Caliburn.Micro;

    using log4net;

    using Microsoft.Web.Administration;

    using PelraLia.Eam.ConfigTool.Events.CompareSettings;

    /// <summary>
    /// The view model for the select instances step.
    /// </summary>
    public class SelectInstancesViewModel : WizardScreenViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectInstancesViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public SelectInstancesViewModel(IServices services)
                    : base("Select Instances", "This step selects the instances of the the Advanced Mobile Server to compare settings between.", services)
        {
            this.Initialize();

        }

        /// <summary>
        /// Gets or sets the from instances
        /// </summary>
        public BindableCollection<string> FromInstances
        {
            get
            {
                return this.fromInstances;
            }

            set
            {
                this.fromInstances = value;
                this.NotifyOfPropertyChange(() => this.FromInstances);
            }
        }

        /// <summary>
        /// Gets or sets the from instance
        /// </summary>
        public string FromInstance
        {
            get
            {
                return this.fromInstance;
            }

            set
            {
                this.fromInstance = value;
                this.NotifyOfPropertyChange(() => this.FromInstance);
            }
        }

        /// <summary>
        /// Gets or sets the to instances
        /// </summary>
        public BindableCollection<string> ToInstances
        {
            get
            {
                return this.toInstances;
            }

            set
            {
                this.toInstances = value;
                this.NotifyOfPropertyChange(() => this.ToInstances);
            }
        }

        /// <summary>
        /// Gets or sets the to instance
        /// </summary>
        public string ToInstance
        {
            get
            {
                return this.toInstance;
            }

            set
            {
                this.toInstance = value;
                this.NotifyOfPropertyChange(() => this.ToInstance);
            }
        }

        /// <summary>
        /// Gets or sets the name of the database server.
        /// </summary>
        /// <value>The name of the database server.</value>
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
                this.UpdateConnectionString();
            }
        }

        /// <summary>
        /// Gets or sets the database server port.
        /// </summary>
        /// <value>The database server port.</value>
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

        /// <summary>
        /// Gets or sets the name of the database instance.
        /// </summary>
        /// <value>The name of the database instance.</value>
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

        /// <summary>
        /// Gets or sets a value indicating whether [use SQL authentication].
        /// </summary>
        /// <value><c>true</c> if [use SQL authentication]; otherwise, <c>false</c>.</value>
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
                this.UpdateConnectionString();
            }
        }

        /// <summary>
        /// Gets or sets the name of the SQL authentication user.
        /// </summary>
        /// <value>The name of the SQL authentication user.</value>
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


        /// <summary>
        /// Gets or sets the SQL authentication password.
        /// </summary>
        /// <value>The SQL authentication password.</value>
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

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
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
                this.NotifyOfPropertyChange(() => this.CanTestConnection);
            }
        }

        private string fromInstance = string.Empty;
        private string toInstance = string.Empty;

        private string databaseServerName = string.Empty;
        private string databaseServerPort = string.Empty;
        private string databaseInstanceName = string.Empty;
        private string sqlAuthenticationUserName = string.Empty;
        private string sqlAuthenticationPassword = string.Empty;
        private string connectionString;



        private BindableCollection<string> fromInstances;

        private BindableCollection<string> toInstances;

        private bool useSqlAuthentication;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            var site = this.Services.Iis.GetSites().Where(s => s.Name == this.Services.Settings.DefaultWebSiteName).FirstOrDefault();
            var instanceList = (site == null ? Enumerable.Empty<IisApplicationInfo>() : this.Services.Iis.GetApplications(site.Name))
                .Where(s => s.Name.StartsWith(this.Services.Settings.AMCoreWebApplicationName + "_"))
                .Select(s => s.Name.Substring(s.Name.IndexOf("_") + 1));
            this.FromInstances = new BindableCollection<string>();
            this.FromInstances.AddRange(instanceList.GroupBy(c => c).Select(c => c.First()));
            this.ToInstances = new BindableCollection<string>();
            this.ToInstances.AddRange(this.FromInstances);
        }

        /// <summary>
        /// Validates the user's input
        /// </summary>
        /// <returns>A string containing the validation error message; otherwise null</returns>
        public override string Validate()
        {
            if (string.IsNullOrEmpty(this.databaseServerName))
            {
                return "Please enter a server name";
            }

            if (this.FromInstances.Count == 0)
            {
                return "No instances to compare";
            }

            if (this.FromInstances.Count == 1)
            {
                return "Only one instance installed - cannot compare an instance's settings to itself";
            }

            if (string.IsNullOrEmpty(this.FromInstance))
            {
                return "Please select the 1st instance to compare";
            }

            if (string.IsNullOrEmpty(this.ToInstance))
            {
                return "Please select 2nd instance to compare";
            }

            if (this.FromInstance == this.ToInstance)
            {
                return "Please different instances to compare";
            }

            return null;
        }

        /// <summary>
        /// Apply's the user's changes
        /// </summary>
        public override void ApplyChanges()
        {
            var data = new List<string>();
            data.Add(this.ConnectionString);
            data.Add(this.FromInstance);
            data.Add(this.ToInstance);
            this.Services.EventAggregator.Publish(new CompareSettingsEvent(data));
        }

        /// <summary>
        /// Tests the database connection.
        /// </summary>
        public void TestConnection()
        {
            this.Services.Database.TestConnection(this.ConnectionString);
        }

        /// <summary>
        /// Determines whether this instance can test connection.
        /// </summary>
        public bool CanTestConnection
        {
            get
            {
                return this.ConnectionString != null;
            }
        }

        /// <summary>
        /// Updates the connection string.
        /// </summary>
        private void UpdateConnectionString()
        {
            var db = new DatabaseInfo(
                                this.DatabaseServerName,
                                this.DatabaseServerPort,
                                this.DatabaseInstanceName,
                                null);

            if (this.UseSqlAuthentication)
            {
                db.SqlAuthenticationAccountInfo = new AccountInfo(
                    null,
                    this.SqlAuthenticationUserName,
                    this.SqlAuthenticationPassword);
            }
            else
            {
                db.SqlAuthenticationAccountInfo = null;
            }

            this.ConnectionString = this.Services.Database.CreateConnectionString(db);

        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SelectInstancesViewModel));
    }
}
