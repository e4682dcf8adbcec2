/*
 * Extracts zip archives with SharpZipLib. It writes every file entry under one destination folder
 * and rejects any entry whose path would land outside it.
 */
using System.IO;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Core;

using PelraLia.Eam.ConfigTool.Models;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class ZipService : IZipService
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ZipService));

		/// <summary>
		/// Extracts into a subfolder named after the archive, so pkg.zip with destination C:\out
		/// goes to C:\out\pkg.
		/// </summary>
		public void Unzip(FileInfo zipFileInfo, DirectoryInfo destinationDirectory)
		{
			string path = Path.Combine(
				destinationDirectory.FullName,
			    Path.GetFileNameWithoutExtension(zipFileInfo.FullName)
			);

			Unzip(zipFileInfo, destinationDirectory, path);
		}

		/// <summary>
		/// Only finalDestinationDirectory decides where files land; destinationDirectory is used
		/// just in the log message. Directory entries are skipped and folders are created only from
		/// file entry paths, so empty folders in the archive are not reproduced.
		/// </summary>
		public void Unzip(FileInfo zipFileInfo, DirectoryInfo destinationDirectory, string finalDestinationDirectory)
		{
			logger.InfoFormat("Attempting to unzip {0} to {1}", zipFileInfo.FullName, destinationDirectory.FullName);
			using (FileStream fs = File.OpenRead(zipFileInfo.FullName))
			{
				ZipFile zipFile = null;
				try
				{
					zipFile = new ZipFile(fs);
					string baseDirectory = Path.GetFullPath(finalDestinationDirectory);
					// The trailing separator stops the prefix check from accepting a sibling
					// folder, such as C:\out\pkg2 for the base C:\out\pkg.
					if (!baseDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()))
					{
						baseDirectory += Path.DirectorySeparatorChar;
					}
					foreach (ZipEntry entry in zipFile)
					{
						if (!entry.IsFile)
						{
							logger.WarnFormat("Skipping non-file: {0}", entry.Name);
							continue;
						}

						string entryFileName = entry.Name;
						logger.DebugFormat("Attempting to unzip entry: {0}", entryFileName);
						byte[] buffer = new byte[4096];     // 4K is optimum
						Stream zipStream = zipFile.GetInputStream(entry);

						string fullZipToPath = Path.GetFullPath(Path.Combine(finalDestinationDirectory, entryFileName));
						// An entry such as ../x.txt resolves above the base and stops the whole
						// extraction, and files already written stay on disk.
						if (!fullZipToPath.StartsWith(baseDirectory, System.StringComparison.OrdinalIgnoreCase))
						{
							throw new System.ApplicationException(string.Format("Zip entry {0} resolves outside of {1}", entryFileName, finalDestinationDirectory));
						}
						string directoryName = Path.GetDirectoryName(fullZipToPath);
						if (directoryName.Length > 0)
						{
							Directory.CreateDirectory(directoryName);
						}

						// Unzip file in buffered chunks. This is just as fast as unpacking to a buffer the full size
						// of the file, but does not waste memory.
						// The "using" will close the stream even if an exception occurs.
						using (FileStream streamWriter = File.Create(fullZipToPath))
						{
							StreamUtils.Copy(zipStream, streamWriter, buffer);
						}
					}
				}
				finally
				{
					// Closing the ZipFile also closes fs, before the outer using disposes it
					// again.
					if (zipFile != null)
					{
						zipFile.IsStreamOwner = true; // Makes close also shut the underlying stream
						zipFile.Close();
					}
				}
			}
		}
	}
}
