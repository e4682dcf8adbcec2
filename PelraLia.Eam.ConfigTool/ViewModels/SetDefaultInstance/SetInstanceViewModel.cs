/*
 * Lets the user pick one instance directory under a base directory chosen on an earlier screen.
 * Handle receives BaseDirectorySetEvent, refills InstanceDirectories and preselects the first
 * entry. Validate requires a non-empty list and a selection. ApplyChanges then publishes the
 * chosen directory, its name and app pool details as events.
 */
using System.IO;
using System.Linq;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Events.SetDefaultInstance;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance
{
	public class SetInstanceViewModel : WizardScreenViewModel, IHandle<BaseDirectorySetEvent>
	{
		public SetInstanceViewModel(IServices services) :
			base("Select Instance", "This step allows you to select which instance to set as the default.", services)
		{
			Initialize();
		}


		#region Properties

		private DirectoryInfo baseDirectory;
		public DirectoryInfo BaseDirectory
		{
			get { return baseDirectory; }
			set
			{
				baseDirectory = value;
				NotifyOfPropertyChange(() => BaseDirectory);
			}
		}
		
		private BindableCollection<DirectoryInfo> instanceDirectories;
		public BindableCollection<DirectoryInfo> InstanceDirectories
		{
			get { return instanceDirectories; }
			set
			{
				instanceDirectories = value;
				NotifyOfPropertyChange(() => InstanceDirectories);
			}
		}

		private DirectoryInfo selectedInstanceDirectory;
		public DirectoryInfo SelectedInstanceDirectory
		{
			get { return selectedInstanceDirectory; }
			set
			{
				selectedInstanceDirectory = value;
				NotifyOfPropertyChange(() => SelectedInstanceDirectory);
			}
		}

		#endregion

		#region Methods

		public override void Initialize()
		{
			BaseDirectory = null;
			// An empty collection rather than null, so Handle can call Clear and AddRange without
			// a null check.
			InstanceDirectories = new BindableCollection<DirectoryInfo>();
			SelectedInstanceDirectory = null;
		}

		public override string Validate()
		{
			// The null test covers the property being set to null from outside; Initialize itself
			// always leaves an empty collection.
			if(InstanceDirectories == null || InstanceDirectories.Count == 0)
			{
				return "No instance directories exist, please create an instance before attempting to set a default instance.";
			}

			if(SelectedInstanceDirectory == null)
			{
				return "Please select a instance to use for the default.";
			}

			return null;
		}

		public override void ApplyChanges()
		{
			Services.EventAggregator.Publish(new InstanceDirectorySetEvent(SelectedInstanceDirectory));
			Services.EventAggregator.Publish(new InstanceNameSetEvent(SelectedInstanceDirectory.Name));
			// Takes the last path segment, for example "C:\Base\Inst1" gives "\Inst1", and the
			// next step strips the leading backslash to give "Inst1".
			var instanceDirectoryName = SelectedInstanceDirectory.FullName.Substring(SelectedInstanceDirectory.FullName.LastIndexOf(@"\"));
			if (instanceDirectoryName.StartsWith(@"\"))
			{
				instanceDirectoryName = instanceDirectoryName.Substring(1);
			}		
			// The pool name comes from the instance name, but the existence check uses the
			// settings prefix joined with an underscore, for example "Prefix_Inst1".
			Services.EventAggregator.Publish(new AppPoolSetEvent(new IisAppPoolInfo(Services.Iis.GetAppPoolName(SelectedInstanceDirectory.Name), null),
				Services.Iis.AppPoolExists(string.Format("{0}_{1}",Services.Settings.AMiOSAppPoolName,instanceDirectoryName))));

		}

		public void Handle(BaseDirectorySetEvent message)
		{
			BaseDirectory = message.Data;

			// Clearing first makes a repeated base directory event replace the list rather than
			// append to it.
			InstanceDirectories.Clear();
			InstanceDirectories.AddRange(Services.FileSystem.GetInstanceDirectories(BaseDirectory));

			// FirstOrDefault yields null on an empty list, which Validate reports as no instances.
			SelectedInstanceDirectory = InstanceDirectories.FirstOrDefault();	
		}
		#endregion
	}
}
