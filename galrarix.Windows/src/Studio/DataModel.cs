/*
 * Maintenance operations for the Studio's deployment folders: scanning compiled binaries for
 * locks, wiping generated folders, and running a trial server startup to confirm that products
 * compile. Every folder path comes from the shared static Core.environment.directory, so these
 * methods act on whatever environment is current. User-facing captions go through the private
 * LanguageTextGet helpers, which fall back to the raw key or a default when no Localization was
 * supplied.
 */
using System;
using System.Collections;
using galrarix.Library;
using galrarix.Debug;
using System.Reflection;
using System.Windows.Forms;
using System.IO;

namespace galrarix.Windows.Studio
{
    public class DataModel
    {
        /// <summary>
        /// May be null; each text helper checks it before use.
        /// </summary>
        private Localization _localization;

        public DataModel(Localization localization)
        {
            _localization = localization;
        }

        // For compatibility with Studio Windows Call
        private string LanguageTextGet(string text)
        {
            if (_localization == null)
            {
                return text;
            }
            return _localization.GetText(text);
        }

        private string LanguageTextGet(string text, string p1)
        {
            if (_localization == null)
            {
                // Without localization the arguments are joined with spaces, so ("A", "B") gives
                // "A B", while an empty or null p1 trims to "" and gives just "A".
                return text + (" " + p1).TrimStart();
            }

            return _localization.GetText(text, p1);
        }

        private string LanguageTextGet(string text, string p1, string p2)
        {
            if (_localization == null)
            {
                // Same joining as the one-argument form, applied to each argument in turn, so
                // ("A", "", "C") gives "A C".
                return text + (" " + p1).TrimStart() + (" " + p2).TrimStart();
            }

            return _localization.GetText(text, p1, p2);
        }

        private string LanguageTextDefaultGet(string text, string defaultValue)
        {
            if (_localization == null)
            {
                // The default is used only without localization, and only when it is non-empty;
                // ("ApplicationPerm", "App Permissions") returns "App Permissions", while ("Key",
                // "") returns "Key". With localization the default is ignored.
                if (defaultValue.Length == 0)
                {
                    return text;
                }
                else
                {
                    return defaultValue;
                }
            }

            return _localization.GetText(text);
        }

        // check for dlls locked, because in use ...
        public bool CheckForLocks()
        {
            try
            {
                bool locks = false;
                // Holds the last file name assigned in the loop; the lock warning appends this
                // name.
                string file = "";

                ArrayList files = Files.FolderGetFiles(Core.environment.directory.metaDataBinaryImage, false);
                for (int i = 0; i < files.Count; i++)
                {
                    try
                    {
                        // The extension test lowercases the name first, so ".DLL" and ".Bin" also
                        // match.
                        file = files[i].ToString();
                        // only check suspect file type
                        if (file.ToLower().EndsWith(".dll") || file.ToLower().EndsWith(".bin"))
                        {
                            Files.PermissionsCheckStatus ret = Files.FolderPermissionCheck(Core.environment.directory.metaDataBinaryImage, file, Files.PermissionsCheckMode.ReadWrite);

                            // Only Locked sets the flag; FolderDoesNotExist and OK leave it
                            // unchanged.
                            switch (ret)
                            { 
                            case Files.PermissionsCheckStatus.FolderDoesNotExist:
                            break;
                            case Files.PermissionsCheckStatus.Locked:
                                locks = true;
                            break;
                            case Files.PermissionsCheckStatus.InsufficientPermissions:
                                // Choosing Yes and then confirming the logon dialog makes the
                                // method return true at once, which skips the remaining files and
                                // the lock warning. No, Cancel or a dismissed dialog continues the
                                // scan.
                                if (MessageBox.Show("It appears that your Windows Account does not have sufficient permissions to read/wrte to Product deployment folder\r\n\r\nWould you like to provide an Administrator Account details?", LanguageTextDefaultGet("ApplicationPerm", "App Permissions"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Error)
                                    == DialogResult.Yes)
                                {
                                    UserLogonWindows dlg = new UserLogonWindows(true);
                                    if (dlg.ShowDialog() == DialogResult.OK)
                                    {
                                        return true;
                                    }
                                }
                            break;
                            case Files.PermissionsCheckStatus.OK:
                            break;

                            }
                        }

                    }
                    catch
                    {
                        // Any exception while checking a single file is counted as a lock, and
                        // scanning continues with the next file.
                        locks = true;
                    }
                }

                if (locks)
                {
                    // Shown once, after every file has been checked, rather than once per locked
                    // file.
                    MessageBox.Show(LanguageTextDefaultGet("ProductsCurrentlyInUseMessage", "Seems Products are current being locked") + "\r\n\r\n\r\n" + file, LanguageTextDefaultGet("ProductsCurrentlyInUse", "Products are currently in use"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                return locks;
            }
            catch
            {
                // A failure outside the per-file checks, such as while listing the files, reports
                // no locks.
                return false;
            }
        }

        /// <summary>
        /// Each step has its own try block, so a failure in one step does not stop the later
        /// deletions.
        /// </summary>
        public void CleanEveryThingFolder(bool studioCompileMode)
        {
            try
            {
                // The marker file is deleted and then rewritten with the current time. A failure
                // in the delete is ignored, and a failure in the write is swallowed by the outer
                // catch.
                string syncFile = Core.environment.directory.metaData + "SyncEverything.txt";
                try
                {
                    if (System.IO.File.Exists(syncFile))
                    {
                        System.IO.File.Delete(syncFile);
                    }
                }
                catch { }

                System.IO.File.WriteAllText(syncFile, DateTime.Now.ToString());
            }
            catch { }

            // always DELETE the MetaData Global Directories - dlls and other info
            try
            {
                // FolderIsSafe guards every recursive delete in this method.
                if (Files.FolderIsSafe(Core.environment.directory.metaDataBinaryImage))
                {
                    Files.FolderDelete(Core.environment.directory.metaDataBinaryImage, true);
                }
            }
            catch { }

            // when EVERYTHING is required, delete related folders
            if (studioCompileMode == false)
            {
                // delete both normal and publish subfolder
                try
                {
                    if (Files.FolderIsSafe(Core.environment.directory.metaDataPublish))
                    {
                        // Only the subfolders of the publish folder are removed; the publish
                        // folder itself and any files directly inside it stay.
                        ArrayList folders = Files.FolderGetSubFolders(Core.environment.directory.metaDataPublish);
                        for (int i = 0; i < folders.Count; i++)
                        {
                            try
                            {
                                // Each subfolder is deleted in its own try block, so one failure
                                // does not stop the rest.
                                Files.FolderDelete(folders[i].ToString(), true);
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                try
                {
                    // The temp folder, like the publish subfolders, is removed only when
                    // studioCompileMode is false.
                    if (Files.FolderIsSafe(Core.environment.directory.metaDataTemp))
                    {
                        Files.FolderDelete(Core.environment.directory.metaDataTemp, true);
                    }
                }
                catch { }
            }

            // delete streaming folder
            try
            {
                // The streaming folder is removed in both modes.
                if (Files.FolderIsSafe(Core.environment.directory.queryStreaming))
                {
                    Files.FolderDelete(Core.environment.directory.queryStreaming, true);
                }

            }
            catch { }
        }

        public bool CompileCheck()
        {
            // Created outside the try block so that the finally block can shut it down on every
            // path.
            galrarix.Gateway.Main main = new galrarix.Gateway.Main();
            try
            {
                // do a dummy startup for compiling
                main.server.compileCheckMode = true;

                string errors;
                // compileCheckMode is set before Startup, so this is a check-only startup; success
                // returns true straight away.
                if (main.server.Startup(out errors))
                {
                    return true;
                }
                else
                {
                    // After the errors are shown, the setup dialog opens for the local core. The
                    // method returns false whatever the dialog result.
                    MessageBox.Show(errors, "Error during the compiling of Products", MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    // setup instance
                    ClientSetup dlg = new ClientSetup(main.coreLocal, false);
                    dlg.ShowDialog();

                    // don't go any further
                    return false;
                }
            }
            catch (Exception e5)
            {
                // Logs the failure with the full class name and method name, then reports failure.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e5.Message);
                return false;
            }
            finally
            {
                // shutdown Repository server
                main.server.Shutdown();
            }
        }
    }
}
