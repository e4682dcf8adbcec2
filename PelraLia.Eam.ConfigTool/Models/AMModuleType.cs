/*
 * Names the module kinds that callers pass to choose which web.config settings to update.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public enum AMModuleType
    {
        Core,
        Work,
        Inventory,
        iOS
    }
}
