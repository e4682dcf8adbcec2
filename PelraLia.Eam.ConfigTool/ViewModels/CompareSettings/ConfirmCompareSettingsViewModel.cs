namespace PelraLia.Eam.ConfigTool.ViewModels.CompareSettings
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;

    using Caliburn.Micro;

    using PelraLia.Eam.ConfigTool.Events.CompareSettings;
    using PelraLia.Eam.ConfigTool.Models;
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    /// <summary>
    /// The view model for the confirm compare settings step. It compares the tables that copying
    /// settings would copy, and changes nothing.
    /// </summary>
    public class ConfirmCompareSettingsViewModel : WizardScreenViewModel, IHandle<CompareSettingsEvent>
    {
        public string ConfirmCompare
        {
            get
            {
                return this.confirmCompare;
            }

            set
            {
                this.confirmCompare = value;
                this.NotifyOfPropertyChange(() => this.ConfirmCompare);
            }
        }

        private string fromInstance = string.Empty;
        private string toInstance = string.Empty;
        private string confirmCompare = string.Empty;
        private string connectionString = string.Empty;

        /// <summary>
        /// The first and second instance's database of each module, by the name CopySettings.xml
        /// gives it; null for a module the first instance has no database of.
        /// </summary>
        private Dictionary<string, string[]> databases = new Dictionary<string, string[]>();

        private List<string> events;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmCompareSettingsViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public ConfirmCompareSettingsViewModel(IServices services)
                : base("Compare Instance Settings", "This step confirms the instances of the Advanced Mobile Server to compare settings between.", services)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Validates the user's input: the core databases must exist, and the work and inventory
        /// databases of the second instance wherever the first instance has them.
        /// </summary>
        /// <returns>A string containing the validation error message; otherwise null</returns>
        public override string Validate()
        {
            this.databases = new Dictionary<string, string[]>();

            return this.AddDatabases("PELVAREX_AM_CORE", AMModuleType.Core, true)
                ?? this.AddDatabases("PELVAREX_AM_WOM", AMModuleType.Work, false)
                ?? this.AddDatabases("PELVAREX_AM_INVENTORY", AMModuleType.Inventory, false);
        }

        /// <summary>
        /// Compares each table of CopySettings.xml and returns one line per table to the parent.
        /// </summary>
        public override void ApplyChanges()
        {
            this.events = new List<string>();

            XDocument doc = this.Services.FileSystem.GetCopySettings();

            foreach (XElement db in doc.Descendants("database"))
            {
                string name = db.Attribute("name").Value;
                if (!this.databases.ContainsKey(name))
                {
                    throw new Exception(string.Format("Unknown database specification in copysettings.xml {0}", name));
                }

                string[] pair = this.databases[name];
                if (pair == null)
                {
                    continue;
                }

                string fromConnectionString = this.Services.Database.CreateConnectionString(this.connectionString, pair[0]);
                string toConnectionString = this.Services.Database.CreateConnectionString(this.connectionString, pair[1]);

                AddLogEvent(string.Format("Comparing tables of {0} and {1}", pair[0], pair[1]));
                foreach (XElement table in db.Descendants("table"))
                {
                    string tableName = table.Attribute("name").Value;

                    Mode mode = Mode.Merge;
                    switch (table.Attribute("mode").Value)
                    {
                        case "replace":
                            mode = Mode.Replace;
                            break;
                        case "update":
                            mode = Mode.Update;
                            break;
                    }

                    var excludeList = new List<string>();
                    if (table.Attribute("exclude") != null)
                    {
                        excludeList.AddRange(table.Attribute("exclude").Value.Split(new char[] { ',' }));
                    }

                    bool matches = this.Services.Database.CompareSettings(fromConnectionString, toConnectionString, tableName, excludeList, mode);
                    AddLogEvent(string.Format("    {0} ({1}): {2}", tableName, mode, matches ? "matches" : "differs"));
                }
            }

            this.Services.EventAggregator.Publish(new CompareSettingsResultsEvent(this.events));
        }

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Handle(CompareSettingsEvent message)
        {
            // Expect in the list connectionString, fromInstance, toInstance
            if (message.Data.Count != 3)
            {
                throw new Exception("Invalid number of data members in CompareSettingsEvent");
            }

            this.connectionString = message.Data[0];
            this.fromInstance = message.Data[1];
            this.toInstance = message.Data[2];

            this.ConfirmCompare = string.Format("Please confirm comparing settings of instance {0} with {1}", this.fromInstance, this.toInstance);
        }

        /// <summary>
        /// Adds the module's databases of both instances. A missing first database leaves the
        /// module out, or is an error when required; a missing second database is an error.
        /// </summary>
        /// <returns>An error message if a database does not exist; otherwise null</returns>
        private string AddDatabases(string name, AMModuleType type, bool required)
        {
            this.databases[name] = null;

            string from = this.Services.Database.GetDatabaseName(type, this.fromInstance);
            if (!this.Services.Database.DatabaseExists(this.connectionString, from))
            {
                return required ? string.Format("Database {0} does not exist", from) : null;
            }

            string to = this.Services.Database.GetDatabaseName(type, this.toInstance);
            if (!this.Services.Database.DatabaseExists(this.connectionString, to))
            {
                return string.Format("Database {0} does not exist", to);
            }

            this.databases[name] = new[] { from, to };
            return null;
        }

        /// <summary>
        /// Adds the log event.
        /// </summary>
        /// <param name="message">The message.</param>
        private void AddLogEvent(string message)
        {
            logger.Info(message);
            this.events.Add(message);
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ConfirmCompareSettingsViewModel));
    }
}
