/*
 * Declares management of an instance's integration runner scheduled task. This covers building a
 * default web service URL from protocol, host and application name, finding the runner executable
 * in an instance directory, and naming the task. The task can then be created, fetched, checked,
 * enabled, disabled and deleted. Task is the Microsoft.Win32.TaskScheduler type, not
 * System.Threading.Tasks.Task.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Models;
using Microsoft.Win32.TaskScheduler;

namespace PelraLia.Eam.ConfigTool.Services {
    public interface IScheduledTaskService {
        string GetDefaultWebServiceUrl(string protocol, string host, string workApplicationName);
        FileInfo GetIntegrationRunnerExe(DirectoryInfo instanceDirectory);
        string GetIntegrationRunnerScheduledTaskName(string instanceName);
        void CreateIntegrationRunnerScheduledTask(string taskName, FileInfo integrationRunnerExe, string webServiceUrl, int repetitionIntervalSeconds, AccountInfo accountInfo, bool saveXML, bool skipCreate);
        Task GetIntegrationRunnerScheduledTask(string instanceName);
        bool IntegrationRunnerScheduledTaskExists(string instanceName);
        void EnableIntegrationRunnerScheduledTask(string instanceName);
        void DisableIntegrationRunnerScheduledTask(string instanceName);
        void DeleteIntegrationRunnerScheduledTask(string instanceName);
    }
}
