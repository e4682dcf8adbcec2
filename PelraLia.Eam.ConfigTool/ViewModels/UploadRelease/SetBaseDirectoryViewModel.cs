/*
 * Wizard step for the base install folder of a release upload. It loads the folder like the other
 * base-folder step and validates it through the file system service. On apply it creates the base
 * and releases folders on disk, then publishes the folder in a BaseDirectorySetEvent.
 */
using PelraLia.Eam.ConfigTool.Events.UploadRelease;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.UploadRelease
{
    public class SetBaseDirectoryViewModel : WizardScreenViewModel
    {
        #region CTOR

        public SetBaseDirectoryViewModel(IServices services)
            : base("Setup Base Directory", "In this step, please specify the base install folder for Advanced Mobile files.", services)
        {
            Initialize();
        }

        #endregion

        #region Properties

        private string baseDirectory;

        public string BaseDirectory
        {
            get { return baseDirectory; }
            set
            {
                baseDirectory = value;
                NotifyOfPropertyChange(() => BaseDirectory);
            }
        }

        private bool createDirectory;

        public bool CreateDirectory
        {
            get { return createDirectory; }
            set
            {
                createDirectory = value; 
                NotifyOfPropertyChange(() => CreateDirectory);
            }
        }

        #endregion

        #region Overrides
        
        public override void Initialize()
        {
            var settings = new UserSettings();
            BaseDirectory = settings.BaseDirectory;

            if (string.IsNullOrEmpty(BaseDirectory))
            {
                BaseDirectory = Services.FileSystem.GetDefaultBaseDirectory();
            }
        }

        public override string Validate()
        {
            var message = Services.FileSystem.ValidateBaseDirectory(BaseDirectory, CreateDirectory);
            // When CreateDirectory is checked and the service finds no problem, the method returns
            // an empty string instead of null, so any caller that tests the result for null sees a
            // value.
            if (createDirectory && message == null) message = string.Empty;

            return message;
        }

        public override void ApplyChanges()
        {
            // Both folders are created whether or not CreateDirectory is checked, and this happens
            // before the event, so listeners get a folder that has already been created.
            this.Services.FileSystem.CreateBaseDirectory(BaseDirectory);
            this.Services.FileSystem.CreateReleasesDirectory(BaseDirectory);
            Services.EventAggregator.Publish(new BaseDirectorySetEvent(new System.IO.DirectoryInfo(BaseDirectory)));
        }
        #endregion
    }
}
