namespace PelraLia.Eam.ConfigTool.ViewModels.CompareSettings
{
    using PelraLia.Eam.ConfigTool.Services;
    using PelraLia.Eam.ConfigTool.ViewModels.Primitives;

    /// <summary>
    /// The view model for the start step.
    /// </summary>
    public class StartViewModel : WizardScreenViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartViewModel" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        public StartViewModel(IServices services)
            : base("Start", "This wizard will guide you through the steps to compare settings between 2 instances of Advanced Mobile.", services)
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
    }
}
