/*
 * Declares file system work around a base directory that holds releases and instances. This covers
 * finding the executable directory and a default base path, validating or creating the base
 * directory, and listing release and instance folders. It also covers creating an instance from a
 * release directory, resolving a module's web folder inside an instance, loading copy settings as
 * XML and copying files by mask.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IFileSystemService {
        DirectoryInfo GetExeDirectory();
        string GetDefaultBaseDirectory();
        string ValidateBaseDirectory(string path, bool createDirectory);
        void CreateBaseDirectory(string path);

        void CreateReleasesDirectory(string baseDirectory);
        DirectoryInfo GetReleasesDirectory(DirectoryInfo baseDirectory);
        IEnumerable<DirectoryInfo> GetReleaseDirectories(DirectoryInfo baseDirectory);

        DirectoryInfo GetInstancesDirectory(DirectoryInfo baseDirectory);
        IEnumerable<DirectoryInfo> GetInstanceDirectories(DirectoryInfo baseDirectory);

        DirectoryInfo CreateInstance(DirectoryInfo baseDirectory, DirectoryInfo releaseDirectory, string instanceName, bool alreadyCopiedFiles);
        DirectoryInfo GetWebDirectory(AMModuleType type, DirectoryInfo instanceDirectory);

        XDocument GetCopySettings();
        bool CopyFiles(string sourceFolder, string destinationFolder, string fileMask);

    }
}
