/*
 * Reads the installed IIS major version from the local machine registry and turns a missing key or
 * value into an ApplicationException.
 */
using System;

using Microsoft.Win32;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class RegistryService : IRegistryService
	{
		/// <summary>
		/// The key is opened read-only and disposed after the read. The cast unboxes the stored
		/// value, so a DWORD suits T of int, and any other stored type throws InvalidCastException.
		/// </summary>
		private T GetValue<T>(RegistryKey root, string subKeyName, string valueName)
		{
			using (RegistryKey subKey = root.OpenSubKey(subKeyName))
			{
				if (subKey == null)
				{
					throw new ApplicationException(string.Format("Unable to open sub key {0} on root {1}", subKeyName, root.Name));
				}
				object value = subKey.GetValue(valueName);
				if (value == null)
				{
					throw new ApplicationException(string.Format("Unable to open value {0} on subkey {1}", valueName, subKeyName));
				}

				return (T)value;
			}
		}

		#region IRegistryService

		public int GetIisMajorVersion()
		{
			return this.GetValue<int>(Registry.LocalMachine, @"Software\Microsoft\InetStp", "MajorVersion");
		}

		#endregion
	}
}
