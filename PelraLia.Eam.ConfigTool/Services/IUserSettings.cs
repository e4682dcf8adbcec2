/*
 * Declares the read-write user settings as strings: base directory, and server name, port and
 * instance name.
 */
namespace PelraLia.Eam.ConfigTool.Services {
    public interface IUserSettings {
        string BaseDirectory { get; set; }
        string ServerName { get; set; }
        string ServerPort { get; set; }
        string ServerInstanceName { get; set; }
    }
}
