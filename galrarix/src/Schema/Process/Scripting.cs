/*
 * Holds the scripting settings of a process list: whether scripting is present, refresh interval,
 * debug-compile flag, default language, and one ScriptingItem each for C# and VB.
 * SetDllMasterFileNames and SetDllTempFileName fill those items' DLL and PDB paths, the first
 * under the metadata binary image directory and the second under a per-session folder below the
 * application base directory. Both read parent.tier and the product through parent.parent, so the
 * parent list must be set first. Only the six settings fields are serialized; the folder strings
 * and compiled paths are runtime state.
 */
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Product;

namespace galrarix.Schema.Process
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.Process", TypeName = "ProcessScripting")]
    public partial class Scripting : INxSerializable
    {
        //non serialise items
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public galrarix.Schema.Process.List parent; //not serialisable
        
        //Fixed Data
        public const short fixedID = 3169;

        //Optional
        public bool present = false;
        /// <summary>
        /// 1440 minutes is 24 hours.
        /// </summary>
        public int refreshIntervalMinutes = 1440;
        public bool compileDebugMode = false;
        public galrarix.Types.Scripting.Language defaultLanguage = galrarix.Types.Scripting.Language.VBasic;

        //subclasses And Data
        public ScriptingItem cSharp = new ScriptingItem(galrarix.Types.Scripting.Language.CSharp);
        public ScriptingItem vBasic = new ScriptingItem(galrarix.Types.Scripting.Language.VBasic);
        
        //non serialisable
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllTempAppMetaDataSessionFolderRelative = "";
        /// <summary>
        /// Absolute form of the relative session folder, filled by SetDllTempFileName.
        /// </summary>
        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllTempAppMetaDataSessionFolder = "";

        [System.NonSerialized]
        [System.Xml.Serialization.XmlIgnoreAttribute]
        public string dllTempAppMetaDataFolder = "";
        
         //SERIALISATION
        void INxSerializable.Serialize(INxBinaryWriter w)
        {   
            // defaultLanguage is written before refreshIntervalMinutes, unlike the declaration
            // order; Deserialize mirrors this order exactly.
            w.WriteObject(this.present);
            w.WriteObject(this.compileDebugMode);
            w.WriteObject(this.defaultLanguage);
            w.WriteObject(this.refreshIntervalMinutes);
            w.WriteObject(this.cSharp);
            w.WriteObject(this.vBasic);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.present = (bool)r.ReadObject();
            this.compileDebugMode = (bool)r.ReadObject();
            this.defaultLanguage = (galrarix.Types.Scripting.Language)r.ReadObject();
            this.refreshIntervalMinutes = (int)r.ReadObject();
            this.cSharp = (ScriptingItem)r.ReadObject();
            this.vBasic = (ScriptingItem)r.ReadObject();
        }
        
        

        /// <summary>
        /// Example: product code "ABC" on the client tier gives "ABC_ProcessClientSide_VBasic.dll"
        /// after the metadata image directory; every tier other than ClientSide gets ServerSide
        /// names. Failures are logged and leave earlier paths unchanged.
        /// </summary>
        public void SetDllMasterFileNames()
        {
            try
            {
                //Get the revision info
                galrarix.Schema.Product.Item prod = this.parent.parent;

                // Only the product code is groomed for invalid file-name characters; the directory
                // prefix is used as it is.
                string productFileName = galrarix.Core.environment.directory.metaDataBinaryImage + galrarix.Library.Files.GroomInvalidFileNameChars(prod.code);


                if (this.parent.tier == Tier.ClientSide)
                {
                    this.vBasic.dllMasterFileName = productFileName + "_ProcessClientSide_VBasic.dll";
                    this.cSharp.dllMasterFileName = productFileName + "_ProcessClientSide_CSharp.dll";
                    this.vBasic.dllMasterFileNameDebug = productFileName + "_ProcessClientSide_VBasic.pdb";
                    this.cSharp.dllMasterFileNameDebug = productFileName + "_ProcessClientSide_CSharp.pdb";
                }
                else
                {
                    this.vBasic.dllMasterFileName = productFileName + "_ProcessServerSide_VBasic.dll";
                    this.cSharp.dllMasterFileName = productFileName + "_ProcessServerSide_CSharp.dll";
                    this.vBasic.dllMasterFileNameDebug = productFileName + "_ProcessServerSide_VBasic.pdb";
                    this.cSharp.dllMasterFileNameDebug = productFileName + "_ProcessServerSide_CSharp.pdb";

                }
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
            }
        }
        /// <summary>
        /// Builds per-session temp paths. The relative session folder is created once per instance
        /// from the product code and a new Guid, so later calls reuse it and only a new instance or
        /// a cleared field gets a fresh folder.
        /// </summary>
        public void SetDllTempFileName()
        {
            try
            {   //Get the revision info
                galrarix.Schema.Product.Item prod = this.parent.parent;
                
                //Set the relative string once per session for this instance
                if (this.dllTempAppMetaDataSessionFolderRelative == null)
                    this.dllTempAppMetaDataSessionFolderRelative = "";
                if (this.dllTempAppMetaDataSessionFolderRelative.Length == 0)
                {
                    Guid tempID = Guid.NewGuid();
                    // Example: product "ABC" gives "MetaDataDLLs\ABC_<guid>\", with path-invalid
                    // characters groomed from the code-and-Guid part.
                    this.dllTempAppMetaDataSessionFolderRelative = @"MetaDataDLLs\" + galrarix.Library.Files.GroomInvalidPathChars(prod.code + "_" + tempID.ToString() + @"\");
                }
                //Set the folder root for this instance MetaDataDLLs folder
                this.dllTempAppMetaDataFolder = System.AppDomain.CurrentDomain.BaseDirectory + @"MetaDataDLLs\";
                //Build the session specific temp folder
                string appMetaDataFolderFolder = System.AppDomain.CurrentDomain.BaseDirectory + this.dllTempAppMetaDataSessionFolderRelative;
                this.dllTempAppMetaDataSessionFolder = appMetaDataFolderFolder;
                //Build the Temp product code for saving to disk
                string productFileName = appMetaDataFolderFolder + galrarix.Library.Files.GroomInvalidFileNameChars(prod.code + "_");
                
                if (this.parent.tier == Tier.ClientSide)
                {
                    this.vBasic.dllTempFileName = productFileName + "ProcessClientSide_VBasic.dll";
                    this.cSharp.dllTempFileName = productFileName + "ProcessClientSide_CSharp.dll";
                    this.vBasic.dllTempFileNameDebug = productFileName + "ProcessClientSide_VBasic.pdb";
                    this.cSharp.dllTempFileNameDebug = productFileName + "ProcessClientSide_CSharp.pdb";
                }
                else
                {
                    this.vBasic.dllTempFileName = productFileName + "ProcessServerSide_VBasic.dll";
                    this.cSharp.dllTempFileName = productFileName + "ProcessServerSide_CSharp.dll";
                    this.vBasic.dllTempFileNameDebug = productFileName + "ProcessServerSide_VBasic.pdb";
                    this.cSharp.dllTempFileNameDebug = productFileName + "ProcessServerSide_CSharp.pdb";
                }
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
            }
        }
        /// <summary>
        /// Only clears the dllObject references on both language items; it touches no files or
        /// folders.
        /// </summary>
        public void Cleanup()
        {
            //Destruct any dlls in the buffer before this instance goes away.
            try
            {
                this.cSharp.dllObject = null;
                this.vBasic.dllObject = null;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError((this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
            }
        }
    }    
}
