/*
 * Carries the base directory chosen for uploading a release, kept apart from the create-instance
 * message of the same name.
 */
using System.IO;

namespace PelraLia.Eam.ConfigTool.Events.UploadRelease
{
    public class BaseDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public BaseDirectorySetEvent(DirectoryInfo baseDirectory)
            : base(baseDirectory)
        {
        }
    }
}
