/*
 * Code-behind for the copy-settings confirmation page, whose constructor only loads the page's
 * XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CopySettings
{
    /// <summary>
    /// Interaction logic for ConfirmCopySettingsView.xaml
    /// </summary>
    public partial class ConfirmCopySettingsView : UserControl
    {
        public ConfirmCopySettingsView()
        {
            InitializeComponent();
        }
    }
}
