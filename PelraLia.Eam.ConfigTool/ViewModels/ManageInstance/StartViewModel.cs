/*
 * Opening step of the manage-instance wizard: it shows a title and description, initializes
 * nothing, always passes validation by returning null, and applies no changes.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;
using Ninject;

namespace PelraLia.Eam.ConfigTool.ViewModels.ManageInstance
{
    public class StartViewModel : WizardScreenViewModel
    {
        public StartViewModel(IServices services)
            : base("Start", "This wizard will guide you through the steps to manage an instance of Advanced Mobile.", services)
        {
            this.Initialize();
        }

        public override void Initialize()
        {
        }

        public override string Validate()
        {
            return null;
        }

        public override void ApplyChanges()
        {
        }
    }
}
