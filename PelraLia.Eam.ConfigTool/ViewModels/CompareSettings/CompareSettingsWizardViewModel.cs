namespace PelraLia.Eam.ConfigTool.ViewModels.CompareSettings
{
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    /// <summary>
    /// The view model for the compare settings wizard.
    /// </summary>
    public class CompareSettingsWizardViewModel : WizardViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompareSettingsWizardViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="startViewModel">The start view model.</param>
        /// <param name="selectInstancesViewModel">The select instances view model.</param>
        /// <param name="confirmCompareSettingsViewModel">The confirm compare settings view model.</param>
        /// <param name="finishViewModel">The finish view model.</param>
        public CompareSettingsWizardViewModel(
            IServices services,
            StartViewModel startViewModel,
            SelectInstancesViewModel selectInstancesViewModel,
            ConfirmCompareSettingsViewModel confirmCompareSettingsViewModel,
            FinishViewModel finishViewModel)
            : base("Compare Advanced Mobile Server Instance Settings", services)
        {
            this.WizardScreenViewModels.Add(startViewModel);
            this.WizardScreenViewModels.Add(selectInstancesViewModel);
            this.WizardScreenViewModels.Add(confirmCompareSettingsViewModel);
            this.WizardScreenViewModels.Add(finishViewModel);
        }
    }
}
