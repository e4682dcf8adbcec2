/*
 * Code-behind for the set-default-instance page that sets applications, and it only loads its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.SetDefaultInstance
{
    /// <summary>
    /// Interaction logic for SetApplicationsView.xaml
    /// </summary>
    public partial class SetApplicationsView : UserControl
    {
        public SetApplicationsView()
        {
            InitializeComponent();
        }
    }
}
