/*
 * Code-behind for a WPF user control; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.UploadRelease
{
    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    public partial class StartView : UserControl
    {
        public StartView()
        {
            // Builds the elements declared in the matching markup.
            InitializeComponent();
        }
    }
}
