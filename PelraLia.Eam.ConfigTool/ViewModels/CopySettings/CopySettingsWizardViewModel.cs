namespace PelraLia.Eam.ConfigTool.ViewModels.CopySettings
{
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    using Caliburn.Micro;

    /// <summary>
    /// The view model for the copy settings wizard.
    /// </summary>
    public class CopySettingsWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CopySettingsWizardViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="startViewModel">The start view model.</param>
        /// <param name="selectInstancesViewModel">The select instances view model.</param>
        /// <param name="confirmCopySettingsViewModel">The confirm copy settings view model.</param>
        /// <param name="finishViewModel">The finish view model.</param>
        public CopySettingsWizardViewModel(
            IServices services,
            StartViewModel startViewModel,
            SelectInstancesViewModel selectInstancesViewModel,
            ConfirmCopySettingsViewModel confirmCopySettingsViewModel,
            FinishViewModel finishViewModel)
            : base("Manage Advanced Mobile Server Instance", services)
        {
            this.WizardScreenViewModels.Add(startViewModel);
            this.WizardScreenViewModels.Add(selectInstancesViewModel);
            this.WizardScreenViewModels.Add(confirmCopySettingsViewModel);
            this.WizardScreenViewModels.Add(finishViewModel);
        }
    }
}
