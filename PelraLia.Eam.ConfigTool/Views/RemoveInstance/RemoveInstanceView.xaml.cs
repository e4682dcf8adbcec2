/*
 * Code-behind for the remove-instance page, and it adds no behaviour beyond loading its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;

namespace PelraLia.Eam.ConfigTool.Views.RemoveInstance
{
    /// <summary>
    /// Interaction logic for RemoveInstanceView.xaml
    /// </summary>
    public partial class RemoveInstanceView : UserControl
    {
        public RemoveInstanceView()
        {
            InitializeComponent();
        }
    }
}
