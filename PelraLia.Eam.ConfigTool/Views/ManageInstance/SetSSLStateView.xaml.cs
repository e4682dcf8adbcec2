/*
 * Code-behind for the page that sets the SSL state, and its constructor only loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.ManageInstance
{
    /// <summary>
    /// Interaction logic for SetSSLStateView.xaml
    /// </summary>
    public partial class SetSSLStateView : UserControl
    {
        public SetSSLStateView()
        {
            InitializeComponent();
        }
    }
}
