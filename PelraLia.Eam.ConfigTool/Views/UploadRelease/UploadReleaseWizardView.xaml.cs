/*
 * Code-behind for a WPF top-level window whose constructor does nothing except load its XAML
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.UploadRelease
{
    /// <summary>
    /// Interaction logic for UploadReleaseWizardView.xaml
    /// </summary>
    public partial class UploadReleaseWizardView : Window
    {
        public UploadReleaseWizardView()
        {
            // The window has no declared content or bindings until this call completes.
            InitializeComponent();
        }
    }
}
