/*
 * Pairs an IIS application pool name with the account it runs under; both are fixed at
 * construction.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public class IisAppPoolInfo
    {
        public string Name { get; private set; }

        public AccountInfo AccountInfo { get; private set; }

        public IisAppPoolInfo(string name, AccountInfo accountInfo)
        {
            Name = name;
            AccountInfo = accountInfo;
        }
    }
}
