using System;
using System.DirectoryServices.AccountManagement;

namespace PelraLia.Eam.ConfigTool.Services.Impl
{
	public class ActiveDirectoryService : IActiveDirectoryService
	{
		/// <summary>
		/// A name that is this machine's checks a local account; any other name is taken as the
		/// domain.
		/// </summary>
		public bool ValidateCredentials(string domain, string userName, string password)
		{
			ContextType contextType = string.Equals(domain, Environment.MachineName, StringComparison.OrdinalIgnoreCase)
				? ContextType.Machine
				: ContextType.Domain;

			using (PrincipalContext context = new PrincipalContext(contextType, domain))
			{
				return context.ValidateCredentials(userName, password);
			}
		}
	}
}
