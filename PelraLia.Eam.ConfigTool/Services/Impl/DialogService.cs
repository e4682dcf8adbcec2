/*
 * Wraps WPF message boxes and the Win32 open-file dialog behind IDialogService, so callers can
 * show alerts and pick a release .zip without touching UI types. Both alert methods go through
 * ShowMessageBox and show only an OK button.
 */
using Microsoft.Win32;
using System.Windows;
using Caliburn.Micro;
using System.IO;
namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    public class DialogService : IDialogService
    {
        #region IDialogService Members
        private IWindowManager WindowManager { get; set; }
        public DialogService(IWindowManager windowManager)
        {
            this.WindowManager = windowManager;
        }

        public void AlertInformation(string text, string caption)
        {
            this.ShowMessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, MessageBoxOptions.None);
        }

        public void AlertError(string text, string caption)
        {
            this.ShowMessageBox(text, caption, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, MessageBoxOptions.None);
        }

        public FileInfo SelectReleaseZip()
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.DefaultExt = ".zip";
            dlg.Filter = ".zip files (.zip)|*.zip";
            dlg.Multiselect = false;
            dlg.Title ="Select Advanced Mobile release .zip";
            // The dialog result is ignored. A cancel is detected afterwards through FileName,
            // which stays empty when nothing was picked.
            dlg.ShowDialog();
            if (dlg.FileName != null && !dlg.FileName.IsNullOrWhiteSpace())
            {
                return new FileInfo(dlg.FileName);
            } else {
				// Null tells the caller that no file was chosen.
				return null;
			}
        }
        #endregion

        /// <summary>
        /// Both alerts funnel through here. The MessageBoxResult is returned, but both callers
        /// discard it.
        /// </summary>
        private MessageBoxResult ShowMessageBox(string text, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
        {
			return MessageBox.Show(text, caption, button, icon, defaultResult, options);
        }
    }
}
