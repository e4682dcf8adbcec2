using PelraLia.Eam.ConfigTool.Models;
using System.IO;

namespace PelraLia.Eam.ConfigTool.Services
{
    #region Interface

    /// <summary>
    /// Interface to provide the connection settings for different applications.
    /// </summary>
    public interface IConfigService
    {
        /// <summary>
        /// Updates the connectionStrings element in a provided web.config file.
        /// </summary>
        /// <param name="type">Which type of module connection settings to update.</param>
        /// <param name="webConfig">The web.config file.</param>
        /// <param name="coreConnectionString">The core module connection string.</param>
        /// <param name="workConnectionString">The work module connection string.</param>
        /// <param name="inventoryConnectionString">The inventory medule connection string.</param>
        /// <param name="useSSL">If enabling ssl on the database or not.</param>
        void UpdateWebConfig(AMModuleType type, FileInfo webConfig, string coreConnectionString,
            string workConnectionString, string inventoryConnectionString, bool useSSL);

        // added a new one for when the wom web.config comes in.
        void UpdateWebConfig(AMModuleType type, FileInfo webConfig, string coreConnectionString,
            string workConnectionString, string inventoryConnectionString, bool useSSL, string womEndpoint);

        /// <summary>
        /// Changes the SSL settings of a web.config file.
        /// </summary>
        /// <param name="webConfig">The web.config file.</param>
        /// <param name="isSSL">True if configuring to use SSL for database connections.</param>
        bool ChangeConfigSSL(FileInfo webConfig, bool isSSL);

        /// <summary>
        /// Determines if a web.config file is set to use SSL for database connections.
        /// </summary>
        bool IsSSL(FileInfo webConfig);

    }
    #endregion
}
