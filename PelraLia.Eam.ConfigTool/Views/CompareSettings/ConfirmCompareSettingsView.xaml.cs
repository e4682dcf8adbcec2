/*
 * Code-behind for a WPF user control whose layout lives entirely in its XAML.
 */
namespace PelraLia.Eam.ConfigTool.Views.CompareSettings
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for ConfirmCompareSettingsView.xaml
	/// </summary>
	public partial class ConfirmCompareSettingsView : UserControl
	{
		public ConfirmCompareSettingsView()
		{
			// Builds the control's content from its XAML.
			this.InitializeComponent();
		}
	}
}
