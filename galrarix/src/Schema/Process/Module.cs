/*
 * Holds one process module: a named, categorised group whose process steps sit in a hierarchy tree
 * of folder and process nodes, attached to a parent process list that supplies tier. The parent
 * link and the items' back-links are not persisted, so after loading, Sync must run before
 * anything that reads tier, such as IsScriptingOnly, CreateBlankTemplate or GetIconKey. Steps are
 * found by code with a depth-limited recursive search, gathered in tree order by
 * GetProcessEventsRecursive, and new ones get the first free code for the module's tier. Modules
 * are saved in binary through INxSerializable and as one XML file per module named from code and
 * ID.
 */
using System;
using Microsoft.VisualBasic;
using System.Collections.Generic;
using System.Xml;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Hierarchy;
using galrarix.Schema.Product;

namespace galrarix.Schema.Process
{
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Schema.Process", TypeName = "ProcessModule")]
    public partial class Module : IComparable<Module>, INxSerializable
    {
        /// <summary>
        /// IsSystem checks whether the member name starts with "System", so every value except
        /// Custom counts as a system module and renaming a member changes that result.
        /// </summary>
        public enum ModCategory: short
        {
            Custom = 0,
            //System
            SystemOnStartup = 1,
            SystemOnShutdown = 2,
            SystemOnRefresh = 3,
            SystemOnSuperField = 4,
            SystemOnUserLogon = 5,
            SystemOnUserLogoff = 6,
            SystemOnUserList = 7,
            SystemOnUserGroup = 8,
            SystemOnUserValidation = 9,
            SystemOnUserSuperField = 10,
            SystemOnSerialisation = 11,
            SystemOnCustomSetup = 12,
            SystemOnTestConnection = 13,
            SystemOnLoad = 14
        }

        //parents DO NOT Serialise
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public galrarix.Schema.Process.List parent;
        //whether this module is an extension module
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool isExtension = false;

        //Fixed And Only Serializing
        public const short fixedID = 3184;
        /// <summary>
        /// Besides identifying the module, the ID forms part of the XML file name built by
        /// fileName.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid ID = Guid.NewGuid();
        //Optional XML Attributes
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string code = "";
        [System.Xml.Serialization.XmlAttributeAttribute("cat")]
        public ModCategory category = ModCategory.Custom;
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool enabled = true;
        //XML Elements
        public string description = "";
        public string comment = "";
        //nodes of tree
        public galrarix.Schema.Hierarchy.List hierarchy = new galrarix.Schema.Hierarchy.List();
        
        
        //Constructors
        public Module() { }
        /// <summary>
        /// Sets no parent, so tier and anything using it fail until Sync is called.
        /// </summary>
        public Module(ModCategory category, string code, string description)
        {
            this.category = category;
            this.code = code;
            this.description = description;
        }
        //Properties
        [System.Xml.Serialization.XmlIgnore]
        public Tier tier
        {
            // Throws NullReferenceException while parent is null.
            get { return this.parent.tier; }
        }
        //SERIALISATION
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The hierarchy is written as one nested object after the scalar fields; parent and
            // isExtension are not written, and Deserialize must read in this exact order.
            w.WriteObject(ID);
            w.WriteObject(category);
            w.WriteObject(code);
            w.WriteObject(description);
            w.WriteObject(comment);
            w.WriteObject(enabled);
            w.WriteObject(hierarchy);
        }
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
            category = (ModCategory)r.ReadObject();
            code = (string)r.ReadObject();
            description = (string)r.ReadObject();
            comment = (string)r.ReadObject();
            enabled =   (bool)r.ReadObject();
            hierarchy = (galrarix.Schema.Hierarchy.List)r.ReadObject();
        }
        //FUNCTIONS

        public bool IsScriptingOnly()
        {
            try
            {
                switch (this.tier)
                {
                    case Tier.ServerSide:
                        switch (category)
                        {
                            case ModCategory.Custom: break;
                            case ModCategory.SystemOnLoad: break;
                            case ModCategory.SystemOnStartup: break;
                            case ModCategory.SystemOnShutdown: break;
                            case ModCategory.SystemOnRefresh: break;
                            case ModCategory.SystemOnSuperField: break;
                            case ModCategory.SystemOnUserLogon: break;
                            case ModCategory.SystemOnUserLogoff: break;
                            case ModCategory.SystemOnUserList: break;
                            case ModCategory.SystemOnUserGroup: break;
                            case ModCategory.SystemOnUserValidation: break;
                            case ModCategory.SystemOnUserSuperField: break;
                            case ModCategory.SystemOnSerialisation: break;
                            case ModCategory.SystemOnCustomSetup: return true;
                            case ModCategory.SystemOnTestConnection: return true;
                            default: break;
                        }
                        // Every ServerSide category that only breaks ends up here and then at the
                        // final false.
                        break;
                    case Tier.ClientSide: 
                        return true;
                    default: break;
                }

                return false;
            }
            catch (Exception e)
            {
                // An exception, such as tier failing on a missing parent, is logged and treated as
                // not scripting-only.
                galrarix.Debug.Log.ShowError((GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
                return false;
            }
        }

        
        public string GetDetailDescription()
        {
            // Example output: "Category:= Custom Code:= M1 Description:= Test".
            return "Category:= " + this.category.ToString() + " Code:= " + this.code + " Description:= " + this.description;
        }
        /// <summary>
        /// Order matters: parent is set first so tier works, then the hierarchy syncs against the
        /// list's own parent, then every process step found anywhere in the tree, with scriptOnly
        /// false, gets this module as its parent.
        /// </summary>
        public void Sync(galrarix.Schema.Process.List parent)
        {
            this.parent = parent;
            this.hierarchy.Sync(parent.parent);

            //Update the parents on the items
            List<galrarix.Schema.Process.Item> items = new List<galrarix.Schema.Process.Item>();
            List<galrarix.Schema.Hierarchy.Node> nodes = this.hierarchy.nodes;
            // If the walk fails partway it returns false and no item parents are updated, even for
            // steps already collected.
            if (this.GetProcessEventsRecursive(ref nodes, ref items, false) == true)
            {
                for (int i = 0; i < items.Count; i++)
                    items[i].parent = this;
            }
        }
        public bool Remove(galrarix.Schema.Process.Item xitem)
        {
            try
            {
                // Removes every hierarchy entry carrying this item's ID and passes the hierarchy's
                // result through; an exception gives false.
                return this.hierarchy.RemoveAllObjectsWith(xitem.ID);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }
        public int CompareTo(Module other)
        {
            // Sorting modules orders them by code with the string's culture-aware comparison; a
            // null other or a null code throws.
            return this.code.CompareTo(other.code);
        }
        public bool IsSystem()
        {
           if( this.category.ToString().StartsWith("System") == true)
               return true;
            return false;
        }

        /// <summary>
        /// Builds a new, detached step of the requested kind with the first unused code, or returns
        /// null after logging if anything throws.
        /// </summary>
        public galrarix.Schema.Process.Item CreateBlankTemplate(ProcessCategoryExt categoryExt)
        {
            try
            {
                galrarix.Schema.Process.Item newItem = new galrarix.Schema.Process.Item();
                             
                newItem.CategoryExtSet(categoryExt);
                //Find a good code
                string code = "";
                // Results: ClientSide gives "CE", ServerSide gives "SE", and "P" remains only for
                // any other tier value.
                string prefixMod = "P"; //server side process
                if (this.tier == Tier.ClientSide)
                    prefixMod = "CE"; //client side process
                if (this.tier == Tier.ServerSide)
                    prefixMod = "SE";//server side extension
                
                // Tries numbers 1 to 2999 in turn, for example SE0001 then SE0002, stopping at the
                // first code the hierarchy does not already hold; if every number is found, code
                // keeps the last value tried.
                for (int i = 1; i < 3000; i++)
                {
                    // The format pads to four digits, so i = 7 gives "0007".
                    code = prefixMod + String.Format("{0:0000}", i).ToString();
                    if (this.hierarchy.FindCode(code) == false)
                        break;
                }

                newItem.code = code;
                // Process-list steps start with a sample script listing three placeholder entries.
                if (categoryExt == galrarix.Schema.Process.ProcessCategoryExt.ProcessList)
                    newItem.script = "<ProcessList>\r\n  <Item>ProcessCode.SubCode1</Item>\r\n  <Item>ProcessCode.SubCode2</Item>\r\n  <Item>ProcessCode.SubCode3</Item>\r\n</ProcessList>\r\n";
                
                // Only the back-link is set; the caller must still insert the item into the
                // hierarchy for FindCode and Sync to see it.
                newItem.parent = this;
                return newItem;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }
        public string GetIconKey()
        {

            // System status is checked before tier, so system modules use the same icon on both
            // tiers.
            if (this.IsSystem())
                return "ProcessSystem";
            
            // Every tier other than ServerSide gets the client-side icon.
            if (this.parent.tier == Tier.ServerSide)
                return "ProcessCustom";
            else
                return "ProcessClientSide";
          
        }
        public void TreeNodeSet(TreeNode node)
        {
            try
            {
                if (this.description.Length == 0)
                    node.Text = this.code;
                else
                    node.Text = this.code + " / " + this.description;

                node.ImageKey = GetIconKey();
                
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = "";
                node.Tag = this;

                // Grey marks an empty module and red overrides it when the module is disabled;
                // extension styling is applied last and can change either.
                if (hierarchy.nodes.Count > 0)
                    node.ForeColor = Color.Black;
                else
                    node.ForeColor = Color.Gray;

                if (enabled == false)
                    node.ForeColor = Color.Red;

                if (this.isExtension == true)
                    galrarix.Library.Misc.ExtensionNodeSet(node);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError((GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name), e.Message);
            }
        }
        public string fileName(string directory)
        {
            // The directory goes through Files.FolderGroomWithSlash before the name is appended
            // directly, for example code "Startup" gives "Startup_<ID>.xml" in that folder.
            Files.FolderGroomWithSlash(ref directory);
            return directory + this.code + "_" + this.ID.ToString() + ".xml";
        }

        public void SerializeWrite(string directory)
        {
            try
            {
                // Writes XML rather than the binary form, so parent and isExtension are left out;
                // errors are logged, not thrown.
                galrarix.Library.Serialize.XmlFileWrite(this.fileName(directory), this);
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Returns a new module rather than filling this one; this instance only supplies the type
        /// and, when a directory is given, its own code and ID for the file name. The result still
        /// needs Sync.
        /// </summary>
        public galrarix.Schema.Process.Module SerializeRead(string directoryOrFileName)
        {
            try
            {
                // The extension check ignores case, so "MOD.XML" is read as a file path.
                if (directoryOrFileName.ToLower().EndsWith(".xml") == true)
                    return (galrarix.Schema.Process.Module)galrarix.Library.Serialize.XmlFileRead(directoryOrFileName, this.GetType());
                else
                    return (galrarix.Schema.Process.Module)galrarix.Library.Serialize.XmlFileRead(this.fileName(directoryOrFileName), this.GetType());
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Depth-first search that returns the first step, in tree order, whose code equals the
        /// argument exactly (case-sensitive); any exception is logged and reported as not found.
        /// </summary>
        public bool FindCode(string code, out galrarix.Schema.Process.Item xItem)
        {
            xItem = null;
            try
            {
                // Shared by reference with every recursive call so the depth guard sees the true
                // nesting level.
                int depth = 0;


                foreach (galrarix.Schema.Hierarchy.Node node in this.hierarchy.nodes)
                {
                    if (node.category == galrarix.Schema.Hierarchy.Category.Process)
                    {
                        if (node.process.item.code.Equals(code) == true)
                        {
                            xItem = node.process.item;
                            return true;
                        }
                    }
                    if (node.nodes != null)
                    {
                        if (node.nodes.Count > 0)
                        {
                            if (this._FindCodeRecursive(code, node, ref depth, ref xItem) == true)
                                return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }

        }

        /// <summary>
        /// Depth rises on entry and falls in finally, so it tracks the current nesting level.
        /// Entering a 31st level logs an error and abandons only that branch, and the caller goes
        /// on with the next sibling.
        /// </summary>
        public bool _FindCodeRecursive(string code, galrarix.Schema.Hierarchy.Node hierarchyParentNode, ref int depth, ref galrarix.Schema.Process.Item xItem)
        {
            try
            {   //Increase recursion count
                depth++;
                if (depth > 30)
                {
                    galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "hierarchy is corrupt as we have a recursive loop deaper than 30 levels");
                    return false;
                }
                foreach (galrarix.Schema.Hierarchy.Node node in hierarchyParentNode.nodes)
                {
                    if (node.category == galrarix.Schema.Hierarchy.Category.Process)
                    {
                        if (node.process.item.code.Equals(code) == true)
                        {
                            xItem = node.process.item;
                            return true;
                        }
                    }
                    if (node.nodes != null)
                    {
                        if (node.nodes.Count > 0)
                        {
                            if (this._FindCodeRecursive(code, node, ref depth, ref xItem) == true)
                                return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
            finally
            {   //DEcrease recursion count
                depth--;
            }
        }




        /// <summary>
        /// Appends steps in depth-first tree order, with a folder's contents at the folder's
        /// position. When scriptOnly is true, only VBasic and CSharp steps are kept. The list is
        /// not reset, so results add to whatever it already holds, and items added before a failure
        /// stay there when false is returned.
        /// </summary>
        public bool GetProcessEventsRecursive(ref List<galrarix.Schema.Hierarchy.Node> nodes, ref List<galrarix.Schema.Process.Item> processExecuteList, bool scriptOnly)
        {   
            //Go recursive for all child nodes
            try
            {
                for (int i = 0; i < nodes.Count; i++)
                {
                    switch (nodes[i].category)
                    {
                        case galrarix.Schema.Hierarchy.Category.Folder:
                            
                            if (nodes[i].nodes.Count > 0)
                                if (this.GetProcessEventsRecursive(ref nodes[i].nodes, ref processExecuteList, scriptOnly) == false)
                                    return false;

                            break;
                        case galrarix.Schema.Hierarchy.Category.Process:
                            
                            // Process nodes with no process attached are skipped without error.
                            if (nodes[i].process != null)
                            {
                                if ((scriptOnly != true) ||
                                    (nodes[i].process.item.category == galrarix.Schema.Process.Item.Category.VBasic || nodes[i].process.item.category == galrarix.Schema.Process.Item.Category.CSharp))
                                    processExecuteList.Add(nodes[i].process.item);
                            }

                            break;

                        default: break;
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, e.Message);
                return false;
            }
        }

    }

}
