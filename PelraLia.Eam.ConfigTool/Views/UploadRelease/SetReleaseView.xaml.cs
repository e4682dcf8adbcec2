/*
 * WPF user control code-behind with no logic beyond building itself from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.UploadRelease
{
    /// <summary>
    /// Interaction logic for SetReleaseView.xaml
    /// </summary>
    public partial class SetReleaseView : UserControl
    {
        public SetReleaseView()
        {
            // Loads the markup into the control's visual tree and bindings.
            InitializeComponent();
        }
    }
}
