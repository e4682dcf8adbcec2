/*
 * Code-behind for the manage-instance wizard window, which holds no logic beyond loading its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.ManageInstance
{
    /// <summary>
    /// Interaction logic for ManageInstanceWizardView.xaml
    /// </summary>
    public partial class ManageInstanceWizardView : Window
    {
        public ManageInstanceWizardView()
        {
            InitializeComponent();
        }
    }
}
