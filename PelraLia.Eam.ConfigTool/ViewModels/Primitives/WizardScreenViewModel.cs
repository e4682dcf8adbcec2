/*
 * Base class for wizard steps. It holds the shared services, a description, a busy flag and error
 * text, and each step must implement Initialize, Validate and ApplyChanges. The constructor
 * subscribes the step to the event aggregator, so the IHandle interfaces a step implements receive
 * events from the moment it is built.
 */
using System;
using PelraLia.Eam.ConfigTool.Services;
using log4net;

namespace PelraLia.Eam.ConfigTool.ViewModels.Primitives
{
    public abstract class WizardScreenViewModel : ScreenViewModel, IValidatable
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(WizardScreenViewModel));

        #region Properties

        protected IServices Services { get; private set; }
		
		private string errorText;
		public string ErrorText
		{
			get { return errorText; }
			set
			{
			    errorText = value;
				NotifyOfPropertyChange(() => ErrorText);
			}
		}

	    private string description;
	    public string Description
	    {
            get { return description; }
            set
            {
                description = value;
                NotifyOfPropertyChange(() => Description);
            }
	    }

        private bool isBusy;
	    public bool IsBusy
	    {
            get { return isBusy; }
			set { isBusy = value; NotifyOfPropertyChange(() => IsBusy); }
	    }

	    /// <summary>
	    /// Runs Validate on every read and copies the result into ErrorText, raising a change only
	    /// when the text differs; a null or whitespace result counts as valid.
	    /// </summary>
	    public bool IsValid
	    {
            get
            {
                var error = Validate();
                if(ErrorText != error)
                    ErrorText = error;
                return error.IsNullOrWhiteSpace();
            }
	    }

		#endregion

        public WizardScreenViewModel(string displayName, string description, IServices services)
            : base(displayName)
        {
            Description = description;
            IsBusy = false;
            Services = services;
            // services must be non-null; subscription happens here, before a derived constructor
            // calls its own Initialize.
            Services.EventAggregator.Subscribe(this);
        }

        public abstract void Initialize();
        public abstract string Validate();
        public abstract void ApplyChanges();
    }
}
