/*
 * Wizard step that takes a new instance name, checks it against the instance directories under the
 * base directory, and then creates the instance through the file system service. The base and
 * release directories come in through the two Handle methods, and ApplyChanges reads them, so both
 * must have been handled first. When ApplyChanges finishes it publishes the chosen name and the
 * resulting directory as events for later steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using log4net;

// Disable XML comment warning.
#pragma warning disable 1591

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class SetInstanceNameViewModel : WizardScreenViewModel, IHandle<BaseDirectorySetEvent>, IHandle<ReleaseDirectorySetEvent>
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(typeof(SetInstanceNameViewModel));

        /// <summary>
        /// Backing store for <see cref="InstanceName"/> property.
        /// </summary>
        private string instanceName;
        /// <summary>
        /// Filled only by the Handle methods and cleared by Initialize.
        /// </summary>
        private DirectoryInfo baseDirectory;
        private DirectoryInfo releaseDirectory;
        /// <summary>
        /// Stays null until ApplyChanges stores the directory returned by CreateInstance.
        /// </summary>
        private DirectoryInfo instanceDirectory;
        /// <summary>
        /// Reverses the existence check in Validate: when true, the named instance must already
        /// exist; when false, it must not.
        /// </summary>
        private bool alreadyCopiedFiles;

        /// <summary>
        /// Calls Initialize so that every field starts cleared before any event arrives.
        /// </summary>
        public SetInstanceNameViewModel(IServices services)
            : base("Setup Instance",
                   "This step allows you to enter a unique name for the new Advanced Mobile instance, and copies the selected release files to the instance.",
                   services)
        {
            this.Initialize();

            return;
        }

        public string InstanceName
        {
            get
            {
                return this.instanceName;
            }

            set
            {
                this.instanceName = value;
                this.NotifyOfPropertyChange(() => this.InstanceName);

                return;
            }
        }

        public DirectoryInfo BaseDirectory
        {
            get
            {
                return this.baseDirectory;
            }

            set
            {
                this.baseDirectory = value;
                this.NotifyOfPropertyChange(() => this.BaseDirectory);

                return;
            }
        }

        public DirectoryInfo ReleaseDirectory
        {
            get
            {
                return this.releaseDirectory;
            }

            set
            {
                this.releaseDirectory = value;
                this.NotifyOfPropertyChange(() => this.ReleaseDirectory);

                return;
            }
        }

        public DirectoryInfo InstanceDirectory
        {
            get
            {
                return this.instanceDirectory;
            }

            set
            {
                this.instanceDirectory = value;
                this.NotifyOfPropertyChange(() => this.InstanceDirectory);

                return;
            }
        }


        public bool AlreadyCopiedFiles
        {
            get
            {
                return this.alreadyCopiedFiles;
            }

            set
            {
                this.alreadyCopiedFiles = value;
                this.NotifyOfPropertyChange(() => this.AlreadyCopiedFiles);

                return;
            }
        }

        /// <summary>
        /// Resets all state through the property setters, so every bound view is notified. A
        /// restarted wizard therefore begins this step with no name and no directories.
        /// </summary>
        public override void Initialize()
        {
            this.InstanceName = null;
            this.BaseDirectory = null;
            this.ReleaseDirectory = null;
            this.InstanceDirectory = null;
            this.AlreadyCopiedFiles = false;

            return;
        }

        /// <summary>
        /// Returns the first failing rule as a message, or null when the name is acceptable. The
        /// checks run in order: required, allowed characters, then existence.
        /// </summary>
        public override string Validate()
        {
            if (this.InstanceName.IsNullOrWhiteSpace())
            {
                return "Instance name is required.";
            }

            // The pattern matches any single character outside letters, digits and underscore.
            // "Site-1" fails on the hyphen, while "Site_1" passes. The earlier null check
            // guarantees that a string reaches this call.
            if (Regex.IsMatch(this.InstanceName, @"[^A-Za-z0-9_]"))
            {
                return "Instance name can only contain letters, numbers, and underscores.";
            }

            // Needs BaseDirectory to have been set by a BaseDirectorySetEvent.
            var instances = this.Services.FileSystem.GetInstanceDirectories(this.BaseDirectory);
            // Copied into a local variable so the lambdas below compare against a fixed string.
            var instanceName = this.InstanceName;

            if (this.AlreadyCopiedFiles)
            {
                // The comparison ignores case under the invariant culture. "Prod" therefore
                // matches an existing "PROD" directory in both branches.
                if (!instances.Any(i => instanceName.Equals(i.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return String.Format("No instance named {0} was found (instance names are not case-sensitive).  Please ensure that the files from the desired release were copied to the Instances directory.", this.InstanceName);
                }
            }
            else
            {
                if (instances.Any(i => instanceName.Equals(i.Name, StringComparison.InvariantCultureIgnoreCase)))
                {
                    return String.Format("An instance with name {0} already exists (instance names are not case-sensitive), please choose a different name.", this.InstanceName);
                }
            }

            return null;
        }

        /// <summary>
        /// Passes the copied-files flag so that CreateInstance can treat the directory as already
        /// populated. The name event is published before the directory event, and both are sent
        /// only if CreateInstance returns without throwing.
        /// </summary>
        public override void ApplyChanges()
        {
            this.InstanceDirectory = this.Services.FileSystem.CreateInstance(this.BaseDirectory, this.ReleaseDirectory, this.InstanceName, this.AlreadyCopiedFiles);

            this.Services.EventAggregator.Publish(new InstanceNameSetEvent(this.InstanceName));
            this.Services.EventAggregator.Publish(new InstanceDirectorySetEvent(this.InstanceDirectory));

            return;
        }

        /// <summary>
        /// Stores the directory carried by the event. Validate and ApplyChanges both read it.
        /// </summary>
        public void Handle(BaseDirectorySetEvent message)
        {
            this.BaseDirectory = message.Data;

            return;
        }

        /// <summary>
        /// Stores the release directory whose files ApplyChanges hands to CreateInstance.
        /// </summary>
        public void Handle(ReleaseDirectorySetEvent message)
        {
            this.ReleaseDirectory = message.Data;

            return;
        }
    }
}
