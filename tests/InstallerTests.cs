/*
 * Runs the installer's custom actions and the Excel add-in registration against the registry and
 * temporary folders. Installer builds an mdInstaller whose context carries the same name=value
 * pairs the setup passes as custom action data. Install records the program-data folder in the
 * saved state, and Commit, reading that state, writes the application registry keys before it
 * reaches a folder-permission step. The RegisterXLL tests create an Excel install root and an
 * Options key, then check where the add-in's OPEN value lands without overwriting values already
 * present.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.IO;
using galrarix.Installer;
using Microsoft.Win32;
using Xunit;

namespace galrarix.Tests
{
    public class InstallerTests
    {
        private static string NewFolder(string name)
        {
            // A GUID suffix gives each call its own folder, and the trailing slash lets the
            // installer append subfolder names directly, as in target + "bin".
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), name + "-" + Guid.NewGuid().ToString("N"))).FullName + "/";
        }

        private static mdInstaller Installer(params string[] parameters)
        {
            // Mono's InstallContext keeps a leading '/', so the CustomActionData pairs are passed without it.
            return new mdInstaller { Context = new InstallContext(null, parameters) };
        }

        [Fact]
        public void InstallAndCommitWriteTheApplicationKeys()
        {
            string target = NewFolder("target"), programData = NewFolder("programdata");
            // Database creation, web service registration and demo setup are switched off, so only
            // the folder and registry work runs.
            mdInstaller installer = Installer("DP_TargetDir=" + target, "DP_CreateDatabase=0", "RegisterWebService=0", "DP_SetupDemo=0",
                "DP_ProgramData=" + programData, "DP_ProductVersion=4.2.17", "DP_UILevel=2", "OldProductCode=none");
            var state = new Hashtable();
            installer.Install(state);
            Assert.Equal(programData, state["ProgramData"]);
            // The folder ACL step that follows the registry keys is Windows-only.
            Assert.ThrowsAny<Exception>(() => installer.Commit(state));

            // These keys are read after Commit has thrown, so they are written before the step
            // that fails.
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\JalraNex"))
            {
                Assert.Equal(target + "bin", key.GetValue("AppDirectory"));
                Assert.Equal(programData + "MetaData", key.GetValue("MetaDataDirectory"));
                // Only the last part of the product version 4.2.17 is stored as the build, giving
                // "17".
                Assert.Equal("17", key.GetValue("VersionBuild"));
            }
        }

        [Fact]
        public void InstallWithoutATargetFolderStopsBeforeStoringAnything()
        {
            var state = new Hashtable();
            // Without DP_TargetDir, Install throws before it puts anything into the saved state.
            Assert.Throws<NullReferenceException>(() => Installer("DP_ProgramData=/tmp/").Install(state));
            Assert.Empty(state);
        }

        [Fact]
        public void RegisterXllAddsTheNextOpenValueBesideAnotherAddIn()
        {
            string excelFolder = NewFolder("excel");
            // Copying an existing assembly to Excel.exe gives RegisterXLL an executable to find
            // under the install root registered below.
            File.Copy(typeof(mdInstaller).Assembly.Location, excelFolder + "Excel.exe");
            const string root = @"Software\Microsoft\Office\20.0\Excel";
            try
            {
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(root + @"\InstallRoot")) k.SetValue("Path", excelFolder.TrimEnd('/'));
                // An OPEN value already holds another add-in, so the new entry must go to OPEN1
                // and leave OPEN unchanged.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(root + @"\Options")) k.SetValue("OPEN", "\"other.xll\"");

                // The message from RegisterXLL becomes the assertion message when it returns
                // false.
                Assert.True(RegistryHelper.RegisterXLL("/opt/jalranex/", Registry.CurrentUser, out string message), message);

                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(root + @"\Options"))
                {
                    Assert.Equal("\"other.xll\"", k.GetValue("OPEN"));
                    Assert.Equal("\"/opt/jalranex/md.XLAddin.xll\"", k.GetValue("OPEN1"));
                }
            }
            finally
            {
                // Both hives are cleaned even when an assertion fails; false stops
                // DeleteSubKeyTree from throwing if the key is already gone.
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\20.0", false);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\20.0", false);
            }
        }

        [Fact]
        public void RegisterXllSkipsAnOpenValueThatIsTaken()
        {
            string excelFolder = NewFolder("excel");
            File.Copy(typeof(mdInstaller).Assembly.Location, excelFolder + "Excel.exe");
            const string root = @"Software\Microsoft\Office\20.0\Excel";
            try
            {
                using (RegistryKey k = Registry.LocalMachine.CreateSubKey(root + @"\InstallRoot")) k.SetValue("Path", excelFolder.TrimEnd('/'));
                // OPEN1 is free, yet the new entry is expected at OPEN3, after the highest taken
                // number, with OPEN2 keeping its value.
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(root + @"\Options")) { k.SetValue("OPEN", "\"a.xll\""); k.SetValue("OPEN2", "\"b.xll\""); }

                Assert.True(RegistryHelper.RegisterXLL("/opt/jalranex/", Registry.CurrentUser, out string message), message);

                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(root + @"\Options"))
                {
                    Assert.Equal("\"b.xll\"", k.GetValue("OPEN2"));
                    Assert.Equal("\"/opt/jalranex/md.XLAddin.xll\"", k.GetValue("OPEN3"));
                }
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\Office\20.0", false);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Microsoft\Office\20.0", false);
            }
        }
    }
}
