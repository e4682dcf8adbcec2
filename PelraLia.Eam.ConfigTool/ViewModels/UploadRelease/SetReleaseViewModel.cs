/*
 * Wizard step that takes a release package .zip chosen by the user and extracts it into the
 * releases directory. The releases directory comes from a BaseDirectorySetEvent, and the zip path
 * comes from a file dialog through SelectReleaseZip. Validate requires the path to name an
 * existing file. ApplyChanges unzips the package, then picks the highest-versioned web zip beside
 * it and, only if one exists, the highest-versioned database-scripts zip, and extracts each into
 * its own subfolder of the release folder.
 */
using System;
using System.IO;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.UploadRelease;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.UploadRelease
{
    public class SetReleaseViewModel : WizardScreenViewModel, IHandle<BaseDirectorySetEvent>
    {
        #region CTOR

        public SetReleaseViewModel(IServices services)
            : base("Select the Release .zip", "This step will unzip the release .zip file.", services)
        {
            Initialize();
        }

        #endregion

        #region Properties

        private string releaseZip;

        public string ReleaseZip
        {
            get { return releaseZip; }
            set
            {
                releaseZip = value;
                NotifyOfPropertyChange(() => ReleaseZip);
            }
        }

        private DirectoryInfo releasesDirectory;

        public DirectoryInfo ReleasesDirectory
        {
            get { return releasesDirectory; }
            set
            {
                releasesDirectory = value;
                NotifyOfPropertyChange(() => ReleasesDirectory);
            }
        }

        #endregion

        #region Overrides
        
        public override void Initialize()
        {
            // Only the zip path is reset; ReleasesDirectory keeps the value from the last
            // BaseDirectorySetEvent.
            ReleaseZip = null;
        }

        public override string Validate()
        {
            if (ReleaseZip.IsNullOrWhiteSpace()) return "Please specify a .zip file to upload.";
            
            if (!File.Exists(releaseZip)) return "Specified file does not exist.";

            return null;
        }

        public override void ApplyChanges()
        {
            var releaseFile = new FileInfo(ReleaseZip);
            // The release folder is named after the package file, e.g. C:\Drops\Rel-5.zip with
            // releases directory D:\Releases gives D:\Releases\Rel-5.
            var releaseFolderPath = Path.Combine(ReleasesDirectory.FullName, Path.GetFileNameWithoutExtension(releaseFile.FullName));

			// Extract the package zip...
            Services.Zip.Unzip(releaseFile, ReleasesDirectory);

			// Sort the web zips and extract the latest to the right directory...
			var webZipFiles = Directory.GetFiles(releaseFile.DirectoryName, "PelraLia.Woml.Server-Web-*.zip").ToList();
			// The search ran in the folder that holds the chosen package, not in the releases
			// directory, so the web zips must sit beside it; an ascending sort leaves the highest
			// version last.
			webZipFiles.Sort((a, b) => ZipVersion(a).CompareTo(ZipVersion(b)));

			// With no web zip the script zips are not searched for either, because that search
			// sits inside this block.
			if (webZipFiles.Count > 0)
			{
				var latestWebZip = webZipFiles.Last();
				// The third argument is a path under the release folder, named by the
				// AMiOSWebDirectoryName setting.
				Services.Zip.Unzip(
					new FileInfo(latestWebZip), 
					ReleasesDirectory, 
					Path.Combine(releaseFolderPath, Services.Settings.AMiOSWebDirectoryName));
				
				// Sort the scripts zips and extract the latest to the right directory...
				var dbScriptZipFiles = Directory.GetFiles(releaseFile.DirectoryName, "PelraLia.Woml.Server-DatabaseScripts-*.zip").ToList();
				dbScriptZipFiles.Sort((a, b) => ZipVersion(a).CompareTo(ZipVersion(b)));
				
				if (dbScriptZipFiles.Count > 0)
				{
					var latestScriptsZip = dbScriptZipFiles.Last();
					Services.Zip.Unzip(
                        new FileInfo(latestScriptsZip), 
						ReleasesDirectory, 
						Path.Combine(releaseFolderPath, Services.Settings.AMiOSDatabaseDirectoryName));
				}
			}
        }
        #endregion

        /// <summary>
        /// The version that ends a zip's name, such as 1.10 in "...-Web-1.10.zip", so that 1.10
        /// sorts after 1.9; a name without one sorts first.
        /// </summary>
        private static Version ZipVersion(string zipFile)
        {
            var name = Path.GetFileNameWithoutExtension(zipFile);
            Version version;
            // Takes the text after the last hyphen, e.g. "X-Web-2.3.1" gives 2.3.1. A name with no
            // hyphen gives index -1 + 1 = 0, so the whole name is parsed, and a failed parse
            // yields 0.0.
            return Version.TryParse(name.Substring(name.LastIndexOf('-') + 1), out version) ? version : new Version();
        }

        public void SelectReleaseZip()
        {
            var file = Services.Dialog.SelectReleaseZip();
            // A null result leaves the current path unchanged.
            if (file != null) ReleaseZip = file.FullName;
        }

        public void Handle(BaseDirectorySetEvent message)
        {
            // Maps the chosen base directory to its releases directory, which ApplyChanges later
            // extracts into.
            ReleasesDirectory = Services.FileSystem.GetReleasesDirectory(message.Data);
        }
    }
}
