/*
 * Manages IIS application pools, sites and applications through Microsoft.Web.Administration's
 * ServerManager. Every method opens its own ServerManager and disposes it before returning, so no
 * configuration state is kept between calls. The methods that change configuration write it only
 * through CommitChanges at their end, so a throw before that point leaves IIS configuration
 * unchanged. The listing methods are iterators, so their ServerManager opens only when a caller
 * starts enumerating and is released when enumeration ends. Sites are identified by name, and
 * applications by that site name plus the application name without its leading slash.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Web.Administration;

using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class Iis7Service : IisServiceBase
	{
		private static log4net.ILog logger = log4net.LogManager.GetLogger(typeof(Iis7Service));
        public Iis7Service(ISettingsService settingsService) : base(settingsService)
        {
        }

		/// <summary>
		/// This is always true for this implementation, and the selector service passes the value
		/// on unchanged when it has chosen this class.
		/// </summary>
		public override bool IisManagementEnabled
		{
			get
			{
				return true;
			}
		}

    	/// <summary>
    	/// Only the pool name is read, so each pool comes back with a null account. Nothing runs
    	/// until the result is enumerated, and stopping enumeration early still disposes the
    	/// ServerManager through the iterator.
    	/// </summary>
    	public override IEnumerable<IisAppPoolInfo> GetAppPools()
		{
			logger.DebugFormat("Attempting to retrieve IIS app pools");
			using (ServerManager serverManager = new ServerManager())
			{
				foreach (ApplicationPool appPool in serverManager.ApplicationPools)
				{
					logger.DebugFormat("Got IIS app pool: {0}", appPool.Name);
					yield return new IisAppPoolInfo(appPool.Name, null);
				}
			}
		}

		/// <summary>
		/// The pool runs as the account in appPoolInfo.AccountInfo, so that account must be
		/// non-null and carry a user name and password. For example, integrated false with dotNet4
		/// true gives a Classic pipeline on runtime v4.0. The other settings are fixed: 32-bit apps
		/// allowed, auto start, the worker killed when the CPU limit action fires, a five minute
		/// idle timeout and a single worker process.
		/// </summary>
		public override void CreateAppPool(IisAppPoolInfo appPoolInfo, bool integrated, bool dotNet4)
		{

			logger.DebugFormat("Attempting to create app pool with name: {0}", appPoolInfo.Name);
			using (ServerManager serverManager = new ServerManager())
			{
				ApplicationPool appPool = serverManager.ApplicationPools.Add(appPoolInfo.Name);

				if (appPool == null)
				{
					throw new System.ApplicationException(string.Format("Failed to add app pool: {0}", appPoolInfo.Name));
				}

				appPool.ProcessModel.IdentityType = ProcessModelIdentityType.SpecificUser;
				appPool.ProcessModel.UserName = appPoolInfo.AccountInfo.FullUserName;
				appPool.ProcessModel.Password = appPoolInfo.AccountInfo.Password;
				appPool.Enable32BitAppOnWin64 = true;
				appPool.AutoStart = true;
				appPool.Cpu.Action = ProcessorAction.KillW3wp;
				appPool.ManagedPipelineMode = integrated ? ManagedPipelineMode.Integrated : ManagedPipelineMode.Classic;
				appPool.ManagedRuntimeVersion = dotNet4 ? "v4.0" : "v2.0";
				appPool.ProcessModel.IdleTimeout = System.TimeSpan.FromMinutes(5);
				appPool.ProcessModel.MaxProcesses = 1;

				serverManager.CommitChanges();
				logger.DebugFormat("App pool {0} created successfully", appPoolInfo.Name);
			}
		}

		/// <summary>
		/// A missing pool is only logged as a warning, so deleting the same name twice does not
		/// throw.
		/// </summary>
		public override void DeleteAppPool(string appPoolName)
		{
			logger.DebugFormat("Attempting to delete app pool with name: {0}", appPoolName);
			using (ServerManager serverManager = new ServerManager())
			{
				ApplicationPool appPool = serverManager.ApplicationPools[appPoolName];
				if (appPool != null)
				{
					serverManager.ApplicationPools.Remove(appPool);
					serverManager.CommitChanges();
					logger.DebugFormat("App pool {0} deleted successfully", appPoolName);
				}
				else
				{
					logger.WarnFormat("No app pool named {0} found to delete.", appPoolName);
				}
			}
		}


		/// <summary>
		/// Protocol and host are fixed as http and localhost for every site, because the site's
		/// bindings are never read.
		/// </summary>
		public override IEnumerable<IisSiteInfo> GetSites()
		{
			logger.DebugFormat("Attempting to get IIS sites");
			using (ServerManager serverManager = new ServerManager())
			{
				foreach (Microsoft.Web.Administration.Site site in serverManager.Sites)
				{
					logger.DebugFormat("Got site with name: {0}", site.Name);
                    string protocol = "http";
                    string host = "localhost";

				    yield return new IisSiteInfo(protocol, host, site.Name);
				}
			}
		}

		/// <summary>
		/// A missing site throws an ApplicationException instead of yielding nothing. Because this
		/// is an iterator, the throw comes on the first MoveNext and not at the call itself.
		/// </summary>
		public override IEnumerable<IisApplicationInfo> GetApplications(string siteName)
		{
			logger.DebugFormat("Attempting to get IIS applications for site: {0}", siteName);
			using (ServerManager serverManager = new ServerManager())
			{
				Microsoft.Web.Administration.Site site = serverManager.Sites[siteName];
				if (site == null)
				{
					throw new System.ApplicationException(string.Format("No site found with name: {0}", siteName));
				}

				foreach (Microsoft.Web.Administration.Application application in site.Applications)
				{
				    // The name is the path with its leading slashes removed, so /Work becomes Work
				    // and the root application / becomes an empty string. The physical path comes
				    // from the first virtual directory, or is null when there is none.
				    string name = application.Path != null ? application.Path.TrimStart('/') : null;
                    string physicalPath = application.VirtualDirectories != null && application.VirtualDirectories.Count > 0 ? application.VirtualDirectories.First().PhysicalPath : null;
                    string protocol = "http";
                    string host = "localhost";
                    yield return new IisApplicationInfo(name, physicalPath, new IisAppPoolInfo(application.ApplicationPoolName, null), new IisSiteInfo(protocol, host, site.Name));
				}
			}
		}

		/// <summary>
		/// The application is added at / plus Name, so Name must not already start with a slash or
		/// the path would get two. The pool check runs after the Add but before CommitChanges, so a
		/// missing pool throws and the added application is never committed.
		/// </summary>
		public override void CreateApplication(IisApplicationInfo applicationInfo)
		{
			logger.DebugFormat("Attempting to create IIS application: {0} with physical path: {1} in site: {2}", applicationInfo.Name, applicationInfo.PhysicalPath, applicationInfo.SiteInfo.Name);
			using (ServerManager serverManager = new ServerManager())
			{
				Microsoft.Web.Administration.Site site = serverManager.Sites[applicationInfo.SiteInfo.Name];
				if (site == null)
				{
					throw new System.ApplicationException(string.Format("No IIS site found for name: {0}", applicationInfo.SiteInfo.Name));
				}

				Microsoft.Web.Administration.Application application = site.Applications.Add(
					"/" + applicationInfo.Name,
					applicationInfo.PhysicalPath
				);

				if (application == null)
				{
					throw new System.ApplicationException(string.Format("Failed to add IIS application: {0} with physical path: {1} in site: {2}", applicationInfo.Name, applicationInfo.PhysicalPath, applicationInfo.SiteInfo.Name));
				}

				// verify pool exists
				if (serverManager.ApplicationPools[applicationInfo.AppPoolInfo.Name] == null)
				{
					throw new System.ApplicationException(string.Format("No app pool found for name: {0}", applicationInfo.AppPoolInfo.Name));
				}

				application.ApplicationPoolName = applicationInfo.AppPoolInfo.Name;

				// Add was given the physical path, and this check throws before the commit if no
				// virtual directory came with the new application.
				VirtualDirectory virtualDirectory = application.VirtualDirectories.FirstOrDefault();

				if (virtualDirectory == null)
				{
					throw new System.ApplicationException(string.Format("Default IIS virtual directory failed to be created for application: {0}", applicationInfo.Name));
				}

				serverManager.CommitChanges();
				logger.DebugFormat("Application {0} created successfully", applicationInfo.Name);
			}
		}

		/// <summary>
		/// The application is matched by / plus the name, ignoring case, so Work finds /work. A
		/// missing site throws, while a missing application only logs a warning.
		/// </summary>
		public override void DeleteApplication(string siteName, string applicationName)
		{
			logger.DebugFormat("Attempting to delete IIS application: {0} from site: {1}", applicationName, siteName);
			using (ServerManager serverManager = new ServerManager())
			{
				Microsoft.Web.Administration.Site site = serverManager.Sites[siteName];
				if (site == null)
				{
					throw new System.ApplicationException(string.Format("No IIS site found for name: {0}", siteName));
				}

				Microsoft.Web.Administration.Application application = site.Applications.Where(a => ("/" + applicationName).Equals(a.Path, System.StringComparison.InvariantCultureIgnoreCase)).FirstOrDefault();

				if (application != null)
				{
					site.Applications.Remove(application);
					serverManager.CommitChanges();
				}
				else
				{
					logger.WarnFormat("No application named {0} found in site: {1}", applicationName, siteName);
				}
			}
		}

		/// <summary>
		/// Returns the physical folder of the matched application's first virtual directory, or
		/// null when the site, application or directory is missing. The site name is compared with
		/// ==, so that match is case-sensitive, unlike the application match. Any exception inside
		/// the lookup is swallowed and also gives null.
		/// </summary>
		public override System.IO.DirectoryInfo GetVirtualDirectory(string siteName, string applicationName)
		{
			using (ServerManager serverManager = new ServerManager())
			{
				try
				{
					var sites = serverManager.Sites.Where(s => s.Name == siteName);

					if (sites.Count() > 0)
					{
						Microsoft.Web.Administration.Site site = sites.First();
						// The match is "/" + name against Path, ignoring case, as DeleteApplication
						// matches.
						var applications = site.Applications.Where(a => ("/" + applicationName).Equals(a.Path, System.StringComparison.InvariantCultureIgnoreCase));
						if (applications.Count() > 0)
						{
							var application = applications.First();
							var virtualDirectories = application.VirtualDirectories;
							if (virtualDirectories.Count() > 0)
							{
								return new System.IO.DirectoryInfo(virtualDirectories.First().PhysicalPath);
							}
						}
					}

				}
				catch
				{
				}
				return null;
			}
		}

		/// <summary>
		/// Acts only when the pool is in the opposite settled state: start happens only from
		/// Stopped and stop only from Started. A pool that is Starting or Stopping, or a name with
		/// no pool, is left as it is.
		/// </summary>
		public override void StartStopAppPool(string appPoolName, bool start)
		{
			using (ServerManager serverManager = new ServerManager())
			{
				var appPools = serverManager.ApplicationPools.Where(m => m.Name == appPoolName);

				if (appPools.Count() > 0)
				{
					var appPool = appPools.First();

					if (start && appPool.State == ObjectState.Stopped)
					{
						appPool.Start();
					}
					else if (!start && appPool.State == ObjectState.Started)
					{
						appPool.Stop();
					}
				}
			}
		}

	}
}
