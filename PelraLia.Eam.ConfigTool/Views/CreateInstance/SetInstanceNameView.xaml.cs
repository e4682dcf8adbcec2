/*
 * Code-behind for a WPF user control whose constructor does nothing beyond building the control
 * from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetInstanceNameView.xaml
    /// </summary>
    public partial class SetInstanceNameView : UserControl
    {
        public SetInstanceNameView()
        {
            // Any code touching named elements must run after this line.
            InitializeComponent();
        }
    }
}
