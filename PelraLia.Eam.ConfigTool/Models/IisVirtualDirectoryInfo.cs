/*
 * Pairs an IIS virtual directory name with its path; both are set once at construction.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public class IisVirtualDirectoryInfo 
    {
        public string Name { get; private set; }
        
        public string Path { get; private set; }

        public IisVirtualDirectoryInfo(string name, string path)
        {
            Name = name;
            Path = path;
        }
    }
}
