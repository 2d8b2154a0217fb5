/*
 * Installs helper pieces that belong to the application. One is a connector file copied into a
 * desktop app's per-user custom connector folder; the others are Windows services that run
 * galrarix.WS.Service.exe, either one shared service or one per server instance. Each connector
 * copy is given the shipped file's creation time, so a later run can tell whether the user's copy
 * matches. Service checks read each instance's ImagePath from the registry and then, depending on
 * the flags, only report a mismatch, patch the path in place, or uninstall and reinstall through
 * AssemblyInstaller. The all-instance checks walk the instance list and count the instances that
 * the repair call reports.
 */
using Microsoft.Win32;
using System;
using System.Configuration.Install;
using System.IO;
using System.Reflection;
using System.ServiceProcess;
using galrarix.Debug;
using galrarix.Server.Instance;

namespace galrarix.Library
{
    public static class Install
    {
        /// <summary>
        /// Returns true once a connector is in place or refreshed, and false otherwise. The PQX
        /// step runs first and always returns unless it throws, so the MEZ block after it runs only
        /// when the PQX step throws, for example when the shipped PQX file cannot be copied.
        /// </summary>
        public static bool JalranexPowerBi()
        {

            try
            {
                // The app counts as present if one of the probed install folders exists, or if a
                // WindowsApps subfolder name contains the search text in any case. Errors while
                // probing leave it counted as absent.
                bool hasPowerBi = false;

                try
                {
                    if (System.IO.Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile) + "\\Microsoft\\Power BI Desktop Store App"))
                    {
                        hasPowerBi = true;
                    }
                    else if (System.IO.Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\Microsoft Power BI Desktop"))
                    {
                        hasPowerBi = true;
                    }
                    else if (System.IO.Directory.Exists(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86) + "\\Microsoft Power BI Desktop"))
                    {
                        hasPowerBi = true;
                    }
                    else
                    {
                        try
                        {
                            foreach (object s in Files.FolderGetSubFolders(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles) + "\\WindowsApps", false))
                            {
                                if (s.ToString().ToLower().Contains("PowerBI".ToLower()))
                                {
                                    hasPowerBi = true;
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {

                }


                // The user's copies live in a folder under the Personal (Documents) folder, and
                // the shipped copies in a Resources subfolder beside the path that
                // Misc.ApplicationsGetLocation returns.
                string userInstallFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\Power BI Desktop\Custom Connectors";

                string cc = System.IO.Path.GetDirectoryName(Misc.ApplicationsGetLocation()) + @"\Resources\powerBI";

                string userPqxExe = userInstallFolder + @"\Jalranex.PQX";
                string yourPqxExe = cc + @"\Jalranex.PQX";

                string userMezExe = userInstallFolder + @"\Jalranex.MEZ";
                string yourMezExe = cc + @"\Jalranex.MEZ";

                // updated records that the user already had a PQX file, which keeps the MEZ
                // fallback from running.
                bool updated = false;

                try
                {
                    if (System.IO.File.Exists(userPqxExe))
                    {
                        updated = true;

                        // Creation times act as a version stamp: each copy sets the user's file to
                        // the shipped file's creation time, so differing times trigger a fresh
                        // copy. Failures inside this refresh are ignored, and true is still
                        // returned.
                        if (!System.IO.File.GetCreationTime(yourPqxExe).Equals(System.IO.File.GetCreationTime(userPqxExe)))
                        {
                            try
                            {
                                if (System.IO.File.Exists(userPqxExe))
                                    System.IO.File.Delete(userPqxExe);
                            }
                            catch { }

                            try
                            {
                                System.IO.File.Copy(yourPqxExe, userPqxExe);
                                DateTime nowish = System.IO.File.GetCreationTime(yourPqxExe);
                                System.IO.File.SetCreationTime(userPqxExe, nowish);
                            }
                            catch { }
                            return true;
                        }
                    }

                    // With the app present, the PQX file is copied and stamped again even when an
                    // existing copy matched, and any MEZ file in the user folder is deleted.
                    if (hasPowerBi)
                    {
                        Files.FolderEnsureExists(userInstallFolder);

                        try
                        {
                            System.IO.File.Delete(userPqxExe);
                        }
                        catch { }

                        System.IO.File.Copy(yourPqxExe, userPqxExe);

                        updated = true;

                        DateTime nowish = System.IO.File.GetCreationTime(yourPqxExe);
                        System.IO.File.SetCreationTime(userPqxExe, nowish);

                        try
                        {
                            if (System.IO.File.Exists(userMezExe))
                            {
                                System.IO.File.Delete(userMezExe);
                            }
                        }
                        catch { }
                    }

                    // Reached whenever the PQX step does not throw, including when the app is
                    // absent and nothing was copied.
                    return true;

                }
                catch { }

                try
                {
                    // The MEZ fallback applies only when no user PQX file existed.
                    if (!updated)
                    {
                        // A MEZ file whose creation time matches the shipped one is left in
                        // place and the method still returns true.
                        if (System.IO.File.Exists(userMezExe))
                            if (System.IO.File.GetCreationTime(yourMezExe).Equals(System.IO.File.GetCreationTime(userMezExe)))
                                return true;

                        // Same copy-and-stamp sequence as for the PQX file, carried out only when
                        // the app is present.
                        if (hasPowerBi)
                        {
                            Files.FolderEnsureExists(userInstallFolder);

                            try
                            {
                                System.IO.File.Delete(userMezExe);
                            }
                            catch { }

                            System.IO.File.Copy(yourMezExe, userMezExe);

                            DateTime nowish = System.IO.File.GetCreationTime(yourMezExe);
                            System.IO.File.SetCreationTime(userMezExe, nowish);

                            return true;
                        }
                    }
                }
                catch { }
            }
            catch { }

            // Reached when the MEZ fallback does not apply, when the app is absent, or when a step
            // throws.
            return false;

        }


        /// <summary>
        /// The service executable is expected in the same folder as the path that
        /// Misc.ApplicationsGetLocation returns. The repair check compares registry paths against
        /// this value.
        /// </summary>
        public static string JalranexServicePath()
        {
            return System.IO.Path.GetDirectoryName(Misc.ApplicationsGetLocation()) + "\\galrarix.WS.Service.exe";
        }
        /// <summary>
        /// Runs the all-instance repair once per machine: a value of Yes for
        /// InstanceRepairCheckDone under the project's HKLM key makes later calls return 0 at once.
        /// The value is written before the instances are processed, so a run that fails partway is
        /// not repeated, and any exception returns 0.
        /// </summary>
        public static int JalranexServiceInstallCheckAllAtLeastOnce()
        {
            try
            {
                string regKey = @"Software\" + Core.environment.projectName;

                object oData;
                bool once = false;

                if (WinRegistry.RegFind(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, regKey, "InstanceRepairCheckDone", out oData, "N"))
                    once = Data.IsYes(oData);

                if (once)
                    return 0;

                WinRegistry.RegCommit(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, regKey, "InstanceRepairCheckDone", "Yes");

                int count = 0;

                // Returns how many instances JalranexServiceInstallRepair reported as true; with
                // checkOnly false that call only returns true in no case shown, so the count is
                // normally zero.
                List lv = new List();
                lv.Load();

                for (int i = 0; i < lv.items.Count; i++)
                {
                    if (JalranexServiceInstallRepair(lv[i].IdNo, false, true))
                    {
                        count++;
                    }
                }

                return count;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Counts the instances for which the repair call, in patch mode, returns true. With
        /// checkOnly true, that is the number of instances whose service entry is missing or points
        /// at a different executable. An error while loading the list or during the loop returns
        /// the count so far.
        /// </summary>
        public static int JalranexServiceInstallCheckAll(bool checkOnly)
        {
            int count = 0;

            try
            {
                List lv = new List();
                lv.Load();

                for (int i = 0; i < lv.items.Count; i++)
                {
                    if (JalranexServiceInstallRepair(lv[i].IdNo, checkOnly, true))
                    {
                        count++;
                    }
                }

            }
            catch { }

            return count;
        }
        /// <summary>
        /// Returns true only when checkOnly is set and the service's ImagePath is missing or
        /// differs from JalranexServicePath. Every other path, including errors and a null or empty
        /// id, returns false.
        /// </summary>
        public static bool JalranexServiceInstallRepair(string instanceIdNo, bool checkOnly, bool patchMode)
        {

            if (string.IsNullOrEmpty(instanceIdNo))
                return false;

            // The service key is named "JalraNex Instance:" plus the instance id, matching the
            // service name used by JalranexServiceInstaller.
            string registry = "SYSTEM\\ControlSet001\\Services\\" + "JalraNex Instance:" + instanceIdNo;
            string entry = "ImagePath";

            try
            {
                object data;
                // The stored path is compared case-insensitively after removing quotes, trimming,
                // and collapsing doubled backslashes. So a quoted value like
                // "C:\App\galrarix.WS.Service.exe" matches when JalranexServicePath returns that
                // path unquoted.
                if (WinRegistry.RegFind(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, registry, entry, out data, ""))
                        {
                            if (data.ToString().Replace("\"", "").Trim().Replace("\\\\","\\").Equals(Install.JalranexServicePath(), System.StringComparison.OrdinalIgnoreCase))
                            {

                            }
                            else
                            {
                                if (checkOnly)
                                    return true;
                                // Patch mode writes the unquoted path to ImagePath under both
                                // ControlSet001 and CurrentControlSet. Otherwise the service is
                                // uninstalled and reinstalled through JalranexServiceInstaller,
                                // with errors shown.
                                if (patchMode)
                                {
                                    WinRegistry.RegCommit(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, registry, entry, Install.JalranexServicePath());
                                    WinRegistry.RegCommit(WinRegistry.RegCatetory.HKEY_LOCAL_MACHINE, registry.Replace("ControlSet001", "CurrentControlSet"), entry, Install.JalranexServicePath());
                                }
                                else
                                {
                                    Install.JalranexServiceInstaller(instanceIdNo, Install.JalranexInstallerMode.Repair, true);
                                }
                            }
                        }
                        else
                        {
                            // When no ImagePath is found, the service is reinstalled whatever
                            // patchMode is.
                            if (checkOnly)
                                return true;

                            Install.JalranexServiceInstaller(instanceIdNo, Install.JalranexInstallerMode.Repair, true);
                        }


                return false;
            }
            catch { return false; }

        }

        /// <summary>
        /// The numeric values are fixed at 0, 1 and 2.
        /// </summary>
        public enum JalranexInstallerMode
        {
            Install = 0,
            Uninstall = 1,
            Repair = 2,
        };

        /// <summary>
        /// An empty or null id targets the shared "JalraNex Service"; otherwise the per-instance
        /// service is used. Repair uninstalls and then installs.
        /// </summary>
        public static void JalranexServiceInstaller(string instanceIdNo, JalranexInstallerMode mode, bool showErrors)
        {
            // The uninstall step runs before the install step. WindowsServiceUnInstall catches its
            // own errors, so in Repair a failed uninstall still goes on to the install.
            if (mode == JalranexInstallerMode.Uninstall || mode == JalranexInstallerMode.Repair)
                if (instanceIdNo == null || instanceIdNo.Length == 0)
                {
                    try { Install.WindowsServiceUnInstall(Install.JalranexServicePath(), "servicename=\"" + "JalraNex Service" + "\"", showErrors); }
                    catch { }
                }
                else
                    Install.WindowsServiceUnInstall(Install.JalranexServicePath(), "servicename=\"" + "JalraNex Instance:" + instanceIdNo + "\"", showErrors);

            // The service name reaches the installer as a single argument of the form
            // servicename="JalraNex Instance:<id>", or servicename="JalraNex Service" for the
            // shared service.
            if (mode == JalranexInstallerMode.Install || mode == JalranexInstallerMode.Repair)
                if (instanceIdNo == null || instanceIdNo.Length == 0)
                    Install.WindowsServiceInstall(Install.JalranexServicePath(), "servicename=\"" + "JalraNex Service" + "\"", showErrors);
                else
                    Install.WindowsServiceInstall(Install.JalranexServicePath(), "servicename=\"" + "JalraNex Instance:" + instanceIdNo + "\"", showErrors);
        }

        /// <summary>
        /// Runs the executable's installers through AssemblyInstaller, with options as the only
        /// argument, and then commits. When showErrors is true a failure is logged with the options
        /// appended; otherwise it is ignored. Either way the method returns normally.
        /// </summary>
        public static void WindowsServiceInstall(string exeFilename, string options, bool showErrors)
        {
            try
            {
                AssemblyInstaller s_Installer;
                String[] s_args = { options };
                s_Installer = new AssemblyInstaller(exeFilename, s_args);
                // UseNewContext makes the installer create its own InstallContext instead of using
                // an existing one.
                s_Installer.UseNewContext = true;

                s_Installer.Install(null);
                // Commit completes the installation that Install began; both calls are given a
                // null state dictionary.
                s_Installer.Commit(null);
            }
            catch (Exception ex)
            {
                if (!showErrors)
                    return;

                Log.ShowError("md.Library.Install." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + options);
            }
        }

        /// <summary>
        /// Mirrors WindowsServiceInstall for removal; uninstalling has no Commit step.
        /// </summary>
        public static void WindowsServiceUnInstall(string exeFilename, string options, bool showErrors)
        {
            try
            {
                AssemblyInstaller s_Installer;
                String[] s_args = { options };
                s_Installer = new AssemblyInstaller(exeFilename, s_args);
                s_Installer.UseNewContext = true;

                s_Installer.Uninstall(null);
            }
            catch (Exception ex)
            {
                if (!showErrors)
                    return;

                Log.ShowError("md.Library.Install." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n" + options);
            }
        }

    }
}
