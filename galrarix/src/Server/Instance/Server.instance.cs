/*
 * Keeps the server's list of instance Items, each identified by an IdNo and a code. It builds
 * per-instance folders under the application data directory that mirror the master client settings
 * and metadata. The list is stored as "_instance.xml" in the client settings folder: Load reads it
 * back, and _UpdateLogic writes it before syncing the folders. NewItem picks a code and IdNo not
 * already in the list. SetInstance copies a matched Item into the shared App.instance, refreshes
 * its System.meta and reloads environment settings.
 */
using System;
using System.Collections;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace galrarix.Server.Instance
{
    /// <summary>
    /// XML-serialised container of instance Items; the XmlType name and namespace must match what
    /// is in "_instance.xml" for SerializeRead to accept the file.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Schema.Instance", TypeName = "InstanceList")]
    public class List
    {
        // **************************************************************************
        #region INDEXED PROPERTIES...

        [XmlIgnore]
        public Item this[int index]
        {
            // Indexes straight into items, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        #endregion
        // **************************************************************************
        #region VARIABLES...

        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        #endregion
        // **************************************************************************
        #region PUBLIC METHODS...

        public Item NewItem()
        {
            // The item starts from Item(-1); its code and IdNo are then replaced so that neither
            // matches an existing entry.
            Item item = new Item(-1);
            // This first code is overwritten by the loop below, which assigns a code before each
            // test.
            item.code = "IN" + string.Format("{0:hhmmss}", DateTime.Now);

            // Make sure this is a unique name...
            for (int i = 0; i <= 1000; i++)
            {
                // The code is "IN" plus the hour (12-hour form) and minute plus a counter; at
                // 09:05 the tries are "IN09050", "IN09051" and so on, stopping at the first one
                // FindCode does not report.
                item.code = "IN" + string.Format("{0:hhmm}", DateTime.Now) + i.ToString();
                if(!FindCode(item.code) == true) { break; }
            }

            // Make sure IdNo is unique...
            for (int i = 0; i <= 1000; i++)
            {
                // The IdNo set by the constructor is tested first, and a new one is drawn only on
                // a clash. Each redraw is the last four characters of a new GUID string, four hex
                // digits, and is tested on the next pass.
                if (!this.FindIdNo(item.IdNo) == true) { break; }
                item.IdNo = galrarix.Library.Strings.Right(Guid.NewGuid().ToString(),4);
            }

            return item;

        }

        /// <summary>
        /// Exact, case-sensitive match on IdNo with no trimming, unlike SetInstance and IsEnabled.
        /// </summary>
        public bool FindIdNo(string IdNo)
        {

            foreach (Item item in this.items)
            {
                if (item.IdNo.Equals(IdNo)) { return true; }

            }

            return false;

        }

        /// <summary>
        /// Same scan as FindIdNo, but hands back the first matching Item, or null with false when
        /// nothing matches.
        /// </summary>
        public bool FindIdNo(string IdNo, out Item xitem)
        {

            foreach (Item item in this.items)
            {
                if (item.IdNo.Equals(IdNo)) { xitem=item; return true; }

            }

            xitem = null;
            return false;

        }
 
        /// <summary>
        /// Exact, case-sensitive comparison of code, used by NewItem to reject candidate codes
        /// already taken.
        /// </summary>
        public bool FindCode(string code)
        {

            foreach(Item item in this.items)
            {
				if(item.code.Equals(code)) {return true;}
            
            }

            return false;  

        }
		
        /// <summary>
        /// directory is joined to "_instance.xml" by plain concatenation, so it must end with a
        /// path separator.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            galrarix.Library.Serialize.XmlFileWrite(directory + "_instance.xml", this);

        }

        /// <summary>
        /// Returns a new List built from the file rather than filling this one; Load then adopts
        /// its items.
        /// </summary>
        public List SerializeRead(string directory)
        {
            return (List)galrarix.Library.Serialize.XmlFileRead(directory + "_instance.xml", this.GetType());            

        }
        public bool SetInstance(string value)
        {
            return this.SetInstance(value, false);
        }

        /// <summary>
        /// Acts on the first item whose trimmed IdNo equals the trimmed value ignoring case; when
        /// useJustIdNo is false, the trimmed code is also tried. For example, " IN09050 " matches
        /// code "in09050". Returns true after applying that one item, and false when none match,
        /// including on an empty list.
        /// </summary>
        public bool SetInstance(string value, bool useJustIdNo)
        {
            
            // Loop all instances and SET values...
            foreach(Item item in this.items)
            {
                bool found = false;
                value = value.Trim();

                if (useJustIdNo == true)
                {
                    if (item.IdNo.Trim().Equals(value, StringComparison.OrdinalIgnoreCase)) { found = true; }
                }
                else
                {
                    if (item.IdNo.Trim().Equals(value, StringComparison.OrdinalIgnoreCase) || item.code.Trim().Equals(value, StringComparison.OrdinalIgnoreCase)) { found = true; }
                }

                // Have we found the instance setup...if so set it up...     
                if (found == true)
                {
                    // App.instance is filled before the metadata check because the instance folder
                    // below is built from App.instance.idNo.
                    App.instance.code = item.code;
                    App.instance.description = item.description;
                    App.instance.idNo = item.IdNo.ToString();
                    App.instance.clientSetupOverride = item.clientSettingsDirectoryOverride;
                    App.instance.clientSetupDirectory = item.clientSettingsDirectory;
                    App.instance.webChannelEnableApiService = item.webChannelEnableApiService;
                    App.instance.webChannelEnableRestService = item.webChannelEnableRestService;
                    App.instance.webChannelUseInstanceCode = item.webChannelUseInstanceCode;
                    App.instance.webChannelUseInstanceDesc= item.webChannelUseInstanceDesc;

                    try
                    {
                        // An empty IdNo skips the refresh. System.meta is replaced when its
                        // last-write time differs from the master's in either direction. The copy
                        // is stamped with the master's time so the next comparison finds them
                        // equal, and the cached System_Image.bin is dropped with it.
                        if (App.instance.idNo.Length > 0)
                        {
                            string masterDir = galrarix.Core.environment.directory.metaData;
                            string instanceDir = galrarix.Core.environment.directory.applicationData + @"Instance\" + App.instance.idNo + @"\MetaData\";

                            DateTime lastWriteMaster = File.GetLastWriteTime(masterDir + "System.meta");
                            DateTime lastWriteInstance = File.GetLastWriteTime(instanceDir + "System.meta");

                            if (lastWriteMaster.Equals(lastWriteInstance) == false)
                            {
                                try
                                {
                                    // Delete errors are swallowed so the copy is still attempted;
                                    // if the old file remains, File.Copy without overwrite throws
                                    // and the outer catch ends the refresh quietly.
                                    File.Delete(instanceDir + "System.meta");
                                    File.Delete(instanceDir +  @"\Image\System_Image.bin");
                                }
                                catch { }

                                File.Copy(masterDir + "System.meta", instanceDir + "System.meta");
                                File.SetLastWriteTime(instanceDir + "System.meta", lastWriteMaster);
                            }

                        }

                    }
                    catch
                    {
                      
                    }


                    // Reload server setup data...
                    try
                    {
                        // Settings are reloaded after App.instance changes; a failure here is
                        // ignored and true is still returned.
                        galrarix.Core.environment.LoadSettings();
                    }
                    catch { }

                    return true;


                }

            }

            return false;

        }
      
        /// <summary>
        /// All folder helpers append to applicationData with backslashes and a trailing separator;
        /// for ID "3f2a" the metadata folder is applicationData + "Instance\3f2a\MetaData\".
        /// </summary>
        public string GetInstanceProgramDataRootFolder()
        {
            return galrarix.Core.environment.directory.applicationData + @"Instance\";
        }
        public string GetInstanceProgramDataIdFolder(string ID)
        {
            return galrarix.Core.environment.directory.applicationData + @"Instance\" + ID.ToString()+@"\";
        }
        public string GetInstanceProgramDataMetaFolder(string ID)
        {
            return galrarix.Core.environment.directory.applicationData + @"Instance\" + ID.ToString() + @"\MetaData\";
        }
        public string GetInstanceProgramClientSettingsFolder(string ID)
        {
            return galrarix.Core.environment.directory.applicationData + @"Instance\" + ID.ToString() + @"\ClientSettings\";
        }

        /// <summary>
        /// Deletes the instance folder under application data, then the override client settings
        /// folder if the flag is set and it exists, then every list entry with that IdNo. Only the
        /// in-memory list changes; "_instance.xml" is rewritten when an update method runs.
        /// </summary>
        public void Delete(Item instanceItem)
        {
            string idNo = instanceItem.IdNo;

            // Remove from disk folder structure...
            galrarix.Library.Files.FolderDelete(this.GetInstanceProgramDataIdFolder(instanceItem.IdNo), true);

            // Remove any override folder structures other than standard OS ProgramData folder...
            if(instanceItem.clientSettingsDirectoryOverride == true)
            {
                if(galrarix.Library.Files.FolderExists(instanceItem.clientSettingsDirectory) == true)
                { 
                    galrarix.Library.Files.FolderDelete(instanceItem.clientSettingsDirectory, true);
                }
            }

            // Remove the instance from SERVER instance setup...
            try
            {
                // Walks backwards so RemoveAt does not shift entries still to be visited;
                // duplicate IdNo entries are all removed.
                for (int x = this.items.Count-1; x >= 0; x--)
                {
                    if (this.items[x].IdNo.Equals(idNo) == true)
                    {
                        this.items.RemoveAt(x);
                    }
                }

            }
            catch
            {
            }

        }

        // ********************************************************************************
        public void UpdateAll()
        {
            // A null filter makes _UpdateLogic process every item.
            this._UpdateLogic(null);
        }

        /// <summary>
        /// Only the item with this IdNo, compared ignoring case, is synced, but the instance file
        /// is still written with the whole list.
        /// </summary>
        public void Update(string idNoOnly)
        {
            this._UpdateLogic(idNoOnly);
        }

        /// <summary>
        /// Writes the list to the master client settings folder, then builds or refreshes each
        /// selected item's client settings and metadata folders from the master copies. Each item
        /// runs in its own try, so a failure is logged through ShowError and the loop moves on.
        /// </summary>
        public void _UpdateLogic(string idNoOnly)
        {

            if (galrarix.Core.environment.directory.clientSettings.Length == 0)
            {
                galrarix.Core.environment.LoadSettings();
            }

            string dirServerMasterClientSettings = galrarix.Core.environment.directory.clientSettings;

            // Write out the instance file...
            this.SerializeWrite(dirServerMasterClientSettings);

            // Looop all instances...
            for (int i=0;i< this.items.Count;i++)
            {
                try
                {
                    Item item = this.items[i];
                    
                    if (idNoOnly != null)
                    {
                        if (idNoOnly.Equals(item.IdNo, StringComparison.InvariantCultureIgnoreCase) == false) { continue; }
                    }

                    // Compute important paths...
                    string dirMasterClientSettings = galrarix.Core.environment.directory.clientSettings;
                    string dirInstanceClientSettings = this.GetInstanceProgramClientSettingsFolder(item.IdNo);
                    string dirMasterMetaData = galrarix.Core.environment.directory.metaData;
                    // dirInstanceMetaData is the instance's root folder;
                    // dirInstanceMetaDataMetaData is its MetaData subfolder, where the .meta files
                    // go.
                    string dirInstanceMetaData = this.GetInstanceProgramDataIdFolder(item.IdNo);
                    string dirInstanceMetaDataMetaData = this.GetInstanceProgramDataMetaFolder(item.IdNo);

                    // Make sure instance folder is there and up to date...
                    if (galrarix.Library.Files.FolderEnsureExists(dirInstanceClientSettings) == true)
                    {
                        // Client settings are only seeded: a master XML file is copied when no
                        // instance file has the same name (ignoring case). Existing instance files
                        // are never overwritten, so per-instance edits survive.
                        System.Collections.ArrayList listMasterSettingFiles = galrarix.Library.Files.FolderGetFiles(dirMasterClientSettings, "*.xml");
                        System.Collections.ArrayList listInstanceSettingFiles = galrarix.Library.Files.FolderGetFiles(dirInstanceClientSettings, "*.xml");

                        // Make sure CUSTOM CSS folder is copied...
                        if (galrarix.Library.Files.FolderExists(dirInstanceClientSettings + @"CustomCss") == false)
                        {
                            try
                            {
                                // CustomCss is copied only when the instance lacks the folder, so
                                // later master changes to it are not carried over.
                                galrarix.Library.Files.FolderEnsureExists(dirInstanceClientSettings + @"CustomCss",true);
                                galrarix.Library.Files.FolderCopy(dirMasterClientSettings + @"CustomCss", dirInstanceClientSettings + @"CustomCss");

                            }
                            catch { }
                        }

                        // Copy missing files to instance folder...
                        foreach (string fileMaster in listMasterSettingFiles)
                        {
                            bool notFound = true;
                            foreach (string fileInstance in listInstanceSettingFiles)
                            {
                                if (System.IO.Path.GetFileName(fileMaster).Equals(System.IO.Path.GetFileName(fileInstance), StringComparison.OrdinalIgnoreCase) == true) { notFound = false; }

                            }

                            if (notFound == true)
                            {
                                File.Copy(fileMaster, dirInstanceClientSettings + Path.GetFileName(fileMaster));
                            }

                        }

                    }

                    //-------------------------------------------------------------------------
                    // Build instance META data folder...

                    // Copy master settings...
                    galrarix.Library.Files.FolderEnsureExists(dirInstanceMetaData);
                    // Unlike CustomCss, the master's Custom metadata folder is copied on every run
                    // when it exists; any error in that copy is ignored.
                    if (galrarix.Library.Files.FolderEnsureExists(dirInstanceMetaDataMetaData) == true)
                    {

                        // Copy master CUSTOM meta data to the instance folder...
                        try
                        {
                            if (galrarix.Library.Files.FolderExists(dirMasterMetaData + @"Custom") == true)
                            {
                                try
                                {
                                    galrarix.Library.Files.FolderEnsureExists(dirInstanceMetaDataMetaData + @"Custom", true);
                                    galrarix.Library.Files.FolderCopy(dirMasterMetaData + @"Custom", dirInstanceMetaDataMetaData+ @"Custom");

                                }
                                catch { }
                            }
                        }
                        catch { }

                        
                        // CHECK SYSTEM FILE FIRST AND TO SEE IF INSTANCE DB UPGRADE...
                        if(File.Exists(dirInstanceMetaDataMetaData + "System.meta") == false)
                        {
                            // NEW SYSTEM META DATA DISCOVERED, COPY IT AND DELETE ANY EXISTING IMAGE DATA...
                            File.Copy(dirMasterMetaData + "System.meta", dirInstanceMetaDataMetaData + "System.meta");
                            // A newly seeded System.meta also discards any cached
                            // System_Image.bin, as the refresh branch below does.
                            try { File.Delete(dirInstanceMetaDataMetaData + @"\Image\System_Image.bin"); } catch { }

                        }
                        else
                        {
                            // Test the date stamps of the two, if different i.e. master is newer update the instance folder...
                            try
                            {
                                // Any difference in last-write time, older or newer, triggers a
                                // replace; restamping the copy with the master's time keeps them
                                // equal until the master changes again.
                                DateTime lastWriteMaster = File.GetLastWriteTime(dirMasterMetaData + "System.meta");
                                DateTime lastWriteInstance = File.GetLastWriteTime(dirInstanceMetaDataMetaData + "System.meta");

                                if (lastWriteMaster.Equals(lastWriteInstance) == false)
                                {
                                    try
                                    {
                                        File.Delete(dirInstanceMetaDataMetaData + "System.meta");
                                        File.Delete(dirInstanceMetaDataMetaData + @"\Image\System_Image.bin");
                                    }
                                    catch { }

                                    File.Copy(dirMasterMetaData + "System.meta", dirInstanceMetaDataMetaData + "System.meta");
                                    File.SetLastWriteTime(dirInstanceMetaDataMetaData + "System.meta", lastWriteMaster);
                                }

                            }
                            catch
                            {
                            }

                        }

                        // IF FLAG IS SET, KEEP ALL MASTER META FILES UPDATED WITH THE LATEST MASTER META DATA...
                        if (item.metaDataSyncBasedOnMaster == true)
                        {
                            // Compare every file with the master files...
                            System.Collections.ArrayList listMasterMetaDataFiles = galrarix.Library.Files.FolderGetFiles(dirMasterMetaData, "*.meta");
                            // With the sync flag, each master .meta file is copied with overwrite
                            // when the instance has no file of that name or its time differs. For
                            // example, master A.meta at 10:00 against instance A.meta at 09:00 is
                            // recopied. These copies are not restamped.
                            System.Collections.ArrayList listInstanceMetaDataFiles = galrarix.Library.Files.FolderGetFiles(dirInstanceMetaDataMetaData, "*.meta");

                            foreach (string fileMaster in listMasterMetaDataFiles)
                            {
                                bool requiresUpdate = true;
                                foreach (string fileInstance in listInstanceMetaDataFiles)
                                {
                                    if (Path.GetFileName(fileMaster).Equals(Path.GetFileName(fileInstance), StringComparison.OrdinalIgnoreCase) == true)
                                    {
                                        DateTime lastWriteMetaMaster = File.GetLastWriteTime(fileMaster);
                                        DateTime lastWriteMetaInstance = File.GetLastWriteTime(fileInstance);

                                        if (lastWriteMetaMaster.Equals(lastWriteMetaInstance) == true)
                                        {
                                            requiresUpdate = false;
                                        }
                                        // Stops at the first name match; requiresUpdate stays true
                                        // only when the times differ.
                                        break;

                                    }

                                }

                                if (requiresUpdate == true)
                                {
                                    try
                                    {
                                        File.Copy(fileMaster, dirInstanceMetaDataMetaData + Path.GetFileName(fileMaster), true);
                                    }
                                    catch (Exception xe)
                                    {
                                        // A failed copy is reported and the remaining master files
                                        // are still processed.
                                        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "Failed to update Instance with Master file\r\n"+fileMaster+"\r\n\r\n" + xe.Message);
                                    }
                                }
                            }

                        }


                    }


                }
                catch(Exception x)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, x.Message);
                }


            }

        }

        /// <summary>
        /// "master", ignoring case, is always enabled. Otherwise the enabled flag of the last entry
        /// with that IdNo is returned, since the scan runs from the end. An unknown id, or any
        /// exception such as from a null idNo, yields false.
        /// </summary>
        public bool IsEnabled(string idNo)
        {

            try
            {

                // Master always enabled...
                if (idNo.Equals("master", StringComparison.OrdinalIgnoreCase)) { return true; }

                
                // Scan for it...then validate
                for (int i = this.items.Count - 1; i >= 0; i--)
                {
                    if(this.items[i].IdNo.Equals(idNo,StringComparison.OrdinalIgnoreCase) == true)
                    {
                        return this.items[i].enabled;
                    }
                }


            }
            catch { }

            return false;


        }
        /// <summary>
        /// Replaces items with the list read from "_instance.xml" in the client settings folder,
        /// loading environment settings first if that path is empty. Any exception during the read
        /// leaves an empty list instead of propagating.
        /// </summary>
        public void Load()
        {

            // Load any existing instance setup...
            try
            {

                items = new System.Collections.Generic.List<Item>();

                // make sure server setup path is loaded...
                if (galrarix.Core.environment.directory.clientSettings.Length == 0)
                {
                    galrarix.Core.environment.LoadSettings();
                }

                string directory = galrarix.Core.environment.directory.clientSettings;
                galrarix.Server.Instance.List list = this.SerializeRead(directory);
                
                // The read list's items object is adopted directly, not copied.
                this.items = list.items;

            }
            catch
            {
                this.items = new System.Collections.Generic.List< galrarix.Server.Instance.Item>();
            }


        }
        #endregion

    }

}
