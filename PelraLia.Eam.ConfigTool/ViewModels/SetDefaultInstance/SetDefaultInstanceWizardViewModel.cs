/*
 * Builds the wizard that sets the default Advanced Mobile Server instance by supplying a title and
 * five screen view models to the base wizard, added to WizardScreenViewModels in this order:
 * start, base directory, instance, applications, finish.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance
{
	public class SetDefaultInstanceWizardViewModel : WizardViewModel
	{
		public SetDefaultInstanceWizardViewModel(IServices services, StartViewModel startViewModel, SetBaseDirectoryViewModel setBaseDirectoryViewModel,
			SetInstanceViewModel setInstanceViewModel, SetApplicationsViewModel setApplicationsViewModel, FinishViewModel finishViewModel)
			: base("Set Default Advanced Mobile Server Instance", services)
		{
			WizardScreenViewModels.Add(startViewModel);
			WizardScreenViewModels.Add(setBaseDirectoryViewModel);
			WizardScreenViewModels.Add(setInstanceViewModel);
			WizardScreenViewModels.Add(setApplicationsViewModel);
			WizardScreenViewModels.Add(finishViewModel);
		}
	}
}
