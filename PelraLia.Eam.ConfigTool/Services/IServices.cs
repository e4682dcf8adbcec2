/*
 * Exposes twelve read-only services from one object: Caliburn.Micro's event aggregator and window
 * manager, plus ten application services. These are settings, file system, IIS, database, process,
 * dialog, config, scheduled tasks, zip and Active Directory.
 */
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IServices {
        IEventAggregator EventAggregator { get; }
        IWindowManager WindowManager { get; }
        ISettingsService Settings { get; }
        IFileSystemService FileSystem { get; }
        IIisService Iis { get; }
        IDatabaseService Database { get; }
        IProcessService Process { get; }
        IDialogService Dialog { get; }
        IConfigService Config { get; }
        IScheduledTaskService ScheduledTasks { get; }
        IZipService Zip { get; }
        IActiveDirectoryService ActiveDirectory { get; }

    }
}
