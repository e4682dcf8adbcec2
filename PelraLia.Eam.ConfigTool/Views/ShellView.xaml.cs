/*
 * Code-behind for a WPF top-level window whose constructor only loads the window's XAML-declared
 * content.
 */
using System.Windows;
using System.Windows.Controls;

using PelraLia.Eam.ConfigTool.ViewModels;
using PelraLia.Eam.ConfigTool.ViewModels.CreateInstance;

namespace PelraLia.Eam.ConfigTool.Views
{
    /// <summary>
    /// Interaction logic for ShellView.xaml
    /// </summary>
    public partial class ShellView : Window
    {
        public ShellView()
        {
            // Until this runs, the window has none of the content declared in its markup.
            InitializeComponent();
        }
    }
}
