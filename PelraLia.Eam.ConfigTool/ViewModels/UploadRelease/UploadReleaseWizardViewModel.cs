/*
 * Builds the upload-release wizard by giving it a title and adding its four injected pages to
 * WizardScreenViewModels in this order: start, base directory selection, release zip, finish.
 * Reordering the Add calls changes the order of that list.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.UploadRelease
{
    public class UploadReleaseWizardViewModel : WizardViewModel
    {
        #region CTOR

        public UploadReleaseWizardViewModel(IServices services, StartViewModel startViewModel, 
            SetBaseDirectoryViewModel setBaseDirectoryViewModel, SetReleaseViewModel setReleaseViewModel,
            FinishViewModel finishViewModel)
            : base("Upload Advanced Mobile Release", services)
        {
            WizardScreenViewModels.Add(startViewModel);
            WizardScreenViewModels.Add(setBaseDirectoryViewModel);
            WizardScreenViewModels.Add(setReleaseViewModel);
            WizardScreenViewModels.Add(finishViewModel);
        }
        #endregion
    }
}
