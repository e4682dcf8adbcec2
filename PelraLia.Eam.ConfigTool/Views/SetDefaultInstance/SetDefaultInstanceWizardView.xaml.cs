/*
 * Code-behind for the set-default-instance wizard window, which holds no logic beyond loading its
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.SetDefaultInstance
{
    /// <summary>
    /// Interaction logic for SetDefaultInstanceWizardView.xaml
    /// </summary>
    public partial class SetDefaultInstanceWizardView : Window
    {
        public SetDefaultInstanceWizardView()
        {
            InitializeComponent();
        }
    }
}
