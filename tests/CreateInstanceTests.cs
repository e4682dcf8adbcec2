using System.IO;
using System.Linq;
using Microsoft.Web.Administration;
using PelraLia.Eam.ConfigTool.ViewModels.CreateInstance;
using Xunit;

namespace Tests
{
    [Collection("Console")]
    public class CreateInstanceTests
    {
        [Fact]
        public void Create_instance_copies_release_creates_iis_entries_and_database_bats_and_passes_connection_strings_on()
        {
            using (var h = new ConfigToolHarness())
            {
                var baseDir = Path.Combine(h.Root.FullName, "base");
                var release = Path.Combine(baseDir, "Releases", "Rel1");
                // Only the folders and two download files the tool touches are created; the
                // release is otherwise empty.
                foreach (var dir in new[] { "AMCoreWeb/Downloads", "AMWorkWeb/Downloads", "AMInventoryWeb/Downloads", "AMiOSWeb", "AMCoreDatabase", "AMWorkDatabase", "AMInventoryDatabase" })
                    Directory.CreateDirectory(Path.Combine(release, dir));
                File.WriteAllText(Path.Combine(release, "AMWorkWeb/Downloads/work.msi"), "msi");
                File.WriteAllText(Path.Combine(release, "AMInventoryWeb/Downloads/inventory.cab"), "cab");
                var templates = Directory.CreateDirectory(Path.Combine(baseDir, "Tools", "DeployDatabase")).FullName;
                // Placeholders in braces are filled by GenerateBatFiles; the expected bat contents
                // further down show each substitution.
                File.WriteAllText(Path.Combine(templates, "DeployDatabase.bat.template"), "deploy {DatabaseName} as {UserName} on {ConnectionString}");
                File.WriteAllText(Path.Combine(templates, "GenerateDatabaseScript.bat.template"), "script {SqlScript}");

                var setBase = h.Get<SetBaseDirectoryViewModel>();
                var setRelease = h.Get<SetReleaseViewModel>();
                var setName = h.Get<SetInstanceNameViewModel>();
                var setAccount = h.Get<SetServiceAccountViewModel>();
                var setPool = h.Get<SetAppPoolViewModel>();
                var setApps = h.Get<SetApplicationsViewModel>();
                var setDatabase = h.Get<SetDatabaseViewModel>();
                var setWebConfigs = h.Get<SetWebConfigsViewModel>();
                var setTask = h.Get<SetScheduledTaskViewModel>();
                var finish = h.Get<FinishViewModel>();
                // StartViewModel is initialized with the rest though it is not used afterwards.
                foreach (var screen in new PelraLia.Eam.ConfigTool.ViewModels.Primitives.WizardScreenViewModel[] { h.Get<StartViewModel>(), setBase, setRelease, setName, setAccount, setPool, setApps, setDatabase, setWebConfigs, setTask, finish })
                    screen.Initialize();

                // Creating the folder still needs its name.
                setBase.BaseDirectory = " ";
                setBase.CreateDirectory = true;
                Assert.Equal("Directory is required.", setBase.Validate());
                setBase.CreateDirectory = false;
                setBase.BaseDirectory = baseDir;
                Assert.Null(setBase.Validate());
                // Applying the base folder lets the release step find Releases/Rel1, the only
                // release, and select it.
                setBase.ApplyChanges();
                Assert.Null(setRelease.Validate());
                Assert.Equal("Rel1", setRelease.SelectedReleaseDirectory.Name);
                setRelease.ApplyChanges();
                setName.InstanceName = "Inst1";
                Assert.Null(setName.Validate());
                // Applying the name copies the release into Instances/Inst1.
                setName.ApplyChanges();

                var instance = Path.Combine(baseDir, "Instances", "Inst1");
                // The work .msi and inventory .cab end up in AMCoreWeb/Downloads and are gone from
                // their own Downloads folders, so they are moved there rather than copied.
                Assert.True(File.Exists(Path.Combine(instance, "AMCoreWeb/Downloads/work.msi")));
                Assert.True(File.Exists(Path.Combine(instance, "AMCoreWeb/Downloads/inventory.cab")));
                Assert.False(File.Exists(Path.Combine(instance, "AMWorkWeb/Downloads/work.msi")));
                Assert.False(File.Exists(Path.Combine(instance, "AMInventoryWeb/Downloads/inventory.cab")));

                setAccount.DomainOrMachineName = "DOM";
                setAccount.UserName = "svc";
                // ConfirmPassword must equal Password for the account step to validate.
                setAccount.Password = setAccount.ConfirmPassword = "pw";
                Assert.Null(setAccount.Validate());
                setAccount.ApplyChanges();

                Assert.True(setPool.CanIncludeiOSSupport);
                // With iOS support a second pool and a fourth application are created, as the
                // lists below show.
                setPool.IncludeiOSSupport = true;
                Assert.Null(setPool.Validate());
                setPool.ApplyChanges();
                Assert.Null(setApps.Validate());
                setApps.ApplyChanges();

                using (var iis = new ServerManager())
                {
                    // Each name is the default name plus "_" and the instance name, listed in
                    // creation order.
                    Assert.Equal(new[] { "AdvMobileEamAppPool_Inst1", "AdviOSMobileEamAppPool_Inst1" }, iis.ApplicationPools.Select(p => p.Name).ToArray());
                    var apps = iis.Sites["Default Web Site"].Applications;
                    Assert.Equal(new[] { "/AdvMobileEam_Inst1", "/AdvMobileEamWork_Inst1", "/AdvMobileEamInventory_Inst1", "/AdviOSWeb_Inst1" }, apps.Select(a => a.Path).ToArray());
                    // The first application's root virtual directory points at the instance copy
                    // of AMCoreWeb, not at the release.
                    Assert.Equal(new DirectoryInfo(Path.Combine(instance, "AMCoreWeb")).FullName, apps.First().VirtualDirectories.First().PhysicalPath);
                    // The iOS application runs in the iOS pool, while the others share the first.
                    Assert.Equal("AdviOSMobileEamAppPool_Inst1", apps.Last().ApplicationPoolName);
                }

                setDatabase.DatabaseServerName = "dbhost";
                // Database names are derived as PELVAREX_AM_ plus a module tag and the instance
                // name; the work module's tag is WOM.
                Assert.Equal("PELVAREX_AM_WOM_Inst1", setDatabase.WorkDatabaseName);
                Assert.True(setDatabase.CanGenerateBatFiles);
                setDatabase.GenerateBatFiles();
                // {DatabaseName} becomes the core database name, {UserName} becomes DOM\svc from
                // the account step, and {ConnectionString} becomes the one built from the server
                // fields.
                Assert.Equal("deploy PELVAREX_AM_CORE_Inst1 as DOM\\svc on " + setDatabase.ConnectionString, File.ReadAllText(Path.Combine(instance, "AMCoreDatabase", "DeployCoreDatabase.bat")));
                // {SqlScript} becomes the full path of a .sql file named after the inventory
                // database inside the instance's AMInventoryDatabase folder.
                Assert.Equal("script " + Path.Combine(instance, "AMInventoryDatabase", "PELVAREX_AM_INVENTORY_Inst1.sql"), File.ReadAllText(Path.Combine(instance, "AMInventoryDatabase", "GenerateInventoryDatabaseScript.bat")));
                Assert.Null(setDatabase.Validate());
                setDatabase.ApplyChanges();

                // UpdateWebConfig runs on Windows only: the test stops before the web.config step applies.
                Assert.Null(setWebConfigs.Validate());
                // The database step's ApplyChanges hands on one connection string per module, each
                // with its own Initial Catalog and the same server.
                Assert.Contains("Initial Catalog=PELVAREX_AM_INVENTORY_Inst1", setWebConfigs.InventoryConnectionString);
                Assert.Contains("Data Source=dbhost", setWebConfigs.CoreConnectionString);
                // The web.config paths point into the instance copy.
                Assert.Equal(Path.Combine(instance, "AMWorkWeb", "Web.config"), setWebConfigs.WorkWebConfig.FullName);
            }
        }
    }
}
