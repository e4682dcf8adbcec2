/*
 * Opening screen of the copy-settings wizard that only shows its title and description: Initialize
 * and ApplyChanges do nothing, and Validate always returns null, so nothing on this screen stops
 * the user from moving on.
 */
using Ninject;
using Caliburn.Micro;
using log4net;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using PelraLia.Eam.ConfigTool.Services;

namespace PelraLia.Eam.ConfigTool.ViewModels.CopySettings
{
    public class StartViewModel : WizardScreenViewModel
    {
        public StartViewModel(IServices services)
            : base("Start", "This wizard will guide you through the steps to copy settings from one instance of Advanced Mobile to another.", services)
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
