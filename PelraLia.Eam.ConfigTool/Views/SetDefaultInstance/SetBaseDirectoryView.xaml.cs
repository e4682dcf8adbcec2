/*
 * Code-behind for the set-default-instance page for the base directory, and it only loads its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.SetDefaultInstance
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
