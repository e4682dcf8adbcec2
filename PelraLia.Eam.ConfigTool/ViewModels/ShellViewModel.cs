/*
 * Main window view model that holds the tool's top-level commands. Its constructor receives one
 * wizard view model per task, and it keeps each one for reuse. Each wizard command re-initializes
 * its wizard and shows it as a dialog through the window manager, so every opening starts from
 * reset state. On activation it checks that the process runs as a Windows administrator and exits
 * the process if it does not. The other commands show an unsupported-feature error, launch IIS
 * Manager, or open the tool's log or config file in a text editor.
 */
using System;
using System.Security.Principal;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.CompareSettings;
using PelraLia.Eam.ConfigTool.ViewModels.CopySettings;
using PelraLia.Eam.ConfigTool.ViewModels.CreateInstance;
using PelraLia.Eam.ConfigTool.ViewModels.ManageInstance;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance;
using PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance;
using PelraLia.Eam.ConfigTool.ViewModels.UploadRelease;
using log4net;

namespace PelraLia.Eam.ConfigTool.ViewModels
{
    public class ShellViewModel : ScreenViewModel
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ShellViewModel));

        private string version;

        /// <summary>
        /// Shared services that give access to dialogs, the window manager, process launching and
        /// settings.
        /// </summary>
        private IServices Services { get; set; }

        private UploadReleaseWizardViewModel UploadReleaseWizardViewModel { get; set; }

        private CreateInstanceWizardViewModel CreateInstanceWizardViewModel { get; set; }

        private ManageInstanceWizardViewModel ManageInstanceWizardViewModel { get; set; }

        private RemoveInstanceWizardViewModel RemoveInstanceWizardViewModel { get; set; }

        private SetDefaultInstanceWizardViewModel SetDefaultInstanceWizardViewModel { get; set; }

        private CopySettingsWizardViewModel CopySettingsWizardViewModel { get; set; }

        private CompareSettingsWizardViewModel CompareSettingsWizardViewModel { get; set; }

        public string Version
        {
            get { return this.version; }
            set { this.version = value; NotifyOfPropertyChange(() => Version); }
        }

        /// <summary>
        /// The wizards are passed in rather than built here, and each is held and reused across
        /// openings rather than recreated.
        /// </summary>
        public ShellViewModel(
            IServices services, 
            UploadReleaseWizardViewModel uploadReleaseWizardViewModel,
            CreateInstanceWizardViewModel createInstanceWizardViewModel,
            ManageInstanceWizardViewModel manageInstanceWizardViewModel,
            RemoveInstanceWizardViewModel removeInstanceWizardViewModel,
            CopySettingsWizardViewModel copySettingsWizardViewModel,
            CompareSettingsWizardViewModel compareSettingsWizardViewModel,
            SetDefaultInstanceWizardViewModel setDefaultInstanceWizardViewModel)
            : base("Advanced Mobile Server Config Tool")
        {
            this.Services = services;
            this.UploadReleaseWizardViewModel = uploadReleaseWizardViewModel;
            this.CreateInstanceWizardViewModel = createInstanceWizardViewModel;
            this.ManageInstanceWizardViewModel = manageInstanceWizardViewModel;
            this.RemoveInstanceWizardViewModel = removeInstanceWizardViewModel;
            this.CopySettingsWizardViewModel = copySettingsWizardViewModel;
            this.CompareSettingsWizardViewModel = compareSettingsWizardViewModel;
            this.SetDefaultInstanceWizardViewModel = setDefaultInstanceWizardViewModel;
            
            Version = string.Format("Version: {0}", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString());
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            // The privilege check runs on every activation, not only the first.
            CheckAdministratorPrivileges();
        }

        private void CheckAdministratorPrivileges()
        {
            // Wraps the current Windows identity in a principal so that membership in the built-in
            // Administrators role can be tested.
            var windowsIdentity = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (!windowsIdentity.IsInRole(WindowsBuiltInRole.Administrator))
            {
                Services.Dialog.AlertError("This application requires Administrator privileges.  The application will now exit - please re-run the tool as an Administrator.", "Privilege Error");
                // Ends the whole process with exit code 1 once the alert call returns, so none of
                // the commands below can run.
                Environment.Exit(1);
            }
        }
        
        public void UploadRelease()
        {
            // Initialize comes before ShowDialog to reset the reused wizard, so values from an
            // earlier run do not carry over; the other wizard commands follow the same order.
            this.UploadReleaseWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(UploadReleaseWizardViewModel);
        }

        public void CreateInstance()
        {
            this.CreateInstanceWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(CreateInstanceWizardViewModel);
        }

        public void RemoveInstance()
        {
            this.RemoveInstanceWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(this.RemoveInstanceWizardViewModel);
        }
        
        public void CopySettings()
        {
            this.CopySettingsWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(this.CopySettingsWizardViewModel);
        }

        public void CompareSettings()
        {
            this.CompareSettingsWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(this.CompareSettingsWizardViewModel);
        }

        public void SetDefaultInstance()
        {
            this.SetDefaultInstanceWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(this.SetDefaultInstanceWizardViewModel);
        }

        public void ManageInstance()
        {
            this.ManageInstanceWizardViewModel.Initialize();
            Services.WindowManager.ShowDialog(this.ManageInstanceWizardViewModel);
        }

        public void UploadInstallers()
        {
            // Reports the feature as unsupported and uploads nothing.
            Services.Dialog.AlertError("Cannot upload new installers in this version.", "Unsupported Feature");
        }

        public void LaunchIisManager()
        {
            Services.Process.LaunchIisManager();
        }

        public void OpenLogFile()
        {
            // Only launches the editor on the path taken from settings; the file is not read or
            // checked here.
            Services.Process.LaunchTextEditor(Services.Settings.ConfigToolLogFileName);
        }

        public void OpenConfigFile()
        {
            Services.Process.LaunchTextEditor(Services.Settings.ConfigToolConfigFileName);
        }
    }
}
