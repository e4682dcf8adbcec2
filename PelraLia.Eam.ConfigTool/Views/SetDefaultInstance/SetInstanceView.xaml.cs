/*
 * Code-behind for the set-default-instance page that picks the instance, and it only loads its
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
namespace PelraLia.Eam.ConfigTool.Views.SetDefaultInstance
{
    /// <summary>
    /// Interaction logic for SetInstanceView.xaml
    /// </summary>
    public partial class SetInstanceView : UserControl
    {
        public SetInstanceView()
        {
            InitializeComponent();
        }
    }
}
