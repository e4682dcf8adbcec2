/*
 * Final screen of the set-default-instance wizard. It clears its URL on Initialize, builds the
 * core portal URL when a WebSitesSetEvent arrives and lets the user open that URL with
 * LaunchPortal. It has nothing to validate or apply.
 */
using PelraLia.Eam.ConfigTool.Events.SetDefaultInstance;
using PelraLia.Eam.ConfigTool.Services;
using PelraLia.Eam.ConfigTool.ViewModels.Primitives;
using System.Runtime.CompilerServices;

namespace PelraLia.Eam.ConfigTool.ViewModels.SetDefaultInstance {
	public class FinishViewModel : WizardScreenViewModel, Caliburn.Micro.IHandle<WebSitesSetEvent> {

		string coreApplicationUrl;

		public FinishViewModel(IServices services)
			: base("Finish", "Advanced Mobile default instance has been set!", services) {
			Initialize();
		}

		public string CoreApplicationUrl {
			get { return coreApplicationUrl; }
			set { 
				coreApplicationUrl = value; 
				NotifyOfPropertyChange (() => CoreApplicationUrl);
			}
		}

		public override void Initialize() {
			CoreApplicationUrl = null;
		}

		public override string Validate() {
			return null;
		}

		public override void ApplyChanges() {
		}

		public void LaunchPortal() {
			Services.Process.LaunchUrl(CoreApplicationUrl);
		}

		public void Handle(WebSitesSetEvent message) {
			// Fills the portal format setting with the site's protocol, host and port and the
			// application name, in that order.
			CoreApplicationUrl = string.Format(Services.Settings.AMCorePortalUrlFormat, message.CoreApplicationInfo.SiteInfo.Protocol, message.CoreApplicationInfo.SiteInfo.HostAndPort, message.CoreApplicationInfo.Name);
		}

	}

}
