/*
 * Manages IIS 6 through the ADSI metabase, using System.DirectoryServices entries under the local
 * W3SVC node. Sites are the IIsWebServer children of W3SVC, named by their ServerComment.
 * Applications are IIsWebVirtualDir entries directly under a site's root virtual directory, and
 * app pools are the children of W3SVC/AppPools. Each lookup walks this tree from the top and
 * compares names ignoring case, and writes are stored with CommitChanges. Deleting app pools,
 * reading a virtual directory and starting or stopping pools throw instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices;
using log4net;
using PelraLia.Eam.ConfigTool.Models;
using System.IO;
namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    public class Iis6Service : IisServiceBase
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(Iis6Service));

        /// <summary>
        /// Metabase paths: the web service node and its app pool container.
        /// </summary>
        const string W3SVC_PATH = "IIS://localhost/W3SVC";
        const string APP_POOLS_PATH = "IIS://localhost/W3SVC/AppPools";

        public Iis6Service(ISettingsService settingsService)
            : base(settingsService)
        {
        }
        #region IIisService Members
        /// <summary>
        /// Always true for this class.
        /// </summary>
        public override bool IisManagementEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// An iterator, so the metabase is read only when the result is enumerated, and again on
        /// each enumeration. Each pool carries only its name; the account info is null.
        /// </summary>
        public override IEnumerable<IisAppPoolInfo> GetAppPools()
        {
            logger.InfoFormat("Attempting to get app pool info using DirectoryEntry: {0}", APP_POOLS_PATH);
            DirectoryEntry appPoolsDE = new DirectoryEntry(APP_POOLS_PATH);
            foreach (DirectoryEntry appPoolDE in appPoolsDE.Children)
            {
                yield return new IisAppPoolInfo(appPoolDE.Name, null);
            }

        }

        /// <summary>
        /// Skips creation when a pool with the same name, ignoring case, already exists.
        /// appPoolInfo.AccountInfo must be set, because every step reads it.
        /// </summary>
        public override void CreateAppPool(IisAppPoolInfo appPoolInfo, bool integrated, bool dotNet4)
        {
            logger.InfoFormat("Attempting to create app pool: {0}", appPoolInfo.Name);
            if (AppPoolExists(appPoolInfo.Name))
            {
                logger.WarnFormat("App pool already exists for name: {0}, skipping create.", appPoolInfo.Name);
                return;
            }
            // The container is bound with the pool's own account credentials, and a new
            // IIsApplicationPool child is added beneath it.
            using (DirectoryEntry appPoolsDE = new DirectoryEntry(APP_POOLS_PATH, appPoolInfo.AccountInfo.FullUserName, appPoolInfo.AccountInfo.Password))
            using (DirectoryEntry appPoolDE = appPoolsDE.Children.Add(appPoolInfo.Name, "IIsApplicationPool"))
            {
                // Username and Password on the entry are its binding credentials. The identity the
                // pool runs as is set by the three properties below.
                appPoolDE.Username = appPoolInfo.AccountInfo.FullUserName;
                appPoolDE.Password = appPoolInfo.AccountInfo.Password;
                // SpecificUser makes the pool run as the WAM account given next. Nothing is stored
                // until CommitChanges.
                appPoolDE.Properties["AppPoolIdentityType"][0] = (int)IisAppPoolAccountType.SpecificUser;
                appPoolDE.Properties["WAMUserName"][0] = appPoolInfo.AccountInfo.FullUserName;
                appPoolDE.Properties["WAMUserPass"][0] = appPoolInfo.AccountInfo.Password;
                appPoolDE.CommitChanges();
            }
        }

        /// <summary>
        /// Always throws for IIS 6, so callers must catch this and leave deletion to the user.
        /// </summary>
        public override void DeleteAppPool(string appPoolName)
        {
            throw new NotSupportedException("Unable to delete an app pool for IIS 6, please delete the app pool by hand.");
        }

        /// <summary>
        /// Only IIsWebServer children count as sites. Each site is reported as http on localhost,
        /// named by the first ServerComment value.
        /// </summary>
        public override IEnumerable<IisSiteInfo> GetSites()
        {
            logger.InfoFormat("Attempting to get IIS sites...");
            DirectoryEntry w3svcDE = new DirectoryEntry(W3SVC_PATH);
            foreach (DirectoryEntry child in w3svcDE.Children)
            {
                if("IIsWebServer".Equals(child.SchemaClassName, StringComparison.InvariantCultureIgnoreCase))
                {
                    yield return new IisSiteInfo("http", "localhost", child.Properties["ServerComment"][0] as string);
                }
            }
        }

        /// <summary>
        /// Walks W3SVC to each site whose ServerComment matches siteName ignoring case, then to its
        /// root virtual directory, then yields that root's child virtual directories. The root's
        /// schema class is compared case-sensitively, while the other checks ignore case.
        /// </summary>
        public override IEnumerable<IisApplicationInfo> GetApplications(string siteName)
        {
            logger.InfoFormat("Attempting to get IIS applications for site: {0}", siteName);
            DirectoryEntry w3svcDE = new DirectoryEntry(W3SVC_PATH);
            IEnumerator enumerator = w3svcDE.Children.GetEnumerator();
            while (enumerator.MoveNext())
            {
                DirectoryEntry serverDE = (DirectoryEntry)enumerator.Current;
                if("IIsWebServer".Equals(serverDE.SchemaClassName, StringComparison.InvariantCultureIgnoreCase) 
                    && siteName.Equals(serverDE.Properties["ServerComment"][0] as string, StringComparison.InvariantCultureIgnoreCase)){
                    foreach(DirectoryEntry child in serverDE.Children)
                    {
                        if("IIsWebVirtualDir".Equals(child.SchemaClassName) && "root".Equals(child.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            foreach (DirectoryEntry child2 in child.Children)
                            {
                                if ("IIsWebVirtualDir".Equals(child2.SchemaClassName, StringComparison.InvariantCultureIgnoreCase))
                                {
                                    // The physical path comes from Path, and the app pool is known
                                    // only by its AppPoolId. The site info is rebuilt from the
                                    // same server entry.
                                    yield return  new IisApplicationInfo(
                                        child2.Name, 
                                        child2.Properties["Path"][0] as string, 
                                        new IisAppPoolInfo( 
                                            child2.Properties["AppPoolId"][0] as string, 
                                            null), 
                                        new IisSiteInfo(
                                            "http", 
                                            "localhost", 
                                            serverDE.Properties["ServerComment"][0] as string));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the application under the root virtual directory of the first site whose
        /// ServerComment matches, then returns.
        /// </summary>
        public override void CreateApplication(IisApplicationInfo applicationInfo)
        {
            logger.InfoFormat("Attempting to create IIS application: {0}, path: {1}, app pool: {2}, site: {3}", 
                applicationInfo.Name, applicationInfo.PhysicalPath, applicationInfo.AppPoolInfo.Name, applicationInfo.SiteInfo.Name);
            // The lookup order is the same as in GetApplications: the IIsWebServer is matched by
            // ServerComment, then its root virtual directory is found.
            DirectoryEntry w3svcDE = new DirectoryEntry(W3SVC_PATH);
            logger.DebugFormat("Looking for IIsWebServer node under W3SVC...");
            foreach (DirectoryEntry serverDE in w3svcDE.Children)
            {
                if (!"IIsWebServer".Equals(serverDE.SchemaClassName, StringComparison.InvariantCultureIgnoreCase))
                {
                    logger.DebugFormat("Ignoring DE with schema class name: {0}", serverDE.SchemaClassName);
                    continue;
                }
                if (!applicationInfo.SiteInfo.Name.Equals(serverDE.Properties["ServerComment"][0] as string, StringComparison.InvariantCultureIgnoreCase))
                {
                    logger.DebugFormat("Ignoring IIsWebServer node with name (ServerComment): {0}", serverDE.Properties["ServerComment"][0] as string);
                    continue;
                }
                logger.DebugFormat("Looking for root IIsWebVirtualDir...");
                foreach (DirectoryEntry child in serverDE.Children)
                {
                    if (!"IIsWebVirtualDir".Equals(child.SchemaClassName))
                    {
                        logger.DebugFormat("Ignoring node with schema class name: {0}", child.SchemaClassName);
                        continue;
                    }
                    if (!"root".Equals(child.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        logger.DebugFormat("Ignoring IIsWebVirtualDir node with name: {0} (looking for Root)", child.Name);
                        continue;
                    }
                    logger.DebugFormat("Attempting to create IIsWebVirtualDir: {0}", applicationInfo.Name);
                    DirectoryEntry appDE = child.Children.Add(applicationInfo.Name, "IIsWebVirtualDir");
                    // Path is the physical folder served, and AccessScript allows scripts to run.
                    // AppCreate with the in-process flag turns the new virtual directory into an
                    // application before CommitChanges stores it.
                    appDE.Properties["Path"][0] = applicationInfo.PhysicalPath;
                    appDE.Properties["AccessScript"][0] = true;
                    appDE.Properties["AppPoolId"][0] = applicationInfo.AppPoolInfo.Name;
                    appDE.Invoke("AppCreate", (int)IisApplicationAppType.IN_PROCESS);
                    appDE.CommitChanges();
                    logger.DebugFormat("Successfully created IIsWebVirtualDir!");
                    return;
                }
            }
            // Reached only when no matching site with a root virtual directory was found.
            throw new ApplicationException(String.Format("Failed to create IIS application: {0} - one or more of the requested IIS metabase nodes were not found.", applicationInfo.Name));
        }

        /// <summary>
        /// Finds the matching site's root virtual directory the same way CreateApplication does and
        /// removes each child virtual directory whose name matches, ignoring case. It returns after
        /// the first root. A missing site or application ends without error, unlike in
        /// CreateApplication.
        /// </summary>
        public override void DeleteApplication(string siteName, string applicationName)
        {
            logger.InfoFormat("Attempting to delete IIS application: {0}, site: {1}", applicationName, siteName);
            DirectoryEntry w3svcDE = new DirectoryEntry(W3SVC_PATH);
            logger.DebugFormat("Looking for IIsWebServer node under W3SVC...");
            foreach (DirectoryEntry serverDE in w3svcDE.Children)
            {
                if (!"IIsWebServer".Equals(serverDE.SchemaClassName, StringComparison.InvariantCultureIgnoreCase))
                {
                    logger.DebugFormat("Ignoring DE with schema class name: {0}", serverDE.SchemaClassName);
                    continue;
                }
                if (!siteName.Equals(serverDE.Properties["ServerComment"][0] as string, StringComparison.InvariantCultureIgnoreCase))
                {
                    logger.DebugFormat("Ignoring IIsWebServer node with name (ServerComment): {0}", serverDE.Properties["ServerComment"][0] as string);
                    continue;
                }
                logger.DebugFormat("Looking for root IIsWebVirtualDir...");
                foreach (DirectoryEntry rootvDE in serverDE.Children)
                {
                    if (!"IIsWebVirtualDir".Equals(rootvDE.SchemaClassName))
                    {
                        logger.DebugFormat("Ignoring node with schema class name: {0}", rootvDE.SchemaClassName);
                        continue;
                    }
                    if (!"root".Equals(rootvDE.Name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        logger.DebugFormat("Ignoring IIsWebVirtualDir node with name: {0} (looking for Root)", rootvDE.Name);
                        continue;
                    }
                    logger.DebugFormat("Looking for child IIsWebVirtualDir of root virtual dir...");
                    foreach (DirectoryEntry child in rootvDE.Children)
                    {
                        if (!"IIsWebVirtualDir".Equals(child.SchemaClassName))
                        {
                            logger.DebugFormat("Ignoring non-IIsWebVirtualDir node {0}", child.SchemaClassName);
                            continue;
                        }
                        if (applicationName.Equals(child.Name, StringComparison.InvariantCultureIgnoreCase))
                        {
                            logger.InfoFormat("Removing node {0} (child of {1})", child.Name, rootvDE.Name);
                            rootvDE.Children.Remove(child);
                        }
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Always throws for IIS 6.
        /// </summary>
        public override DirectoryInfo GetVirtualDirectory(string siteName, string applicationName)
        {
            throw new NotImplementedException("IIS 6 implementation of GetVirtualDirectory not supported");
        }

        /// <summary>
        /// Always throws for IIS 6.
        /// </summary>
        public override void StartStopAppPool(string appPoolName, bool start)
        {
            throw new NotImplementedException("IIS 6 implementation of StartStopAppPool not supported");
        }
        #endregion
    }
}
