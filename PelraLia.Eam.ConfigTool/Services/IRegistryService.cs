/*
 * Declares one query that returns the IIS major version as an int.
 */
namespace PelraLia.Eam.ConfigTool.Services {
    public interface IRegistryService {
        int GetIisMajorVersion();
    }
}
