/*
 * The IIS 6 metabase value of an app pool's AppPoolIdentityType that makes the pool run as the
 * account given by WAMUserName and WAMUserPass.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public enum IisAppPoolAccountType
    {
        SpecificUser = 3
    }
}
