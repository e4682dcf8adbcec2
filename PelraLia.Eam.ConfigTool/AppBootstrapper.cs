/*
 * Starts the tool by sending Caliburn.Micro's own logging to log4net and then building the Ninject
 * kernel that Caliburn.Micro uses for every lookup. Initialize runs in the constructor, and
 * OnStartup shows ShellViewModel as the root screen. Configure runs first. After that, GetInstance,
 * GetAllInstances and BuildUp send each request to the same Kernel. Every binding is a singleton,
 * so each view model that asks for a service gets the one shared instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using PelraLia.Eam.ConfigTool.Logging;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Services.Impl;
using PelraLia.Eam.ConfigTool.ViewModels;
using Caliburn.Micro;
using log4net;
using Ninject;
using LogManager = log4net.LogManager;

namespace PelraLia.Eam.ConfigTool
{
    public class AppBootstrapper : BootstrapperBase
    {
        private static readonly log4net.ILog logger = LogManager.GetLogger(typeof(AppBootstrapper));

        private IKernel Kernel { get; set; }

        public AppBootstrapper()
        {
            // Set in the constructor, before the framework logs anything, so Caliburn.Micro's
            // startup messages also reach log4net.
            Caliburn.Micro.LogManager.GetLog = type => new Log4NetLogger(type);

            logger.InfoFormat("-----------------------------------------------");
            logger.InfoFormat("Starting Config Tool v{0}", Assembly.GetExecutingAssembly().GetName().Version);
            logger.InfoFormat("-----------------------------------------------");

            Initialize();
        }

        protected override void OnStartup(object sender, StartupEventArgs e)
        {
            DisplayRootViewFor<ShellViewModel>();
        }

        protected override void Configure()
        {
            // Kernel is null until this runs, and the three resolver overrides below depend on it
            // being set.
            Kernel = new StandardKernel();

            // -------------------------------------------------
            // Core Caliburn Micro services
            Kernel.Bind<IWindowManager>().To<WindowManager>().InSingletonScope();
            Kernel.Bind<IEventAggregator>().To<EventAggregator>().InSingletonScope();
            // -------------------------------------------------

            // -------------------------------------------------
            // Core application services
            Kernel.Bind<ISettingsService>().To<SettingsService>().InSingletonScope();
            Kernel.Bind<IFileSystemService>().To<FileSystemService>().InSingletonScope();
            // The three IIisService bindings differ only by name, so an unnamed request matches
            // all three and cannot pick one; consumers must ask for a name, or use GetAllInstances
            // to receive all three.
            Kernel.Bind<IIisService>().To<Iis6Service>().InSingletonScope().Named("Iis6Service");
            Kernel.Bind<IIisService>().To<Iis7Service>().InSingletonScope().Named("Iis7Service");
            Kernel.Bind<IIisService>().To<IisVersionSelectorService>().InSingletonScope().Named("IisVersionSelectorService");
            Kernel.Bind<IDatabaseService>().To<DatabaseService>().InSingletonScope();
            // -------------------------------------------------

            Kernel.Bind<IProcessService>().To<ProcessService>().InSingletonScope();
            Kernel.Bind<IDialogService>().To<DialogService>().InSingletonScope();
            Kernel.Bind<IConfigService>().To<ConfigService>().InSingletonScope();
            Kernel.Bind<IScheduledTaskService>().To<ScheduledTaskService>().InSingletonScope();
            Kernel.Bind<IZipService>().To<ZipService>().InSingletonScope();
            Kernel.Bind<IRegistryService>().To<RegistryService>().InSingletonScope();
            Kernel.Bind<IActiveDirectoryService>().To<ActiveDirectoryService>().InSingletonScope();
            Kernel.Bind<IServices>().To<Services.Services>().InSingletonScope();
        }

        protected override object GetInstance(Type serviceType, string key)
        {
            // The key is ignored, so lookups are by type alone and Caliburn.Micro keys never
            // select one of the named bindings.
            return Kernel.Get(serviceType);
        }

        protected override IEnumerable<object> GetAllInstances(Type serviceType)
        {
            return Kernel.GetAll(serviceType);
        }

        protected override void BuildUp(object instance)
        {
            // Fills the injection points of an object that the kernel did not create.
            Kernel.Inject(instance);
        }

        protected override IEnumerable<Assembly> SelectAssemblies()
        {
            // Only this assembly is searched for views and view models.
            return new[] { Assembly.GetExecutingAssembly() };
        }
    }
}
