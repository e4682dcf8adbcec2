/*
 * Chooses once, at construction, which IIS implementation receives every IIisService call, then
 * forwards each call to it unchanged. The choice comes from the IIS major version read through
 * RegistryService. Version 7 or higher picks the IIS 7 service, version 6 picks the IIS 6 service,
 * and anything lower throws NotSupportedException out of the constructor. If the registry read
 * fails for any other reason, the IisMajorVersionFallback setting is used with the same
 * thresholds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ninject;

using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class IisVersionSelectorService : IIisService
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(IisVersionSelectorService));

		private ISettingsService SettingsService { get; set; }

		private IRegistryService RegistryService { get; set; }

		private IIisService Iis6Service { get; set; }

		private IIisService Iis7Service { get; set; }

		/// <summary>
		/// Holds the implementation chosen by DetermineServiceInstance. It is set only during
		/// construction and stays null if the fallback setting is below 6.
		/// </summary>
		private IIisService Instance { get; set; }

		public IisVersionSelectorService(
			ISettingsService settingsService,
			IRegistryService registryService,
			[Named("Iis6Service")] IIisService iis6Service,
			[Named("Iis7Service")] IIisService iis7Service)
		{
			this.SettingsService = settingsService;
			this.RegistryService = registryService;
			this.Iis6Service = iis6Service;
			this.Iis7Service = iis7Service;
			// This runs last, after the settings, registry and both implementations are assigned,
			// because making the choice reads all of them.
			DetermineServiceInstance();
		}

		private void DetermineServiceInstance()
		{
			logger.InfoFormat("Attempting to determine which version of IIS is installed on this machine");

			try
			{
				int iisVersion = this.GetIisVersion();
				// For example, a major version of 10 gives Iis7Service, 6 gives Iis6Service, and 5
				// throws.
				if (iisVersion >= 7)
				{
					this.Instance = this.Iis7Service;
				}
				else if (iisVersion >= 6)
				{
					this.Instance = this.Iis6Service;
				}
				else
				{
					throw new NotSupportedException(string.Format("This utility does not support IIS version: {0}", iisVersion));
				}
			}
			catch (Exception ex)
			{
				// coded this way in case the not-supported exception above was thrown
				if (ex is NotSupportedException)
				{
					throw;
				}
				else
				{
					// Any other failure, such as the ApplicationException RegistryService throws
					// for a missing key or value, falls back to the configured major version.
					logger.WarnFormat("Could not determine IIS version from registry, falling back to configuration value IisMajorVersionFallback");

					// A fallback of 5 or less picks neither implementation and raises no
					// exception, which leaves Instance null.
					if (this.SettingsService.IisMajorVersionFallback >= 7)
					{
						this.Instance = this.Iis7Service;
					}
					else if (this.SettingsService.IisMajorVersionFallback >= 6)
					{
						this.Instance = this.Iis6Service;
					}
				}
			}
		}

		/// <summary>
		/// Any exception from RegistryService passes straight through to DetermineServiceInstance,
		/// where it triggers the fallback.
		/// </summary>
		private int GetIisVersion()
		{
			int iisMajorVersion = this.RegistryService.GetIisMajorVersion();
			logger.InfoFormat("Got IIS MajorVersion: {0}", iisMajorVersion);
			return iisMajorVersion;
		}

		#region IIisService

		/// <summary>
		/// Each member below forwards to Instance with the same arguments and returns its result,
		/// so their behaviour, including any exceptions, is that of the chosen implementation.
		/// </summary>
		public bool IisManagementEnabled
		{
			get { return this.Instance.IisManagementEnabled; }
		}

		public string GetDefaultAppPoolName()
		{
			return this.Instance.GetDefaultAppPoolName();
		}

		public string GetDefaultiOSAppPoolName()
		{
			return this.Instance.GetDefaultiOSAppPoolName();
		}

		public string GetAppPoolName(string instanceName)
		{
			return this.Instance.GetAppPoolName(instanceName);
		}

		public string GetiOSAppPoolName(string instanceName)
		{
			return this.Instance.GetiOSAppPoolName(instanceName);
		}

		public IEnumerable<IisAppPoolInfo> GetAppPools()
		{
			return this.Instance.GetAppPools();
		}

		public bool AppPoolExists(string appPoolName)
		{
			return this.Instance.AppPoolExists(appPoolName);
		}

		public void CreateAppPool(IisAppPoolInfo appPoolInfo, bool integrated, bool dotNet4)
		{
			this.Instance.CreateAppPool(appPoolInfo, integrated, dotNet4);
		}

		public void DeleteAppPool(string appPoolName)
		{
			this.Instance.DeleteAppPool(appPoolName);
		}

		public IEnumerable<IisSiteInfo> GetSites()
		{
			return this.Instance.GetSites();
		}

		public string GetDefaultApplicationName(AMModuleType type)
		{
			return this.Instance.GetDefaultApplicationName(type);
		}

		public string GetApplicationName(AMModuleType type, string instanceName)
		{
			return this.Instance.GetApplicationName(type, instanceName);
		}

		public bool ApplicationExists(string siteName, string applicationName)
		{
			return this.Instance.ApplicationExists(siteName, applicationName);
		}

		public IEnumerable<IisApplicationInfo> GetApplications(string siteName)
		{
			return this.Instance.GetApplications(siteName);
		}

		public void CreateApplication(IisApplicationInfo applicationInfo)
		{
			this.Instance.CreateApplication(applicationInfo);
		}

		public void DeleteApplication(string siteName, string applicationName)
		{
			this.Instance.DeleteApplication(siteName, applicationName);
		}

		public DirectoryInfo GetVirtualDirectory(string siteName, string applicationName)
		{
			return this.Instance.GetVirtualDirectory(siteName, applicationName);
		}

		public void StartStopAppPool(string appPoolName, bool start)
		{
			this.Instance.StartStopAppPool(appPoolName, start);
		}

		#endregion
	}
}
