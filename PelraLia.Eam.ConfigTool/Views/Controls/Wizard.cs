/*
 * WPF content control whose static constructor makes it look up a default style keyed by its own
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.Controls
{
    public class Wizard : ContentControl
    {
        static Wizard()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (Wizard), new FrameworkPropertyMetadata(typeof (Wizard)));
        }
    }
}
