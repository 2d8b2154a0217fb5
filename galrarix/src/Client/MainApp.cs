/*
 * Groups branding, general settings, the registry-based version and the assembly-based
 * versionBuild that Main.Startup fills.
 */
using System;

using galrarix.Library;

using galrarix.Debug;
using galrarix.Query;
using galrarix.Client.Settings.App;
using galrarix.Client.Settings.Service;
using galrarix.Client.Settings.RemoteServers;

namespace galrarix.Client
{
    public class MainApp
    {
        public Settings.App.Branding branding = new Settings.App.Branding();
        public Settings.App.General general = new Settings.App.General();

        public Schema.Version version = new Schema.Version();
        public  Schema.Version versionBuild = new Schema.Version();

    }
}
