/*
 * WPF user control code-behind that holds no logic; its constructor only loads the layout declared
 * in the XAML.
 */
using System.Windows;
using System.Windows.Controls;

using PelraLia.Eam.ConfigTool.ViewModels.CreateInstance;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetDatabaseView.xaml
    /// </summary>
    public partial class SetDatabaseView : UserControl
    {
        public SetDatabaseView()
        {
            // Elements declared in the markup exist only after this call returns.
            InitializeComponent();
        }
    }
}
