using System;
using System.IO;
using System.Linq;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Models;
using PelraLia.Eam.ConfigTool.Services.Impl;
using PelraLia.Eam.ConfigTool.ViewModels.CreateInstance;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Every class marked with the "Console" collection runs in one xUnit collection, so none runs
    /// in parallel with another. This matters because the harness sets a process-wide environment
    /// variable and DBProjTests changes the current directory and Console.Out.
    /// </summary>
    [Collection("Console")]
    public class ConfigToolRuleTests
    {
        [Fact]
        public void Instance_name_must_be_given_plain_and_new_unless_files_were_already_copied()
        {
            using (var h = new ConfigToolHarness())
            {
                var setName = h.Get<SetInstanceNameViewModel>();
                // Creates base/Instances/Taken and takes Parent.Parent of it, so BaseDirectory is
                // base and Taken counts as an existing instance.
                setName.BaseDirectory = Directory.CreateDirectory(Path.Combine(h.Root.FullName, "base", "Instances", "Taken")).Parent.Parent;

                // A blank name is treated as missing; "my-inst" then fails only on its hyphen.
                setName.InstanceName = " ";
                Assert.Equal("Instance name is required.", setName.Validate());
                setName.InstanceName = "my-inst";
                Assert.Equal("Instance name can only contain letters, numbers, and underscores.", setName.Validate());
                // TAKEN differs from the Taken folder only in case, yet it is reported as already
                // existing.
                setName.InstanceName = "TAKEN";
                Assert.StartsWith("An instance with name TAKEN already exists", setName.Validate());
                // AlreadyCopiedFiles inverts the existence rule: the existing name now passes, and
                // the new name New_1 fails until the flag is cleared again.
                setName.AlreadyCopiedFiles = true;
                Assert.Null(setName.Validate());
                setName.InstanceName = "New_1";
                Assert.StartsWith("No instance named New_1 was found", setName.Validate());
                setName.AlreadyCopiedFiles = false;
                Assert.Null(setName.Validate());
            }
        }

        [Fact]
        public void Default_instance_keeps_the_plain_pool_and_application_names()
        {
            using (var h = new ConfigToolHarness())
            {
                var iis = h.Services.Iis;
                // An empty instance name gives names with no suffix; for instance Inst1 the
                // create-instance test expects "_Inst1" appended, e.g. AdvMobileEamAppPool_Inst1.
                Assert.Equal("AdvMobileEamAppPool", iis.GetAppPoolName(""));
                Assert.Equal("AdviOSMobileEamAppPool", iis.GetiOSAppPoolName(""));
                Assert.Equal(new[] { "AdvMobileEam", "AdvMobileEamWork", "AdvMobileEamInventory", "AdviOSWeb" },
                    new[] { AMModuleType.Core, AMModuleType.Work, AMModuleType.Inventory, AMModuleType.iOS }.Select(m => iis.GetApplicationName(m, "")).ToArray());
            }
        }

        [Fact]
        public void Pool_and_application_names_must_be_distinct_and_match_what_IIS_holds_ignoring_case()
        {
            using (var h = new ConfigToolHarness())
            {
                var pool = new IisAppPoolInfo("Pool_A", new AccountInfo("DOM", "svc", "pw"));
                var site = h.Services.Iis.GetSites().Single();
                h.Services.Iis.CreateAppPool(pool, false, false);
                h.Services.Iis.CreateApplication(new IisApplicationInfo("Core_A", h.Root.FullName, pool, site));

                var setPool = h.Get<SetAppPoolViewModel>();
                // POOL_a matches the created Pool_A only when case is ignored; with the pool
                // marked as already created, the check flips, so the unknown Pool_B becomes the
                // error.
                setPool.AppPoolName = "POOL_a";
                Assert.Equal("App pool POOL_a already exists.  Please verify that this is the desired app pool.", setPool.Validate());
                setPool.AlreadyCreatedAppPool = true;
                Assert.Null(setPool.Validate());
                setPool.AppPoolName = "Pool_B";
                Assert.Equal("App pool Pool_B does not exist, please verify that it has been created.", setPool.Validate());

                var setApps = h.Get<SetApplicationsViewModel>();
                // The applications step takes its pool from this event, so no pool step has to be
                // applied first.
                setApps.Handle(new AppPoolSetEvent(pool, false));
                setApps.CoreApplicationName = "core_a";
                // core_a and CORE_A clash ignoring case; the duplicate check fires before any
                // existence check.
                setApps.WorkApplicationName = "CORE_A";
                setApps.InventoryApplicationName = "Inventory_A";
                Assert.Equal("Applications cannot have the same name (names are not case-sensitive).", setApps.Validate());
                setApps.WorkApplicationName = "Work_A";
                // core_a matches Core_A created above, so the Core name fails while Work_A still
                // passes the same check.
                Assert.Equal("Core Portal application name core_a already exists within site Default Web Site.", setApps.Validate());
                // With both marked as already created, Core passes because Core_A exists, and the
                // first failure becomes Work_A, which IIS does not hold.
                setApps.AlreadyCreatedCoreApplication = true;
                setApps.AlreadyCreatedWorkApplication = true;
                Assert.Equal("Work web application name Work_A does not exist within site Default Web Site.", setApps.Validate());
            }
        }

        [Fact]
        public void Database_connection_string_follows_the_server_fields()
        {
            using (var h = new ConfigToolHarness())
            {
                var setDatabase = h.Get<SetDatabaseViewModel>();
                // With an empty server name there is no connection string at all, so Validate and
                // CanTestConnection both fail on it.
                setDatabase.Initialize();
                setDatabase.DatabaseServerName = "";
                Assert.Null(setDatabase.ConnectionString);
                Assert.Equal("Connection string is required.", setDatabase.Validate());
                Assert.False(setDatabase.CanTestConnection);

                setDatabase.DatabaseServerName = "dbhost";
                setDatabase.DatabaseInstanceName = "SQL1";
                setDatabase.DatabaseServerPort = "1433";
                // Integrated security is used until SQL authentication is switched on.
                Assert.Contains("Integrated Security=True", setDatabase.ConnectionString);
                setDatabase.UseSqlAuthentication = true;
                setDatabase.SqlAuthenticationUserName = "sa";
                setDatabase.SqlAuthenticationPassword = "pw";
                // The result is parsed with SqlConnectionStringBuilder so the checks do not depend
                // on key order or spelling; the data source combines server, instance and port as
                // dbhost\SQL1,1433.
                var builder = new System.Data.SqlClient.SqlConnectionStringBuilder(setDatabase.ConnectionString);
                Assert.Equal(@"dbhost\SQL1,1433", builder.DataSource);
                Assert.Equal("sa", builder.UserID);
                Assert.Equal("pw", builder.Password);
                Assert.False(builder.IntegratedSecurity);
                // CreateConnectionString keeps the server part and puts the given database name,
                // here X, into Initial Catalog.
                Assert.Equal("X", new System.Data.SqlClient.SqlConnectionStringBuilder(h.Services.Database.CreateConnectionString(setDatabase.ConnectionString, "X")).InitialCatalog);
            }
        }

        [Fact]
        public void Missing_IIS_registry_key_falls_back_to_the_configured_IIS_7_service()
        {
            using (var h = new ConfigToolHarness())
            {
                // RegistryService throws ApplicationException when the IIS key cannot be read, and
                // the settings give 7 as the major version to use instead.
                Assert.Throws<ApplicationException>(() => new RegistryService().GetIisMajorVersion());
                Assert.Equal(7, h.Services.Settings.IisMajorVersionFallback);
                // Only the IIS 7 service reads the stand-in; the IIS 6 metabase is not reachable here.
                Assert.Equal("Default Web Site", h.Services.Iis.GetSites().Single().Name);
            }
        }
    }
}
