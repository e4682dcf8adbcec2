/*
 * Last page of the upload-release wizard, which only confirms that the upload finished. It keeps
 * no state, so Initialize and ApplyChanges do nothing and Validate returns null to report no
 * error.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.UploadRelease
{
    public class FinishViewModel : WizardScreenViewModel
    {
        #region CTOR

        public FinishViewModel(IServices services)
            : base("Finish", "Advanced Mobile Release has been uploaded!", services)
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
