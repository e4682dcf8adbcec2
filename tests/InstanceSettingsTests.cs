/*
 * Drives three of the tool's other wizards through a harness: setting the default instance,
 * switching SSL per module in an instance's web.config files, and choosing two instances to copy
 * or compare settings between. Each test resolves its screens from the kernel and calls Initialize
 * on them before setting any property. It then applies steps in wizard order, because a step's
 * ApplyChanges fills the screens after it. The copy and compare wizards share one theory: their
 * view models are found by type name and driven through dynamic.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ninject;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Xunit;
using Manage = PelraLia.Eam.ConfigTool.ViewModels.ManageInstance;
using SetDefault = PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance;

namespace Tests
{
    [Collection("Console")]
    public class InstanceSettingsTests
    {
        [Fact]
        public void Set_default_instance_lists_the_instances_of_the_base_folder()
        {
            using (var h = new ConfigToolHarness())
            {
                var baseDir = Path.Combine(h.Root.FullName, "base");
                // Releases is created along with the instances, alongside two instance folders.
                foreach (var folder in new[] { "Releases", "Instances/Alpha", "Instances/Beta" })
                {
                    Directory.CreateDirectory(Path.Combine(baseDir, folder));
                }
                var screens = new WizardScreenViewModel[]
                {
                    h.Get<SetDefault.StartViewModel>(), h.Get<SetDefault.SetBaseDirectoryViewModel>(), h.Get<SetDefault.SetInstanceViewModel>(),
                    h.Get<SetDefault.SetApplicationsViewModel>(), h.Get<SetDefault.FinishViewModel>()
                };
                foreach (var screen in screens)
                {
                    screen.Initialize();
                }
                var setBase = (SetDefault.SetBaseDirectoryViewModel)screens[1];
                var setInstance = (SetDefault.SetInstanceViewModel)screens[2];

                setBase.BaseDirectory = baseDir;
                Assert.Null(setBase.Validate());
                setBase.ApplyChanges();

                // SetInstanceViewModel.ApplyChanges splits Windows paths on '\', so the test stops here.
                Assert.Equal(new[] { "Alpha", "Beta" }, setInstance.InstanceDirectories.Select(d => d.Name).OrderBy(n => n));
                // One instance is preselected, so the step validates without a choice being made.
                Assert.NotNull(setInstance.SelectedInstanceDirectory);
                Assert.Null(setInstance.Validate());
            }
        }

        [Fact]
        public void Manage_instance_sets_SSL_per_module_in_the_web_configs()
        {
            using (var h = new ConfigToolHarness())
            {
                var alpha = Path.Combine(h.Root.FullName, "Instances", "Alpha");
                InstanceSetup.AddInstance(h, "Alpha", alpha);
                var start = h.Get<Manage.StartViewModel>();
                var select = h.Get<Manage.SelectInstanceViewModel>();
                var ssl = h.Get<Manage.SetSSLStateViewModel>();
                start.Initialize();
                select.Initialize();
                ssl.Initialize();

                // Alpha, set up through InstanceSetup, is the only instance offered.
                Assert.Equal(new[] { "Alpha" }, select.InstanceNames);
                select.InstanceName = "Alpha";
                Assert.Null(select.Validate());
                // Applying the selection loads each module's current SSL state into the SSL
                // screen.
                select.ApplyChanges();
                // The boxes start from the files: only the work web.config is set to SSL.
                Assert.Equal(new[] { false, true, false }, new[] { ssl.UseCoreSSL, ssl.UseWOMSSL, ssl.UseInventorySSL });
                // Every box is flipped from its starting value, so the check below shows that each
                // web.config is rewritten on its own.
                ssl.UseCoreSSL = true;
                ssl.UseWOMSSL = false;
                ssl.UseInventorySSL = true;
                Assert.Null(ssl.Validate());
                ssl.ApplyChanges();

                var config = h.Services.Config;
                // IsSSL reads the files back, confirming that the three web.config files now
                // follow the boxes.
                Assert.True(config.IsSSL(new FileInfo(Path.Combine(alpha, "AMCoreWeb", "Web.config"))));
                Assert.False(config.IsSSL(new FileInfo(Path.Combine(alpha, "AMWorkWeb", "Web.config"))));
                Assert.True(config.IsSSL(new FileInfo(Path.Combine(alpha, "AMInventoryWeb", "Web.config"))));
            }
        }

        /// <summary>
        /// Both wizards share the SelectInstancesViewModel type name and a
        /// Confirm&lt;wizard&gt;ViewModel whose confirmation property is named in each row, so one
        /// test covers both.
        /// </summary>
        [Theory]
        [InlineData("CopySettings", "Only one instance installed - cannot copy an instance's settings to itself",
            "Please different instance to copy from/to", "ConfirmCopy", "Please confirm copying settings from instance Alpha to Beta")]
        [InlineData("CompareSettings", "Only one instance installed - cannot compare an instance's settings to itself",
            "Please different instances to compare", "ConfirmCompare", "Please confirm comparing settings of instance Alpha with Beta")]
        public void Copy_and_compare_list_the_instances_and_tell_what_is_missing(string wizard, string oneInstance, string sameTwice, string confirmProperty, string confirmText)
        {
            using (var h = new ConfigToolHarness())
            {
                // Only Beta exists at first, so the only-one-instance message can be reached.
                InstanceSetup.AddApplication(h, "AdvMobileEam", "Beta", Path.Combine(h.Root.FullName, "Beta", "AMCoreWeb"));
                var tool = typeof(WizardScreenViewModel).Assembly;
                // dynamic is used because the two wizards' select screens share no type that
                // exposes FromInstances, ToInstances and the server name.
                dynamic select = h.Kernel.Get(tool.GetType("PelraLia.Eam.ConfigTool.ViewModels." + wizard + ".SelectInstancesViewModel"));
                var confirm = (WizardScreenViewModel)h.Kernel.Get(tool.GetType("PelraLia.Eam.ConfigTool.ViewModels." + wizard + ".Confirm" + wizard + "ViewModel"));
                select.Initialize();
                confirm.Initialize();

                Assert.Equal(new[] { "Beta" }, (IEnumerable<string>)select.FromInstances);
                // The missing server name is reported before the instance count.
                Assert.Equal("Please enter a server name", ErrorSeen(select));
                select.DatabaseServerName = "db";
                Assert.Equal(oneInstance, ErrorSeen(select));

                InstanceSetup.AddApplication(h, "AdvMobileEam", "Alpha", Path.Combine(h.Root.FullName, "Alpha", "AMCoreWeb"));
                // Initialize is called again so the lists pick up Alpha, added after the first
                // call.
                select.Initialize();
                Assert.Equal(new[] { "Alpha", "Beta" }, ((IEnumerable<string>)select.ToInstances).OrderBy(n => n));
                select.FromInstance = "Alpha";
                select.ToInstance = "Alpha";
                // Choosing the same instance on both sides is an error; the row's message is
                // compared exactly.
                Assert.Equal(sameTwice, ErrorSeen(select));
                select.ToInstance = "Beta";
                Assert.Null(ErrorSeen(select));
                // Applying hands the choice to the confirm screen, whose text names Alpha as
                // source and Beta as target.
                select.ApplyChanges();
                Assert.Equal(confirmText, confirm.GetType().GetProperty(confirmProperty).GetValue(confirm));
            }
        }

        /// <summary>What the wizard shows under the step: the step's ErrorText once it is asked whether it is valid.</summary>
        static string ErrorSeen(WizardScreenViewModel step)
        {
            return step.IsValid ? null : step.ErrorText;
        }
    }
}
