/*
 * WPF user control code-behind; its only work is loading the declared XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.UploadRelease
{
    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView : UserControl
    {
        public FinishView()
        {
            // Creates the elements declared in the matching markup file.
            InitializeComponent();
        }
    }
}
