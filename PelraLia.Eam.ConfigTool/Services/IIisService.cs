/*
 * Declares IIS management. A flag reports whether management is enabled. Default and per-instance
 * names are provided for regular and iOS application pools and for module applications. Pools can
 * be listed, checked, created, deleted, started and stopped. Applications under a site can be
 * listed, checked, created and deleted, and their virtual directory looked up.
 */
using System.Collections.Generic;
using System.IO;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services {
  public interface IIisService {
    bool IisManagementEnabled { get; }
    string GetDefaultAppPoolName();
    string GetDefaultiOSAppPoolName();
    string GetAppPoolName(string instanceName);
    string GetiOSAppPoolName(string instanceName);
    IEnumerable<IisAppPoolInfo> GetAppPools();
    bool AppPoolExists(string appPoolName);
    void CreateAppPool(IisAppPoolInfo appPoolInfo, bool integrated, bool dotNet4);
    void DeleteAppPool(string appPoolName);
    void StartStopAppPool(string appPoolName, bool start);

    IEnumerable<IisSiteInfo> GetSites();
    string GetDefaultApplicationName(AMModuleType type);
    string GetApplicationName(AMModuleType type, string instanceName);
    IEnumerable<IisApplicationInfo> GetApplications(string siteName);
    bool ApplicationExists(string siteName, string applicationName);
    void CreateApplication(IisApplicationInfo applicationInfo);
    void DeleteApplication(string siteName, string applicationName);
    DirectoryInfo GetVirtualDirectory(string siteName, string applicationName);
  }
}
