/*
 * Wizard step that lists the Advanced Mobile instances found as IIS applications on the configured
 * default web site, lets the user pick one to remove, and publishes that choice as an
 * InstanceNameSetEvent. Initialize builds the list once from the IIS service and settings, and
 * Validate and ApplyChanges then read the bound InstanceNames and InstanceName.
 */
using System.Collections.Generic;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.RemoveInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using PelraLia.Eam.ConfigTool.Views.RemoveInstance;
using Caliburn.Micro;
using log4net;
using System;
using System.Runtime.CompilerServices;

namespace PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance {
	public class SelectInstanceViewModel : WizardScreenViewModel {
		static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SelectInstanceViewModel));

		string instanceName = string.Empty;
		BindableCollection<string> instanceNames;

		public SelectInstanceViewModel (IServices services)
			: base ("Select Instance", "This step selects the instance of the the Advanced Mobile Server to remove.", services)
		{
			Initialize ();
		}

		public BindableCollection<string> InstanceNames {
			get { return instanceNames; }
			set { 
				instanceNames = value; 
				NotifyOfPropertyChange (() => InstanceNames);
			}
		}

		public string InstanceName {
			get { return instanceName; }
			set { 
				instanceName = value; 
				NotifyOfPropertyChange (() => InstanceName);
			}
		}

		public override void Initialize()
		{
			InstanceNames = new BindableCollection<string>();

			// With no site of the default name the list stays empty, and Validate then reports
			// that there are no instances.
			var site = Services.Iis.GetSites().Where (s => s.Name == Services.Settings.DefaultWebSiteName).FirstOrDefault ();
			if (site == null) {
				return;
			}
			var defaultCoreApplications = Services.Iis.GetApplications(site.Name).Where(s => s.Name == Services.Settings.AMCoreWebApplicationName);

			// An application named exactly AMCoreWebApplicationName stands for the default
			// instance.
			if (defaultCoreApplications.Count() > 0) {
				InstanceNames.Add(Services.Settings.DefaultInstanceName);
			}

			// The suffix starts after the first underscore in the whole name: with a core name of
			// "AM_Core", an application "AM_Core_east" yields "Core_east". Duplicates are dropped
			// and the names are sorted.
			var instances = Services.Iis.GetApplications(site.Name).Where(s => s.Name.StartsWith(Services.Settings.AMCoreWebApplicationName + "_"))
				.Select(s => s.Name.Substring(s.Name.IndexOf("_") + 1)).GroupBy(c => c).Select(c => c.First()).OrderBy(c => c);

			InstanceNames.AddRange(instances);
		}

		/// <summary>
		/// An empty list is reported before a missing selection.
		/// </summary>
		public override string Validate() {
			if (InstanceNames.Count == 0) {
				return "No known instances to remove";
			}
			if (!string.IsNullOrEmpty(InstanceName)) {
				return null;
			}
			return "Please select an instance";
		}

		public override void ApplyChanges() {
			Services.EventAggregator.Publish(new InstanceNameSetEvent(InstanceName));
		}

	}

}
