using System.Windows;

// Generic.xaml in this assembly holds the default styles of Views/Controls.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

// log4net reads its configuration from the exe's config file (App.config).
[assembly: log4net.Config.XmlConfigurator(Watch = true)]
