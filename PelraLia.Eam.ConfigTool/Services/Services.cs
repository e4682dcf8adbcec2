/*
 * Bundles the application's shared services into one object, so view models take a single
 * constructor argument and reach each service through a property. Ninject fills the constructor,
 * and the Named attribute asks it for the IIisService binding registered under that name rather
 * than the default one. Every property has a private setter and is assigned only in the
 * constructor, so the set of services stays fixed for the object's lifetime.
 */
using Caliburn.Micro;
using Ninject;

namespace PelraLia.Eam.ConfigTool.Services
{
    public class Services : IServices
    {
        public IEventAggregator EventAggregator { get; private set; }
        public IWindowManager WindowManager { get; private set; }
        public ISettingsService Settings { get; private set; }
        public IFileSystemService FileSystem { get; private set; }
        public IIisService Iis { get; private set; }
        public IDatabaseService Database { get; private set; }
        public IProcessService Process { get; private set; }
        public IDialogService Dialog { get; private set; }
        public IConfigService Config { get; private set; }
        public IScheduledTaskService ScheduledTasks { get; private set; }
        public IZipService Zip { get; private set; }
        public IActiveDirectoryService ActiveDirectory { get; private set; }

        /// <summary>
        /// Arguments are stored exactly as given, with no null checks.
        /// </summary>
        public Services(
            IEventAggregator eventAggregator,
            IWindowManager windowManager,
            ISettingsService settingsService,
            IFileSystemService fileSystemService,
            [Named("IisVersionSelectorService")] IIisService iisService,
            IDatabaseService databaseService,
            IProcessService processService,
            IDialogService dialogService,
            IConfigService configService,
            IScheduledTaskService scheduledTaskService,
            IZipService zipService,
            IActiveDirectoryService activeDirectoryService)
        {
            EventAggregator = eventAggregator;
			WindowManager = windowManager;
			Settings = settingsService;
			FileSystem = fileSystemService;
			// Iis holds whatever the named binding resolves to, and every screen that goes through
			// this object shares that choice.
			Iis = iisService;
			Database = databaseService;
			Process = processService;
			Dialog = dialogService;
			Config = configService;
			ScheduledTasks = scheduledTaskService;
			Zip = zipService;
			ActiveDirectory = activeDirectoryService;
		}
	}
}
