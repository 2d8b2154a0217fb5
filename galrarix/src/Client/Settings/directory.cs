/*
 * Works out the folders the client uses and records them in an EnviromentDirectory.
 * SetBaseDirectories builds the application-data tree from a base folder, honours per-user
 * registry overrides under Software\ plus projectName, and creates the metadata folders.
 * LoadSettings calls it with the common application data folder. It then fills the client
 * settings, metadata, application and resources folders, from the instance layout when
 * App.instance is active and from registry values otherwise. LoadSettings also sets the shared
 * packet matrix size and may switch on error suppression, so every settings reader that builds an
 * Environment repeats these steps.
 */
using System;

namespace galrarix.Client.Settings
{
    /// <summary>
    /// Every field stays "" until SetBaseDirectories or LoadSettings fills it.
    /// </summary>
    public class EnviromentDirectory
    {
        public string metaData = "";
        public string metaDataWorkDir = "";
        public string metaDataBinaryImage = "";
        public string metaDataBinaryImageRemoteClient = "";
        public string metaDataTemp = "";
        public string metaDataPublish = "";
        public string queryStreaming = "";
        public string serviceResources = "";
        public string serviceResourcesPublish = "";
        public string serviceResourcesImages = "";
        public string clientSettings = "";
        public string applicationData = "";
        public string applicationUtils = "";
        public string resources = "";
    }

    public class Environment
    {
        public string projectName = "JalraNex";
        public EnviromentDirectory directory = new EnviromentDirectory();
        public bool helpOnline = false;
        public string baseDirectory = "";
        public string helpCommandLine = "";

        /// <summary>
        /// Reports sandbox mode when the user's registry key has no ClientSettingsDirectory value;
        /// if the lookup throws, it reports false.
        /// </summary>
        public bool IsSandBox()
        {
            try {
                string value;
                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, @"Software\" + projectName, "ClientSettingsDirectory", out value) == false) { return true; } 
            } catch { }
            return false;
		}

        public void SetBaseDirectories(string baseDirectory)
        {
            string keyName = @"Software\" + projectName;
            string str;

            try {
                // The trailing backslash matters because every folder below is derived from this
                // one by plain string concatenation.
                if (baseDirectory.EndsWith(@"\") == false) { baseDirectory = baseDirectory + @"\"; }
                // Only the default common application data base can be redirected by the
                // BaseDirectory registry value, and only to a folder that exists; any other base
                // is kept as given.
                if (baseDirectory.Equals(System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\", StringComparison.OrdinalIgnoreCase))
                    {
                    if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "BaseDirectory", out str) && str.Trim().Length > 0)
                        {
                        str = str.Trim();
                        // a folder given with the platform's own separator at its end (/ under Mono) takes no second one
                        if(str.EndsWith(@"\") == false && str.EndsWith("/") == false) { str = str + @"\"; }
                        if(Library.Files.FolderExists(str))
                            {
                            baseDirectory = str;
                            }
                        }
                    }

            } catch { }

            this.baseDirectory = baseDirectory;
            // Example: base "C:\ProgramData\" with instance idNo 7 gives
            // "C:\ProgramData\JalraNex\Instance\7\".
            this.directory.applicationData = this.baseDirectory + projectName + @"\";
            if (galrarix.App.instance.Active())
            {
                this.directory.applicationData += @"Instance\" + galrarix.App.instance.idNo.ToString() + @"\";
            }
            this.directory.metaDataWorkDir = this.directory.applicationData + @"Metadata\";

            // A MetaDataWorkDirectory value moves the work folder, and with it Temp and Publish,
            // while Image stays under applicationData.
            if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "MetaDataWorkDirectory", out str) && str.Trim().Length > 0)
                {
                string workFolder = Library.Files.FolderGroomWithSlash(str);
                // A value that already ends in MetaData is cut back to its parent. ToLower lowers
                // the whole path and Replace removes every "\metadata\" segment, so
                // "D:\Work\MetaData\" becomes "d:\work\" and then "d:\work\MetaData\" below.
                if (workFolder.EndsWith(@"\MetaData\", StringComparison.OrdinalIgnoreCase))
                    {
                    workFolder = workFolder.ToLower().Replace(@"\metadata\", @"\");
                    }

                try
                    {
                    // The override is used only if the parent folder exists and the MetaData
                    // folder can be ensured; any failure keeps the default under applicationData.
                    if (System.IO.Directory.Exists(workFolder) == true)
                        {
                        workFolder = workFolder + @"MetaData\";
                        if (Library.Files.FolderEnsureExists(workFolder) == true)
                            {
                            this.directory.metaDataWorkDir = workFolder;
                            }
                        }
                    } catch { }
 
                }

            this.directory.metaDataBinaryImage = this.directory.applicationData + @"Metadata\Image\";
            this.directory.metaDataBinaryImageRemoteClient = this.directory.metaDataBinaryImage + @"RemoteClient\";
            this.directory.metaDataTemp = this.directory.metaDataWorkDir + @"Temp\";
            this.directory.metaDataPublish = this.directory.metaDataWorkDir + @"Publish\";
            // Only these four folders are created here; QueryStreaming and the ServiceResources
            // folders are only named.
            Library.Files.FolderEnsureExists(this.directory.metaDataBinaryImage);
            Library.Files.FolderEnsureExists(this.directory.metaDataBinaryImageRemoteClient);
            Library.Files.FolderEnsureExists(this.directory.metaDataTemp);
            Library.Files.FolderEnsureExists(this.directory.metaDataPublish);
            this.directory.queryStreaming = this.directory.applicationData + @"QueryStreaming\";
            this.directory.serviceResources = this.directory.applicationData + @"ServiceResources\";
            this.directory.serviceResourcesPublish = this.directory.applicationData + @"ServiceResources\Publish\";
            this.directory.serviceResourcesImages = this.directory.applicationData + @"ServiceResources\Images\";

            try
                {
                str = "";
                // This can only switch suppression on; a missing or non-yes value leaves the
                // current flag as it is.
                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "ErrorAdjust", out str) && Library.Data.IsYes(str)) { Debug.Log.suppressErrors = true; }
                } catch { }

            }

        /// <summary>
        /// Always rebuilds the base directories from the common application data folder first, so
        /// any base passed earlier to SetBaseDirectories is replaced.
        /// </summary>
        public void LoadSettings()
        {
            string str, keyName;

            keyName = @"Software\" + this.projectName;
            string baseDirectory;
            baseDirectory = "" + System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);

            SetBaseDirectories(baseDirectory);

            if (galrarix.App.instance.Active())
            {
                this.directory.clientSettings = this.directory.applicationData + @"ClientSettings";
                // The override folder wins only when the override is enabled and the folder
                // exists; otherwise ClientSettings under the instance folder is used.
                if (galrarix.App.instance.clientSetupOverride == true && Library.Files.FolderExists(galrarix.App.instance.clientSetupDirectory))
                    {
                        this.directory.clientSettings = galrarix.App.instance.clientSetupDirectory;
                    }
                this.directory.clientSettings = Library.Files.FolderGroomWithSlash(this.directory.clientSettings);
                this.directory.metaData = this.directory.applicationData + @"MetaData";
                this.directory.metaData = Library.Files.FolderGroomWithSlash(this.directory.metaData);
            } else
            {
                // A missing registry value is logged as an error but does not stop loading.
                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "ClientSettingsDirectory", out str) == false)
                {
                    Debug.Log.Error("Environment.LoadSettings", "Cannot read or find " + keyName + @"\ClientSettingsDirectory registry setting");
                }
                this.directory.clientSettings = Library.Files.FolderGroomWithSlash(str);

                if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "MetaDataDirectory", out str) == false)
                {
                    Debug.Log.Error("Environment.LoadSettings", "Cannot read or find " + keyName + @"\MetaDataDirectory registry setting");
                }
                this.directory.metaData = Library.Files.FolderGroomWithSlash(str);
            }

            if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "AppDirectory", out str) == false)
            {
                Debug.Log.Error("Environment.LoadSettings", "Cannot read or find " + keyName + @"\AppDirectory registry setting");
            }
            this.directory.applicationUtils = Library.Files.FolderGroomWithSlash(str);

            if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "ResourcesDirectory", out str) == false)
            {
                Debug.Log.Error("Environment.LoadSettings", "Cannot read or find " + keyName + @"\ResourcesDirectory registry setting");
            }
            // With no resources value, a Resources folder under applicationUtils is used when it
            // exists.
            if (str.Length == 0 && this.directory.applicationUtils.Length > 0 && System.IO.Directory.Exists(this.directory.applicationUtils + "Resources") == true)
            {
                str = this.directory.applicationUtils + "Resources";
            }
            this.directory.resources = Library.Files.FolderGroomWithSlash(str);

            if (Library.WinRegistry.RegFind(Library.WinRegistry.RegCatetory.User, keyName, "ServicePacketMatrixSize", out str) == true)
            {
                EnvironmentService.packetMatrixSize = Library.Data.ValInt(str);
                // A stored 3000 is taken as 24000. For example, "3000" gives 24000, "8000" stays
                // 8000, and "50" falls back to 3000 through the check below; without a registry
                // value the current size is kept unless it is under 100.
                if (EnvironmentService.packetMatrixSize == 3000) { EnvironmentService.packetMatrixSize = 24000; }
            }
            if (EnvironmentService.packetMatrixSize < 100)
            {
                EnvironmentService.packetMatrixSize = 3000;
            }

            Library.Security.ProtocolTypeSet();
        }
 

        /// <summary>
        /// Static and shared across all Environment instances, so each path is ensured at most once
        /// per process. Entries are "|" + path + CRLF and matched case-sensitively, so the same
        /// folder spelled with different case is ensured again.
        /// </summary>
        static string _ensureExistsHistory = "";
        public void EnsureExists(string path)
        {
            if (path == null) { return; }
            if (path.Trim().Length == 0) { return; }
            string historyLine = "|" + path + "\r\n";
            if (_ensureExistsHistory.Contains(historyLine) == true) { return; }

            _ensureExistsHistory = _ensureExistsHistory + historyLine;

            galrarix.Library.Files.FolderEnsureExists(path);
        }


        }
    }
