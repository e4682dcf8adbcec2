/*
 * Drives the remove-instance wizard through the tool's own IIS service and folders under the
 * harness root. InstanceSetup registers an instance's three applications and writes their
 * web.config files; then the start, select, remove and finish view models are initialized, an
 * instance is chosen, and the remove page's ApplyChanges deletes the ticked applications and
 * folders, whose log is read back from the finish page. The same view model objects are reused for
 * a second instance. A second test deletes the Default Web Site and expects the select page to
 * offer nothing.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Web.Administration;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Sharing the "Console" collection makes xUnit run these tests one at a time with the other
    /// classes in that collection, not in parallel.
    /// </summary>
    [Collection("Console")]
    public class RemoveInstanceTests
    {
        [Fact]
        public void Core_and_inventory_applications_and_their_folders_are_removed()
        {
            using (var h = new ConfigToolHarness())
            {
                var alpha = Path.Combine(h.Root.FullName, "base", "Instances", "Alpha");
                InstanceSetup.AddInstance(h, "Alpha", alpha);
                // AddInstance only makes the web folders, so the database folders are made here,
                // each holding a file, so that removal has to delete non-empty folders.
                foreach (var folder in new[] { "AMCoreDatabase", "AMInventoryDatabase", "EamInventoryDatabase" })
                {
                    File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(alpha, folder)).FullName, "x.sql"), "");
                }

                // All four pages come from the same harness, so a choice applied on one page can
                // be seen by the later ones.
                var start = h.Get<StartViewModel>();
                var select = h.Get<SelectInstanceViewModel>();
                var remove = h.Get<RemoveInstanceViewModel>();
                var finish = h.Get<FinishViewModel>();
                start.Initialize();
                select.Initialize();
                remove.Initialize();
                finish.Initialize();

                Assert.Equal(new[] { "Alpha" }, select.InstanceNames);
                select.InstanceName = "Alpha";
                Assert.Null(select.Validate());
                select.ApplyChanges();
                // The flags are checked only after select.ApplyChanges, because Alpha was chosen
                // there; all three applications exist, so each can be removed.
                Assert.True(remove.CanRemoveCore && remove.CanRemoveWOM && remove.CanRemoveInventory);
                // Unticking an application unticks its database, and the box is told so.
                remove.RemoveWOMDB = true;
                // The handler is attached after RemoveWOMDB is set, so only the notifications
                // raised by unticking RemoveWOM are recorded.
                var changed = new List<string>();
                remove.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);
                remove.RemoveWOM = false;
                Assert.False(remove.RemoveWOMDB);
                Assert.Contains("RemoveWOMDB", changed);
                // Core and inventory are ticked and work stays unticked, so AdvMobileEamWork_Alpha
                // and its AMWorkWeb folder must survive.
                remove.RemoveCore = true;
                remove.RemoveInventory = true;
                Assert.Null(remove.Validate());
                remove.ApplyChanges();

                var iis = h.Services.Iis;
                // Application names are the module prefix, "_" and the instance name, as
                // AddApplication builds them.
                Assert.False(iis.ApplicationExists("Default Web Site", "AdvMobileEam_Alpha"));
                Assert.False(iis.ApplicationExists("Default Web Site", "AdvMobileEamInventory_Alpha"));
                Assert.True(iis.ApplicationExists("Default Web Site", "AdvMobileEamWork_Alpha"));
                // EamInventoryDatabase goes with the inventory application even though its name
                // differs from the AM folders.
                foreach (var folder in new[] { "AMCoreWeb", "AMCoreDatabase", "AMInventoryWeb", "AMInventoryDatabase", "EamInventoryDatabase" })
                {
                    Assert.False(Directory.Exists(Path.Combine(alpha, folder)), folder);
                }
                Assert.True(Directory.Exists(Path.Combine(alpha, "AMWorkWeb")));
                // Each logged line is compared whole, so a message must match exactly, with no
                // extra text on its line.
                var lines = finish.FinalResults.Split('\n');
                Assert.Contains("Removed web application AdvMobileEam_Alpha", lines);
                Assert.Contains("Removed web application AdvMobileEamInventory_Alpha", lines);
                Assert.Contains("Removed folder " + Path.Combine(alpha, "AMCoreWeb"), lines);
                Assert.Contains("Removed folder " + Path.Combine(alpha, "EamInventoryDatabase"), lines);

                // A second removal in the same session works under the second instance's own folder.
                var beta = Path.Combine(h.Root.FullName, "base", "Instances", "Beta");
                InstanceSetup.AddInstance(h, "Beta", beta);
                // Only Beta's inventory database folder is made, and it is left empty.
                Directory.CreateDirectory(Path.Combine(beta, "EamInventoryDatabase"));
                // Initialize runs again so that Beta, registered after the first run, appears in
                // the list.
                select.Initialize();
                select.InstanceName = "Beta";
                select.ApplyChanges();
                // RemoveInventory is still ticked from the Alpha run; core is turned off, so only
                // inventory is checked here.
                remove.RemoveCore = false;
                remove.ApplyChanges();
                Assert.False(iis.ApplicationExists("Default Web Site", "AdvMobileEamInventory_Beta"));
                Assert.False(Directory.Exists(Path.Combine(beta, "EamInventoryDatabase")));
                // FinalResults is read again after the second ApplyChanges, and Beta's line must
                // appear in it.
                Assert.Contains("Removed folder " + Path.Combine(beta, "EamInventoryDatabase"), finish.FinalResults.Split('\n'));
            }
        }

        [Fact]
        public void With_no_default_web_site_the_wizard_opens_and_has_no_instances()
        {
            using (var h = new ConfigToolHarness())
            {
                // The removal is committed through a separate ServerManager before the select page
                // is fetched, so the page only sees a configuration without the site.
                using (var iis = new ServerManager())
                {
                    iis.Sites.Remove(iis.Sites["Default Web Site"]);
                    iis.CommitChanges();
                }

                var select = h.Get<SelectInstanceViewModel>();

                Assert.Empty(select.InstanceNames);
                // An empty instance list makes Validate return this message, which blocks the
                // wizard from moving on.
                Assert.Equal("No known instances to remove", select.Validate());
            }
        }
    }

    /// <summary>Puts an instance's applications into the IIS stand-in through the tool's own IIS service.</summary>
    static class InstanceSetup
    {
        /// <summary>The instance's core, work and inventory applications, each folder with a web.config (only the work one set to SSL).</summary>
        public static void AddInstance(ConfigToolHarness h, string instance, string instanceDirectory)
        {
            // Each entry is an application prefix and its folder name, split on '|'.
            foreach (var module in new[] { "AdvMobileEam|AMCoreWeb", "AdvMobileEamWork|AMWorkWeb", "AdvMobileEamInventory|AMInventoryWeb" })
            {
                var parts = module.Split('|');
                AddApplication(h, parts[0], instance, Path.Combine(instanceDirectory, parts[1]));
                // Only the work module's web.config is written in its SSL form.
                ServiceRuleTests.WriteWebConfig(Path.Combine(instanceDirectory, parts[1], "Web.config"), parts[1] == "AMWorkWeb");
            }
        }

        /// <summary>
        /// All of an instance's applications share one pool, created on the first call; later calls
        /// find it and skip creation. For "AdvMobileEam" and "Alpha" the application is
        /// AdvMobileEam_Alpha under Default Web Site, bound to http on localhost. The folder is
        /// created before the application that points to it.
        /// </summary>
        public static void AddApplication(ConfigToolHarness h, string application, string instance, string physicalPath)
        {
            var iis = h.Services.Iis;
            var pool = iis.GetAppPoolName(instance);
            if (!iis.AppPoolExists(pool))
            {
                iis.CreateAppPool(new IisAppPoolInfo(pool, new AccountInfo("HOST", "svc", "pw")), true, true);
            }
            Directory.CreateDirectory(physicalPath);
            iis.CreateApplication(new IisApplicationInfo(application + "_" + instance, physicalPath, new IisAppPoolInfo(pool, null), new IisSiteInfo("http", "localhost", "Default Web Site")));
        }
    }
}
