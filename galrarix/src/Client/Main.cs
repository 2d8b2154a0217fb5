/*
 * Prepares the client to run. Startup adds the assembly event handler and loads environment
 * settings. It then reads the branding and general app settings, takes the product version from
 * LocalMachine registry values and the build version from the executing assembly. Unless only
 * basic settings are wanted, it checks folder permissions and loads the metadata, remote-server
 * and service settings. PermissionsCheck probes the meta-data, application-data and binary-image
 * folders and turns the first refusal into a message for the user. Both report through a bool and
 * an out error message rather than by throwing.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Query;
using galrarix.Client.Settings.RemoteServers;
using galrarix.Client.Settings.App;
using System.Reflection;
using static galrarix.Library.Files;

namespace galrarix.Client
{
    /// <summary>
    /// Holds the client's settings and app state; the settings lists are only filled by a full
    /// Startup.
    /// </summary>
    public class Main
    {


        /// <summary>
        /// Starts as freshly constructed defaults; a basic-only Startup leaves it that way.
        /// </summary>
        public MainSettings settings = new MainSettings();
        public MainApp app = new MainApp();


        /// <summary>
        /// Set true only after PermissionsCheck passes in a full Startup, and not reset if a later
        /// step in Startup throws.
        /// </summary>
        public bool initialized = false;

        /// <summary>
        /// Runs the check outside studio mode, where the meta-data folder only needs read access.
        /// </summary>
        public bool PermissionsCheck(out string errorMessage)
        {
            return (PermissionsCheck(out errorMessage, false));

        }

        /// <summary>
        /// Checks meta-data, then application data, then binary image, and stops at the first
        /// folder reporting InsufficientPermissions. It returns false with errorMessage naming that
        /// folder and the access it needs. Every other status, a missing folder included, lets the
        /// check go on, so the result is true when no folder is refused.
        /// </summary>
        public bool PermissionsCheck(out string errorMessage, bool studioMode)
        {
            errorMessage = "";

            // {0} takes the folder path and {1} the access wording, "read" or "read/write".
            string errorTemplate = "This Application failed to start because your Windows Account does not have sufficient permissions to access the working directory.\r\n\r\n{0}\r\n\r\nPlease check that your Windows Account has {1} permissions to this directory.";


            // Studio mode needs read/write on the meta-data folder, probed with System.meta;
            // otherwise read access is enough.
            if (studioMode)
            {
                Files.PermissionsCheckStatus resultFolderMetaData = FolderPermissionCheck(galrarix.Core.environment.directory.metaData, "System.meta", Files.PermissionsCheckMode.ReadWrite);

                switch (resultFolderMetaData)
                {
                    case Files.PermissionsCheckStatus.FolderDoesNotExist:
                    case Files.PermissionsCheckStatus.OK:

                        //Dont Throw Error
                        break;
                    case Files.PermissionsCheckStatus.InsufficientPermissions:
                        errorMessage = string.Format(errorTemplate, galrarix.Core.environment.directory.metaData, "read/write");
                        return false;
                }

            }
            else
            {
                Files.PermissionsCheckStatus resultFolderMetaData = FolderPermissionCheck(galrarix.Core.environment.directory.metaData, "System.meta", Files.PermissionsCheckMode.Read);

                switch (resultFolderMetaData)
                {
                    case Files.PermissionsCheckStatus.InsufficientPermissions:
                        errorMessage = string.Format(errorTemplate, galrarix.Core.environment.directory.metaData, "read");
                        return false;
                }
            }


            // The application-data and binary-image folders need read/write in both modes.
            Files.PermissionsCheckStatus resultFolderAppData = FolderPermissionCheck(galrarix.Core.environment.directory.applicationData, "", Files.PermissionsCheckMode.ReadWrite);

            switch (resultFolderAppData)
            {
                case Files.PermissionsCheckStatus.InsufficientPermissions:
                    errorMessage = string.Format(errorTemplate, galrarix.Core.environment.directory.applicationData, "read/write");
                    return false;
            }


            Files.PermissionsCheckStatus resultFolderBinaryImage = FolderPermissionCheck(galrarix.Core.environment.directory.metaDataBinaryImage, "", Files.PermissionsCheckMode.ReadWrite);

            switch (resultFolderBinaryImage)
            {
                case Files.PermissionsCheckStatus.InsufficientPermissions:
                    errorMessage = string.Format(errorTemplate, galrarix.Core.environment.directory.metaDataBinaryImage, "read/write");
                    return false;
            }


            return true;

        }

        /// <summary>
        /// Full start-up, the same as calling Startup with basicSettingsOnly false.
        /// </summary>
        public bool Startup(out string errorMessage)
        {
           return (Startup(false, out errorMessage));
        }

        /// <summary>
        /// Returns true on success. Any exception not caught inside is logged and shown,
        /// errorMessage gets the type and method name followed by the message, and false is
        /// returned. With basicSettingsOnly it returns after the version details, before the
        /// permission check and the settings lists.
        /// </summary>
        public bool Startup(bool basicSettingsOnly, out string errorMessage)
        {
            try
            {
                errorMessage = "";

                // Added before anything else, so the handler is in place for every later step.
                DomainAssembly.EventHandlerAdd();
                // Loads the environment whose project name and directories the registry path and
                // PermissionsCheck use below.
                Core.environment.LoadSettings();

                // Branding is read only while its name is empty, so branding already set before
                // Startup, or by an earlier Startup, is kept.
                if (app.branding.name.Length == 0)
                {
                    app.branding = app.branding.SerializeRead();
                }

                // A failure reading general settings is ignored and the constructed defaults stay.
                try
                {
                    app.general = app.general.SerializeRead();
                }
                catch
                {

                }




                try
                {
                    // Starts from fixed default parts. Each registry value found overwrites its
                    // part; each missing one is logged and leaves the default. If only
                    // VersionMajor is found and holds 8, major becomes 8 while minor, build and
                    // revision stay 1, 23 and "?".
                    app.version = new Schema.Version(7, 1, 23, "?");

                    // With project name X the values are read from Software\X under LocalMachine.
                    string keyPath = "Software\\" + galrarix.Core.environment.projectName;
                    object keyValue = "";

                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, keyPath, "VersionMajor", out keyValue, ""))
                    {
                        app.version.major = Data.ValInt(keyValue);
                    }
                    else
                    {
                        Log.Error(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Cannot read or find " + keyPath + "\\VersionMajor registry setting");
                    }

                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, keyPath, "VersionMinor", out keyValue, ""))
                    {
                        app.version.minor = Data.ValInt(keyValue);
                    }
                    else
                    {
                        Log.Error(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Cannot read or find " + keyPath + "\\VersionMinor registry setting");
                    }



                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, keyPath, "VersionBuild", out keyValue, ""))
                    {
                        app.version.build = Data.ValInt(keyValue);
                    }
                    else
                    {
                        Log.Error(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Cannot read or find " + keyPath + "\\VersionBuild registry setting");
                    }


                    if (WinRegistry.RegFind(WinRegistry.RegCatetory.LocalMachine, keyPath, "VersionRevision", out keyValue, ""))
                    {
                        // Revision is kept as trimmed text rather than converted to an integer.
                        app.version.revision = (keyValue.ToString()).Trim();
                    }
                    else
                    {
                        Log.Error(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Cannot read or find " + keyPath + "\\VersionRevision registry setting");
                    }




                    App.version = app.version.ToString();

                }
                catch
                {
                }


                Version assVersion = Assembly.GetExecutingAssembly().GetName().Version;
                app.versionBuild.major = assVersion.Major;
                app.versionBuild.minor = assVersion.Minor;
                app.versionBuild.build = assVersion.Build;
                app.versionBuild.revision = assVersion.Revision.ToString();

                App.versionBuild = app.versionBuild.ToString();

                try
                {
                    // The creation time of the assembly file is stored on the registry-based
                    // version record; a failure leaves lastModified as it was.
                    app.version.lastModified = File.GetCreationTime(Assembly.GetExecutingAssembly().Location);
                }
                catch
                {
                }



                // A basic start skips the permission check, the initialized flag and the settings
                // lists.
                if (basicSettingsOnly)
                {
                    return true;
                }



                // PermissionsCheck fills errorMessage when it fails.
                if (PermissionsCheck(out errorMessage) == false)
                {
                    return false;
                }

                initialized = true;


                // These load in the order metadata, remote servers, services. An exception in any
                // of them reaches the outer catch and makes Startup return false.
                settings.metadata.SerializeRead();

                settings.remoteServers = Settings.RemoteServers.List.SerializeRead(true);

                settings.services = Settings.Service.List.SerializeRead(true);


                // Static HttpWebRequest defaults, so they apply process-wide to requests created
                // after this point.
                HttpWebRequest.DefaultMaximumErrorResponseLength = 64000;
                HttpWebRequest.DefaultMaximumResponseHeadersLength = 64000;


                return true;
            }
            catch (Exception ex)
            {
                errorMessage = GetType().FullName + "." + MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                // Gives app.branding an object again if it is null when start-up fails.
                if (app.branding == null)
                {
                    app.branding = new Settings.App.Branding();
                }
                return false;
            }
        }
    }
}

namespace galrarix.Client.Dlls
{
    /// <summary>
    /// One static list shared process-wide; it starts empty and this class never adds to it.
    /// </summary>
    public static class Main
    {
 
        public static galrarix.Library.Scripting.DllResolverDetailsList serverList = new galrarix.Library.Scripting.DllResolverDetailsList();
    }
}
