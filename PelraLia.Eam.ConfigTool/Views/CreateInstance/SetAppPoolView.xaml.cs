/*
 * Code-behind for the create-instance app pool view; the constructor only loads its XAML layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.CreateInstance
{
    /// <summary>
    /// Interaction logic for SetAppPoolView.xaml
    /// </summary>
    public partial class SetAppPoolView : UserControl
    {
        public SetAppPoolView()
        {
            InitializeComponent();
        }
    }
}
