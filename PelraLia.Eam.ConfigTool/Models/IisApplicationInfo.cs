/*
 * An IIS application with its name, physical path and app pool, all fixed at construction.
 * SiteInfo is the exception: it stays settable, so the site can be attached or replaced later.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public class IisApplicationInfo
    {
        public string Name { get; private set; }

        public string PhysicalPath { get; private set; }

        public IisAppPoolInfo AppPoolInfo { get; private set; }

        public IisSiteInfo SiteInfo { get; set; }

        public IisApplicationInfo(string name, string physicalPath, IisAppPoolInfo appPoolInfo, IisSiteInfo siteInfo)
        {
            Name = name;
            PhysicalPath = physicalPath;
            AppPoolInfo = appPoolInfo;
            SiteInfo = siteInfo;
        }
    }
}
