/*
 * Models one solution entry: a code, two descriptions, an optional URL, an icon choice and an
 * execute event, with a suppress condition and host environment that are only stored. It is saved
 * two ways: as XML, where the marked fields become attributes, and through the binary
 * INxSerializable pair, whose read order must mirror its write order. The parent module is never
 * saved; Module.Sync restores it after loading. TreeNodeSet depends on that link, walking from the
 * module to its product to check that the execute event still points at a client-side process or
 * an include file, and it marks the tree node red when it does not.
 */
using System; //Needed for Serialization Attributes
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Collections.Generic;
using galrarix.Library.SerializeFast.IO;
using galrarix.Library.SerializeFast;

namespace galrarix.Schema.Solution
{
    [Serializable]
    [XmlType(Namespace = "Schema.Solution", TypeName = "SolutionItem")]
    public class Item : INxSerializable
    {
        /// <summary>
        /// Members take implicit values from 0 (Default = 0, None = 1, Document = 2, and so on), so
        /// inserting a member in the middle renumbers every member after it.
        /// </summary>
        public enum CustomIcon : short
        {
            Default,
            None,
            Document,
            Document2,
            FormBlue,
            FormGreen,
            FormYellow,
            FormRed,
            Window,
            WindowDialog,
            WindowEdit,
            WindowApplication,
            WindowGear,
            WindowNew,
            WindowPreferences,
            WindowSideBar,
            Information,
            Property,
            Database,
            User,
            UserGroup,
            UserWindows,
            Global,
            Table,
            View,
            Dictionary,
            Company,
            Printer,
            Connection,
            Debug,
            Import,
            Export,
            Find,
            Expression,
            Refresh,
            Delete,
            Close
        }

        // XML save file code ********************
        [XmlAttribute] public string code = "";
        /// <summary>
        /// Each construction draws a new Guid; deserialization then overwrites it with the stored
        /// one.
        /// </summary>
        [XmlAttribute] public Guid ID = System.Guid.NewGuid();
        [XmlAttribute] public bool enabled = true;
        [XmlAttribute] public bool visible = true;

        /// <summary>
        /// Written and read by the binary serializer, but never read by the code shown here.
        /// </summary>
        public HostEnvironment hostEnvironment;
        public Description description = new Description();
        public Description descriptionExt = new Description();
        public string comment = "";
        public string UrlAddress = "";
        /// <summary>
        /// Default makes GetIconKey return "Document".
        /// </summary>
        public Item.CustomIcon customIcon = Item.CustomIcon.Default;
        public string suppressCondition = "";
        /// <summary>
        /// onExecute is the event that TreeNodeSet validates: either its ID points at a process, or
        /// a URL is used instead.
        /// </summary>
        public ProcessEvents processEvents = new ProcessEvents();

        //Cache variables not to be serialized
        [XmlIgnore] public Module parent;

        /// <summary>
        /// ID, descriptions and processEvents come from the field initializers; parent stays null
        /// until Module.Sync or Module.CreateBlankTemplate sets it.
        /// </summary>
        public Item()
        {
        }

        public Item(string code, string comments, Module parent)
        {
            this.code = code;
            this.comment = comments;
            this.parent = parent;
        }

        //A fixed id number unique for class without using name just in case there are some Xml name space conflicts
        public const short fixedID = 370;

        /// <summary>
        /// Serialize the object
        /// </summary>
        /// <param name="w"></param>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // Twelve values, in an order that Deserialize reads back in exactly the same sequence;
            // reordering, adding or dropping one here without the same change there misreads every
            // later value. parent is deliberately left out of the stream.
            w.WriteObject(ID);
            w.WriteObject(code);
            w.WriteObject(description);
            w.WriteObject(descriptionExt);
            w.WriteObject(comment);
            w.WriteObject(UrlAddress);
            w.WriteObject(suppressCondition);
            w.WriteObject(hostEnvironment);
            w.WriteObject(customIcon);
            w.WriteObject(processEvents);
            w.WriteObject(enabled);
            w.WriteObject(visible);
        }

        /// <summary>
        /// Deserialize the object
        /// </summary>
        /// <param name="r"></param>
        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // Each read is cast to the type written at the same position; a mismatched stream
            // fails on the cast, and a null read into Guid or bool throws.
            ID = (Guid)r.ReadObject();
            code = (String)r.ReadObject();
            description = (Description)r.ReadObject();
            descriptionExt = (Description)r.ReadObject();
            comment = (String)r.ReadObject();
            UrlAddress = (String)r.ReadObject();
            suppressCondition = (String)r.ReadObject();
            hostEnvironment = (HostEnvironment)r.ReadObject();
            customIcon = (Item.CustomIcon)r.ReadObject();
            processEvents = (ProcessEvents)r.ReadObject();
            enabled = (bool)r.ReadObject();
            visible = (bool)r.ReadObject();
        }

        /// <summary>
        /// Maps the icon choice to an image-list key, and the keys do not always match the member
        /// names: Document gives "Document2", Document2 gives "Explorer", and None gives an empty
        /// key. Values outside the enum fall through to "Document".
        /// </summary>
        public string GetIconKey()
        {
            //Get Icon string Defined for enum
            try
            {
                // Default returns here, so the switch never reaches its own Default case.
                if (customIcon == Item.CustomIcon.Default)
                {
                    return "Document";
                }

                switch (customIcon)
                {
                    case Item.CustomIcon.Default:
                        return "Document";

                    case Item.CustomIcon.None:
                        return "";

                    case Item.CustomIcon.Document:
                        return "Document2";

                    case Item.CustomIcon.Document2:
                        return "Explorer";

                    case Item.CustomIcon.FormBlue:
                        return "Form_Blue";

                    case Item.CustomIcon.FormGreen:
                        return "Form_Green";

                    case Item.CustomIcon.FormYellow:
                        return "Form_Yellow";

                    case Item.CustomIcon.FormRed:
                        return "Form_Red";

                    case Item.CustomIcon.Window:
                        return "Window";

                    case Item.CustomIcon.WindowDialog:
                        return "Window_Dialog";

                    case Item.CustomIcon.WindowEdit:
                        return "Window_Edit";

                    case Item.CustomIcon.WindowApplication:
                        return "Window_Application";

                    case Item.CustomIcon.WindowGear:
                        return "Window_Gear";

                    case Item.CustomIcon.WindowNew:
                        return "Window_New";

                    case Item.CustomIcon.WindowPreferences:
                        return "Window_Preferences";

                    case Item.CustomIcon.WindowSideBar:
                        return "Window_Sidebar";

                    case Item.CustomIcon.Information:
                        return "Information";

                    case Item.CustomIcon.Property:
                        return "Property";

                    case Item.CustomIcon.Database:
                        return "Database";

                    case Item.CustomIcon.User:
                        return "User";

                    case Item.CustomIcon.UserWindows:
                        return "UserWindows";

                    case Item.CustomIcon.UserGroup:
                        return "UserGroup";

                    case Item.CustomIcon.Global:
                        return "Global";

                    case Item.CustomIcon.Table:
                        return "Table";

                    case Item.CustomIcon.View:
                        return "View";

                    case Item.CustomIcon.Dictionary:
                        return "Dictionary";

                    case Item.CustomIcon.Company:
                        return "Company";

                    case Item.CustomIcon.Printer:
                        return "Printer";

                    case Item.CustomIcon.Connection:
                        return "Connection";

                    case Item.CustomIcon.Debug:
                        return "Debug";

                    case Item.CustomIcon.Import:
                        return "Import";

                    case Item.CustomIcon.Export:
                        return "Export";

                    case Item.CustomIcon.Find:
                        return "Find";

                    case Item.CustomIcon.Expression:
                        return "Expression";

                    case Item.CustomIcon.Refresh:
                        return "Refresh";

                    case Item.CustomIcon.Delete:
                        return "Delete";

                    case Item.CustomIcon.Close:
                        return "Close";
                };
                //if not found
                return "Document";
            }
            catch
            {
                // Any exception yields the red form icon instead of an error.
                return "Form_Red";
            }
        }

        /// <summary>
        /// Fills a tree node with this item's label, icons, colour and Tag, then appends one
        /// warning suffix per problem found.
        /// </summary>
        public void TreeNodeSet(TreeNode node)
        {
            //Set node info from this object
            try
            {
                // The image key is taken once here and copied to SelectedImageKey below, so the
                // icon stays the same when the node is selected.
                node.ImageKey = GetIconKey();
                // Cached because it is tested twice: for the label format and for the
                // blank-description warning.
                string desc = description.getText();
                if (desc.Length == 0)
                    node.Text = code;
                else
                    node.Text = code + galrarix.Library.Glob.space + "/" + galrarix.Library.Glob.space + description.getText();

                // The base colour is set before the checks, so any warning's red replaces the
                // black or gray set here.
                if (enabled == true)
                    node.ForeColor = System.Drawing.Color.Black;
                else
                    node.ForeColor = System.Drawing.Color.Gray;

                node.SelectedImageKey = node.ImageKey;

                node.StateImageKey = "";

                // Tag lets tree handlers get back to this item from the node.
                node.Tag = this;

                // Warnings accumulate: with both code and description empty, the text ends in "
                // (Code is blank) (Description is blank)".
                if (code.Length == 0)
                {
                    node.ForeColor = System.Drawing.Color.Red;
                    node.Text = node.Text + " (Code is blank)";
                }

                if (desc.Length == 0)
                {
                    node.ForeColor = System.Drawing.Color.Red;
                    node.Text = node.Text + " (Description is blank)";
                }

                // A URL and an execute process cannot both be set; with a URL and no process, none
                // of the process checks below apply.
                if ((!(UrlAddress == null) && UrlAddress.Length > 0))
                {
                    if (processEvents.onExecute.ID.Equals(Guid.Empty) == false)
                    {
                        node.ForeColor = System.Drawing.Color.Red;
                        node.Text = node.Text + " (Can't have both a URL and Process set)";
                    }
                }
                else
                {
                    // ID set but no process resolved: Module._SyncEvent leaves processItem
                    // unresolved when the target is an include file, so the include files are
                    // searched for a match.
                    if ((!(processEvents.onExecute.ID.Equals(Guid.Empty)) && processEvents.onExecute.processItem == null))
                    {
                        bool found = false;
                        // This chain runs item → module → list → product, and it exists only after
                        // Module.Sync. If any link is null, found stays false and the link is
                        // reported as broken.
                        if (!(parent == null) && !(parent.parent == null) && !(parent.parent.parent == null))
                        {
                            foreach (Schema.Hierarchy.Node n in parent.parent.parent.includeFiles.hierarchy.GetFlatList())
                            {
                                if ((n.category == Schema.Hierarchy.Category.IncludeFile && !(n.includeFile.item == null) && n.includeFile.item.ID.Equals(processEvents.onExecute.ID)))
                                {
                                    found = true;
                                    break;
                                };
                            };
                        };

                        if (!found)
                        {
                            node.ForeColor = System.Drawing.Color.Red;
                            node.Text = node.Text + " (Broken Process File link)";
                        }
                    }
                    else
                    {
                        // Reached when the ID is empty or a process was resolved; an empty ID
                        // means no process was chosen, or _SyncEvent cleared an ID it could not
                        // resolve.
                        if (processEvents.onExecute.ID == Guid.Empty || processEvents.onExecute.processItem == null)
                        {
                            node.ForeColor = System.Drawing.Color.Red;
                            node.Text = node.Text + " (Execute Process not set)";
                        }
                        else
                        {
                            Schema.Process.Item p;
                            // A resolved process must still exist in the product's client-side
                            // process list, or the node is marked as deleted.
                            if (parent.parent.parent.processClientSide.FindID(processEvents.onExecute.processItem.ID, out p) == false)
                            {
                                node.ForeColor = System.Drawing.Color.Red;
                                node.Text = node.Text + " (Execute Process Deleted!)";
                            };
                        };
                    };
                };

            }
            catch (Exception e)
            {
                // Logs the type and method name with the message and does not rethrow, so the node
                // may be left partly filled.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, e.Message);
            };
        }
    }
}
