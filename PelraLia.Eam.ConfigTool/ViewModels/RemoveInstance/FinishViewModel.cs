/*
 * Shows the results of removing an instance: on a RemoveInstanceEvent, Handle joins the event's
 * Data items into one newline-separated string and stores it in FinalResults, whose setter
 * notifies the bound view. Initialize, Validate and ApplyChanges have no work here.
 */
using System.Linq;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;
using Ninject;
using PelraLia.Eam.ConfigTool.Events.RemoveInstance;

namespace PelraLia.Eam.ConfigTool.ViewModels.RemoveInstance
{
    public class FinishViewModel : WizardScreenViewModel, IHandle<RemoveInstanceEvent>
    {
        /// <summary>
        /// Starts empty so the results text is blank until an event arrives.
        /// </summary>
        private string finalResults = string.Empty;

        public FinishViewModel(IServices services)
            : base("Finish", "Advanced Mobile instance removal results:", services)
        {
            this.Initialize();
        }

        public string FinalResults
        {
            get { return this.finalResults; }
            set
            {
                this.finalResults = value;
                this.NotifyOfPropertyChange(() => this.FinalResults);
            }
        }

        public override void Initialize()
        {
        }

        public override string Validate()
        {
            return null;
        }

        public override void ApplyChanges()
        {
        }

        public void Handle(RemoveInstanceEvent data)
        {
            this.FinalResults = string.Join("\n", data.Data.ToArray());
        }
    }
}
