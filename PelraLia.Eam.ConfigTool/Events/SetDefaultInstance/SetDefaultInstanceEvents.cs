/*
 * Holds the messages raised while an existing instance is made the default one: base directory,
 * instance directory and name, app pool and web sites. They are kept apart from the create-instance
 * messages of the same names, so the two wizards never hear each other.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Events.SetDefaultInstance
{
    public class BaseDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public BaseDirectorySetEvent(DirectoryInfo directoryInfo)
            : base(directoryInfo)
        {
        }
    }

    public class InstanceDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public InstanceDirectorySetEvent(DirectoryInfo directoryInfo)
            : base(directoryInfo)
        {
        }
    }

    public class InstanceNameSetEvent : DataEvent<string>
    {
        public InstanceNameSetEvent(string instanceName)
            : base(instanceName)
        {
        }
    }

    public class AppPoolSetEvent : DataEvent<IisAppPoolInfo>
    {
        /// <summary>
        /// Whether the instance already has its iOS app pool, so the iOS application is set too.
        /// </summary>
        public bool IncludeiOSSupport { get; private set; }

        public AppPoolSetEvent(IisAppPoolInfo appPoolInfo, bool includeiOSSupport)
            : base(appPoolInfo)
        {
            IncludeiOSSupport = includeiOSSupport;
        }
    }

    /// <summary>
    /// Carries one application per module: core, work, inventory and iOS.
    /// </summary>
    public class WebSitesSetEvent
    {
        public IisApplicationInfo CoreApplicationInfo { get; private set; }

        public IisApplicationInfo WorkApplicationInfo { get; private set; }

        public IisApplicationInfo InventoryApplicationInfo { get; private set; }

        public IisApplicationInfo iOSApplicationInfo { get; private set; }

        public WebSitesSetEvent(
            IisApplicationInfo coreApplicationInfo,
            IisApplicationInfo workApplicationInfo,
            IisApplicationInfo inventoryApplicationInfo,
            IisApplicationInfo iosApplicationInfo)
        {
            CoreApplicationInfo = coreApplicationInfo;
            WorkApplicationInfo = workApplicationInfo;
            InventoryApplicationInfo = inventoryApplicationInfo;
            iOSApplicationInfo = iosApplicationInfo;
        }
    }
}
