/*
 * Runs the upload-release wizard's base-directory and release pages. The base directory is created
 * and applied, then a release zip is chosen, and ApplyChanges unzips it under base/Releases/<zip
 * name without .zip>, and the newest server web zip beside it into that folder's AMiOSWeb
 * subfolder. MakeZip builds each one-entry archive from an in-memory string.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using PelraLia.Eam.ConfigTool.ViewModels.UploadRelease;
using Xunit;

namespace Tests
{
    [Collection("Console")]
    public class UploadReleaseTests
    {
        [Fact]
        public void Release_zip_is_unzipped_under_Releases_and_web_zip_under_its_iOS_web_folder()
        {
            using (var h = new ConfigToolHarness())
            {
                var baseDir = Path.Combine(h.Root.FullName, "base");
                var drop = Directory.CreateDirectory(Path.Combine(h.Root.FullName, "drop")).FullName;
                var zipPath = Path.Combine(drop, "Release-1.2.zip");
                MakeZip(zipPath, "readme.txt");
                // 1.10 is the latest web zip, though it sorts before 1.9 as text.
                MakeZip(Path.Combine(drop, "PelraLia.Woml.Server-Web-1.10.zip"), "bin/web.dll");
                MakeZip(Path.Combine(drop, "PelraLia.Woml.Server-Web-1.9.zip"), "bin/old.dll");

                var setBase = h.Get<SetBaseDirectoryViewModel>();
                var setRelease = h.Get<SetReleaseViewModel>();
                setBase.Initialize();
                setRelease.Initialize();
                setBase.BaseDirectory = baseDir;
                // The base directory does not exist yet, so creating it is requested.
                setBase.CreateDirectory = true;
                // IsNullOrEmpty accepts either a null or an empty result as a pass.
                Assert.True(string.IsNullOrEmpty(setBase.Validate()));
                setBase.ApplyChanges();
                setRelease.ReleaseZip = zipPath;
                Assert.Null(setRelease.Validate());
                setRelease.ApplyChanges();

                // The folder name is the zip's file name without .zip: Release-1.2.zip gives
                // Release-1.2.
                Assert.True(File.Exists(Path.Combine(baseDir, "Releases", "Release-1.2", "readme.txt")));
                Assert.True(File.Exists(Path.Combine(baseDir, "Releases", "Release-1.2", "AMiOSWeb", "bin", "web.dll")));
                // The absence of old.dll shows that the 1.9 zip was neither picked nor unzipped
                // over 1.10.
                Assert.False(File.Exists(Path.Combine(baseDir, "Releases", "Release-1.2", "AMiOSWeb", "bin", "old.dll")));
            }
        }

        /// <summary>
        /// Entries are only written when CommitUpdate runs; disposing the ZipFile then closes the
        /// archive.
        /// </summary>
        static void MakeZip(string path, string entry)
        {
            using (var zip = ZipFile.Create(path))
            {
                zip.BeginUpdate();
                zip.Add(new StaticString("hello"), entry);
                zip.CommitUpdate();
            }
        }

        /// <summary>
        /// SharpZipLib calls GetSource to read an entry's content; each call returns a fresh stream
        /// over the UTF-8 bytes of the text.
        /// </summary>
        class StaticString : IStaticDataSource
        {
            readonly string text;
            public StaticString(string text) { this.text = text; }
            public Stream GetSource() { return new MemoryStream(System.Text.Encoding.UTF8.GetBytes(text)); }
        }
    }
}
