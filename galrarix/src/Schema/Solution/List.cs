/*
 * Holds the solution modules of one product and turns a module's hierarchy into the renderable
 * tree. Modules are saved one XML file each under a Solutions folder and read back into a new
 * list, or moved through the fast binary interface. parent is not serialized, so after a binary
 * load Sync(productItem) sets it and passes the list to each module. Lookups find modules by ID or
 * code and solution items by a recursive hierarchy search. Transfer walks a module's top-level
 * nodes with a resolver for the user session and drops broken, hidden, host-mismatched and
 * suppressed nodes; TransferSubNodes applies the same rules at each level below.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Debug;
using galrarix.Schema.Product;
using galrarix.Schema.Folder;
using galrarix.Schema.Hierarchy;
using galrarix.Types.Solution;
using galrarix.Server.UserSession;


namespace galrarix.Schema.Solution
{
    [Serializable]
    [XmlType ( Namespace = "Schema.Solution", TypeName = "SolutionList")]
    public class List : galrarix.Library.SerializeFast.INxSerializable
    {
        /// <summary>
        /// The owning product, left out of XML and binary output; Transfer reaches it from a module
        /// through module.parent.parent.
        /// </summary>
        [XmlIgnore]
        public galrarix.Schema.Product.Item parent;

        public const Int16 fixedID = 368;
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlElement("SolutionModule")]
        public List<galrarix.Schema.Solution.Module> modules = new List<galrarix.Schema.Solution.Module>();
        /// <summary>
        /// Guards Sync; Deserialize creates a fresh one after reading.
        /// </summary>
        private object lockThis = new object();


        public List()
        {
        }

        [XmlIgnore]
        public galrarix.Schema.Solution.Module this[int index]
        {
            get
            {
                return modules[index];
            }
            set
            {
                modules[index] = value;
            }
        }

        #region Serialize Fast Methods

        /// <summary>
        /// Pairs List, Module, Item and ProcessEvents with fixed Int16 values through
        /// Serialize.Register; List uses its fixedID constant and the other three take the next
        /// literal values.
        /// </summary>
        public static void SerializeFastRegister()
        {
            galrarix.Library.Serialize.Register(typeof(List), List.fixedID);
            galrarix.Library.Serialize.Register(typeof(galrarix.Schema.Solution.Module), 369);
            galrarix.Library.Serialize.Register(typeof(galrarix.Schema.Solution.Item), 370);
            galrarix.Library.Serialize.Register(typeof(galrarix.Schema.Solution.ProcessEvents), 371);
        }

        /// <summary>
        /// Binary layout is the ID, the module count, then each module as an object; Deserialize
        /// reads the same parts in the same order.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(ID);
            w.WriteObject(modules.Count);
            for (int c = 0; c < modules.Count; c++)
            {
                w.WriteObject(modules[c]);
            }
        }

        /// <summary>
        /// parent is not read here, so Sync must follow before anything relies on it.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            ID = (Guid)r.ReadObject();
            int count = (int)r.ReadObject();
            this.modules = new List<galrarix.Schema.Solution.Module>();
            for (int c = 0; c < count; c++)
            {
                this.modules.Add((galrarix.Schema.Solution.Module)r.ReadObject());
            }
            this.lockThis = new Object();
        }
        #endregion

        public void CreateStandardDefaults()
        {
        }

        /// <summary>
        /// Builds a Custom module with the first unused code of the form AM plus four digits and
        /// one blank hierarchy item. Errors are logged and give null.
        /// </summary>
        public galrarix.Schema.Solution.Module CreateBlankTemplate()
        {
            try
            {
                galrarix.Schema.Solution.Module moduleItem = new Module();
                string solutionCode = "AM";
                string xCode = "";
                // The 0000 format pads x to four digits, so with AM0001 and AM0002 taken the loop
                // stops at x = 3 with AM0003. If every code through AM2999 is taken, the last one
                // tried, AM2999, is used anyway.
                for (int x = 1; x < 3000; x++)
                {
                    xCode = solutionCode + String.Format("{0:0000}", x);
                    if (FindCode(xCode) == false)
                        break;
                }
                moduleItem.category = Module.ModCategory.Custom;
                moduleItem.code = xCode;
                // The module is synced to this list before its own CreateBlankTemplate runs; the
                // returned module is not stored in modules, which is the job of Add.
                moduleItem.Sync(this);
                galrarix.Schema.Solution.Item hierarchyItem = moduleItem.CreateBlankTemplate();
                moduleItem.hierarchy.Add(hierarchyItem);
                return moduleItem;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Syncs the module to this list before storing it; no check is made for a duplicate ID or
        /// code.
        /// </summary>
        public void Add(galrarix.Schema.Solution.Module xModule)
        {
            xModule.Sync(this);
            modules.Add(xModule);
        }

        /// <summary>
        /// Linear search of the top-level modules; the first match wins, and xModule is null when
        /// none matches.
        /// </summary>
        public Boolean FindID(Guid ID, out galrarix.Schema.Solution.Module xModule)
        {
            foreach (galrarix.Schema.Solution.Module moduleItem in modules)
            {
                if (moduleItem.ID.Equals(ID))
                {
                    xModule = moduleItem;
                    return true;
                }
            }
            xModule = null;
            return false;
        }

        /// <summary>
        /// Searches every module's hierarchy for a Solution-category node whose item has this ID.
        /// Each top-level node is checked before its children are searched depth-first. depth
        /// starts at 0 and is shared with _FindIDRecursive by ref. Any exception is logged and
        /// reported as not found.
        /// </summary>
        public Boolean FindID(Guid ID, out galrarix.Schema.Solution.Item xItem)
        {
            xItem = null;
            try
            {
                int depth = 0;
                foreach (galrarix.Schema.Solution.Module module in this.modules)
                {
                    foreach (galrarix.Schema.Hierarchy.Node item in module.hierarchy.nodes)
                    {
                        if (item.category == Schema.Hierarchy.Category.Solution && item.solution.item != null && item.solution.item.ID.Equals(ID))
                        {
                            xItem = item.solution.item;
                            return true;
                        }
                        else
                        {
                            if (item.nodes != null && item.nodes.Count > 0)
                            {
                                if (_FindIDRecursive(ID, item, ref depth, ref xItem))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Returns Solution hierarchy items recursivly
        /// </summary>
        public Boolean _FindIDRecursive(Guid ID, galrarix.Schema.Hierarchy.Node hierarchyParentNode, ref int depth, ref galrarix.Schema.Solution.Item xItem)
        {
            try
            {
                // depth rises on entry and the finally block lowers it on every exit, so sibling
                // branches start from the same level. Past 30 levels the method logs the hierarchy
                // as corrupt and returns false for that branch, and the caller goes on with its
                // remaining siblings.
                depth++;
                if (depth > 30)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  "hierarchy is corrupt as we have a recursive loop deaper than 30 levels");
                    return false;
                }
                foreach (galrarix.Schema.Hierarchy.Node item in hierarchyParentNode.nodes)
                {
                    if (item.category == Schema.Hierarchy.Category.Solution && item.solution.item != null && item.solution.item.ID.Equals(ID))
                    {
                        xItem = item.solution.item;
                        return true;
                    }
                    else
                    {
                        if (item.nodes != null && item.nodes.Count > 0)
                        {
                            if (_FindIDRecursive(ID, item, ref depth, ref xItem))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message);
                return false;
            }
            finally
            {
                depth--;
            }

        }

        /// <summary>
        /// Returns the code of the module with this ID, or "??" when none matches.
        /// </summary>
        public string FindDescription(Guid ID)
        {
            foreach (galrarix.Schema.Solution.Module moduleItem in modules)
            {
                if (moduleItem.ID.Equals(ID))
                {
                    return moduleItem.code;
                }
            }
            return "??";
        }

        public Boolean FindCode(string code)
        {
            galrarix.Schema.Solution.Module module = null;
            return FindCode(code, out module);
        }

        /// <summary>
        /// Exact, case-sensitive match on the module code; the first match is returned in xModule.
        /// </summary>
        public Boolean FindCode(string code, out galrarix.Schema.Solution.Module xModule)
        {
            foreach (galrarix.Schema.Solution.Module moduleItem in modules)
            {
                if (moduleItem.code.Equals(code))
                {
                    xModule = moduleItem;
                    return true;
                }
            }
            xModule = null;
            return false;
        }



        /// <summary>
        /// After the library grooms the directory, Solutions\ is appended to give the folder that
        /// holds every module file.
        /// </summary>
        public string folderName(string directory)
        {
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            directory += @"Solutions\";
            return directory;
        }

        /// <summary>
        /// The name joins the groomed module code, an underscore, the module ID and .xml, so two
        /// modules sharing a code still get separate files.
        /// </summary>
        public string fileName(string directory, galrarix.Schema.Solution.Module moduleItem)
        {
            return folderName(directory) + galrarix.Library.Files.GroomInvalidFileNameChars(moduleItem.code) + "_" + moduleItem.ID.ToString() + ".xml";

        }


        /// <summary>
        /// Makes sure the Solutions folder exists, then writes each module to its own file. One try
        /// covers the loop, so the first failure is logged and the remaining modules are not
        /// written.
        /// </summary>
        public void SerializeWrite(string directory)
        {
            try
            {
                galrarix.Library.Files.FolderEnsureExists(folderName(directory), true);
                foreach (galrarix.Schema.Solution.Module moduleItem in modules)
                {
                    galrarix.Library.Serialize.XmlFileWrite(fileName(directory, moduleItem), moduleItem);
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n");
            }
        }

        /// <summary>
        /// Returns a new list instead of filling this one, with parent copied from this list. A
        /// null file list yields an empty list, since CreateStandardDefaults has an empty body
        /// here. Any exception yields null rather than an empty list.
        /// </summary>
        public List SerializeRead(string directory)
        {
            try
            {
                galrarix.Schema.Solution.List xModuleList = new galrarix.Schema.Solution.List();
                xModuleList.parent = this.parent;
                System.Collections.ArrayList fileList = galrarix.Library.Files.FolderGetFiles(folderName(directory), "*.xml", @"(^(_))(.*)(\.xml)");
                if (fileList == null)
                {
                    xModuleList.CreateStandardDefaults();
                    return xModuleList;
                }
                galrarix.Schema.Solution.Module xTempModule;
                // One template module, parented to this list, reads every file; each non-null
                // result goes through Add, which syncs it to the new list.
                galrarix.Schema.Solution.Module thisModule = new galrarix.Schema.Solution.Module();
                thisModule.parent = this;
                foreach (string filePath in fileList)
                {
                    xTempModule = thisModule.SerializeRead(filePath);
                    if (xTempModule != null)
                    {
                        xModuleList.Add(xTempModule);
                    }
                }
                return xModuleList;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message + "\r\n");
                return null;
            }
        }

        /// <summary>
        /// Under lockThis, records the owning product and passes this list to each module's Sync;
        /// errors are logged, not thrown.
        /// </summary>
        public void Sync(galrarix.Schema.Product.Item productItem)
        {
            try
            {
                lock (lockThis)
                {
                    parent = productItem;

                    for (int c = 0; c < modules.Count; c++)
                    {
                        modules[c].Sync(this);
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message);
            }
        }


        ///<summary>
        /// 
        ///  User click to transfer from raw hierarchy to renderable nodes, no new user items, clone the schema structure
        ///  Assumes user has access to the raw hierarchy node items already
        ///  
        ///</summary>
        public Boolean Transfer(
                                Guid userSessionID,
                                galrarix.Schema.Solution.Module module,
                                out galrarix.Types.Solution.Hierarchy solutionHierarchy,
                                Boolean showHiddenItems,
                                HostEnvironment hostEnvironment)
        {
            // The out hierarchy is created before anything can fail, so the caller gets an empty
            // or partial tree even when Transfer returns false.
            solutionHierarchy = new galrarix.Types.Solution.Hierarchy();
            galrarix.Types.Solution.HierarchyNode newHierarchyNode;
            galrarix.Schema.Solution.Item solutionItem;
            galrarix.Schema.Folder.Item folderItem;
            Int32 hierarchyDepth = 1;
            string conditionExpression = "";

            try
            {
                // When the module's list has a product, the session is validated at Lookup level
                // for a Task command on that product.
                if (module.parent != null)
                    if (module.parent.parent != null)
                    {
                        Schema.Product.Item xProduct = module.parent.parent;
                        Query.Command.Item xCommand = new Query.Command.Item(Query.QueryMode.Task, xProduct.codeUnique, "");
                        Query.Process pro = new Query.Process(xProduct.core);

                        pro.Validate(userSessionID, xCommand, Query.ValidLevel.Lookup); // -get from cache here 
                    }

                // The resolver handles descriptions, suppress conditions and URLs; it gets the
                // user session only when the session ID is found.
                galrarix.Library.Resolver resolver = new Library.Resolver(module.parent.parent);
                galrarix.Server.UserSession.Item xUserSession;
                if (resolver._productItem.core.server.userSession.FindID(userSessionID, out xUserSession))
                {
                    resolver._userSession = xUserSession;
                }

                // Only top-level nodes are handled here; their children go to TransferSubNodes,
                // which shares hierarchyDepth starting at 1.
                for (int c = 0; c < module.hierarchy.nodes.Count; c++)
                {
                    if (module.hierarchy.nodes[c].isBroken) // this node is still in hard bank 
                        continue;

                    Schema.Hierarchy.Node hierarchyItem = module.hierarchy.nodes[c];
                    newHierarchyNode = null;
                    conditionExpression = "";
                    switch (hierarchyItem.category)
                    {
                        case Schema.Hierarchy.Category.Folder:
                            folderItem = hierarchyItem.folder;
                            // A hidden folder is dropped unless showHiddenItems is true, and its
                            // whole subtree goes with it.
                            if (folderItem.visible == false && showHiddenItems == false)
                                continue;
                            newHierarchyNode = new galrarix.Types.Solution.HierarchyNode(galrarix.Types.Solution.HierarchyCategory.Folder, folderItem.ID, folderItem.code, folderItem.description.getText(resolver));
                            newHierarchyNode.visible = folderItem.visible;
                            newHierarchyNode.iconKey = "FolderClosed";
                            conditionExpression = folderItem.suppressCondition;
                            break;
                        case Schema.Hierarchy.Category.Solution:
                            solutionItem = hierarchyItem.solution.item;
                            if (solutionItem == null || (solutionItem.visible == false && showHiddenItems == false))
                                continue;
                            newHierarchyNode = new galrarix.Types.Solution.HierarchyNode(galrarix.Types.Solution.HierarchyCategory.Solution, solutionItem.ID, solutionItem.code, solutionItem.description.getText(resolver));
                            newHierarchyNode.visible = solutionItem.visible;
                            newHierarchyNode.iconKey = solutionItem.GetIconKey();
                            // Items meant for the Excel host are left out of any other host's
                            // tree, and the node just built is discarded.
                            if (solutionItem.hostEnvironment == Schema.Solution.HostEnvironment.OfficeExcel && hostEnvironment != Schema.Solution.HostEnvironment.OfficeExcel)
                                continue;

                            // serviceCode is always localhost and productCode is the product's
                            // unique code; moduleCode and processCode depend on what the item
                            // runs.
                            newHierarchyNode.process.serviceCode = "localhost";

                            newHierarchyNode.process.productCode = module.parent.parent.codeUnique;

                            // The target is chosen in order. An onExecute event with a module
                            // gives that module and process code. One with an include item gives
                            // the marker [FileID] and the event's ID. Otherwise a non-empty
                            // UrlAddress gives [URL] and the resolved address. With none of these,
                            // the codes keep whatever the HierarchyNode constructor set.
                            if (hierarchyItem.solution.item.processEvents != null)
                            {
                                if (hierarchyItem.solution.item.processEvents.onExecute != null && hierarchyItem.solution.item.processEvents.onExecute.module != null)
                                {
                                    newHierarchyNode.process.moduleCode = hierarchyItem.solution.item.processEvents.onExecute.module.code;
                                    newHierarchyNode.process.processCode = hierarchyItem.solution.item.processEvents.onExecute.processItem.code;
                                }
                                else if (hierarchyItem.solution.item.processEvents.onExecute != null && hierarchyItem.solution.item.processEvents.onExecute.includeItem != null)
                                {
                                    newHierarchyNode.process.moduleCode = "[FileID]";
                                    newHierarchyNode.process.processCode = hierarchyItem.solution.item.processEvents.onExecute.ID.ToString();
                                }
                                else if (hierarchyItem.solution.item.UrlAddress != null && hierarchyItem.solution.item.UrlAddress.Length > 0)
                                {
                                    newHierarchyNode.process.moduleCode = "[URL]";
                                    newHierarchyNode.process.processCode = TransferResolveURL(resolver, hierarchyItem.solution.item.UrlAddress);
                                }
                            }
                            else if (hierarchyItem.solution.item.UrlAddress != null && hierarchyItem.solution.item.UrlAddress.Length > 0)
                            {
                                newHierarchyNode.process.moduleCode = "[URL]";
                                newHierarchyNode.process.processCode = TransferResolveURL(resolver, hierarchyItem.solution.item.UrlAddress);
                            }

                            conditionExpression = hierarchyItem.solution.item.suppressCondition;
                            break;
                        default:
                            continue;
                    }
                    // we need to test item suppression 
                    if (newHierarchyNode != null)
                    {
                        if (conditionExpression == null)
                            conditionExpression = "";

                        // A suppress condition hides the node when it evaluates to true, while a
                        // null or empty one never hides; a hidden node's children are not visited.
                        if (conditionExpression.Length <= 0 || resolver.ParseCondition(conditionExpression) == false)
                        {
                            solutionHierarchy.Add(newHierarchyNode);
                            if (hierarchyItem.nodes != null && hierarchyItem.nodes.Count > 0)
                            {
                                TransferSubNodes(module, hierarchyItem, ref newHierarchyNode, ref hierarchyDepth, ref resolver, showHiddenItems, hostEnvironment);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name,  ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Only text containing a brace goes through the resolver. The {_System.Rest.URL} token is
        /// switched to square brackets while Parse runs and switched back afterwards. Line breaks
        /// are then removed and tabs become spaces, so a, CR, LF, tab, b becomes "a b".
        /// </summary>
        public string TransferResolveURL(galrarix.Library.Resolver resolver, string buffer)
        {
            if (buffer.Contains("{")) // let this survive for a while
            {
                // gargabe in, garbage out 
                buffer = buffer.Replace("{_System.Rest.URL}", "[_System.Rest.URL]");
                resolver.Parse(ref buffer);
                buffer = buffer.Replace("[_System.Rest.URL]", "{_System.Rest.URL}");
            }
            buffer = buffer.Replace("\n", "").Replace("\r", "").Replace("\t", " ");
            return buffer;
        }

        /// <summary>
        /// Applies Transfer's filtering and process-target rules to the children of
        /// parentHierarchyItem, adding kept nodes under parentHierarchyNode and recursing
        /// depth-first. hierarchyDepth is shared by ref across the whole walk; once an entry raises
        /// it past 18, the call returns true without adding anything, so deeper levels are cut off
        /// silently. An exception is logged and returns false, which makes each calling
        /// TransferSubNodes return false as well.
        /// </summary>
        public Boolean TransferSubNodes(galrarix.Schema.Solution.Module module,
                                        galrarix.Schema.Hierarchy.Node parentHierarchyItem,
                                        ref galrarix.Types.Solution.HierarchyNode parentHierarchyNode,
                                        ref int hierarchyDepth,
                                        ref galrarix.Library.Resolver resolver,
                                        Boolean showHiddenItems,
                                        HostEnvironment hostEnvironment)
        {
            galrarix.Types.Solution.HierarchyNode newHierarchyNode;
            galrarix.Schema.Solution.Item solutionItem;
            galrarix.Schema.Folder.Item folderItem;
            string conditionExpression = "";

            try
            {
                // A missing target node or a source node without children counts as success with
                // nothing added.
                if (parentHierarchyNode == null)
                    return true;
                if (parentHierarchyItem.nodes == null)
                    return true;
                if (parentHierarchyItem.nodes.Count < 1)
                    return true;

                hierarchyDepth++;
                if (hierarchyDepth > 18)
                {
                    return true;
                }


                for (int c = 0; c < parentHierarchyItem.nodes.Count; c++)
                {
                    if (parentHierarchyItem.nodes[c].isBroken) // this node is still in hard bank 
                        continue;

                    Schema.Hierarchy.Node subItem = parentHierarchyItem.nodes[c];
                    newHierarchyNode = null;
                    conditionExpression = "";
                    switch (subItem.category)
                    {
                        case Schema.Hierarchy.Category.Folder:
                            folderItem = subItem.folder;
                            if (folderItem.visible == false && showHiddenItems == false)
                                continue;
                            newHierarchyNode = new galrarix.Types.Solution.HierarchyNode(galrarix.Types.Solution.HierarchyCategory.Folder, folderItem.ID, folderItem.code, folderItem.description.getText(resolver));
                            newHierarchyNode.visible = folderItem.visible;
                            newHierarchyNode.iconKey = "FolderClosed";
                            conditionExpression = folderItem.suppressCondition;
                            break;
                        case galrarix.Schema.Hierarchy.Category.Solution:
                            solutionItem = subItem.solution.item;
                            if (solutionItem == null || (solutionItem.visible == false && showHiddenItems == false))
                                continue;
                            newHierarchyNode = new galrarix.Types.Solution.HierarchyNode(galrarix.Types.Solution.HierarchyCategory.Solution, solutionItem.ID, solutionItem.code, solutionItem.description.getText(resolver));
                            newHierarchyNode.visible = solutionItem.visible;
                            newHierarchyNode.iconKey = solutionItem.GetIconKey();
                            // Excel add-in conditional
                            if (solutionItem.hostEnvironment == HostEnvironment.OfficeExcel && hostEnvironment != Schema.Solution.HostEnvironment.OfficeExcel)
                                continue;

                            newHierarchyNode.process.serviceCode = "localhost";

                            newHierarchyNode.process.productCode = module.parent.parent.codeUnique;

                            if (subItem.solution.item.processEvents != null)
                            {
                                if (subItem.solution.item.processEvents.onExecute != null && subItem.solution.item.processEvents.onExecute.module != null)
                                {
                                    newHierarchyNode.process.moduleCode = subItem.solution.item.processEvents.onExecute.module.code;
                                    newHierarchyNode.process.processCode = subItem.solution.item.processEvents.onExecute.processItem.code;
                                }
                                else if (subItem.solution.item.processEvents.onExecute != null && subItem.solution.item.processEvents.onExecute.includeItem != null)
                                {
                                    newHierarchyNode.process.moduleCode = "[FileID]";
                                    newHierarchyNode.process.processCode = subItem.solution.item.processEvents.onExecute.ID.ToString();
                                }
                                else if (subItem.solution.item.UrlAddress != null && subItem.solution.item.UrlAddress.Length > 0)
                                {
                                    newHierarchyNode.process.moduleCode = "[URL]";
                                    newHierarchyNode.process.processCode = TransferResolveURL(resolver, subItem.solution.item.UrlAddress);
                                }
                            }
                            else if (subItem.solution.item.UrlAddress != null && subItem.solution.item.UrlAddress.Length > 0)
                            {
                                newHierarchyNode.process.moduleCode = "[URL]";
                                newHierarchyNode.process.processCode = TransferResolveURL(resolver, subItem.solution.item.UrlAddress);
                            }
                            conditionExpression = subItem.solution.item.suppressCondition;
                            break;
                        default:
                            continue;
                    }
                    // we need to test item suppression 
                    if (newHierarchyNode != null)
                    {
                        if (conditionExpression == null)
                            conditionExpression = "";

                        // As in Transfer, a true condition drops the node together with its
                        // subtree.
                        if (conditionExpression.Length <= 0 || resolver.ParseCondition(conditionExpression) == false)
                        {
                            parentHierarchyNode.Add(newHierarchyNode);
                            // Recursion is gated on the parent node's child list, not on
                            // subItem's; the recursive call returns true straight away when
                            // subItem has no children.
                            if (parentHierarchyNode.nodes != null && parentHierarchyNode.nodes.Count > 0)
                            {
                                if (TransferSubNodes(module, subItem, ref newHierarchyNode, ref hierarchyDepth, ref resolver, showHiddenItems, hostEnvironment) == false)
                                    return false;
                            }
                        }
                    }
                }
                // Leaving a level lowers the shared depth, so each sibling subtree is measured
                // from the same level.
                hierarchyDepth--;
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                hierarchyDepth--;
                return false;
            }
        }
    }
}
