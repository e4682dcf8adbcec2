/*
 * Code-behind for a WPF user control; all of its content and behavior come from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetScheduledTaskView.xaml
    /// </summary>
    public partial class SetScheduledTaskView : UserControl
    {
        public SetScheduledTaskView()
        {
            // Loads the XAML so the control's declared elements and bindings exist.
            InitializeComponent();
        }
    }
}
