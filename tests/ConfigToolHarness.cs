using System;
using System.Collections.Generic;
using System.IO;
using Caliburn.Micro;
using Ninject;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Services.Impl;

namespace Tests
{
    /// <summary>
    /// Joins the config tool's services as AppBootstrapper.Configure does, in a temporary folder with
    /// its own IIS stand-in state. WPF does not run here, so there is no window manager and the
    /// dialog service records what the user would be told.
    /// </summary>
    public sealed class ConfigToolHarness : IDisposable
    {
        public IKernel Kernel { get; private set; }
        public IServices Services { get; private set; }
        public DirectoryInfo Root { get; private set; }
        public RecordingDialog Dialog { get; private set; }

        public ConfigToolHarness()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each harness gets a folder
            // name of its own.
            Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "configtool-" + Guid.NewGuid().ToString("N")));
            // Set before the kernel is built and anything is resolved, so this harness's IIS state
            // lives under Root; the variable is process-wide, so two harnesses running at once
            // would share it.
            Environment.SetEnvironmentVariable("IIS_STANDIN_CONFIG", Path.Combine(Root.FullName, "iis.xml"));
            Dialog = new RecordingDialog();

            // AllowNullInjection is needed because IWindowManager is bound to a method returning
            // null; without it Ninject refuses to inject a null from a provider and activation
            // fails.
            Kernel = new StandardKernel(new NinjectSettings { AllowNullInjection = true });
            Kernel.Bind<IWindowManager>().ToMethod(c => null);
            Kernel.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            Kernel.Bind<ISettingsService>().To<SettingsService>().InSingletonScope();
            // FileSystemService is internal to the tool.
            Kernel.Bind<IFileSystemService>().To(typeof(IFileSystemService).Assembly.GetType("PelraLia.Eam.ConfigTool.Services.Impl.FileSystemService")).InSingletonScope();
            // The three IIisService bindings are told apart only by name; asking the kernel for an
            // unnamed IIisService would match all three.
            Kernel.Bind<IIisService>().To<Iis6Service>().InSingletonScope().Named("Iis6Service");
            Kernel.Bind<IIisService>().To<Iis7Service>().InSingletonScope().Named("Iis7Service");
            Kernel.Bind<IIisService>().To<IisVersionSelectorService>().InSingletonScope().Named("IisVersionSelectorService");
            Kernel.Bind<IDatabaseService>().To<DatabaseService>().InSingletonScope();
            Kernel.Bind<IProcessService>().To<ProcessService>().InSingletonScope();
            // ToConstant injects the very RecordingDialog exposed as Dialog, so a test sees every
            // message the services send.
            Kernel.Bind<IDialogService>().ToConstant(Dialog);
            Kernel.Bind<IConfigService>().To<ConfigService>().InSingletonScope();
            Kernel.Bind<IScheduledTaskService>().To<ScheduledTaskService>().InSingletonScope();
            Kernel.Bind<IZipService>().To<ZipService>().InSingletonScope();
            Kernel.Bind<IRegistryService>().To<RegistryService>().InSingletonScope();
            Kernel.Bind<IActiveDirectoryService>().To<ActiveDirectoryService>().InSingletonScope();
            Kernel.Bind<IServices>().To<PelraLia.Eam.ConfigTool.Services.Services>().InSingletonScope();
            // Resolving eagerly makes a broken binding fail in the constructor rather than in the
            // middle of a test.
            Services = Kernel.Get<IServices>();
        }

        public T Get<T>()
        {
            return Kernel.Get<T>();
        }

        public void Dispose()
        {
            Kernel.Dispose();
            Environment.SetEnvironmentVariable("IIS_STANDIN_CONFIG", null);
            // An IOException, for example from a file still held open, is swallowed so clean-up
            // cannot fail the test; the folder is then left in the temp path.
            try { Root.Delete(true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Both alert kinds go into one list and the caption is dropped. SelectReleaseZip returns
    /// whatever the test stored, which is null until a test sets it.
    /// </summary>
    public class RecordingDialog : IDialogService
    {
        public List<string> Messages = new List<string>();
        public FileInfo ReleaseZip;

        public void AlertInformation(string text, string caption) { Messages.Add(text); }
        public void AlertError(string text, string caption) { Messages.Add(text); }
        public FileInfo SelectReleaseZip() { return ReleaseZip; }
    }
}
