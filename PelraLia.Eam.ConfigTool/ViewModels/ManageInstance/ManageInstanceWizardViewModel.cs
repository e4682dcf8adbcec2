/*
 * Sets up the instance-management wizard: the base class gets a fixed title and the services, and
 * three injected screen view models are added to its screen list.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using log4net;
using Ninject;

namespace PelraLia.Eam.ConfigTool.ViewModels.ManageInstance
{
    public class ManageInstanceWizardViewModel : WizardViewModel
    {
        public ManageInstanceWizardViewModel(IServices services, StartViewModel startViewModel, SelectInstanceViewModel selectInstanceViewModel, SetSSLStateViewModel setSSLStateViewModel)
            : base("Manage Advanced Mobile Server Instance", services)
        {
            // The order of these Add calls sets each screen's position in the list.
            this.WizardScreenViewModels.Add(startViewModel);
            this.WizardScreenViewModels.Add(selectInstanceViewModel);
            this.WizardScreenViewModels.Add(setSSLStateViewModel);
        }
    }
}
