namespace PelraLia.Eam.ConfigTool.Views.CompareSettings
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for StartView.xaml
	/// </summary>
	public partial class StartView : UserControl
	{
		public StartView()
		{
			this.InitializeComponent();
		}
	}
}
