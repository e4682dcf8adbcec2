/*
 * Final wizard screen that shows and opens the core portal address of the new instance. The
 * address is built when a WebSitesSetEvent arrives, which this screen receives because its base
 * constructor subscribes it to the event aggregator; until then the address stays null. The screen
 * has nothing to validate or apply.
 */
using PelraLia.Eam.ConfigTool.Events.CreateInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.CreateInstance
{
    public class FinishViewModel : WizardScreenViewModel, IHandle<WebSitesSetEvent>
    {
        private string coreApplicationUrl;
        public string CoreApplicationUrl
        {
            get { return coreApplicationUrl; }
            set
            {
                coreApplicationUrl = value;
                NotifyOfPropertyChange(() => CoreApplicationUrl);
            }
        }


        public FinishViewModel(IServices services)
            : base("Finish", "Advanced Mobile instance has been created!", services)
        {
            Initialize();
        }

        public override void Initialize()
        {
            CoreApplicationUrl = null;
        }

        public override string Validate()
        {
            return null;
        }

        public override void ApplyChanges()
        {
        }

        public void LaunchPortal()
        {
            // Passes the current address as it is, which is null if WebSitesSetEvent has not been
            // handled yet.
            Services.Process.LaunchUrl(CoreApplicationUrl);
        }

        public void Handle(WebSitesSetEvent message)
        {
            CoreApplicationUrl = string.Format(
                Services.Settings.AMCorePortalUrlFormat,
                message.CoreApplicationInfo.SiteInfo.Protocol,
                message.CoreApplicationInfo.SiteInfo.HostAndPort,
                message.CoreApplicationInfo.Name
            );
        }
    }
}
