/*
 * Holds metadata, user, remote-server and service settings; Main.Startup replaces both lists with
 * what it reads.
 */
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Schema;

namespace galrarix.Client
{
    public class MainSettings
    {
        public galrarix.Client.Settings.Metadata.Main metadata = new Settings.Metadata.Main();
        public galrarix.Client.Settings.User.Main user = new Settings.User.Main();

        public galrarix.Client.Settings.RemoteServers.List remoteServers = new Settings.RemoteServers.List();

        public galrarix.Client.Settings.Service.List services = new Settings.Service.List();
    }
}
