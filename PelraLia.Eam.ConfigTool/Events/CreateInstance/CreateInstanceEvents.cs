/*
 * Holds the messages raised while a new instance is set up step by step: base and release
 * directories, instance name and directory, service account, app pool, web sites and connection
 * strings. Each is immutable once built. Single-value messages derive from DataEvent, and the
 * multi-value ones hold their own read-only properties. BaseDirectorySetEvent has the same name as
 * the one in the UploadRelease namespace, so subscribers tell the two apart only by namespace.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Events.CreateInstance
{
    public class BaseDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public BaseDirectorySetEvent(DirectoryInfo directoryInfo)
            : base(directoryInfo)
        {
        }
    }

    public class ReleaseDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public ReleaseDirectorySetEvent(DirectoryInfo directoryInfo)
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

    public class InstanceDirectorySetEvent : DataEvent<DirectoryInfo>
    {
        public InstanceDirectorySetEvent(DirectoryInfo directoryInfo)
            : base(directoryInfo)
        {
        }
    }

    public class AccountInfoSetEvent : DataEvent<AccountInfo>
    {
        public AccountInfoSetEvent(AccountInfo accountInfo)
            : base(accountInfo)
        {
        }
    }

    public class AppPoolSetEvent : DataEvent<IisAppPoolInfo>
    {
        /// <summary>
        /// Travels with the app pool choice, so a subscriber knows whether to expect the iOS
        /// application later.
        /// </summary>
        public bool IncludeiOSSupport { get; private set; }

        public AppPoolSetEvent(IisAppPoolInfo appPoolInfo, bool includeiOSSupport)
            : base(appPoolInfo)
        {
            IncludeiOSSupport = includeiOSSupport;
        }
    }

    /// <summary>
    /// Not a DataEvent because it carries one application per module: core, work, inventory and
    /// iOS.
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

    /// <summary>
    /// One connection string per module database, in the same core, work, inventory order used by
    /// ConfigService.UpdateWebConfig.
    /// </summary>
    public class ConnectionStringsSetEvent
    {
        public string CoreConnectionString { get; private set; }

        public string WorkConnectionString { get; private set; }

        public string InventoryConnectionString { get; private set; }

        public ConnectionStringsSetEvent(
            string coreConnectionString,
            string workConnectionString,
            string inventoryConnectionString)
        {
            CoreConnectionString = coreConnectionString;
            WorkConnectionString = workConnectionString;
            InventoryConnectionString = inventoryConnectionString;
        }
    }
}
