// Stand-in for IIS's management API (IIS does not run here); only what Iis7Service calls.
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// Only a getter here; the public Site.Name in Microsoft.Web.Administration can also be set.
    /// </summary>
    public class SiteCollection : ConfigurationElementCollectionBase<Site>
    {
        internal SiteCollection(XElement element)
            : base(element, "site", "name", e => new Site(e))
        {
        }

        /// <summary>
        /// Gets the site of that name, or null when there is none.
        /// </summary>
        public Site this[string name]
        {
            get { return this.Find(name); }
        }
    }

    public class Site : ConfigurationElement
    {
        internal Site(XElement element)
            : base(element)
        {
        }

        public string Name
        {
            get { return this.GetString("name", null); }
        }

        public ApplicationCollection Applications
        {
            get { return new ApplicationCollection(this.Element); }
        }
    }

    public class ApplicationCollection : ConfigurationElementCollectionBase<Application>
    {
        internal ApplicationCollection(XElement element)
            : base(element, "application", "path", e => new Application(e))
        {
        }

        /// <summary>
        /// Adds the application with its root virtual directory "/" at physicalPath.
        /// </summary>
        public Application Add(string path, string physicalPath)
        {
            return this.AddNew(path, new XElement("virtualDirectory",
                new XAttribute("path", "/"),
                new XAttribute("physicalPath", physicalPath)));
        }
    }

    public class Application : ConfigurationElement
    {
        internal Application(XElement element)
            : base(element)
        {
        }

        /// <summary>
        /// Read-only in this stub, as is PhysicalPath below, while the public Application.Path and
        /// VirtualDirectory.PhysicalPath both have setters.
        /// </summary>
        public string Path
        {
            get { return this.GetString("path", null); }
        }

        public string ApplicationPoolName
        {
            get { return this.GetString("applicationPool", null); }
            set { this.Set("applicationPool", value); }
        }

        public VirtualDirectoryCollection VirtualDirectories
        {
            get { return new VirtualDirectoryCollection(this.Element); }
        }
    }

    public class VirtualDirectoryCollection : ConfigurationElementCollectionBase<VirtualDirectory>
    {
        internal VirtualDirectoryCollection(XElement element)
            : base(element, "virtualDirectory", "path", e => new VirtualDirectory(e))
        {
        }
    }

    public class VirtualDirectory : ConfigurationElement
    {
        internal VirtualDirectory(XElement element)
            : base(element)
        {
        }

        public string PhysicalPath
        {
            get { return this.GetString("physicalPath", null); }
        }
    }
}
