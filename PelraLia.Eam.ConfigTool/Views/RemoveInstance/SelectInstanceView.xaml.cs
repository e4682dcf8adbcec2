/*
 * Code-behind for the remove-instance page that selects an instance, and it only loads its markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace PelraLia.Eam.ConfigTool.Views.RemoveInstance
{
    /// <summary>
    /// Interaction logic for SelectInstanceView.xaml
    /// </summary>
    public partial class SelectInstanceView : UserControl
    {
        public SelectInstanceView()
        {
            InitializeComponent();
        }
    }
}
