/*
 * Holds the messages of the copy-settings wizard: the connection string and the instances to copy
 * from and to, in that order, and the log lines of the copy for the finish step to show.
 */
using System.Collections.Generic;

namespace PelraLia.Eam.ConfigTool.Events.CopySettings
{
    public class CopySettingsEvent : DataEvent<List<string>>
    {
        public CopySettingsEvent(List<string> data)
            : base(data)
        {
        }
    }

    public class CopySettingsResultsEvent : DataEvent<List<string>>
    {
        public CopySettingsResultsEvent(List<string> events)
            : base(events)
        {
        }
    }
}
