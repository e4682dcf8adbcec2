/*
 * An IIS site name together with the protocol and host-and-port of its binding, all held as plain
 * strings set once.
 */
namespace PelraLia.Eam.ConfigTool.Models
{
    public class IisSiteInfo
    {
        public string Protocol { get; private set; }

        public string HostAndPort { get; private set; }

        public string Name { get; private set; }


        public IisSiteInfo(string protocol, string hostAndPort, string name)
        {
            Protocol = protocol;
            HostAndPort = hostAndPort;
            Name = name;
        }
    }
}
