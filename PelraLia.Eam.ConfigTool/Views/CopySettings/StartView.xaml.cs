/*
 * Code-behind for the opening copy-settings page, and its constructor only initializes the markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CopySettings
{
    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    public partial class StartView : UserControl
    {
        public StartView()
        {
            InitializeComponent();
        }
    }
}
