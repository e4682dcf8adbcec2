/*
 * Holds the messages of the remove-instance wizard: the instance chosen, and the log lines of the
 * removal for the finish step to show.
 */
using System.Collections.Generic;

namespace PelraLia.Eam.ConfigTool.Events.RemoveInstance
{
    public class InstanceNameSetEvent : DataEvent<string>
    {
        public InstanceNameSetEvent(string instanceName)
            : base(instanceName)
        {
        }
    }

    public class RemoveInstanceEvent : DataEvent<List<string>>
    {
        public RemoveInstanceEvent(List<string> events)
            : base(events)
        {
        }
    }
}
