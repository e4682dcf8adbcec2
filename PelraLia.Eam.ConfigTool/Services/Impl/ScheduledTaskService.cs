/*
 * Creates, looks up, enables, disables and deletes a Windows scheduled task that runs an
 * integration runner executable against a web service URL, using the Microsoft.Win32.TaskScheduler
 * wrapper. The task name, default URL, executable path and description all come from settings.
 * Every lookup rebuilds the task name from the instance name through the same format, so creating
 * and managing calls only find each other when they use the same name. Each operation opens its
 * own TaskService and disposes it.
 */
using System;
using System.Xml;
using System.IO;

using PelraLia.Eam.ConfigTool.Models;
using Microsoft.Win32.TaskScheduler;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class ScheduledTaskService : IScheduledTaskService
	{
		private ISettingsService SettingsService { get; set; }

		public ScheduledTaskService(ISettingsService settingsService)
		{
			this.SettingsService = settingsService;
		}

		/// <summary>
		/// The settings format receives the protocol as {0}, the host as {1} and the application
		/// name as {2}.
		/// </summary>
		public string GetDefaultWebServiceUrl(string protocol, string host, string workApplicationName)
		{
			return string.Format(
				this.SettingsService.AMWorkIntegrationRunnerWebServiceUrlFormat,
				protocol,
				host,
				workApplicationName
			);
		}

		/// <summary>
		/// The settings path is combined under the instance directory, so a relative setting
		/// resolves inside that instance.
		/// </summary>
		public FileInfo GetIntegrationRunnerExe(DirectoryInfo instanceDirectory)
		{
			return new FileInfo(Path.Combine(instanceDirectory.FullName, this.SettingsService.AMWorkIntegrationRunnerExePath));
		}

		public string GetIntegrationRunnerScheduledTaskName(string instanceName)
		{
			return string.Format(this.SettingsService.AMWorkIntegrationRunnerNameFormat, instanceName);
		}

		/// <summary>
		/// The task is registered disabled and must be enabled separately. Its daily trigger
		/// repeats every repetitionIntervalSeconds for a whole day, so 300 gives a run every five
		/// minutes around the clock, and each run may last up to a day. The executable and URL are
		/// quoted so spaces survive. saveXML writes the definition beside the executable as the
		/// task name plus .xml. skipCreate leaves only that file, or nothing at all if saveXML is
		/// false.
		/// </summary>
		public void CreateIntegrationRunnerScheduledTask(string taskName, FileInfo integrationRunnerExe, string webServiceUrl, int repetitionIntervalSeconds, AccountInfo accountInfo, bool saveXML, bool skipCreate)
		{
			using (TaskService ts = new TaskService())
			{
				TaskDefinition td = ts.NewTask();

				td.RegistrationInfo.Description = this.SettingsService.AMWorkIntegrationRunnerDescription;
				td.Settings.Enabled = false;
				td.Settings.RunOnlyIfIdle = false;
				td.Settings.RunOnlyIfNetworkAvailable = false;

				Trigger trigger = Trigger.CreateTrigger(TaskTriggerType.Daily);
				trigger.Repetition.Interval = TimeSpan.FromSeconds(repetitionIntervalSeconds);
				trigger.Repetition.Duration = TimeSpan.FromDays(1);
				trigger.ExecutionTimeLimit = TimeSpan.FromDays(1);

				td.Triggers.Add(trigger);

				ExecAction execAction = new ExecAction(Quotify(integrationRunnerExe.FullName), Quotify(webServiceUrl), null);
				td.Actions.Add(execAction);

				if (saveXML)
				{
					XmlDocument xml = new XmlDocument();
					string xmlFileName = Path.Combine(integrationRunnerExe.DirectoryName, string.Format("{0}.xml", taskName));
					xml.LoadXml(td.XmlText);
					xml.Save(xmlFileName);
				}


				if (!skipCreate)
				{
					// Runs as NETWORK SERVICE, a service account with no password, and replaces any
					// existing task of the same name.
					ts.RootFolder.RegisterTaskDefinition(
						taskName,
						td,
						TaskCreation.CreateOrUpdate,
						"NETWORK SERVICE",
						null,
						TaskLogonType.ServiceAccount,
						null
					);
				}
			}
		}

		/// <summary>
		/// IntegrationRunnerScheduledTaskExists treats a null result from this lookup as meaning
		/// there is no task.
		/// </summary>
		public Task GetIntegrationRunnerScheduledTask(string instanceName)
		{
			using (TaskService ts = new TaskService())
			{
				string taskName = this.GetIntegrationRunnerScheduledTaskName(instanceName);
				return ts.GetTask(taskName);
			}
		}

		public bool IntegrationRunnerScheduledTaskExists(string instanceName)
		{
			return (this.GetIntegrationRunnerScheduledTask(instanceName) != null);
		}

		public void EnableIntegrationRunnerScheduledTask(string instanceName)
		{
			this.SetIntegrationRunnerScheduledTaskEnabled(instanceName, true);
		}

		public void DisableIntegrationRunnerScheduledTask(string instanceName)
		{
			this.SetIntegrationRunnerScheduledTaskEnabled(instanceName, false);
		}

		/// <summary>
		/// Any exception from the delete is swallowed, so this call never reports a failure.
		/// </summary>
		public void DeleteIntegrationRunnerScheduledTask(string instanceName)
		{
			using (TaskService ts = new TaskService())
			{
				string taskName = this.GetIntegrationRunnerScheduledTaskName(instanceName);
				try
				{
					ts.RootFolder.DeleteTask(taskName);
				}
				catch
				{
				}
			}
		}

		/// <summary>
		/// A missing task is left alone.
		/// </summary>
		private void SetIntegrationRunnerScheduledTaskEnabled(string instanceName, bool enabled)
		{
			using (TaskService ts = new TaskService())
			{
				string taskName = this.GetIntegrationRunnerScheduledTaskName(instanceName);
				Task task = ts.GetTask(taskName);
				if (task != null)
				{
					task.Enabled = enabled;
				}
			}
		}

		/// <summary>
		/// Adds a quote only to a side that lacks one: abc becomes "abc", and "abc" is left
		/// unchanged.
		/// </summary>
		private string Quotify(string input)
		{
			if (!input.StartsWith("\""))
			{
				input = "\"" + input;
			}
			if (!input.EndsWith("\""))
			{
				input += "\"";
			}
			return input;
		}
	}


}
