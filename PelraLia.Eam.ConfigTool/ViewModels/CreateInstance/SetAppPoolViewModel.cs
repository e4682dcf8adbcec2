/*
 * Wizard step that names, checks and creates the IIS app pools for a new instance: one for the
 * main server and, optionally, one for iOS. Earlier steps publish the instance name, account and
 * base directory, and the handlers store them, derive default pool names and refresh whether iOS
 * support is offered. Validate compares each pool's existence in IIS against the user's "already
 * created" flag. ApplyChanges creates the pools that are not flagged and then publishes
 * AppPoolSetEvent for later steps.
 */
using System.IO;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetAppPoolViewModel :
        WizardScreenViewModel,
        IHandle<InstanceNameSetEvent>,
        IHandle<AccountInfoSetEvent>,
        IHandle<BaseDirectorySetEvent>
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetAppPoolViewModel));

        #region Properties

	    /// <summary>
	    /// Starts empty rather than null so that Path.Combine in CanIncludeiOSSupport does not
	    /// throw before the name event arrives.
	    /// </summary>
	    private string instanceName = string.Empty;

	    private string appPoolName;
        public string AppPoolName
        {
            get { return appPoolName; }
            set
            {
                appPoolName = value;
                NotifyOfPropertyChange(() => AppPoolName);
            }
        }

        private string iosAppPoolName;
        public string iOSAppPoolName
        {
            get { return iosAppPoolName; }
            set
            {
                iosAppPoolName = value;
                NotifyOfPropertyChange(() => iOSAppPoolName);
            }
        }

	    private AccountInfo accountInfo;
	    public AccountInfo AccountInfo
	    {
            get { return accountInfo; }
            set
            {
                accountInfo = value;
                NotifyOfPropertyChange(() => AccountInfo);
            }
	    }

	    /// <summary>
	    /// True means the user says the pool already exists, so it is expected in IIS and is not
	    /// created.
	    /// </summary>
	    private bool alreadyCreatedAppPool;
	    public bool AlreadyCreatedAppPool
	    {
            get { return alreadyCreatedAppPool; }
            set
            {
                alreadyCreatedAppPool = value;
                NotifyOfPropertyChange(() => AlreadyCreatedAppPool);
            }
	    }

        private bool alreadyCreatediOSAppPool;
        public bool AlreadyCreatediOSAppPool
        {
            get { return alreadyCreatediOSAppPool; }
            set
            {
                alreadyCreatediOSAppPool = value;
                NotifyOfPropertyChange(() => AlreadyCreatediOSAppPool);
            }
        }

	    private bool includeiOSSupport;
	    public bool IncludeiOSSupport
	    {
            get { return includeiOSSupport; }
			set { includeiOSSupport = value; NotifyOfPropertyChange(() => IncludeiOSSupport); }
	    }

	    /// <summary>
	    /// Set only by BaseDirectorySetEvent; CanIncludeiOSSupport reads it without a null check,
	    /// so that event must be handled before the property is read.
	    /// </summary>
	    private DirectoryInfo baseDirectory;

        /// <summary>
        /// True only when an iOS web folder exists at base directory / instances directory name /
        /// instance name / iOS web directory name; both handlers that change part of this path
        /// raise its change notification.
        /// </summary>
        public bool CanIncludeiOSSupport
        {
            get
            {
                var instancesPath = Path.Combine(baseDirectory.FullName, Services.Settings.AMInstancesDirectoryName);
                var instancePath = Path.Combine(instancesPath, instanceName);

                return Directory.Exists(Path.Combine(instancePath, Services.Settings.AMiOSWebDirectoryName));
            }
        }
		#endregion

        public SetAppPoolViewModel(IServices services)
            : base("Setup IIS App Pool", "This step allows you to create or select an App Pools for the use of the Advanced Mobile and iOS servers.", services)
        {
            Initialize();
        }

        /// <summary>
        /// Resets only the values the user edits; instanceName and baseDirectory are kept because
        /// they come from events.
        /// </summary>
        public override void Initialize()
        {
            AppPoolName = null;
            iOSAppPoolName = null;
            AccountInfo = null;
            AlreadyCreatedAppPool = false;
            AlreadyCreatediOSAppPool = false;
            IncludeiOSSupport = false;
        }

        public override string Validate()
        {
            // With IIS management off nothing is checked, so the step always passes.
            if (!Services.Iis.IisManagementEnabled)
                return null;

            if (AppPoolName.IsNullOrWhiteSpace())
                return string.Format("AM Server app pool name is required.");

            if (IncludeiOSSupport && iOSAppPoolName.IsNullOrWhiteSpace())
                return string.Format("iOS app pool name is required.");

            // The iOS pool is checked only when iOS support is on and the main pool passed, so at
            // most one message is returned, and the main pool's comes first.
            var msg = ValidateAppPoolCreated(AppPoolName, AlreadyCreatedAppPool);

            if (string.IsNullOrEmpty(msg) && IncludeiOSSupport)
                msg = ValidateAppPoolCreated(iOSAppPoolName, AlreadyCreatediOSAppPool);

            return msg;
        }

        public override void ApplyChanges()
        {
            var appPoolInfo = new IisAppPoolInfo(AppPoolName, AccountInfo);

            if (!AlreadyCreatedAppPool)
                Services.Iis.CreateAppPool(appPoolInfo, false, false);
            else
                logger.WarnFormat("App pool is already created, or cannot be created for this version of IIS, skipping");


            if (IncludeiOSSupport)
            {
                if (!AlreadyCreatediOSAppPool)
                {
                    var iOSAppPoolInfo = new IisAppPoolInfo(iOSAppPoolName, AccountInfo);
                    Services.Iis.CreateAppPool(iOSAppPoolInfo, true, true);
                }
                else
                    logger.WarnFormat("iOS app pool is already created, or cannot be created for this version of IIS, skipping");
            }
            else
                Services.Iis.AppPoolExists(iOSAppPoolName);

            // The event carries the main pool's info and the iOS flag, not the iOS pool info, and
            // is sent after the creation calls have returned.
            Services.EventAggregator.Publish(new AppPoolSetEvent(appPoolInfo, IncludeiOSSupport));
        }

        #region Event Handling

        public void Handle(InstanceNameSetEvent message)
        {
            instanceName = message.Data;
            // Default pool names come from the IIS service, based on the instance name, and
            // overwrite any names typed earlier.
            AppPoolName = Services.Iis.GetAppPoolName(message.Data);
            iOSAppPoolName = Services.Iis.GetiOSAppPoolName(message.Data);
            NotifyOfPropertyChange(() => CanIncludeiOSSupport);
        }

        public void Handle(AccountInfoSetEvent message)
        {
            AccountInfo = message.Data;
        }

        public void Handle(BaseDirectorySetEvent message)
        {
            baseDirectory = message.Data;
            NotifyOfPropertyChange(() => CanIncludeiOSSupport);
        }

        #endregion

        #region Helpers
        /// <summary>
        /// The flag and the IIS state must agree. A pool that is flagged but missing gives "does
        /// not exist", an unflagged pool that is present gives "already exists", and the two
        /// matching cases return null. For example, AlreadyCreatedAppPool false with an existing
        /// pool fails validation.
        /// </summary>
        private string ValidateAppPoolCreated(string appPoolName, bool createdAppPool)
        {
            var exists = Services.Iis.AppPoolExists(appPoolName);
            if (createdAppPool && !exists)
                return string.Format("App pool {0} does not exist, please verify that it has been created.", appPoolName);

            if (!createdAppPool && exists)
                return string.Format("App pool {0} already exists.  Please verify that this is the desired app pool.", appPoolName);
            
            return null;
        }

        #endregion
    }
}
