/*
 * Code-behind for the copy-settings wizard window, which holds no logic beyond loading its XAML
 * layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CopySettings
{
    /// <summary>
    /// Interaction logic for CopySettingsWizardView.xaml
    /// </summary>
    public partial class CopySettingsWizardView : Window
    {
        public CopySettingsWizardView()
        {
            InitializeComponent();
        }
    }
}
