/*
 * Holds the message of the manage-instance wizard: the directory of the instance chosen.
 */
using System.IO;

namespace PelraLia.Eam.ConfigTool.Events.ManageInstance
{
    public class InstanceDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public InstanceDirectorySetEvent(DirectoryInfo directoryInfo)
            : base(directoryInfo)
        {
        }
    }
}
