/*
 * Holds the pair of values that BooleanConditionConverter chooses between.
 */
namespace PelraLia.Eam.ConfigTool.Views.Converters
{
    public class ConditionalValue
    {
        public object ConditionTrueValue { get; set; }

        public object ConditionFalseValue { get; set; }
    }
}
