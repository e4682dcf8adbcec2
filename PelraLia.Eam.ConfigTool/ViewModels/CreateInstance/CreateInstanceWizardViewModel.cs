/*
 * Assembles the wizard that creates a new server instance by handing the base wizard its title and
 * registering eleven step screens, each supplied through the constructor. The wizard's Initialize
 * is not called here, so it has to run after construction, once the screen list is filled.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class CreateInstanceWizardViewModel : WizardViewModel
    {
        public CreateInstanceWizardViewModel(
            IServices services,
            StartViewModel startViewModel,
            SetBaseDirectoryViewModel setBaseDirectoryViewModel,
            SetReleaseViewModel setReleaseViewModel,
            SetInstanceNameViewModel setInstanceNameViewModel,
            SetServiceAccountViewModel setServiceAccountViewModel,
            SetAppPoolViewModel setAppPoolViewModel,
            SetApplicationsViewModel setApplicationsViewModel,
            SetDatabaseViewModel setDatabaseViewModel,
            SetWebConfigsViewModel setWebConfigsViewModel,
            SetScheduledTaskViewModel setScheduledTaskViewModel,
            FinishViewModel finishViewModel)
            : base("Create Advanced Mobile Server Instance", services)
        {
            // The order of these calls is the page order and the order in which each screen's
            // ApplyChanges runs. The instance name step therefore applies before the web.config
            // step, which reacts to the InstanceNameSetEvent it publishes.
            this.WizardScreenViewModels.Add(startViewModel);
            this.WizardScreenViewModels.Add(setBaseDirectoryViewModel);
            this.WizardScreenViewModels.Add(setReleaseViewModel);
            this.WizardScreenViewModels.Add(setInstanceNameViewModel);
            this.WizardScreenViewModels.Add(setServiceAccountViewModel);
            this.WizardScreenViewModels.Add(setAppPoolViewModel);
            this.WizardScreenViewModels.Add(setApplicationsViewModel);
            this.WizardScreenViewModels.Add(setDatabaseViewModel);
            this.WizardScreenViewModels.Add(setWebConfigsViewModel);
            this.WizardScreenViewModels.Add(setScheduledTaskViewModel);
            this.WizardScreenViewModels.Add(finishViewModel);

            return;
        }
    }
}
