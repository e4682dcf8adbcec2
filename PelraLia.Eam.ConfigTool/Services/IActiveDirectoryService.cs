using System.DirectoryServices.AccountManagement;

namespace PelraLia.Eam.ConfigTool.Services
{
    /// <summary>
    /// Provides an abstraction for Active Directory.
    /// </summary>
    public interface IActiveDirectoryService
    {
        /// <summary>
        /// Validates user credentials against an Active Directory domain.
        /// </summary>
        bool ValidateCredentials(string domain, string userName, string password);
    }
}
