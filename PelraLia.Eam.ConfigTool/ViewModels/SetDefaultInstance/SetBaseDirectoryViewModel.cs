/*
 * Wizard step for the base install folder. It starts from the folder saved in user settings, or
 * from the file system service's default when none is saved. Validation is left to the file system
 * service, and on apply the folder is published in a BaseDirectorySetEvent.
 */
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Events.SetDefaultInstance;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

namespace PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance
{
	public class SetBaseDirectoryViewModel : WizardScreenViewModel
	{
		public SetBaseDirectoryViewModel(IServices services)
			: base("Setup Base Directory", "In this step, please specify the base install folder for Advanced Mobile files.", services)
		{
			Initialize();
		}

		#region Properties

		private string baseDirectory;
		public string BaseDirectory
		{
			get { return baseDirectory; }
			set
			{
				baseDirectory = value;
				NotifyOfPropertyChange(() => BaseDirectory);
			}
		}

		private bool createDirectory;
		public bool CreateDirectory
		{
			get { return createDirectory; }
			set
			{
				createDirectory = value;
				NotifyOfPropertyChange(() => CreateDirectory);
			}
		}

		#endregion
		
		#region Methods

		public override void Initialize()
		{
			BaseDirectory = new UserSettings().BaseDirectory; 
			if (string.IsNullOrEmpty(BaseDirectory))
			{
				BaseDirectory = Services.FileSystem.GetDefaultBaseDirectory();
			}
		}

		public override string Validate()
		{	
			// The service's message is returned as it is, and null means no error, as in the other
			// steps.
			return Services.FileSystem.ValidateBaseDirectory(BaseDirectory, CreateDirectory);
		}

		public override void ApplyChanges()
		{
			// Nothing is created on disk here; the path is only sent on in the event.
			Services.EventAggregator.Publish(new BaseDirectorySetEvent(new System.IO.DirectoryInfo(BaseDirectory)));
		}
		#endregion
	}
}
