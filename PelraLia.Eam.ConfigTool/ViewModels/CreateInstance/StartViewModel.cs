/*
 * Opening wizard screen that collects nothing. Initialize and ApplyChanges do nothing, and
 * Validate reports no error, so the screen only shows its title and description.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class StartViewModel : WizardScreenViewModel
    {
        public StartViewModel(IServices services)
            : base("Start",
                   "This wizard will guide you through the steps to create a new instance of Advanced Mobile.",
                   services)
        {
            this.Initialize();

            return;
        }

        public override void Initialize()
        {
            return;
        }

        /// <summary>
        /// A null result means there is no validation error.
        /// </summary>
        public override string Validate()
        {
            return null;
        }

        public override void ApplyChanges()
        {
            return;
        }
    }
}
