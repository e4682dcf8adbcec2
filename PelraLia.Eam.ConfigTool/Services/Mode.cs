/*
 * Lists the three modes that IDatabaseService takes when copying or comparing table settings.
 */
namespace PelraLia.Eam.ConfigTool.Services
{
    public enum Mode
    {
        Merge,
        Update,
        Replace
    }
}
