/*
 * Code-behind for the remove-instance wizard window, which holds no logic beyond loading its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.RemoveInstance
{
    /// <summary>
    /// Interaction logic for RemoveInstanceWizardView.xaml
    /// </summary>
    public partial class RemoveInstanceWizardView : Window
    {
        public RemoveInstanceWizardView()
        {
            InitializeComponent();
        }
    }
}
