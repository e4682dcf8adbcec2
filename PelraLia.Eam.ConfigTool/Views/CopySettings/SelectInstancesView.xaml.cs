/*
 * Code-behind for the copy-settings page that selects instances, and it adds no behaviour beyond
 * loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;

namespace PelraLia.Eam.ConfigTool.Views.CopySettings
{
    /// <summary>
    /// Interaction logic for SelectInstancesView.xaml
    /// </summary>
    public partial class SelectInstancesView : UserControl
    {
        public SelectInstancesView()
        {
            InitializeComponent();
        }
    }
}
