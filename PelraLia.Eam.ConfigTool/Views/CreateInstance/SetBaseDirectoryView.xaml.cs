/*
 * Code-behind for the create-instance base folder view; the constructor only loads its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetBaseDirectoryView.xaml
    /// </summary>
    public partial class SetBaseDirectoryView : UserControl
    {
        public SetBaseDirectoryView()
        {
            InitializeComponent();
        }
    }
}
