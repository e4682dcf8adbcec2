/*
 * A bindable Windows account, made of domain or machine, user name and password, whose setters
 * raise change notifications, including for the derived FullUserName.
 */
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.Models
{
    public class AccountInfo : PropertyChangedBase
    {
        private string domainOrMachineName;
        private string userName;
        private string password;

        /// <summary>
        /// Leaves all three parts null.
        /// </summary>
        public AccountInfo()
            : this(null, null, null)
        {
        }

        /// <summary>
        /// Assigns through the setters, so notifications fire even during construction.
        /// </summary>
        public AccountInfo(string domainOrMachineName, string userName, string password)
        {
            DomainOrMachineName = domainOrMachineName;
            UserName = userName;
            Password = password;
        }

        public string DomainOrMachineName
        {
            get
            {
                return domainOrMachineName;
            }

            set
            {
                domainOrMachineName = value;
                NotifyOfPropertyChange(() => DomainOrMachineName);
                // FullUserName has no setter of its own, so each part it is built from must raise
                // its change.
                NotifyOfPropertyChange(() => FullUserName);
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }

            set
            {
                userName = value;
                NotifyOfPropertyChange(() => UserName);
                NotifyOfPropertyChange(() => FullUserName);
            }
        }

        public string FullUserName
        {
            get
            {
                // "CORP" and "svc" give "CORP\svc"; with the null parts from the default
                // constructor the result is just "\", because string.Format renders null as empty.
                return string.Format("{0}\\{1}", DomainOrMachineName, UserName);
            }
        }

        public string Password
        {
            get
            {
                return password;
            }

            set
            {
                password = value;
                NotifyOfPropertyChange(() => Password);
            }
        }
    }
}
