/*
 * Code-behind for a WPF window whose content is defined entirely in its XAML markup.
 */
namespace PelraLia.Eam.ConfigTool.Views.CompareSettings
{
    using System.Windows;
    using System.Windows.Controls;

    using PelraLia.Eam.ConfigTool.Views.Controls;

    /// <summary>
    /// Interaction logic for CompareSettingsWizardView.xaml
    /// </summary>
    public partial class CompareSettingsWizardView : Window
	{
		public CompareSettingsWizardView()
		{
			// Loads the XAML markup; without this call the window shows nothing.
			this.InitializeComponent();
		}
	}
}
