using System.Configuration;

namespace PelraLia.Eam.ConfigTool.Services
{
	/// <summary>
	/// The values the user entered last time, kept as user-scoped settings in the user's own config
	/// file. Each setter saves at once, since no caller saves.
	/// </summary>
	public class UserSettings : ApplicationSettingsBase, IUserSettings
	{
		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string BaseDirectory
		{
			get { return (string)this["BaseDirectory"]; }
			set { this.Store("BaseDirectory", value); }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string ServerName
		{
			get { return (string)this["ServerName"]; }
			set { this.Store("ServerName", value); }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string ServerPort
		{
			get { return (string)this["ServerPort"]; }
			set { this.Store("ServerPort", value); }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string ServerInstanceName
		{
			get { return (string)this["ServerInstanceName"]; }
			set { this.Store("ServerInstanceName", value); }
		}

		private void Store(string name, string value)
		{
			this[name] = value;
			this.Save();
		}
	}
}
