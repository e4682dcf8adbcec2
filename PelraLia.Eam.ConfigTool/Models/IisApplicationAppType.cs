/*
 * The IIS 6 metabase application mode passed to AppCreate: the application runs in process.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public enum IisApplicationAppType
    {
        IN_PROCESS = 0
    }
}
