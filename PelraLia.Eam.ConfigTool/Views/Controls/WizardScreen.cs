/*
 * WPF content control for a wizard page; its static constructor makes it use a default style keyed
 * by its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelraLia.Eam.ConfigTool.Views.Controls
{
    public class WizardScreen : ContentControl
    {
        static WizardScreen()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WizardScreen), new FrameworkPropertyMetadata(typeof(WizardScreen)));
        }
    }
}
