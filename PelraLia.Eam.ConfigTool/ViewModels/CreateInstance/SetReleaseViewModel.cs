/*
 * Wizard step that lists the release directories under a base directory and lets the user pick one
 * for a new instance. A BaseDirectorySetEvent delivered through Caliburn.Micro's IHandle fills the
 * list and preselects its first entry. Validate then holds the step until a release exists and one
 * is chosen, and ApplyChanges publishes the choice as a ReleaseDirectorySetEvent.
 */
using System.IO;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetReleaseViewModel : WizardScreenViewModel, IHandle<BaseDirectorySetEvent>
    {
        #region CTOR

        public SetReleaseViewModel(IServices services)
            : base("Select Release", "This step allows you to select which release to use for the new instance.", services)
        {
            Initialize();
        }

        #endregion

        #region Properties

        private DirectoryInfo baseDirectory;

        public DirectoryInfo BaseDirectory
        {
            get { return baseDirectory; }
            set
            {
                baseDirectory = value;
                NotifyOfPropertyChange(() => BaseDirectory);
            }
        }

        private BindableCollection<DirectoryInfo> releaseDirectories;

        public BindableCollection<DirectoryInfo> ReleaseDirectories
        {
            get { return releaseDirectories; }
            set
            {
                releaseDirectories = value;
                NotifyOfPropertyChange(() => ReleaseDirectories);
            }
        }
        private DirectoryInfo selectedReleaseDirectory;

        public DirectoryInfo SelectedReleaseDirectory
        {
            get { return selectedReleaseDirectory; }
            set
            {
                selectedReleaseDirectory = value;
                NotifyOfPropertyChange(() => SelectedReleaseDirectory);
            }
        }

        #endregion

        #region Overrides
        
        public override void Initialize()
        {
            BaseDirectory = null;
            // A fresh empty collection rather than null, so Handle can call Clear and AddRange on
            // it without a null check.
            ReleaseDirectories = new BindableCollection<DirectoryInfo>();
            SelectedReleaseDirectory = null;            
        }

        public override string Validate()
        {
            // The empty-list check comes first, so with no releases the user is told to upload one
            // instead of being asked to select one.
            if (ReleaseDirectories == null || ReleaseDirectories.Count == 0)
                return "No release directories exist, please upload a release before attempting to create an instance.";

            if (SelectedReleaseDirectory == null)
                return "Please select a release to use for this instance.";

            return null;
        }

        public override void ApplyChanges()
        {
            // Any handler of ReleaseDirectorySetEvent receives the directory chosen on this page.
            Services.EventAggregator.Publish(new ReleaseDirectorySetEvent(SelectedReleaseDirectory));
        }
        #endregion

        public void Handle(BaseDirectorySetEvent message)
        {
            this.BaseDirectory = message.Data;

            // Clearing before adding means choosing a different base directory replaces the list
            // instead of appending to it.
            this.ReleaseDirectories.Clear();
            ReleaseDirectories.AddRange(this.Services.FileSystem.GetReleaseDirectories(this.BaseDirectory));

            // Preselects the first release, or null when none were found; Validate then reports
            // that case as no release directories.
            this.SelectedReleaseDirectory = this.ReleaseDirectories.FirstOrDefault();
        }
    }
}
