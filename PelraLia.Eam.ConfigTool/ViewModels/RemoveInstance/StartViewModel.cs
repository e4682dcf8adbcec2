/*
 * Opening screen of the remove-instance wizard: it holds only a title and a description, keeps no
 * state, always validates and applies nothing.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance {
	public class StartViewModel : WizardScreenViewModel {

		public StartViewModel(IServices services) 
			: base("Start", "This wizard will guide you through the steps to remove an instance of Advanced Mobile.", services) {
			Initialize();
		}

		public override void Initialize() { }

		public override string Validate() { return null; }

		public override void ApplyChanges() { }
	}
}
