/*
 * Lets the user choose the base install folder for the Advanced Mobile files, pre-filled from user
 * settings or from a default supplied by the file system service. Validate passes the path and the
 * create choice to the file system service. ApplyChanges assigns the folder to a UserSettings
 * instance, creates the base and releases folders, and publishes a BaseDirectorySetEvent carrying
 * the folder.
 */
using System;
using System.IO;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetBaseDirectoryViewModel : WizardScreenViewModel
    {
        private string baseDirectory;
        private bool createDirectory;

        public SetBaseDirectoryViewModel(IServices services)
            : base("Setup Base Directory",
                   "In this step, please specify the base install folder for Advanced Mobile files.",
                   services)
        {
            this.Initialize();

            return;
        }

        public string BaseDirectory
        {
            get
            {
                return this.baseDirectory;
            }
            set
            {
                this.baseDirectory = value;
                this.NotifyOfPropertyChange(() => this.BaseDirectory);

                return;
            }
        }

        public bool CreateDirectory
        {
            get
            {
                return this.createDirectory;
            }

            set
            {
                this.createDirectory = value;
                this.NotifyOfPropertyChange(() => this.CreateDirectory);

                return;
            }
        }

        public override void Initialize()
        {
            var userSettings = new UserSettings();
            this.BaseDirectory = userSettings.BaseDirectory;

            // A null or empty stored value falls back to the file system service's default folder.
            if (String.IsNullOrEmpty(this.BaseDirectory))
            {
                this.BaseDirectory = this.Services.FileSystem.GetDefaultBaseDirectory();
            }

            return;
        }

        public override string Validate()
        {
            var result = this.Services.FileSystem.ValidateBaseDirectory(this.BaseDirectory, this.CreateDirectory);

            // With CreateDirectory on, a passing null result becomes string.Empty. So this screen
            // returns null only when the folder is not to be created.
            if (this.createDirectory && result == null)
            {
                result = string.Empty;
            }

            return result;
        }

        public override void ApplyChanges()
        {
            var userSettings = new UserSettings();
            userSettings.BaseDirectory = this.BaseDirectory;

            // The base folder is created before the releases folder, and both calls take the same
            // base path.
            this.Services.FileSystem.CreateBaseDirectory(this.BaseDirectory);
            this.Services.FileSystem.CreateReleasesDirectory(this.BaseDirectory);

            // The event carries a new DirectoryInfo built from the same BaseDirectory string used
            // above.
            this.Services.EventAggregator.Publish(new BaseDirectorySetEvent(new DirectoryInfo(this.BaseDirectory)));

            return;
        }
    }
}
