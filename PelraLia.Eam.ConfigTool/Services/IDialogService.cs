/*
 * Declares information and error alerts with a caption, plus a picker that returns a release zip
 * as a FileInfo.
 */
using System.IO;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IDialogService {
        void AlertInformation(string text, string caption);
        void AlertError(string text, string caption);
        FileInfo SelectReleaseZip();
    }
}
