/*
 * Declares unzipping a file into a directory, with an overload that takes an extra final
 * destination directory string.
 */
using System.IO;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IZipService {
        void Unzip(FileInfo zip, DirectoryInfo destination);            
        void Unzip(FileInfo zip, DirectoryInfo destination, string finalDestinationDirectory);
    }
}
