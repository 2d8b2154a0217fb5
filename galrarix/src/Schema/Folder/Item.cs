/*
 * Defines a folder entry that hangs under a product item and carries a code, a description, a
 * comment and visibility and lock flags. It can be stored as XML or through the fast binary
 * serializer, which uses a fixed type ID. It can also fill in a WinForms tree node. The binary
 * Serialize and Deserialize methods handle the same eight fields in the same order and must stay
 * matched. Neither serializer stores parent or processStatus, so an Item rebuilt from storage has
 * no parent until a caller sets one.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using System.Windows.Forms;

namespace galrarix.Schema.Folder
{
    [Serializable]
    [XmlType(Namespace = "Schema.Folder", TypeName = "FolderItem")]
    public class Item : Library.SerializeFast.INxSerializable
    {
        /// <summary>
        /// SerializeFastRegister passes this ID to Library.Serialize.Register to identify the type
        /// to the fast serializer.
        /// </summary>
        public const short fixedID = 4080;

        [XmlAttribute("cat")]
        public Category category;

        // =============
        // DATA SERIALIZE
        // =============
        [XmlAttribute("code")]
        public String code = "";
        /// <summary>
        /// Starts as a fresh Description, so the string-taking constructors can assign
        /// description.xntext without a null check.
        /// </summary>
        public Description description = new Description();     
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        public String comment = "";

        public String suppressCondition = "";
        /// <summary>
        /// TreeNodeSet reads this flag: true shows the node in black, false shows it in gray.
        /// </summary>
        public Boolean visible = true;

        [XmlIgnore]
        public ProcessStatus processStatus;
        
        public Boolean locked;

        #region ================ CONSTRUCTORS ================

        /// <summary>
        /// Kept out of XML and out of the binary stream, so it is only set by the constructors or
        /// by callers.
        /// </summary>
        [XmlIgnore]
        public Product.Item parent;
        
        public Item()
        {
        }

        public Item(Product.Item parent, String code, String description)
        {
            this.parent = parent;
            this.code = code;
            this.description.xntext = description;
        }

        /// <summary>
        /// Keeps the Description reference that is passed in and drops the default instance; the
        /// text is not copied.
        /// </summary>
        public Item(Product.Item parent, String code, Description description)
        {
            this.parent = parent;
            this.code = code;
            this.description = description;
        }


        public Item(Product.Item parent, String code, String description, String comment, Boolean locked)
        {
            this.parent = parent;
            this.code = code;
            this.description.xntext = description;
            this.comment = comment;
            this.locked = locked;
        }

        #endregion ================ END CONSTRUCTORS ================

        #region ================ SERIALIZERS ================


        /// <summary>
        /// Registers this type with Library.Serialize under fixedID.
        /// </summary>
        public static void SerializeFastRegister()
        {
            Library.Serialize.Register(typeof(Item), fixedID);
        }

        /// <summary>
        /// Fields are written positionally with no names. Adding, removing or reordering one here
        /// must be mirrored in Deserialize, or the casts there will receive the wrong values.
        /// </summary>
        void Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            // DO NOT CHANGE ORDER
            w.WriteObject(ID);                                 // 0
            w.WriteObject(category);
            w.WriteObject(code);
            w.WriteObject(description);
            w.WriteObject(comment);
            w.WriteObject(suppressCondition);
            w.WriteObject(visible);
            w.WriteObject(locked);

        }

        /// <summary>
        /// Reads back in exactly the Serialize order. Each cast expects the runtime type that was
        /// written, for example a Boolean for visible.
        /// </summary>
        void Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)

        {
            ID = (Guid)r.ReadObject();                           // 0
            category = (Category)r.ReadObject();
            code = (String)r.ReadObject();
            description = (Description)r.ReadObject();
            comment = (String)r.ReadObject();
            suppressCondition = (string)r.ReadObject();
            visible = (Boolean)r.ReadObject();
            locked = (Boolean)r.ReadObject();

        }

        #endregion ================ END SERIALIZERS ================

        public void TreeNodeSet(TreeNode node)             
        {
            try
            {
                node.Text = description.getText();

                // Color note, gray = hidden

                if (visible)
                    node.ForeColor = System.Drawing.Color.Black;
                else
                    node.ForeColor = System.Drawing.Color.Gray;

                // The closed-folder image serves as both the normal and the selected image, and
                // the open-folder image is the state image.
                node.ImageKey = "FolderClosed";
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = "FolderOpen";
                // Tag points back to this Item, so code that handles the node can reach its data.
                node.Tag = this;

            }
            catch (Exception ex)
            {
                // Any exception is reported through Debug.Log.ShowError with the type and method
                // name and is not rethrown. The node may be left partly updated.
                Debug.Log.ShowError(typeof(Item).FullName + "." +
                              System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

    }
}
