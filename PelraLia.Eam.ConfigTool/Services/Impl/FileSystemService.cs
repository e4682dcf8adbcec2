/*
 * Finds, checks and builds the on-disk layout the tool works in: a base directory holding a
 * releases folder and an instances folder, with folder names read from ISettingsService. Callers
 * validate a base path, list releases, then create an instance by copying a release tree into the
 * instances folder. The Work and Inventory .msi/.cab downloads are then moved into the Core
 * downloads folder. Other members map a module type to its web folder under an instance, load the
 * embedded copy-settings XML and copy files by mask. The only state is the settings service given
 * at construction.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Xml.Linq;
using log4net;
using PelraLia.Eam.ConfigTool.Models;
using System.Xml;
namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    internal class FileSystemService : IFileSystemService
    {
        private static ILog logger = LogManager.GetLogger(typeof(FileSystemService));
        private ISettingsService SettingsService { get; set; }

        public FileSystemService(ISettingsService settingsService)
        {
            this.SettingsService = settingsService;
        }

        #region IFileSystemService Members

        /// <summary>
        /// Uses the location of the running assembly, so the result is the folder the executable
        /// sits in.
        /// </summary>
        public DirectoryInfo GetExeDirectory()
        {
            string assemblyDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return new DirectoryInfo(assemblyDirectoryPath);
        }

        public string GetDefaultBaseDirectory()
        {
            string assemblyPath = Assembly.GetExecutingAssembly().Location;
            // DirectoryInfo is built over the assembly's file path, so Parent is the folder
            // holding the executable; two more Parent steps climb to the base. For example,
            // X\Web\bin\tool.exe gives bin = X\Web\bin, web = X\Web and base = X. An assembly
            // fewer than three levels below a root makes a Parent null, and the next step throws.
            DirectoryInfo bin  = new DirectoryInfo(assemblyPath).Parent;
            DirectoryInfo web  = bin.Parent;
            DirectoryInfo baseDirectory = web.Parent;
            return baseDirectory.FullName;
        }

        /// <summary>
        /// Creates the path only when it is missing, so calling this on an existing directory does
        /// nothing.
        /// </summary>
        public void CreateBaseDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        public void CreateReleasesDirectory(string baseDirectory)
        {
            // The releases folder name comes from settings and is combined under the given base.
            // CreateDirectory also makes any missing parent folders.
            string releasesDirectoryPath = Path.Combine(baseDirectory, SettingsService.AMReleasesDirectoryName);
            if (!Directory.Exists(releasesDirectoryPath))
            {
                Directory.CreateDirectory(releasesDirectoryPath);
            }
        }

        /// <summary>
        /// Returns an error message for display, or null when the path passes.
        /// </summary>
        public string ValidateBaseDirectory(string path, bool createDirectory)
        {
            if (path.IsNullOrWhiteSpace())
            {
                return String.Format("Directory is required.");
            }

            DirectoryInfo baseDirectory = new DirectoryInfo(path);
            // When createDirectory is true, only the required-value check runs and the existence
            // checks are skipped. Otherwise the folder must exist and contain the releases
            // sub-folder. GetDirectories with the exact name as its pattern returns zero entries
            // when that sub-folder is absent.
            if (!createDirectory)
            {
                if (!baseDirectory.Exists)
                {
                    return String.Format("{0} does not exist.", path);
                }
                else if (baseDirectory.GetDirectories(SettingsService.AMReleasesDirectoryName).Length == 0)
                {
                    return String.Format("{0} does not contain a sub-directory named {1}.", path, SettingsService.AMReleasesDirectoryName);
                }
            }
            return null;
        }

        public DirectoryInfo GetReleasesDirectory(DirectoryInfo baseDirectory)
        {
            // FirstOrDefault yields null when the base has no releases sub-folder.
            return baseDirectory.GetDirectories(SettingsService.AMReleasesDirectoryName).FirstOrDefault();
        }

        public IEnumerable<DirectoryInfo> GetReleaseDirectories(DirectoryInfo baseDirectory)
        {
            // Depends on the releases folder existing: with none, this is null and the next call
            // throws. Only immediate sub-folders are returned, one per release.
            DirectoryInfo releasesDirectory = GetReleasesDirectory(baseDirectory);
            return releasesDirectory.GetDirectories();
        }

        /// <summary>
        /// Creates the instances folder when it is missing, so this method and both callers below
        /// can change the disk even when they only read.
        /// </summary>
        public DirectoryInfo GetInstancesDirectory(DirectoryInfo baseDirectory)
        {
            DirectoryInfo[] instances = baseDirectory.GetDirectories(SettingsService.AMInstancesDirectoryName);
            DirectoryInfo instancesDirectory;
            if (instances.Count() == 0)
            {
                instancesDirectory = baseDirectory.CreateSubdirectory(SettingsService.AMInstancesDirectoryName);
            }
            else
            {
                instancesDirectory = instances.FirstOrDefault();
            }
            return instancesDirectory;
        }

        public IEnumerable<DirectoryInfo> GetInstanceDirectories(DirectoryInfo baseDirectory)
        {
            DirectoryInfo instancesDirectory = GetInstancesDirectory(baseDirectory);
            return instancesDirectory.GetDirectories();
        }

        public DirectoryInfo CreateInstance(DirectoryInfo baseDirectory, DirectoryInfo releaseDirectory, string instanceName, bool alreadyCopiedFiles)
        {
            logger.InfoFormat("Attempting to create new instance with name: {0}", instanceName);
            DirectoryInfo instancesDirectory = GetInstancesDirectory(baseDirectory);
            // The target is instances/instanceName.
            DirectoryInfo newInstanceDirectory = new DirectoryInfo(Path.Combine(instancesDirectory.FullName, instanceName));
            // When the files are already copied, the path is returned as is, without checking that
            // it exists and without moving the downloads.
            if (alreadyCopiedFiles)
            {
                logger.WarnFormat("User indicated that files were already copied to {0}, skipping copy.", newInstanceDirectory.FullName);
                return newInstanceDirectory;
            }
            logger.InfoFormat("Attempting to copy release directory: {0} to instance directory: {1}", releaseDirectory.FullName, newInstanceDirectory.FullName);
            CopyDirectory(releaseDirectory.FullName, newInstanceDirectory.FullName);
            // Must follow the copy, because it works inside the new instance folder.
            MoveMsiCabFilesToCore(newInstanceDirectory);
            return newInstanceDirectory;
        }

        /// <summary>
        /// Runs only when the instance has exactly one Core downloads folder; SingleOrDefault gives
        /// null for none, which skips everything. Work and Inventory are handled the same way:
        /// their .msi and .cab files are copied into Core downloads and then deleted at the source.
        /// Afterwards they exist only in Core.
        /// </summary>
        private void MoveMsiCabFilesToCore(DirectoryInfo instanceDirectory)
        {
            //move the msi/cab files to core/downloads
            DirectoryInfo coreDownloadDir= instanceDirectory.GetDirectories("AMCoreWeb/Downloads").SingleOrDefault();
            if(coreDownloadDir!=null){
                //move the work msi files from work/downloads directory to core
                {
                    DirectoryInfo workDownloadDir = instanceDirectory.GetDirectories("AMWorkWeb/Downloads").SingleOrDefault();
                    if(workDownloadDir!=null){
                        List<FileInfo> files = workDownloadDir.GetFiles("*.msi").ToList();
                        files.AddRange(workDownloadDir.GetFiles("*.cab").ToList());
                        foreach(FileInfo f in files){
                            // This is a copy followed by a delete, not a move. File.Copy here does
                            // not overwrite, so a name already present in Core downloads throws
                            // and leaves that file and the remaining ones in place.
                            File.Copy(f.FullName, String.Format("{0}/{1}", coreDownloadDir.FullName, f.Name));
                            File.Delete(f.FullName);
                        }
                    }
                }
                //move the inventory msi files from inventory/downloads directory to core
                {
                    DirectoryInfo invDownloadDir = instanceDirectory.GetDirectories("AMInventoryWeb/Downloads").SingleOrDefault();
                    if(invDownloadDir!=null){
                        List<FileInfo> files = invDownloadDir.GetFiles("*.msi").ToList();
                        files.AddRange(invDownloadDir.GetFiles("*.cab").ToList());
                        foreach(FileInfo f in files){
                            File.Copy(f.FullName, String.Format("{0}/{1}", coreDownloadDir.FullName, f.Name));
                            File.Delete(f.FullName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursive copy: files at this level first, then each sub-folder into a same-named target
        /// sub-folder. An existing target is merged into, but File.Copy without overwrite throws on
        /// any file already there.
        /// </summary>
        private void CopyDirectory(String sourceDirectoryPath, String targetDirectoryPath)
        {
            logger.DebugFormat("Attempting to copy directory {0} to {1}", sourceDirectoryPath, targetDirectoryPath);
            if (!Directory.Exists(targetDirectoryPath))
            {
                logger.DebugFormat("Attempting to create target directory: {0}", targetDirectoryPath);
                Directory.CreateDirectory(targetDirectoryPath);
            }
            string[] files = Directory.GetFiles(sourceDirectoryPath);
            foreach (string file in files)
            {
                string name = Path.GetFileName(file);
                string destFile = Path.Combine(targetDirectoryPath, name);
                logger.DebugFormat("Copying file {0} to {1}", file, destFile);
                File.Copy(file, destFile);
            }
            string[] folders = Directory.GetDirectories(sourceDirectoryPath);
            foreach (string folder in folders)
            {
                string name = Path.GetFileName(folder);
                string destFolder = Path.Combine(targetDirectoryPath, name);
                CopyDirectory(folder, destFolder);
            }
        }

        #endregion

        /// <summary>
        /// Maps a module type to its configured folder name and combines it with the instance path;
        /// the directory is neither checked nor created. A type outside the four cases leaves the
        /// name null, and Path.Combine then throws ArgumentNullException.
        /// </summary>
        public DirectoryInfo GetWebDirectory(AMModuleType type, DirectoryInfo instanceDirectory)
        {
            string webModuleDirectoryName = null;
            switch (type)
            {
                case AMModuleType.Core:
                    webModuleDirectoryName = this.SettingsService.AMCoreWebDirectoryName;
                    break;
                case AMModuleType.Work:
                    webModuleDirectoryName = this.SettingsService.AMWorkWebDirectoryName;
                    break;
                case AMModuleType.Inventory:
                    webModuleDirectoryName = this.SettingsService.AMInventoryWebDirectoryName;
                    break;
                case AMModuleType.iOS:
                    webModuleDirectoryName = this.SettingsService.AMiOSWebDirectoryName;
                    break;
            }
            return new DirectoryInfo(Path.Combine(instanceDirectory.FullName, webModuleDirectoryName));
        }

        public XDocument GetCopySettings()
        {
            // Reads the XML embedded in the assembly under this manifest name. A wrong name makes
            // the stream null, and XmlReader.Create then throws. The XDocument holds the data in
            // memory, so disposing the stream and reader afterwards does not affect the result.
            using (Stream s = Assembly.GetExecutingAssembly().GetManifestResourceStream("PelraLia.Eam.ConfigTool.CopySettings.xml"))
            using (XmlReader xmlReader = XmlReader.Create(s))
            {
                return XDocument.Load(xmlReader);
            }
        }

        /// <summary>
        /// Copies only top-level files matching fileMask and overwrites destination files. It
        /// returns true on success, and any failure surfaces as an exception rather than false. The
        /// destination folder must already exist, or File.Copy throws.
        /// </summary>
        public bool CopyFiles(string sourceFolder, string destinationFolder, string fileMask)
        {
            try {
                string[] files = Directory.GetFiles(sourceFolder, fileMask, SearchOption.TopDirectoryOnly);
                foreach(string file in files) {
                    FileInfo fileInfo = new FileInfo(file);
                    string destinationFile = Path.Combine(destinationFolder, fileInfo.Name);
                    File.Copy(file, destinationFile, true);
                }
                return true;
            } catch (Exception exc) {
                throw exc;
            }
        }
    }
}
