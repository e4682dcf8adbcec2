/*
 * Assembles the remove-instance wizard from four screens added in the order start, instance
 * selection, removal options and finish. That list order is the order in which the base wizard
 * holds them.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance {

	public class RemoveInstanceWizardViewModel : WizardViewModel {

		public RemoveInstanceWizardViewModel(IServices services, StartViewModel startViewModel, SelectInstanceViewModel selectInstanceViewModel, RemoveInstanceViewModel removeInstanceViewModel,
			FinishViewModel finishViewModel) :
			base("Remove Advanced Mobile Server Instance", services) {
			WizardScreenViewModels.Add(startViewModel);
			WizardScreenViewModels.Add(selectInstanceViewModel);
			WizardScreenViewModels.Add(removeInstanceViewModel);
			WizardScreenViewModels.Add(finishViewModel);
		}

	}
}
