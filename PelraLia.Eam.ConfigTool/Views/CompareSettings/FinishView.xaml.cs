namespace PelraLia.Eam.ConfigTool.Views.CompareSettings
{
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// Interaction logic for FinishView.xaml
	/// </summary>
	public partial class FinishView : UserControl
	{
		public FinishView()
		{
			this.InitializeComponent();
		}
	}
}
