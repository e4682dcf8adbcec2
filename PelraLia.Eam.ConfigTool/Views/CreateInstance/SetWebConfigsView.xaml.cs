/*
 * Code-behind for a WPF user control with no logic beyond loading its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetWebConfigsView.xaml
    /// </summary>
    public partial class SetWebConfigsView : UserControl
    {
        public SetWebConfigsView()
        {
            // Creates the elements and bindings declared in the markup.
            InitializeComponent();
        }
    }
}
