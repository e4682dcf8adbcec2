namespace PelraLia.Eam.ConfigTool.Views.CompareSettings
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for SelectInstancesView.xaml
	/// </summary>
	public partial class SelectInstancesView : UserControl
	{
		public SelectInstancesView()
		{
			this.InitializeComponent();
		}
	}
}
