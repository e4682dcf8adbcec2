/*
 * Holds the messages of the compare-settings wizard: the connection string and the two instances
 * to compare, in that order, and the lines of the comparison for the finish step to show.
 */
using System.Collections.Generic;

namespace PelraLia.Eam.ConfigTool.Events.CompareSettings
{
    public class CompareSettingsEvent : DataEvent<List<string>>
    {
        public CompareSettingsEvent(List<string> data)
            : base(data)
        {
        }
    }

    public class CompareSettingsResultsEvent : DataEvent<List<string>>
    {
        public CompareSettingsResultsEvent(List<string> events)
            : base(events)
        {
        }
    }
}
