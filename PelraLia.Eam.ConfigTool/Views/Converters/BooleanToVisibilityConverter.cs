/*
 * Maps true to Visible and false to Collapsed, so a false value also frees the element's layout
 * space. Converting back gives true only for Visible; Hidden and Collapsed both give false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace PelraLia.Eam.ConfigTool.Views.Converters
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var booleanValue = (bool)value;
            return booleanValue ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var visibility = (Visibility) value;
            return visibility == Visibility.Visible;
        }
    }
}
