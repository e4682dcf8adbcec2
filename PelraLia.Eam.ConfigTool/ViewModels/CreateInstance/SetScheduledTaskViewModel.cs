/*
 * Collects the settings for the integration runner scheduled task in a wizard step, then creates
 * the task through the scheduled-task service. The task name, exe path, web service URL and
 * account come from events published by other wizard steps through the IHandle handlers, and the
 * user can then edit them through the bound properties. Initialize clears these values and sets a
 * 60-second interval, Validate gates the step, and ApplyChanges passes the current values to
 * CreateIntegrationRunnerScheduledTask. A flag marking the task as already created makes Validate
 * pass without any checks. When that flag is set and the exe path or URL is blank, ApplyChanges
 * skips the service call.
 */
namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    using Caliburn.Micro;
    using Events.CreateInstance;
    using log4net;
    using Models;
    using Primitives;
    using Services;
    using System;
    using System.IO;
    using System.Threading.Tasks;

    public class SetScheduledTaskViewModel : WizardScreenViewModel, IHandle<WebSitesSetEvent>, IHandle<InstanceNameSetEvent>, IHandle<InstanceDirectorySetEvent>, IHandle<AccountInfoSetEvent>
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetScheduledTaskViewModel));

        private string scheduledTaskName;
        private string integrationRunnerExePath;
        private string webServiceUrl;
        private string urlWarning = String.Empty;
        /// <summary>
        /// Set to 60 by Initialize; Validate accepts only values from 1 to 86399.
        /// </summary>
        private int repetitionIntervalSeconds;
        private AccountInfo accountInfo;
        /// <summary>
        /// When true, Validate skips all checks and the flag is forwarded to the service on
        /// creation.
        /// </summary>
        bool alreadyCreatedScheduledTask;
        /// <summary>
        /// Initialize does not reset this flag, so it keeps its value across re-initialization; it
        /// is passed to the service as it stands.
        /// </summary>
        bool saveXMLToFolder;

        public SetScheduledTaskViewModel(IServices services)
            : base("Setup Scheduled Task", "This step sets up the integration runner scheduled task for the Advanced Mobile Server.", services)
        {
            // Runs before any event can arrive, so an event handled later overwrites these
            // defaults rather than being cleared by them.
            Initialize();
        }

        public string ScheduledTaskName
        {
            get
            {
                return this.scheduledTaskName;
            }
            set
            {
                this.scheduledTaskName = value;
                NotifyOfPropertyChange(() => this.ScheduledTaskName);
            }
        }

        public string IntegrationRunnerExePath
        {
            get
            {
                return this.integrationRunnerExePath;
            }
            set
            {
                this.integrationRunnerExePath = value;
                NotifyOfPropertyChange(() => this.IntegrationRunnerExePath);
            }
        }

        /// <summary>
        /// Filled by the WebSitesSetEvent handler; a user edit lasts until another such event
        /// replaces it.
        /// </summary>
        public string WebServiceUrl
        {
            get
            {
                return this.webServiceUrl;
            }
            set
            {
                this.webServiceUrl = value;
                NotifyOfPropertyChange(() => this.WebServiceUrl);
            }
        }

        public string URLWarning
        {
            get
            {
                return this.urlWarning;
            }
            set
            {
                this.urlWarning = value;
                NotifyOfPropertyChange(() => this.URLWarning);
            }
        }

        public int RepetitionIntervalSeconds
        {
            get { return repetitionIntervalSeconds; }
            set
            {
                this.repetitionIntervalSeconds = value;
                NotifyOfPropertyChange(() => this.RepetitionIntervalSeconds);
            }
        }

        public AccountInfo AccountInfo
        {
            get
            {
                return this.accountInfo;
            }
            set
            {
                this.accountInfo = value;
                NotifyOfPropertyChange(() => this.AccountInfo);
            }
        }
        public bool AlreadyCreatedScheduledTask
        {
            get { return alreadyCreatedScheduledTask; }
            set
            {
                alreadyCreatedScheduledTask = value;
                NotifyOfPropertyChange(() => this.AlreadyCreatedScheduledTask);
            }
        }

        public bool SaveXMLToFolder
        {
            get
            {
                return saveXMLToFolder;
            }
            set
            {
                this.saveXMLToFolder = value;
                NotifyOfPropertyChange(() => this.SaveXMLToFolder);
            }
        }

        public override void Initialize()
        {
            this.ScheduledTaskName = null;
            this.IntegrationRunnerExePath = null;
            this.WebServiceUrl = null;
            this.RepetitionIntervalSeconds = 60;  // default interval is 60 seconds
            this.AccountInfo = null;
            this.AlreadyCreatedScheduledTask = false;
            this.URLWarning = String.Empty;
        }

        public override string Validate()
        {
            // Once the user marks the task as created, the step passes even with every field
            // blank.
            if (this.AlreadyCreatedScheduledTask == true)
                return null;
            if (Extensions.IsNullOrWhiteSpace(this.IntegrationRunnerExePath))
                return "Integration runner exe path is required.";
            if (Extensions.IsNullOrWhiteSpace(this.WebServiceUrl))
                return "Web service URL is required.";
            if (this.RepetitionIntervalSeconds < 1)
                return "Repetition interval seconds must be greater than 1.";
            // One day is 86400 seconds, so 86399 passes, 86400 is rejected, and the default 60
            // passes.
            var maxSeconds = TimeSpan.FromDays(1).TotalSeconds;
            if (this.RepetitionIntervalSeconds >= maxSeconds)
                return String.Format("Repetition interval must be less than {0} seconds.", maxSeconds);
            return null;
        }

        public override void ApplyChanges()
        {
            // Validate checks nothing once the task is marked as created, so the task cannot be
            // built without its exe path and URL.
            if (this.AlreadyCreatedScheduledTask == true && (Extensions.IsNullOrWhiteSpace(this.IntegrationRunnerExePath) || Extensions.IsNullOrWhiteSpace(this.WebServiceUrl)))
            {
                // Returning here means the service is never called, so nothing is created or
                // changed.
                logger.WarnFormat("User indicated that the scheduled task was already created - skipping this step");
                return;
            }
            // The already-created flag is forwarded too, so the service decides how to treat an
            // existing task when the path and URL are present.
            this.Services.ScheduledTasks.CreateIntegrationRunnerScheduledTask(
                this.ScheduledTaskName,
                new FileInfo(this.IntegrationRunnerExePath),
                this.WebServiceUrl,
                this.RepetitionIntervalSeconds,
                this.AccountInfo,
                this.SaveXMLToFolder,
                AlreadyCreatedScheduledTask
            );
            // The warning is logged after the call as well, so both branches leave the same log
            // entry when the flag is set.
            if (this.AlreadyCreatedScheduledTask == true)
            {
                logger.WarnFormat("User indicated that the scheduled task was already created - skipping this step");
            }
        }

        public void Handle(WebSitesSetEvent message)
        {
            // The URL is built by the service from the site's protocol and host-and-port plus the
            // work application name.
            this.WebServiceUrl = this.Services.ScheduledTasks.GetDefaultWebServiceUrl(
                message.WorkApplicationInfo.SiteInfo.Protocol,
                message.WorkApplicationInfo.SiteInfo.HostAndPort, 
                message.WorkApplicationInfo.Name
            );
        }

        public void Handle(InstanceNameSetEvent message)
        {
            // The task name is derived from the instance name carried in the event.
            this.ScheduledTaskName = this.Services.ScheduledTasks.GetIntegrationRunnerScheduledTaskName(message.Data);
        }

        public void Handle(InstanceDirectorySetEvent message)
        {
            // Only the full path string is kept; ApplyChanges turns it back into a FileInfo.
            this.IntegrationRunnerExePath = this.Services.ScheduledTasks.GetIntegrationRunnerExe(message.Data).FullName;
        }

        public void Handle(AccountInfoSetEvent message)
        {
            // Receives the AccountInfo published by the service account step's ApplyChanges;
            // Initialize sets it back to null.
            this.AccountInfo = message.Data;
        }
    }
}
