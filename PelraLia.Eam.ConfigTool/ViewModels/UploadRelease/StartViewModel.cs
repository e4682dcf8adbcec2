/*
 * Opening page of the upload-release wizard, which only shows its title and description. It keeps
 * no state: Initialize and ApplyChanges are empty, and Validate returns null, so the page asks for
 * no input.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.UploadRelease
{
    public class StartViewModel : WizardScreenViewModel
    {
        #region CTOR

        public StartViewModel(IServices services) 
            : base("Start", "This wizard will guide you through the steps to upload a new Advanced Mobile release .zip", services)
        {
            Initialize();
        }

        #endregion

        #region Overrides
        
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
        #endregion
    }
}
