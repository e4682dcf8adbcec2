/*
 * Starts external programs for the configuration tool: IIS Manager, a text editor on a file, batch
 * files and URLs. Every launch goes through LaunchProcess, and its flags decide three things. They
 * set whether a failure is rethrown to the caller or shown in an error dialog and logged, whether
 * output is captured, and whether the call blocks until the process exits.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class ProcessService : IProcessService
	{
		private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(ProcessService));

		private ISettingsService SettingsService { get; set; }

		private IDialogService DialogService { get; set; }

		private IFileSystemService FileSystemService { get; set; }

		public ProcessService(
			ISettingsService settingsService,
			IDialogService dialogService,
			IFileSystemService fileSystemService
		)
		{
			this.SettingsService = settingsService;
			this.DialogService = dialogService;
			this.FileSystemService = fileSystemService;
		}

		/// <summary>
		/// LaunchProcess is asked to rethrow here, so each path's failure reaches the local catch.
		/// The 32-bit path is tried only if the 64-bit one failed, and a single dialog naming both
		/// paths appears only if both failed.
		/// </summary>
		public void LaunchIisManager()
		{
			// try 64 bit first
			bool success = false;
			try
			{
				logger.InfoFormat("Attempting to launch InetMgr at path: {0}", this.SettingsService.InetMgrExe64);
				LaunchProcess(this.SettingsService.InetMgrExe64, null, true, false, false);
				success = true;
			}
			catch (Exception ex)
			{
				logger.Error(string.Format("Failed to launch InetMgr at path: {0}", this.SettingsService.InetMgrExe64), ex);
			}

			// fallback to 32 bit mgr
			if (!success)
			{
				try
				{
					logger.InfoFormat("Attempting to launch InetMgr at path: {0}", this.SettingsService.InetMgrExe32);
					LaunchProcess(this.SettingsService.InetMgrExe32, null, true, false, false);
					success = true;
				}
				catch (Exception ex)
				{
					logger.Error(string.Format("Failed to launch InetMgr at path: {0}", this.SettingsService.InetMgrExe32), ex);
				}
			}

			// inform if they both failed
			if (!success)
			{
				string message = string.Format(
					"Failed to launch Inet Mgr at paths: {0} and {1}.  Please see the log for more information.",
					this.SettingsService.InetMgrExe64,
					this.SettingsService.InetMgrExe32
				);
				this.DialogService.AlertError(message, "Process Startup Error");
			}
		}

		/// <summary>
		/// A name that does not exist as given is resolved against the executable's directory,
		/// without checking that the new path exists. The name is then wrapped in quotes so a path
		/// with spaces reaches the editor as one argument; for example, C:\My Files\app.config
		/// becomes "C:\My Files\app.config". Quotes already present are not doubled.
		/// </summary>
		public void LaunchTextEditor(string fileName)
		{
			FileInfo fi = new FileInfo(fileName);
			if (!fi.Exists)
			{
				logger.WarnFormat("{0} did not exist, attempting to prefix the current exe directory.", fi.FullName);
				fi = new FileInfo(Path.Combine(this.FileSystemService.GetExeDirectory().FullName, fileName));
				fileName = fi.FullName;
			}

			if (!fileName.StartsWith("\""))
			{
				fileName = "\"" + fileName;
			}

			if (!fileName.EndsWith("\""))
			{
				fileName += "\"";
			}

			logger.InfoFormat("Attempting to launch text editor {0} for file: {1}", this.SettingsService.TextEditorExe, fileName);
			LaunchProcess(this.SettingsService.TextEditorExe, fileName, false, false, false);
		}

		/// <summary>
		/// Blocks until the batch file's process exits. A failure shows a dialog instead of
		/// throwing.
		/// </summary>
		public void LaunchBatFile(string fileName)
		{
			LaunchProcess(fileName, null, false, false, true);
		}

		/// <summary>
		/// The URL itself is the file to start, with no arguments and no waiting. A failure shows a
		/// dialog.
		/// </summary>
		public void LaunchUrl(string url)
		{
			LaunchProcess(url, null, false, false, false);
		}

		/// <summary>
		/// With logOutput set, the shell is bypassed and standard output is read to its end before
		/// standard error, and both are only logged. waitForExit blocks the caller until the
		/// process ends. Close releases this object's resources and leaves the started process
		/// running. On failure, rethrowExceptions true passes the exception on untouched; otherwise
		/// the user sees an error dialog and the failure is logged.
		/// </summary>
		private void LaunchProcess(string filePath, string arguments, bool rethrowExceptions, bool logOutput, bool waitForExit)
		{
			try
			{
				logger.DebugFormat("Attempting to launch process: {0} with arguments: {1}", filePath, arguments);
				Process process = new Process();
				process.StartInfo.FileName = filePath;
				if (!arguments.IsNullOrWhiteSpace())
				{
					process.StartInfo.Arguments = arguments;
				}

				if (logOutput)
				{
					process.StartInfo.UseShellExecute = false;
					process.StartInfo.RedirectStandardOutput = true;
					process.StartInfo.RedirectStandardError = true;
				}

				process.Start();
				
				if (logOutput)
				{
					string standardOutput = process.StandardOutput.ReadToEnd();
					logger.DebugFormat("Process standard output: {0}", standardOutput);

					string standardError = process.StandardError.ReadToEnd();
					logger.DebugFormat("Process standard error: {0}", standardError);
				}

				if (waitForExit)
				{
					process.WaitForExit();
				}
				process.Close();
			}
			catch (Exception ex)
			{
				if (rethrowExceptions)
				{
					throw;
				}
				string message = string.Format("Failed to launch: {0} {1}", filePath, arguments);
				this.DialogService.AlertError(message, "Process Startup Error");
				logger.Error(message, ex);
			}
		}
	}
}
