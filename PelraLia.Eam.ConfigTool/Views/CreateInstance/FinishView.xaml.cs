/*
 * Code-behind for the create-instance finish view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for FinishView.xaml
    /// </summary>
    public partial class FinishView : UserControl
    {
        public FinishView()
        {
            InitializeComponent();
        }
    }
}
