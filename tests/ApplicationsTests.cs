using System;
using System.IO;
using galrarix.Applications;
using Microsoft.Win32;
using Xunit;

namespace galrarix.Tests
{
    /// <summary>
    /// 009's command-line switches, run through Commands.Execute as the program's start runs them, with errors
    /// written to the console instead of a message window. The exit code is the switch's result.
    /// </summary>
    public class ApplicationsTests
    {
        static int Run(params string[] args)
        {
            galrarix.Debug.Log.mode = galrarix.Debug.Mode.Console;
            Environment.ExitCode = 0;
            new Commands().Execute(args);
            int rc = Environment.ExitCode;
            Environment.ExitCode = 0;
            return rc;
        }

        [Fact]
        public void RemoteConnectionSetWithoutCodeFails()
        {
            Assert.Equal(-1, Run("/remoteconnectionset", "Mode:Add", "Server:localhost"));
        }

        [Fact]
        public void ConnectionLocalSetRejectsAParameterWithoutValue()
        {
            Assert.Equal(-1, Run("/connectionlocalset", "System", "x"));
        }

        [Fact]
        public void RemoteConnectionSetAddsTheServerToTheClientSettings()
        {
            string dir = Path.Combine(Path.GetTempPath(), "jx009_" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(dir + "ClientSettings");
            Directory.CreateDirectory(dir + "MetaData");
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\JalraNex");
            object oldSettings = key.GetValue("ClientSettingsDirectory"), oldMeta = key.GetValue("MetaDataDirectory");
            try
            {
                key.SetValue("ClientSettingsDirectory", dir + "ClientSettings/");
                key.SetValue("MetaDataDirectory", dir + "MetaData/");
                galrarix.Core.environment.directory.clientSettings = "";
                Assert.Equal(0, Run("/remoteconnectionset", "Code:T009", "Mode:Add", "Server:localhost", "Service:svc9", "Protocol:http"));
                string xml = File.ReadAllText(dir + "ClientSettings/_settingsRemoteServers.xml");
                Assert.Contains("T009", xml);
                Assert.Contains("svc9", xml);
            }
            finally
            {
                if (oldSettings != null) key.SetValue("ClientSettingsDirectory", oldSettings); else key.DeleteValue("ClientSettingsDirectory", false);
                if (oldMeta != null) key.SetValue("MetaDataDirectory", oldMeta); else key.DeleteValue("MetaDataDirectory", false);
                key.Close();
                galrarix.Core.environment.directory.clientSettings = "";
            }
        }
    }
}
