/*
 * Code-behind for the create-instance applications view; the constructor only loads its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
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
