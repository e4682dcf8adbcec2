/*
 * Code-behind for the create-instance wizard window; its constructor only loads the layout defined
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for CreateInstanceWizardView.xaml
    /// </summary>
    public partial class CreateInstanceWizardView : Window
    {
        public CreateInstanceWizardView()
        {
            InitializeComponent();
        }
    }
}
