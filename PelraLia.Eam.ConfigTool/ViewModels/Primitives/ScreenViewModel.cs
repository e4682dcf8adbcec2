/*
 * Base screen that sets the display name and answers WPF IDataErrorInfo queries. Per-property
 * errors come from ValidateProperty, which reports none unless overridden, and Error is always
 * null.
 */
using System.ComponentModel;
using Caliburn.Micro;

namespace PelraLia.Eam.ConfigTool.ViewModels.Primitives
{
	public abstract class ScreenViewModel : Screen, IDataErrorInfo
	{
		public ScreenViewModel(string displayName)
		{
			DisplayName = displayName;
		}

		public string Error
		{
			get { return null; }
		}

		public string this[string columnName]
		{
			get
			{
				return ValidateProperty(columnName);
			}
		}

		protected virtual string ValidateProperty(string propertyName)
		{
			return null;
		}
	}
}
