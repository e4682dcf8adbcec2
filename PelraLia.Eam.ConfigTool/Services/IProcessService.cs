/*
 * Declares launching the IIS manager, a text editor on a file, a batch file and a URL.
 */
namespace PelraLia.Eam.ConfigTool.Services {
    public interface IProcessService {
        void LaunchIisManager();
        void LaunchTextEditor(string fileName);
        void LaunchBatFile(string fileName);
        void LaunchUrl(string url);
    }
}
