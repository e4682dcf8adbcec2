/*
 * WPF user control code-behind whose constructor only builds the control from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetServiceAccountView.xaml
    /// </summary>
    public partial class SetServiceAccountView : UserControl
    {
        public SetServiceAccountView()
        {
            // Named elements from the markup are unset until this call completes.
            InitializeComponent();
        }
    }
}
