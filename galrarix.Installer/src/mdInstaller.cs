/*
 * Custom installer actions for the product's setup. Install records the deployment parameters in
 * savedState and clears stale cached files. Commit reads those values back to update machine
 * configuration and the registry, widen file permissions for the built-in Users group, optionally
 * configure the demo databases through the CreateDatabase dialog, unpack bundled archives, install
 * certificates, register the web service and run the application's setup commands. Uninstall uses
 * the same saved TargetDir to unregister the service and remove the unpacked folders. TargetDir is
 * joined directly to relative paths such as bin\..., so it is expected to end with a backslash.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using System.Security;
using System.Security.AccessControl;
using System.Security.Principal;


namespace galrarix.Installer
{
    [RunInstaller(true)]
    public class mdInstaller : System.Configuration.Install.Installer
    {
        #region Native Objects
        /// <summary>
        /// Values of wProcessorArchitecture filled in by GetNativeSystemInfo. Only the INTEL and
        /// AMD64 values map to a known Platform.
        /// </summary>
        internal const ushort PROCESSOR_ARCHITECTURE_INTEL = 0;
        internal const ushort PROCESSOR_ARCHITECTURE_IA64 = 6;
        internal const ushort PROCESSOR_ARCHITECTURE_AMD64 = 9;
        internal const ushort PROCESSOR_ARCHITECTURE_UNKNOWN = 65535;
        #endregion

        /// <summary>
        /// Used in Commit with the main window handle of each application process it launches.
        /// </summary>
        [DllImport("User32")]
        private static extern int SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        public static void Main(string[] args)
        {
        }

        #region Install and Uninstall 

        #region Install
        /// <summary>
        /// Copies each deployment parameter into savedState, which the installation framework keeps
        /// and later hands to Commit and Uninstall. Context.Parameters returns null for a missing
        /// key, so an absent parameter makes ToString throw and fails Install.
        /// </summary>
        public override void Install(IDictionary savedState)
        {

            base.Install(savedState);
            savedState.Add("TargetDir", Context.Parameters["DP_TargetDir"].ToString());
            savedState.Add("CreateDatabase", Context.Parameters["DP_CreateDatabase"].ToString());
            savedState.Add("RegisterWebService", Context.Parameters["RegisterWebService"].ToString());
            savedState.Add("SetupDemo", Context.Parameters["DP_SetupDemo"].ToString());
            savedState.Add("ProgramData", Context.Parameters["DP_ProgramData"].ToString());
            savedState.Add("ProductVersion", Context.Parameters["DP_ProductVersion"].ToString());
            savedState.Add("UILevel", Context.Parameters["DP_UILevel"].ToString());
            savedState.Add("OldProductCode", Context.Parameters["OldProductCode"].ToString()); 
            // Cleanup old image
            string _imagedir = savedState["ProgramData"].ToString() + @"\MetaData\Image";
            // Unlike the steps below, this deletion is not inside a try, so an I/O error here ends
            // Install with an exception.
            if (Directory.Exists(_imagedir))
                Directory.Delete(_imagedir, true);
            // DLT-242
            // Cleanup Old ClickOnce files to ensure right files installed
            try
            {
                // With TargetDir C:\App\ this gives C:\App\bin\SLA\Application Files.
                string _appFiles = savedState["TargetDir"].ToString() + @"bin\SLA\Application Files";
                if (Directory.Exists(_appFiles))
                    Directory.Delete(_appFiles, true);
            }
            catch
            {
                // do nothing. 
            }
            try
            {
                // Runs the ClickOnce online cache cleanup through rundll32 and waits for it to
                // finish before Install returns. A failure to start it is ignored.
                Process p = Process.Start("rundll32", Environment.GetEnvironmentVariable("windir") + @"\system32\dfshim.dll CleanOnlineAppCache");
                p.WaitForExit();
                p.Dispose();
            }
            catch { }
        }
        #endregion

        #region OnAfterInstall
        /// <summary>
        /// Runs after Install has succeeded, using the values Install stored in savedState. The
        /// steps run in a fixed order. Those without a try block, such as the registry, permission
        /// and certificate steps, stop Commit at the first error.
        /// </summary>
        public override void Commit(IDictionary savedState)
        {
            base.Commit(savedState);
            ConfigurationHelper.UpdateMachineConfig(savedState["TargetDir"].ToString());
            MakeCommonRegistryChanges(savedState["TargetDir"].ToString(), savedState["ProgramData"].ToString(), savedState["ProductVersion"].ToString());
            // On 64 bit systems run the registry helper process
            if (GetPlatform() == Platform.X64)
            {
                // Arguments for the 64 bit helper process
                string _arg = "";
                // Each switch is wrapped in double quotes with its value in single quotes. For
                // example, TargetDir C:\App\ gives "/TargetDir:'C:\App\'". Trim removes
                // surrounding spaces from the two paths but not from ProductVersion.
                _arg = @"""/TargetDir:'" + savedState["TargetDir"].ToString().Trim() + @"'"" "
                    + @"""/ProgramData:'" + savedState["ProgramData"].ToString().Trim() + @"'"" "
                    + @"""/ProductVersion:'" + savedState["ProductVersion"].ToString() + @"'"""
                    ;
                ProcessStartInfo _pInfo = new ProcessStartInfo(
                    savedState["TargetDir"].ToString() + @"bin\galrarix.InstallerRegistryHelper.exe")
                {
                    Arguments = _arg
                };
                // Waiting for the helper keeps it from running alongside the permission changes
                // below.
                Process _proc = Process.Start(_pInfo);
                _proc.WaitForExit();
            }
            // DLT-298 Open users write access to AddIn Path
            string _fullAddInUserName;
            string _addinPath;
            // Resolving the well-known Users SID to its account name keeps the rule pointed at the
            // right group on Windows installations where that group has a localized name.
            SecurityIdentifier _usersSID = new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null);
            _fullAddInUserName = (_usersSID.Translate(typeof(NTAccount)) as NTAccount).ToString();
            _addinPath = savedState["TargetDir"].ToString() + @"bin\galrarix.XLAddin.dna";
            // The write grant is applied only when the add-in file was installed. A missing file
            // is skipped without error.
            if (File.Exists(_addinPath))
            {
                FileSecurity fSecurity = File.GetAccessControl(_addinPath);
                // Add the FileSystemAccessRule to the security settings. 
                fSecurity.AddAccessRule(new FileSystemAccessRule(
                       _fullAddInUserName,
                    FileSystemRights.Write,
                    AccessControlType.Allow));
                // Set the new access settings.
                File.SetAccessControl(_addinPath, fSecurity);
            }
            // DLT-318 allow users to modify the common settings
            DirectorySecurity ds = Directory.GetAccessControl(savedState["ProgramData"].ToString());
            // Full control that subfolders and files inherit, so content created later under the
            // ProgramData path also grants the group access.
            ds.AddAccessRule(new FileSystemAccessRule(
                _fullAddInUserName,
                 FileSystemRights.FullControl,
                 InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                 PropagationFlags.None,
                 AccessControlType.Allow));
            Directory.SetAccessControl(savedState["ProgramData"].ToString(), ds);

            // The savedState values were stored as strings, so Equals compares text. The demo
            // setup needs either flag equal to 1, and also UILevel 4 or 5 below.
            if (savedState["CreateDatabase"].Equals("1") || savedState["SetupDemo"].Equals("1"))
            {
                if (savedState["UILevel"].ToString() == "4" || savedState["UILevel"].ToString() == "5")
                {
                    #region Demo database
                    // Check if SQL Server is Installed
                    bool bSqlServerInstalled = SQLServer.isSQLServerInstalled();
                    bool bSqlExpressInstalled = SQLServer.isSQLExpressInstalled();

                    // When neither a default instance nor a SQLEXPRESS instance is detected, the
                    // dialog is never shown and no connections are configured.
                    if (bSqlServerInstalled || bSqlExpressInstalled)
                    {
                        // Adventure Works dataabse exists. 
                        bool bAdventureWorksDbExits = File.Exists(savedState["TargetDir"].ToString() + @"\Demo Database\AdventureWorks_Data.mdf");

                        CreateDatabase _frm = new CreateDatabase(bSqlExpressInstalled, savedState["TargetDir"].ToString(),
                            bAdventureWorksDbExits);
                        // Cancel skips all connection setup. The form stays open on a Jalranex
                        // error, so OK here means the Jalranex step succeeded, though the
                        // AdventureWorks step may have failed.
                        if (_frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            string arguments = "";
                            string argumentsJalraNex = "";
                            // Integrated security leaves UserID and Password out of the arguments.
                            // For example, server localhost\sqlexpress gives /connectionLocalSet
                            // ADVW "ServerName=localhost\sqlexpress"
                            // "InitialCatalog=AdventureWorks" followed by a trailing space.
                            if (_frm.IntegratedSecurity)
                            {
                                arguments = string.Format(@"/connectionLocalSet ADVW " +
                                    @"""ServerName={0}"" " +
                                    @"""InitialCatalog={1}"" ",
                                    _frm.ServerName,
                                    "AdventureWorks"
                                    );

                                argumentsJalraNex = string.Format(@"/connectionLocalSet System " +
                                   @"""ServerName={0}"" " +
                                   @"""InitialCatalog={1}"" ",
                                   _frm.ServerName,
                                   "JalraNex"
                                   );
                            }
                            else
                            {
                                arguments = string.Format(@"/connectionLocalSet ADVW " +
                                    @"""ServerName={0}"" " +
                                    @"""InitialCatalog={1}"" " +
                                    @"""UserID={2}"" " +
                                    @"""Password={3}"" ",
                                    _frm.ServerName,
                                    "AdventureWorks",
                                    _frm.UserName,
                                    _frm.Password
                                    );
                                argumentsJalraNex = string.Format(@"/connectionLocalSet System " +
                                    @"""ServerName={0}"" " +
                                    @"""InitialCatalog={1}"" " +
                                    @"""UserID={2}"" " +
                                    @"""Password={3}"" ",
                                    _frm.ServerName,
                                    "JalraNex",
                                    _frm.UserName,
                                    _frm.Password
                                    );
                            }
                            // The AdventureWorks connection is configured only when the demo was
                            // requested. The JalraNex connection below is set whenever the dialog
                            // returned OK, and each process is awaited before the next starts.
                            if (savedState["SetupDemo"].Equals("1"))
                            {
                                System.Diagnostics.Process process;
                                process = System.Diagnostics.Process.Start(savedState["TargetDir"].ToString() + @"bin\galrarix.Applications.exe", arguments);
                                process.WaitForExit();
                            }
                            System.Diagnostics.Process process2;
                            process2 = System.Diagnostics.Process.Start(savedState["TargetDir"].ToString() + @"bin\galrarix.Applications.exe", argumentsJalraNex);
                            process2.WaitForExit();

                        }
                        // Releases the form reference once its values have been read.
                        _frm = null;
                    }
                    #endregion
                }
            }
            // Setup SLA inital launch
            try
            {
                // Unpacking errors are ignored, so a missing or broken archive leaves the SLA
                // folder as it was.
                string _SLADir = savedState["TargetDir"].ToString() + @"bin\SLA\";
                galrarix.Library.Zip.DecompressFolder(_SLADir + @"Application Files.zip", _SLADir, "", false);
            }
            catch
            {
                // Do nothing
            }
            // The same certificate file is added to both the trusted publisher store and the root
            // store.
            CertificateInstaller.installCertificate(System.Security.Cryptography.X509Certificates.StoreName.TrustedPublisher,
                savedState["TargetDir"].ToString() + @"bin\brivirio.cer");
            CertificateInstaller.installCertificate(System.Security.Cryptography.X509Certificates.StoreName.Root,
                savedState["TargetDir"].ToString() + @"bin\brivirio.cer");
            // DLT-354
            CertificateInstaller.installCertificate(System.Security.Cryptography.X509Certificates.StoreName.Root,
                savedState["TargetDir"].ToString() + @"bin\Verisign Class 3 Code Signing 2010 CA.cer");
            try
            {
                string _ResourcesDir = savedState["TargetDir"].ToString() + @"bin\";
                galrarix.Library.Zip.DecompressFolder(_ResourcesDir + @"Resources.zip", _ResourcesDir, "", false);
            }
            catch
            {
                // Do nothing
            }
            // An empty RegisterWebService value counts as a yes, so only a value other than 1
            // skips registration. Errors from the service installer are ignored.
            if (savedState["RegisterWebService"].Equals("1") || string.IsNullOrEmpty(savedState["RegisterWebService"].ToString()))
            {
                try
                {
                    ManagedInstallerClass.InstallHelper(new string[] { savedState["TargetDir"].ToString() + @"bin\galrarix.WS.Service.exe" });
                }
                catch { }
            }
            if (savedState["UILevel"].ToString() == "4" || savedState["UILevel"].ToString() == "5")
            {
                // Each launch is awaited, so the recompile finishes before client setup starts.
                Process p = Process.Start(savedState["TargetDir"].ToString() + @"bin\galrarix.Applications.exe", @"/datamodelinstallerforcerecompile");
                SetForegroundWindow(p.MainWindowHandle);
                p.WaitForExit();
                p.Dispose();
                // DLT-93
                Process p1 = Process.Start(savedState["TargetDir"].ToString() + @"bin\galrarix.Applications.exe", @"/clientsetup");
                SetForegroundWindow(p1.MainWindowHandle);
                p1.WaitForExit();
            }
        }
        #endregion
        

        #region Common Regitry Changes
        public static void MakeCommonRegistryChanges(string TargetDir, string ProgramData, string ProductVersion)
        {
            RegistryHelper.CreateApplicationKeys(TargetDir, ProgramData, ProductVersion); 
        }
        #endregion Common Registry changes

        #region OS Platform Determination
        public enum Platform
        {
            X86,
            X64,
            Unknown
        }

        /// <summary>
        /// Asks for the native architecture rather than the process's own, so a 32-bit installer
        /// process on 64-bit Windows still reports X64. IA64 and any other value fall through to
        /// Unknown, which Commit treats like X86 by not running the helper.
        /// </summary>
        public static Platform GetPlatform()
        {
            SYSTEM_INFO systemInfo = new SYSTEM_INFO();
            // Without kernel32 (Mono on Linux) the platform is unknown.
            try { GetNativeSystemInfo(ref systemInfo); }
            catch (Exception) { return Platform.Unknown; }
            switch (systemInfo.wProcessorArchitecture)
            {
                case PROCESSOR_ARCHITECTURE_AMD64:
                    return Platform.X64;
                case PROCESSOR_ARCHITECTURE_INTEL:
                    return Platform.X86;
            }
            return Platform.Unknown;
        }
        #endregion OS Platform Determination

        /// <summary>
        /// Field order and sizes must match the native SYSTEM_INFO layout, because
        /// GetNativeSystemInfo writes into it by reference. Only wProcessorArchitecture is read.
        /// </summary>
        internal struct SYSTEM_INFO
        {
            public ushort wProcessorArchitecture;
            public ushort wReserved;
            public uint dwPageSize;
            public IntPtr lpMinimumApplicationAddress;
            public IntPtr lpMaximumApplicationAddress;
            public UIntPtr dwActiveProcessorMask;
            public uint dwNumberOfProcessors;
            public uint dwProcessorType;
            public uint dwAllocationGranularity;
            public ushort wProcessorLevel;
            public ushort wProcessorRevision;
        }

        [DllImport("kernel32.dll")]
        internal static extern void GetNativeSystemInfo(ref SYSTEM_INFO lpSystemInfo);

        // DEBUG 
        private void writeParameters(IDictionary savedState)
        {
            StreamWriter sw = new StreamWriter(@"C:\Temp\jalranex_Commit.txt", false);
            sw.WriteLine("savedState count : " + savedState.Count.ToString());
            sw.WriteLine("savedState keys : " + savedState.Keys.Count.ToString());
            sw.WriteLine("savedState values : " + savedState.Values.Count.ToString());
            foreach (string _key in savedState.Keys)
            {
                sw.WriteLine("savedState key[" + _key + "]= " + savedState[_key].ToString());
            }
            writeContext(sw);
            sw.Flush();
            sw.Close();
        }
        private void writeContext(StreamWriter wrkSW)
        {
            wrkSW.WriteLine("Context Parameters");
            wrkSW.WriteLine("Count : " + Context.Parameters.Count.ToString());
            wrkSW.WriteLine("Keys : " + Context.Parameters.Keys.Count.ToString());
            wrkSW.WriteLine("Values : " + Context.Parameters.Values.Count.ToString());
            foreach (string _key in Context.Parameters.Keys)
            {
                wrkSW.WriteLine("ContextKey [" + _key + "]=" + Context.Parameters[_key].ToString());

            }
        }

        #region ON Rollback
        public override void Rollback(IDictionary savedState)
        {
            base.Rollback(savedState);
        }
        #endregion ON Rollback

        #region OnAfterUninstall
        /// <summary>
        /// Each cleanup step has its own try, so one failure does not stop the rest. The /u switch
        /// makes InstallHelper unregister the service that Commit registered.
        /// </summary>
        public override void Uninstall(IDictionary savedState)
        {
            base.Uninstall(savedState);
            try
            {
                ManagedInstallerClass.InstallHelper(new string[] { "/u", savedState["TargetDir"].ToString() + @"bin\galrarix.WS.Service.exe" });
            }
            catch { }
            try
            {
            // Remove Old ClickOnce files to ensure right files installed
            string _appFiles = savedState["TargetDir"].ToString() + @"bin\SLA\Application Files";
            if (Directory.Exists(_appFiles))
                Directory.Delete(_appFiles, true);
            }
            catch { }
            try
            {
                // Resources.zip was unpacked into bin during Commit. This removes that extracted
                // folder.
                string _ResourcesDir = savedState["TargetDir"].ToString() + @"bin\Resources";
                if (Directory.Exists(_ResourcesDir))
                    Directory.Delete(_ResourcesDir, true);
            }
            catch { }
            try
            {
                // Remove any service install log files
                string _IPath = savedState["TargetDir"].ToString() + @"bin\galrarix.WS.Service.INSTALLLOG";
                if (File.Exists(_IPath))
                    File.Delete(_IPath);
            }
            catch { }
        }
        #endregion

        #endregion
    }
}
