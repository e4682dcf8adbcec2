/*
 * Collects a base connection string and two instance names from a CopySettingsEvent, then copies
 * settings from one instance's databases and files to the other's. Validate turns the instance
 * names into source and destination database names, checks that they exist on the server and
 * records whether the work and inventory databases take part. ApplyChanges then follows the copy
 * settings XML: it copies tables for each database, then copies files between the two instances'
 * site folders. Each step is logged, and the lines are published as a CopySettingsResultsEvent.
 * The calls must come in order: Handle, then Validate, then ApplyChanges, because ApplyChanges
 * reads the names and flags that Validate stores.
 */
namespace PelraLia.Eam.ConfigTool.ViewModels.CopySettings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    using Caliburn.Micro;

    using PelraLia.Eam.ConfigTool.Events.CopySettings;
    using PelraLia.Eam.ConfigTool.Models;
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    using log4net;

    /// <summary>
    /// The view model for the confirm copy settings step.
    /// </summary>
    public class ConfirmCopySettingsViewModel : WizardScreenViewModel, IHandle<CopySettingsEvent>
    {
        /// <summary>
        /// Raises a property-change notification on each set so the bound confirmation text
        /// refreshes; Handle is what sets it.
        /// </summary>
        public string ConfirmCopy
        {
            get
            {
                return this.confirmCopy;
            }

            set
            {
                this.confirmCopy = value;
                this.NotifyOfPropertyChange(() => this.ConfirmCopy);
            }
        }

        /// <summary>
        /// These stay empty until Handle and Validate fill them; an empty instance name means the
        /// unsuffixed default database names are used.
        /// </summary>
        private string fromInstance = string.Empty;
        private string toInstance = string.Empty;
        private string confirmCopy = string.Empty;
        private string fromCoreDatabase = string.Empty;
        private string toCoreDatabase = string.Empty;
        private string fromWorkDatabase = string.Empty;
        private string toWorkDatabase = string.Empty;
        private string fromInventoryDatabase = string.Empty;
        private string toInventoryDatabase = string.Empty;
        private string connectionString = string.Empty;

        /// <summary>
        /// Base database name, an underscore, then the instance name; e.g. base name "X" and
        /// instance "B" give "X_B".
        /// </summary>
        const string fmtInstance = "{0}_{1}";

        /// <summary>
        /// Created fresh in each ApplyChanges call; AddLogEvent appends to it, so logging before
        /// ApplyChanges has no list to write to.
        /// </summary>
        private List<string> events;

        /// <summary>
        /// Set by Validate: true only when the source work database exists, which decides whether
        /// it is checked on the destination and copied.
        /// </summary>
        private bool hasWOM;

        private bool hasInv;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfirmCopySettingsViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public ConfirmCopySettingsViewModel(IServices services)
                : base("Copy Instance Settings", "This step confirms the instances of the Advanced Mobile Server to copy settings from/to.", services)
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
        /// Validates the user's input
        /// </summary>
        /// <returns>A string containing the validation error message; otherwise null</returns>
        public override string Validate()
        {
            string error = null;

            // Check source dbs
            if (this.fromInstance == string.Empty)
            {
                // No source instance name, so the default database names are used as they are.
                this.fromCoreDatabase = this.Services.Settings.AMCoreDatabaseName;
                this.fromWorkDatabase = this.Services.Settings.AMWorkDatabaseName;
                this.fromInventoryDatabase = this.Services.Settings.AMInventoryDatabaseName;
            }
            else
            {
                this.fromCoreDatabase = string.Format(fmtInstance, this.Services.Settings.AMCoreDatabaseName, this.fromInstance);
                this.fromWorkDatabase = string.Format(fmtInstance, this.Services.Settings.AMWorkDatabaseName, this.fromInstance);
                this.fromInventoryDatabase = string.Format(fmtInstance, this.Services.Settings.AMInventoryDatabaseName, this.fromInstance);
            }

            // The source core database is required; if it is missing, validation stops here with
            // that message.
            error = CheckDatabase(this.fromCoreDatabase);
            if (error != null)
            {
                return error;
            }

            // A missing source work or inventory database is not an error; it only turns that
            // database off for the rest of validation and the copy.
            hasWOM = CheckDatabase(this.fromWorkDatabase) == null;
            hasInv = CheckDatabase(this.fromInventoryDatabase) == null;

            // Check destination dbs
            if (this.toInstance == string.Empty)
            {
                this.toCoreDatabase = this.Services.Settings.AMCoreDatabaseName;
                this.toWorkDatabase = this.Services.Settings.AMWorkDatabaseName;
                this.toInventoryDatabase = this.Services.Settings.AMInventoryDatabaseName;
            }
            else
            {
                this.toCoreDatabase = string.Format(fmtInstance, this.Services.Settings.AMCoreDatabaseName, this.toInstance);
                this.toWorkDatabase = string.Format(fmtInstance, this.Services.Settings.AMWorkDatabaseName, this.toInstance);
                this.toInventoryDatabase = string.Format(fmtInstance, this.Services.Settings.AMInventoryDatabaseName, this.toInstance);
            }

            // The destination core database is always required, just like the source.
            error = CheckDatabase(this.toCoreDatabase);
            if (error != null)
            {
                return error;
            }

            // A missing destination database only fails validation when the source has one; e.g.
            // with no source work database hasWOM is false and this error is ignored.
            error = CheckDatabase(this.toWorkDatabase);
            if (error != null && hasWOM)
            {
                return error;
            }

            error = CheckDatabase(this.toInventoryDatabase);
            if (error != null && hasInv)
            {
                return error;
            }

            // Null tells the wizard that every required database was found.
            return null;
        }

        /// <summary>
        /// Apply's the user's changes
        /// </summary>
        public override void ApplyChanges()
        {
            // Build the event log and return it to the parent as a list of strings
            this.events = new List<string>();

            // The XML drives the whole copy: database elements with a name, an optional
            // deleteSequence and table children carrying name, mode and optional exclude; then
            // file elements carrying a mask.
            XDocument doc = this.Services.FileSystem.GetCopySettings();

            var databases = doc.Descendants("database");

            // Step 1, copy databases
            foreach (var db in databases)
            {
                string from = string.Empty;
                string to = string.Empty;

                // The name attribute chooses which pair of names resolved by Validate is used; any
                // other name throws, which ends ApplyChanges before any files are copied or
                // results published.
                switch (db.Attribute("name").Value)
                {
                    case "PELVAREX_AM_CORE":
                        from = this.fromCoreDatabase;
                        to = this.toCoreDatabase;
                        break;
                    case "PELVAREX_AM_WOM":
                        if (!hasWOM)
                        {
                            // This continue belongs to the foreach, so this database entry is
                            // skipped with no log line.
                            continue;
                        }
                        else
                        {
                            from = this.fromWorkDatabase;
                            to = this.toWorkDatabase;
                        }
                        break;
                    case "PELVAREX_AM_INVENTORY":
                        if (!hasInv)
                        {
                            continue;
                        }
                        else
                        {
                            from = this.fromInventoryDatabase;
                            to = this.toInventoryDatabase;
                        }
                        break;
                    default:
                        throw new Exception(string.Format("Unknown database specification in copysettings.xml {0}", db.Attribute("name").Value));
                }

                // Both databases are checked again; if either is missing, this database's tables
                // are skipped silently.
                if (this.Services.Database.DatabaseExists(connectionString, from) && this.Services.Database.DatabaseExists(connectionString, to))
                {
                    // Each side's connection string is the base string with its catalog appended.
                    var fromConnectionString = connectionString + string.Format(";Initial Catalog={0}", from);
                    var toConnectionString = connectionString + string.Format(";Initial Catalog={0}", to);

                    AddLogEvent("Performing pre-copy operation");

                    // When present, a comma-separated list handed to PreCopy on the destination
                    // before any table is copied; Split does not trim spaces around entries.
                    var deleteSeq = db.Attribute("deleteSequence");
                    if (deleteSeq != null)
                    {
                        var sequence = deleteSeq.Value.Split(new char[] { ',' }).ToList();
                        this.Services.Database.PreCopy(toConnectionString, sequence);
                    }

                    AddLogEvent(string.Format("Copying tables from {0} to {1}", from, to));
                    var tables = db.Descendants("table");
                    foreach (var table in tables)
                    {
                        var tableName = table.Attribute("name").Value;
                        var tableMode = table.Attribute("mode").Value;

                        // The default is Merge; only the exact lowercase values "replace" and
                        // "update" change it, so any other value, "merge" included, means Merge.
                        Mode mode = Mode.Merge;
                        switch (tableMode)
                        {
                            case "replace":
                                mode = Mode.Replace;
                                break;
                            case "update":
                                mode = Mode.Update;
                                break;
                        }

                        AddLogEvent(string.Format("    {0} ({1})", tableName, mode));

                        // An empty list when the table has no exclude attribute; otherwise its
                        // comma-separated entries, untrimmed.
                        var excludeList = new List<string>();
                        if (table.Attribute("exclude") != null)
                        {
                            excludeList.AddRange(table.Attribute("exclude").Value.Split(new char[] { ',' }));
                        }

                        this.Services.Database.CopySettings(fromConnectionString, toConnectionString, tableName, excludeList, mode);
                    }
                }
            }

            // Step 2, copy files
            var fromSiteVDPath = this.Services.Iis.GetVirtualDirectory(this.Services.Settings.DefaultWebSiteName,
                this.Services.Iis.GetApplicationName(AMModuleType.Core, this.fromInstance)).Parent;
            // Each side's file root is the parent folder of that instance's core application
            // virtual directory in the default web site.
            var toSiteVDPath = this.Services.Iis.GetVirtualDirectory(this.Services.Settings.DefaultWebSiteName,
                this.Services.Iis.GetApplicationName(AMModuleType.Core, this.toInstance)).Parent;

            AddLogEvent(string.Format("Copying files from {0}", fromSiteVDPath.FullName));
            AddLogEvent(string.Format("to {0}", toSiteVDPath.FullName));

            // Runs once the database step finishes, whether or not any tables were copied; each
            // mask is applied from the source folder to the destination folder.
            var files = doc.Descendants("file");
            foreach (var file in files)
            {
                var mask = file.Attribute("mask").Value;
                AddLogEvent(string.Format("    Copying {0}", file.Attribute("mask").Value));
                this.Services.FileSystem.CopyFiles(fromSiteVDPath.FullName, toSiteVDPath.FullName, mask);
            }

            // The copy wizard's finish step handles this event and shows the collected lines
            // joined by newlines.
            this.Services.EventAggregator.Publish(new CopySettingsResultsEvent(this.events));
        }

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="message">The message.</param>
        public void Handle(CopySettingsEvent message)
        {
            // Expect in the list connectionString, fromInstance, toInstance
            if (message.Data.Count != 3)
            {
                // Data must hold exactly three entries, in order: the base connection string, the
                // source instance, then the destination instance.
                throw new Exception("Invalid number of data members in CopySettingsEvent");
            }

            this.connectionString = message.Data[0];
            this.fromInstance = message.Data[1];
            this.toInstance = message.Data[2];

            // Builds the confirmation text from the two raw names; an empty name, meaning the
            // default instance, shows up as blank.
            this.ConfirmCopy = string.Format("Please confirm copying settings from instance {0} to {1}", this.fromInstance, this.toInstance);
        }

        /// <summary>
        /// Checks the database.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>An error message if the database does not exist; otherwise null</returns>
        private string CheckDatabase(string databaseName)
        {
            // Existence is checked against the base connection string held from Handle, so Handle
            // must run first.
            if (!this.Services.Database.DatabaseExists(this.connectionString, databaseName))
            {
                return string.Format("Database {0} does not exist", databaseName);
            }
            return null;
        }

        /// <summary>
        /// Adds the log event.
        /// </summary>
        /// <param name="message">The message.</param>
        private void AddLogEvent(string message)
        {
            // Each message goes both to the log4net logger and to the list that is later
            // published.
            logger.Info(message);
            this.events.Add(message);
        }

        /// <summary>
        /// The logger.
        /// </summary>
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ConfirmCopySettingsViewModel));
    }
}
