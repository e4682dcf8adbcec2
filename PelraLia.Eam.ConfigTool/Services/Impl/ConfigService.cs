/*
 * Writes connection strings and endpoints into a module's web.config and switches its WCF settings
 * between plain HTTP and SSL. UpdateWebConfig opens the file through the System.Web configuration
 * API and sets the connection strings the module type uses, under names taken from
 * ISettingsService, then saves. Next, ChangeConfigSSL reloads the same file as raw XML to rewrite
 * security modes, mex bindings and metadata flags. For iOS the file is reloaded once more to set
 * endpoint URIs. Every step reads from disk and writes back, so each later step sees the earlier
 * saves. IsSSL reads the security modes back.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Configuration;
using System.Xml.Linq;
using PelraLia.Eam.ConfigTool.Models;
using log4net;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
    public class ConfigService : IConfigService
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(ConfigService));
        /// <summary>
        /// Attribute names and values written onto serviceMetadata elements.
        /// </summary>
        private const string httpGetEnabled = "httpGetEnabled";
        private const string httpsGetEnabled = "httpsGetEnabled";
        private const string isTrue = "true";
        private const string isFalse = "false";

        /// <summary>
        /// Supplies the connection string names looked up per module and the iOS format strings.
        /// </summary>
        private ISettingsService SettingsService { get; set; }

        public ConfigService(ISettingsService settingsService)
        {
            SettingsService = settingsService;
        }

        public void UpdateWebConfig(AMModuleType type, FileInfo webConfig, string coreConnectionString, string workConnectionString, string inventoryConnectionString, bool useSSL)
        {
            // Passes an empty endpoint, so an iOS config receives bare "Save" and "Select" as its
            // endpoint URIs.
            UpdateWebConfig(type, webConfig, coreConnectionString, workConnectionString, inventoryConnectionString, useSSL, string.Empty);
        }

        public void UpdateWebConfig(AMModuleType type, FileInfo webConfig, string coreConnectionString, string workConnectionString, string inventoryConnectionString, bool useSSL, string womEndpoint)
        {
            var config = OpenWebConfiguration(webConfig);

            // Each module type writes only the names it uses; inventoryConnectionString is read
            // only for Inventory. Any other type sets nothing, but the file is still saved and
            // switched.
            switch (type)
            {
                case AMModuleType.Core:
                    // The core config also receives the work database string, under the Work
                    // module's name.
                    SetConnectionString(config, SettingsService.AMCoreCoreConnectionStringName, coreConnectionString);
                    SetConnectionString(config, SettingsService.AMWorkWorkConnectionStringName, workConnectionString);

                    break;

                case AMModuleType.Work:
                    SetConnectionString(config, SettingsService.AMWorkCoreConnectionStringName, coreConnectionString);
                    SetConnectionString(config, SettingsService.AMWorkWorkConnectionStringName, workConnectionString);

                    break;

                case AMModuleType.Inventory:
                    SetConnectionString(config, SettingsService.AMInventoryCoreConnectionStringName, coreConnectionString);
                    SetConnectionString(config, SettingsService.AMInventoryInventoryConnectionStringName, inventoryConnectionString);

                    break;

                case AMModuleType.iOS:
                    // iOS reuses the Work module's names, then adds two formatted entries.
                    SetConnectionString(config, SettingsService.AMWorkCoreConnectionStringName, coreConnectionString);
                    SetConnectionString(config, SettingsService.AMWorkWorkConnectionStringName, workConnectionString);

                    // The format from settings gets the work connection string as its {0}
                    // argument.
                    SetBorisConnectionString(config, "bonsai", SettingsService.iOSBonzaiConnectionString, workConnectionString);
                    SetBorisConnectionString(config, "BorisContainer", SettingsService.iOSBorisContainerConnectionString, workConnectionString);
                    break;
            }
            // ChangeConfigSSL loads and rewrites the whole file, so the connection strings must
            // already be on disk before it runs.
            config.Save();

            // The returned bool is ignored; failures arrive as exceptions.
            ChangeConfigSSL(webConfig, useSSL);
            // Runs after the SSL save and reads the file again by its path, so the SSL changes are
            // kept. With a womEndpoint of "X/", the endpoints become "X/Save" and "X/Select".
            if (type == AMModuleType.iOS)
            {
                SetBonzaiEndpoints(config, "saveEndpoint", string.Format("{0}Save", womEndpoint));
                SetBonzaiEndpoints(config, "queryEndpoint", string.Format("{0}Select", womEndpoint));
            }
        }

        /// <summary>
        /// Rewrites three groups under system.serviceModel and returns true, or throws; it never
        /// returns false. A file without system.serviceModel throws NullReferenceException.
        /// </summary>
        public bool ChangeConfigSSL(FileInfo webConfig, bool isSSL)
        {
            try
            {
                XDocument xDocument = XDocument.Load(webConfig.FullName);
                XElement systemServiceModel = xDocument.Root.Element("system.serviceModel");
                foreach (var bindings in systemServiceModel.Elements("bindings"))
                {
                    // Every security element at any depth under bindings, whatever its binding
                    // type.
                    var securityCollection = bindings.Descendants(XName.Get("security", ""));
                    foreach(var security in securityCollection)
                    {
                        if (isSSL)
                        {
                            // Transport is the mode that IsSSL treats as SSL; a security element
                            // without a mode attribute throws here.
                            security.Attribute("mode").Value = "Transport";
                            // A transport child is added only when security has no child elements
                            // at all, so an existing one is left as it is.
                            if (security.Descendants().Count() == 0)
                            {
                                var xe = new XElement("transport", new XAttribute("clientCredentialType", "None"));
                                security.Add(xe);
                            }
                        }
                        else
                        {
                            security.Attribute("mode").Value = "None";
                            // Clears every child element, so switching back to SSL later adds a
                            // fresh transport element with clientCredentialType None, and earlier
                            // settings are lost.
                            if (security.Descendants().Count() > 0)
                            {
                                security.Descendants().Remove();
                            }
                        }
                    }
                }

                foreach (var services in systemServiceModel.Elements("services"))
                {
                    foreach (var endpoint in services.Descendants(XName.Get("endpoint", "")))
                    {
                        // Only endpoints whose address is exactly "mex" change; they must also
                        // carry a binding attribute.
                        if (endpoint.Attribute("address") != null && endpoint.Attribute("address").Value == "mex")
                        {
                            endpoint.Attribute("binding").Value = isSSL ? "mexHttpsBinding" : "mexHttpBinding";
                        }
                    }
                }

                var behaviors = systemServiceModel.Elements("behaviors");
                // Only serviceBehaviors are visited; endpoint behaviors stay untouched.
                var serviceBehaviors = behaviors.Descendants(XName.Get("serviceBehaviors", ""));
                foreach (var behaviorType in serviceBehaviors)
                {
                    foreach (var behavior in behaviorType.Descendants(XName.Get("behavior", "")))
                    {
                        foreach (var serviceMetadata in behavior.Descendants(XName.Get("serviceMetadata", "")))
                        {
                            if (isSSL)
                            {
                                // SSL turns HTTP metadata off if the attribute exists and turns
                                // HTTPS metadata on, adding the attribute if needed. The other
                                // branch mirrors this, so after a round trip both attributes
                                // exist, with opposite values.
                                if (serviceMetadata.Attribute(httpGetEnabled) != null)
                                {
                                    serviceMetadata.Attribute(httpGetEnabled).Value = isFalse;
                                }

                                if (serviceMetadata.Attribute(httpsGetEnabled) == null)
                                {
                                    serviceMetadata.Add(new XAttribute(httpsGetEnabled, isTrue));
                                }
                                else
                                {
                                    serviceMetadata.Attribute(httpsGetEnabled).Value = isTrue;
                                }
                            }
                            else
                            {
                                if(serviceMetadata.Attribute(httpsGetEnabled) != null)
                                {
                                    serviceMetadata.Attribute(httpsGetEnabled).Value = isFalse;
                                }

                                if(serviceMetadata.Attribute(httpGetEnabled) == null)
                                {
                                    serviceMetadata.Add(new XAttribute(httpGetEnabled, isTrue));
                                }
                                else
                                {
                                    serviceMetadata.Attribute(httpGetEnabled).Value = isTrue;
                                }
                            }
                        }
                    }
                }

                xDocument.Save(webConfig.FullName);

                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// True as soon as any security element under bindings has mode Transport, so a file with
        /// mixed modes counts as SSL. Mex bindings and metadata flags are not consulted.
        /// </summary>
        public bool IsSSL(FileInfo webConfig)
        {
            XDocument xDocument = XDocument.Load(webConfig.FullName);
            XElement systemServiceModel = xDocument.Root.Element("system.serviceModel");
            foreach (var bindings in systemServiceModel.Elements("bindings"))
            {
                var securityCollection = bindings.Descendants(XName.Get("security", ""));
                foreach (var security in securityCollection)
                {
                    if (security.Attribute("mode").Value == "Transport")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private Configuration OpenWebConfiguration(FileInfo webConfig)
        {
            // Only the directory of webConfig is used: it becomes the application root "/", and
            // the mapped configuration reads the web.config in that folder.
            var dir = webConfig.Directory.FullName;
            var vdm = new VirtualDirectoryMapping(dir, true);
            var wcfm = new WebConfigurationFileMap
            {
                VirtualDirectories =
                {
                    {"/", vdm}
                }
            };

            var config = WebConfigurationManager.OpenMappedWebConfiguration(wcfm, "/");

            if (config == null)
            {
                throw new ApplicationException(string.Format("Failed to open web.config: {0}", webConfig.FullName));
            }

            return config;
        }

        private void SetConnectionString(Configuration config, string name, string connectionString)
        {
            var connectionStringsSection = (ConnectionStringsSection)config.GetSection("connectionStrings");
            // A missing section stops the update, but a missing named entry is only logged and
            // skipped, so the remaining strings are still written.
            if (connectionStringsSection == null)
            {
                throw new ApplicationException(string.Format("Web.config did not contain an connectionStrings section: {0}", config.FilePath));
            }

            if (connectionStringsSection.ConnectionStrings[name] == null)
            {
                logger.WarnFormat("Web.config did not contain a connection string named {0}, ignoring", name);
                return;
            }

            connectionStringsSection.ConnectionStrings[name].ConnectionString = connectionString;
        }

        private void SetBorisConnectionString(Configuration config, string name, string format, string connectionString)
        {
            var connectionStringsSection = (ConnectionStringsSection)config.GetSection("connectionStrings");
            if (connectionStringsSection == null)
            {
                throw new ApplicationException(string.Format("Web.config did not contain an connectionStrings section: {0}", config.FilePath));
            }

            if (connectionStringsSection.ConnectionStrings[name] == null)
            {
                logger.WarnFormat("Web.config did not contain a connection string named {0}, ignoring", name);
                return;
            }

            // Format "A;{0}" with "Data Source=s" gives "A;Data Source=s". Any other braces in the
            // format must be doubled, or string.Format throws FormatException.
            connectionStringsSection.ConnectionStrings[name].ConnectionString = string.Format(format, connectionString);
        }

        private void SetBonzaiEndpoints(Configuration config, string name, string endpoint)
        {
            var doc = XDocument.Load(config.FilePath);

            // Takes the first element anywhere in the file with this name and no namespace. If
            // none exists, tag is null and the next line throws.
            var tag = doc.Root.Descendants(name).FirstOrDefault();
            // Adds endpointUri or replaces its current value.
            tag.SetAttributeValue("endpointUri", endpoint);

            doc.Save(config.FilePath);
        }
    }
}
