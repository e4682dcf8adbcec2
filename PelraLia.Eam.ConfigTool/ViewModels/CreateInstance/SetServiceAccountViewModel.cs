/*
 * Collects the service account's domain or machine name, user name and password in a wizard step,
 * lets the user check them against Active Directory, and passes them on. Every setter also raises
 * a change for CanVerifyCredentials, which Caliburn.Micro uses to enable the VerifyCredentials
 * action only while Validate passes. ApplyChanges wraps the values in an AccountInfo and publishes
 * an AccountInfoSetEvent, which SetScheduledTaskViewModel handles and later passes to scheduled
 * task creation.
 */
namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    using Models;
    using Primitives;
    using Services;
    using System;
    using Caliburn.Micro;
    using Events.CreateInstance;

    public class SetServiceAccountViewModel : WizardScreenViewModel
    {
        private string domainOrMachineName;
        private string userName;
        private string password;
        private string confirmPassword;

        public SetServiceAccountViewModel(IServices services)
            : base("Setup Service Account", "This step allows you to specify the user account information to use for the Advanced Mobile services and database.", services)
        {
            Initialize();
        }

        public string DomainOrMachineName
        {
            get
            {
                return this.domainOrMachineName;
            }
            set
            {
                this.domainOrMachineName = value;
                NotifyOfPropertyChange(() => this.DomainOrMachineName);
                // Each field setter raises this guard's change, so the verify action is re-enabled
                // or disabled as soon as any input changes.
                NotifyOfPropertyChange(() => this.CanVerifyCredentials);
            }
        }

        public string UserName
        {
            get
            {
                return this.userName;
            }
            set
            {
                this.userName = value;
                NotifyOfPropertyChange(() => this.UserName);
                NotifyOfPropertyChange(() => this.CanVerifyCredentials);
            }
        }

        public string Password
        {
            get
            {
                return this.password;
            }
            set
            {
                this.password = value;
                NotifyOfPropertyChange(() => this.Password);
                NotifyOfPropertyChange(() => this.CanVerifyCredentials);
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return this.confirmPassword;
            }
            set
            {
                this.confirmPassword = value;
                NotifyOfPropertyChange(() => this.ConfirmPassword);
                NotifyOfPropertyChange(() => this.CanVerifyCredentials);
            }
        }

        /// <summary>
        /// All fields start as null, which fails Validate, so verification stays disabled until
        /// every field is filled.
        /// </summary>
        public override void Initialize()
        {
            this.DomainOrMachineName = null;
            this.UserName = null;
            this.Password = null;
            this.ConfirmPassword = null;
        }

        public override string Validate()
        {
            if (Extensions.IsNullOrWhiteSpace(this.DomainOrMachineName))
                return "Domain/machine name is required.";
            if (Extensions.IsNullOrWhiteSpace(this.UserName))
                return "User name is required.";
            if (Extensions.IsNullOrWhiteSpace(this.Password))
                return "Password is required.";
            if (Extensions.IsNullOrWhiteSpace(this.ConfirmPassword))
                return "Confirm password is required.";
            // Uses plain string equality, which is case-sensitive, so "Secret" and "secret" count
            // as a mismatch.
            if (this.Password != this.ConfirmPassword)
                return "Passwords do not match.";
            return null;
        }

        public bool CanVerifyCredentials
        {
            get
            {
                // Runs the full Validate on every read, so the guard and the wizard's step check
                // always agree.
                return this.Validate() == null;
            }
        }

        public void VerifyCredentials()
        {

            // Checked again here because the method can be invoked without the guard; with invalid
            // input it returns silently.
            if (this.Validate() == null)
            {
                try
                {
                    // A false result and a thrown exception are reported differently: false shows
                    // "Credentials Failed!", and any exception is caught and its message shown as
                    // an error instead of propagating.
                    if (this.Services.ActiveDirectory.ValidateCredentials(this.DomainOrMachineName, this.UserName, this.Password))
                    {
                        this.Services.Dialog.AlertInformation("Credentials OK!", "Success");
                        return;
                    }
                    else
                    {
                        this.Services.Dialog.AlertInformation("Credentials Failed!", "Fail");
                        return;
                    }
                }
                catch (Exception e)
                {
                    this.Services.Dialog.AlertError(string.Format("Credentials could not be verified: {0}", e.Message), "Error");
                }
            }
        }

        public override void ApplyChanges()
        {
            // The password travels inside the AccountInfo to every handler of the event, including
            // the scheduled-task step.
            var accountInfo = new AccountInfo(this.DomainOrMachineName, this.UserName, this.Password);
            this.Services.EventAggregator.Publish(new AccountInfoSetEvent(accountInfo));
        }
    }
}
