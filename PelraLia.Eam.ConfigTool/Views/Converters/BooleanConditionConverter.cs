/*
 * Binding converter that maps a bool to one of two values held in a ConditionalValue passed as the
 * converter parameter: true gives ConditionTrueValue and false gives ConditionFalseValue.
 * Converting back throws NotSupportedException.
 */
using System;
using System.Windows.Data;

namespace PelraLia.Eam.ConfigTool.Views.Converters
{
    public class BooleanConditionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var conditionalValue = parameter as ConditionalValue;
            return (bool) value ?
                conditionalValue.ConditionTrueValue : conditionalValue.ConditionFalseValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
