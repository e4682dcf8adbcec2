/*
 * Supplies the shared part of IIS management: the operations each IIS version must provide are
 * abstract, while naming and existence checks are built here on top of them. Pool and application
 * names come from ISettingsService, and an instance suffix gives each instance its own name.
 * AppPoolExists and ApplicationExists work through the subclass's GetAppPools and GetApplications,
 * so their cost and behaviour follow that implementation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using log4net;
using PelraLia.Eam.ConfigTool.Models;
namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    public abstract class IisServiceBase : IIisService
    {
        private static ILog logger = LogManager.GetLogger(typeof(IisServiceBase));

        #region IIisService Members

        public abstract bool IisManagementEnabled { get; }

        public abstract IEnumerable<IisAppPoolInfo> GetAppPools();
        public abstract void CreateAppPool(IisAppPoolInfo appPoolInfo, bool integrated, bool dotNet4);
        public abstract void DeleteAppPool(string appPoolName);
        public abstract IEnumerable<IisSiteInfo> GetSites();
        public abstract IEnumerable<IisApplicationInfo> GetApplications(string siteName);
        public abstract void CreateApplication(IisApplicationInfo applicationInfo);
        public abstract void DeleteApplication(string siteName, string applicationName);
        public abstract DirectoryInfo GetVirtualDirectory(string siteName, string applicationName);
        public abstract void StartStopAppPool(string appPoolName, bool start);
        #endregion

        protected ISettingsService SettingsService { get; set; }

        public IisServiceBase(ISettingsService settingsService)
        {
            this.SettingsService = settingsService;
        }

        public string GetDefaultAppPoolName()
        {
            return this.SettingsService.AMAppPoolName;
        }

        public string GetDefaultiOSAppPoolName()
        {
            return this.SettingsService.AMiOSAppPoolName;
        }

        /// <summary>
        /// Only the exact empty string selects the bare default; any other value, including null,
        /// gets the suffix. With the setting AMPool and instance Test this returns AMPool_Test. A
        /// null instance gives AMPool_, because String.Format writes null as empty.
        /// </summary>
        public string GetAppPoolName(string instanceName)
        {
            if (instanceName!=string.Empty)
            {
                return String.Format("{0}_{1}", GetDefaultAppPoolName(), instanceName);
            } else {
                return GetDefaultAppPoolName();
            }
        }

        /// <summary>
        /// Same rule as GetAppPoolName, using the iOS pool setting.
        /// </summary>
        public string GetiOSAppPoolName(string instanceName)
        {
            if (instanceName!=string.Empty)
            {
                return String.Format("{0}_{1}", GetDefaultiOSAppPoolName(), instanceName);
            } else {
                return GetDefaultiOSAppPoolName();
            }
        }

        /// <summary>
        /// Returns null for a type outside the four cases.
        /// </summary>
        public string GetDefaultApplicationName(AMModuleType type)
        {
            switch(type)
            {
                case AMModuleType.Core:
                    return this.SettingsService.AMCoreWebApplicationName;
                case AMModuleType.Work:
                    return this.SettingsService.AMWorkWebApplicationName;
                case AMModuleType.Inventory:
                    return this.SettingsService.AMInventoryWebApplicationName;
                case AMModuleType.iOS:
                    return this.SettingsService.AMiOSWebApplicationName;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Adds the suffix under the same rule as GetAppPoolName. When the type has no default
        /// name, the result is just an underscore followed by the instance, for example _Test.
        /// </summary>
        public string GetApplicationName(AMModuleType type, string instanceName)
        {
            if (instanceName!=string.Empty)
            {
                return String.Format("{0}_{1}", GetDefaultApplicationName(type), instanceName);
            } else {
                return GetDefaultApplicationName(type);
            }
        }

        /// <summary>
        /// Enumerates every pool from the subclass and compares names ignoring case, stopping at
        /// the first match.
        /// </summary>
        public bool AppPoolExists(string appPoolName)
        {
            var appPools = GetAppPools();
            return appPools.Any(ap => appPoolName.Equals(ap.Name, StringComparison.InvariantCultureIgnoreCase));
        }

        /// <summary>
        /// Enumerates the site's applications from the subclass and compares names ignoring case,
        /// stopping at the first match.
        /// </summary>
        public bool ApplicationExists(string siteName, string applicationName)
        {
            var applications = GetApplications(siteName);
            return applications.Any(a => applicationName.Equals(a.Name, StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
