using System;
using System.Windows.Data;

namespace PelraLia.Eam.ConfigTool.Views.Converters
{
    public class BooleanConditionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var conditionalValue = parameter as ConditionalValue;
            var returnValue = (bool) value ?
                conditionalValue.ConditionTrueValue : conditionalValue.ConditionFalseValue;

            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
