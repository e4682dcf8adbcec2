/*
 * Checks tool services directly, not through the wizard: ChangeConfigSSL rewriting a module
 * web.config both ways, database failures surfacing as a dialog message or a DbException, Unzip
 * refusing an entry that escapes its destination, and Iis7Service seeing only committed
 * ServerManager changes. WriteWebConfig builds the small web.config used here and by
 * InstanceSetup. Each test uses its own harness, and all files go under its Root folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Web.Administration;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.Services.Impl;
using Xunit;

namespace Tests
{
    [Collection("Console")]
    public class ServiceRuleTests
    {
        [Fact]
        public void ChangeConfigSSL_switches_security_mex_and_metadata_both_ways()
        {
            using (var h = new ConfigToolHarness())
            {
                // The file starts in its non-SSL form, so the first call has something to switch.
                var file = new FileInfo(Path.Combine(h.Root.FullName, "Web.config"));
                WriteWebConfig(file.FullName, false);
                var config = h.Services.Config;

                // Switching on sets mode to Transport, adds a transport element, moves the mex
                // endpoint to mexHttpsBinding and swaps the metadata flags.
                config.ChangeConfigSSL(file, true);
                var model = XDocument.Load(file.FullName).Root.Element("system.serviceModel");
                // Single also proves that no second security element was added.
                var security = model.Descendants("security").Single();
                Assert.Equal("Transport", (string)security.Attribute("mode"));
                Assert.Equal("None", (string)security.Element("transport").Attribute("clientCredentialType"));
                // The endpoints keep their written order, service first and then mex; only the mex
                // binding changes.
                Assert.Equal(new[] { "basicHttpBinding", "mexHttpsBinding" }, model.Descendants("endpoint").Select(e => (string)e.Attribute("binding")));
                var metadata = model.Descendants("serviceMetadata").Single();
                // The non-SSL form had only httpGetEnabled; after switching, both attributes
                // exist, with HTTP off and HTTPS on.
                Assert.Equal(new[] { "false", "true" }, new[] { (string)metadata.Attribute("httpGetEnabled"), (string)metadata.Attribute("httpsGetEnabled") });
                Assert.True(config.IsSSL(file));

                config.ChangeConfigSSL(file, false);
                model = XDocument.Load(file.FullName).Root.Element("system.serviceModel");
                security = model.Descendants("security").Single();
                Assert.Equal("None", (string)security.Attribute("mode"));
                // Switching off must remove the transport element added above, not just reset the
                // mode.
                Assert.Empty(security.Elements());
                Assert.Equal(new[] { "basicHttpBinding", "mexHttpBinding" }, model.Descendants("endpoint").Select(e => (string)e.Attribute("binding")));
                metadata = model.Descendants("serviceMetadata").Single();
                Assert.Equal(new[] { "true", "false" }, new[] { (string)metadata.Attribute("httpGetEnabled"), (string)metadata.Attribute("httpsGetEnabled") });
                Assert.False(config.IsSSL(file));
            }
        }

        [Fact]
        public void Database_failures_reach_the_user_and_deploying_iOS_scripts_stops_at_the_first()
        {
            using (var h = new ConfigToolHarness())
            {
                // Two scripts sit in AMiOSDatabase under the instance directory; a single dialog
                // message below shows that the second is never tried after the first fails.
                var scripts = Directory.CreateDirectory(Path.Combine(h.Root.FullName, "AMiOSDatabase"));
                File.WriteAllText(Path.Combine(scripts.FullName, "1.sql"), "SELECT 1");
                File.WriteAllText(Path.Combine(scripts.FullName, "2.sql"), "SELECT 2");
                var database = h.Get<PelraLia.Eam.ConfigTool.ViewModels.CreateInstance.SetDatabaseViewModel>();
                database.Initialize();
                database.InstanceDirectory = h.Root;
                database.WorkDatabaseName = "PELVAREX_AM_WOM_Alpha";
                // No SQL Server listens on port 1 of this machine; the short timeout ends the retries.
                database.ConnectionString = "Data Source=localhost,1;Connect Timeout=1;Integrated Security=True";

                // With no server to reach, the first script fails and its error goes to the dialog
                // instead of escaping this call.
                database.DeployiOSScripts();

                Assert.False(database.DeployiOSCompleted);
                // The message starts with the scripts folder path; Assert.Single fails if a second
                // script also reported.
                Assert.StartsWith("Failed to execute SQL script " + scripts.FullName, Assert.Single(h.Dialog.Messages));

                // Copy and compare fail as errors, which the wizard shows, rather than as "copied" or "differs".
                var db = h.Services.Database;
                // ThrowsAny accepts any DbException subtype, such as SqlClient's exception, as
                // long as the failure is thrown and not returned as a result.
                Assert.ThrowsAny<System.Data.Common.DbException>(() => db.PreCopy(database.ConnectionString, new List<string> { "Settings" }));
                Assert.ThrowsAny<System.Data.Common.DbException>(() => db.CopySettings(database.ConnectionString, database.ConnectionString, "Settings", new List<string>(), Mode.Merge));
                Assert.ThrowsAny<System.Data.Common.DbException>(() => db.CompareSettings(database.ConnectionString, database.ConnectionString, "Settings", new List<string>(), Mode.Merge));
            }
        }

        [Fact]
        public void Zip_entry_resolving_outside_the_target_is_refused()
        {
            using (var h = new ConfigToolHarness())
            {
                var zipPath = Path.Combine(h.Root.FullName, "pkg.zip");
                using (var zip = new ZipOutputStream(File.Create(zipPath)))
                {
                    // A sibling folder whose name starts like the target's must not pass as inside it.
                    zip.PutNextEntry(new ZipEntry("../pkg2/evil.txt"));
                    // One byte gives the entry some content to extract.
                    zip.Write(new byte[] { 1 }, 0, 1);
                }
                var destination = Directory.CreateDirectory(Path.Combine(h.Root.FullName, "out"));

                // Unzip must throw ApplicationException naming the escape, rather than write the
                // entry anywhere.
                var error = Assert.Throws<System.ApplicationException>(() => h.Services.Zip.Unzip(new FileInfo(zipPath), destination));
                Assert.Contains("resolves outside", error.Message);
                Assert.False(File.Exists(Path.Combine(destination.FullName, "pkg2", "evil.txt")));
            }
        }

        [Fact]
        public void Iis7Service_sees_only_committed_changes()
        {
            using (var h = new ConfigToolHarness())
            {
                var iis = h.Get<Iis7Service>();
                // The ServerManager is disposed without CommitChanges, so pool "Lost" is never
                // saved and must stay invisible.
                using (var serverManager = new ServerManager())
                {
                    serverManager.ApplicationPools.Add("Lost");
                }
                Assert.False(iis.AppPoolExists("Lost"));

                // CreateAppPool goes through the service, whose change must be committed for
                // AppPoolExists to see it.
                iis.CreateAppPool(new IisAppPoolInfo("Kept", new AccountInfo("HOST", "svc", "pw")), true, true);
                Assert.True(iis.AppPoolExists("Kept"));
            }
        }

        /// <summary>A module web.config with one binding security element, a service endpoint and a mex endpoint, and HTTP(S) metadata.</summary>
        internal static void WriteWebConfig(string path, bool ssl)
        {
            // The ssl flag picks the security mode, the mex binding and which single metadata
            // attribute is written as "true"; the other metadata attribute is left out.
            new XDocument(new XElement("configuration", new XElement("system.serviceModel",
                new XElement("bindings", new XElement("basicHttpBinding", new XElement("binding", new XAttribute("name", "b"),
                    new XElement("security", new XAttribute("mode", ssl ? "Transport" : "None"))))),
                new XElement("services", new XElement("service", new XAttribute("name", "s"),
                    new XElement("endpoint", new XAttribute("address", ""), new XAttribute("binding", "basicHttpBinding")),
                    new XElement("endpoint", new XAttribute("address", "mex"), new XAttribute("binding", ssl ? "mexHttpsBinding" : "mexHttpBinding")))),
                new XElement("behaviors", new XElement("serviceBehaviors", new XElement("behavior",
                    new XElement("serviceMetadata", new XAttribute(ssl ? "httpsGetEnabled" : "httpGetEnabled", "true")))))))).Save(path);
        }
    }
}
