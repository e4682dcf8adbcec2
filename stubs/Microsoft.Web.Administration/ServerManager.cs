// Stand-in for IIS's management API (IIS does not run here); only what Iis7Service calls.
// The state is an XML file at the path in the environment variable IIS_STANDIN_CONFIG, or by default
// at IisStandIn/applicationHost.xml under the user's local application data folder.
using System;
using System.IO;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Reads the state when created; changes reach the file only on CommitChanges.
    /// </summary>
    public class ServerManager : IDisposable
    {
        private readonly XDocument document;

        public ServerManager()
        {
            this.document = Load();
            this.Sites = new SiteCollection(this.document.Root.Element("sites"));
            this.ApplicationPools = new ApplicationPoolCollection(this.document.Root.Element("applicationPools"));
        }

        public SiteCollection Sites { get; private set; }

        public ApplicationPoolCollection ApplicationPools { get; private set; }

        public void CommitChanges()
        {
            Save(this.document);
        }

        public void Dispose()
        {
        }

        private static string ConfigPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("IIS_STANDIN_CONFIG");
                if (!String.IsNullOrEmpty(path))
                {
                    return path;
                }
                string localAppData = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(localAppData, "IisStandIn", "applicationHost.xml");
            }
        }

        /// <summary>
        /// With no file, as on a fresh IIS: one site, "Default Web Site", no applications, no pools.
        /// </summary>
        internal static XDocument Load()
        {
            if (File.Exists(ConfigPath))
            {
                return XDocument.Load(ConfigPath);
            }
            return new XDocument(new XElement("iisStandIn",
                new XElement("applicationPools"),
                new XElement("sites", new XElement("site", new XAttribute("name", "Default Web Site")))));
        }

        internal static void Save(XDocument document)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(ConfigPath));
            Directory.CreateDirectory(directory);
            document.Save(ConfigPath);
        }
    }
}
