// Stand-in for IIS's management API (IIS does not run here); only what Iis7Service calls.
using System;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    /// <summary>
    /// The public ObjectState also has Starting, Stopping and Unknown; this stub has only Started
    /// and Stopped.
    /// </summary>
    public enum ObjectState
    {
        Started,
        Stopped
    }

    /// <summary>
    /// The public enum also has LocalSystem, LocalService and NetworkService, so the numbers behind
    /// these two members differ from the public ones.
    /// </summary>
    public enum ProcessModelIdentityType
    {
        ApplicationPoolIdentity,
        SpecificUser
    }

    /// <summary>
    /// The public enum also has Throttle and ThrottleUnderLoad.
    /// </summary>
    public enum ProcessorAction
    {
        NoAction,
        KillW3wp
    }

    public enum ManagedPipelineMode
    {
        Integrated,
        Classic
    }

    public class ApplicationPoolCollection : ConfigurationElementCollectionBase<ApplicationPool>
    {
        internal ApplicationPoolCollection(XElement element)
            : base(element, "add", "name", e => new ApplicationPool(e))
        {
        }

        /// <summary>
        /// Gets the pool of that name, or null when there is none.
        /// </summary>
        public ApplicationPool this[string name]
        {
            get { return this.Find(name); }
        }

        public ApplicationPool Add(string name)
        {
            return this.AddNew(name);
        }
    }

    public class ApplicationPool : ConfigurationElement
    {
        internal ApplicationPool(XElement element)
            : base(element)
        {
        }

        public string Name
        {
            get { return this.GetString("name", null); }
        }

        public ApplicationPoolProcessModel ProcessModel
        {
            get { return new ApplicationPoolProcessModel(this.Child("processModel")); }
        }

        public ApplicationPoolCpu Cpu
        {
            get { return new ApplicationPoolCpu(this.Child("cpu")); }
        }

        public bool Enable32BitAppOnWin64
        {
            get { return (bool?)this.Element.Attribute("enable32BitAppOnWin64") ?? false; }
            set { this.Set("enable32BitAppOnWin64", value); }
        }

        public bool AutoStart
        {
            get { return (bool?)this.Element.Attribute("autoStart") ?? true; }
            set { this.Set("autoStart", value); }
        }

        public ManagedPipelineMode ManagedPipelineMode
        {
            get { return this.GetEnum("managedPipelineMode", ManagedPipelineMode.Integrated); }
            set { this.Set("managedPipelineMode", value); }
        }

        public string ManagedRuntimeVersion
        {
            get { return this.GetString("managedRuntimeVersion", "v4.0"); }
            set { this.Set("managedRuntimeVersion", value); }
        }

        /// <summary>
        /// A pool never started or stopped runs when it starts automatically.
        /// </summary>
        public ObjectState State
        {
            get { return this.GetEnum("state", this.AutoStart ? ObjectState.Started : ObjectState.Stopped); }
        }

        /// <summary>
        /// Here Start and Stop return nothing, while the public methods return the resulting
        /// ObjectState.
        /// </summary>
        public void Start()
        {
            this.SetState(ObjectState.Started);
        }

        public void Stop()
        {
            this.SetState(ObjectState.Stopped);
        }

        /// <summary>
        /// Takes effect at once: only this pool's state is written, to the saved pool of the same
        /// name; a pool not yet committed cannot be started or stopped.
        /// </summary>
        private void SetState(ObjectState state)
        {
            XDocument saved = ServerManager.Load();
            ApplicationPool pool = new ApplicationPoolCollection(saved.Root.Element("applicationPools"))[this.Name];
            if (pool == null)
            {
                throw new InvalidOperationException(String.Format("No saved app pool named {0}", this.Name));
            }
            pool.Set("state", state);
            ServerManager.Save(saved);
            this.Set("state", state);
        }
    }

    public class ApplicationPoolProcessModel : ConfigurationElement
    {
        internal ApplicationPoolProcessModel(XElement element)
            : base(element)
        {
        }

        public ProcessModelIdentityType IdentityType
        {
            get { return this.GetEnum("identityType", ProcessModelIdentityType.ApplicationPoolIdentity); }
            set { this.Set("identityType", value); }
        }

        public string UserName
        {
            get { return this.GetString("userName", ""); }
            set { this.Set("userName", value); }
        }

        public string Password
        {
            get { return this.GetString("password", ""); }
            set { this.Set("password", value); }
        }

        public TimeSpan IdleTimeout
        {
            get { return (TimeSpan?)this.Element.Attribute("idleTimeout") ?? TimeSpan.FromMinutes(20); }
            set { this.Set("idleTimeout", value); }
        }

        public long MaxProcesses
        {
            get { return (long?)this.Element.Attribute("maxProcesses") ?? 1; }
            set { this.Set("maxProcesses", value); }
        }
    }

    public class ApplicationPoolCpu : ConfigurationElement
    {
        internal ApplicationPoolCpu(XElement element)
            : base(element)
        {
        }

        public ProcessorAction Action
        {
            get { return this.GetEnum("action", ProcessorAction.NoAction); }
            set { this.Set("action", value); }
        }
    }
}
