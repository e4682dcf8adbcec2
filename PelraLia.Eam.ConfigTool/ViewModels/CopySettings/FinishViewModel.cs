namespace PelraLia.Eam.ConfigTool.ViewModels.CopySettings
{
    using System.Linq;

    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    using Caliburn.Micro;

    using log4net.Core;

    using PelraLia.Eam.ConfigTool.Events.CopySettings;

    /// <summary>
    /// The view model for the finish step
    /// </summary>
    public class FinishViewModel : WizardScreenViewModel, IHandle<CopySettingsResultsEvent>
    {
        public string FinalResults
        {
            get
            {
                return this.finalResults;
            }

            set
            {
                this.finalResults = value;
                this.NotifyOfPropertyChange(() => this.FinalResults);
            }
        }

        private string finalResults = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="FinishViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public FinishViewModel(IServices services)
            : base("Finish", "Advanced Mobile settings copy results:", services)
        {
            this.Initialize();
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
        }

        /// <summary>
        /// Validates the user's input
        /// </summary>
        /// <returns>A string containing the validation error message; otherwise null</returns>
        public override string Validate()
        {
            return null;
        }

        /// <summary>
        /// Apply's the user's changes
        /// </summary>
        public override void ApplyChanges()
        {
        }

        public void Handle(CopySettingsResultsEvent data)
        {
            this.FinalResults = string.Join("\n", data.Data.ToArray());
        }
    }
}
