/*
 * Holds one user's settings for one product: identity GUIDs, the sub-code, the user name, a
 * password kept only in encrypted form, a permission flag string, limits and a property list.
 * Items persist either through XML attributes and elements or through the hand-written binary
 * Serialize and Deserialize pair, which must read fields in exactly the order they are written.
 * SyncProperties rebuilds the property list from the product's current properties and keeps the
 * user's values. CrcCalculate hashes identity, permission, password and property data, and
 * CrcIsValid compares that hash with the stored crc. The TreeNodeSet overloads color a tree node
 * from the accessGranted and disabled flags.
 */
namespace galrarix.Server.ProductSettings
{
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Server.ProductSettings", TypeName = "ProductSettingsItem")]
    public class Item : System.IComparable<Item>,galrarix.Library.SerializeFast.INxSerializable
    {
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid ID = System.Guid.NewGuid();
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid parentID = System.Guid.Empty;
        [System.Xml.Serialization.XmlAttribute]
        public System.Guid productID = System.Guid.Empty;
        [System.Xml.Serialization.XmlAttribute]
        public string codeSub = "";
        [System.Xml.Serialization.XmlAttribute]
        public Category category;

        /// <summary>
        /// Has no XmlAttribute, so XML writes it as a child element rather than an attribute.
        /// </summary>
        public string userName = "";
        [System.Xml.Serialization.XmlIgnore]
        public bool userNameIsValid = true;
        [System.Xml.Serialization.XmlIgnore]
        public bool userNameCheckDone = false;
        /// <summary>
        /// Holds the encrypted password text written by the password setter; it is the only
        /// persisted form of the password.
        /// </summary>
        public string bufferRaw = "";

        public string otherAttributes = "";
        /// <summary>
        /// Defaults to five entries, but the binary format stores the length, so a deserialized
        /// item can hold any count.
        /// </summary>
        public int[] transactionLimit = new int[5];
        public System.DateTime lastModifiedBuild;
        public System.DateTime lastModified;

        public bool accessGranted = true;
        public string appPermissionsRaw = "";

        /// <summary>
        /// Not in XML or in the binary stream, so a reloaded item always starts as not disabled.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool disabled = false;
        [System.Xml.Serialization.XmlIgnore]
        public galrarix.Schema.ProcessStatus processStatus;

        public string crc = "";
        public galrarix.Schema.Property.List property = new galrarix.Schema.Property.List(null);

        /// <summary>
        /// Runtime-only sort key used by CompareTo; -1 until the caller assigns one.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int productIndex = -1;

        /// <summary>
        /// Used by the XML serializer and binary deserializer; leaves bufferRaw and
        /// appPermissionsRaw empty until data is read.
        /// </summary>
        public Item()
        {

        }
        public Item(Category category)
        {
            this.category = category;
            // Assigning through the property encrypts an empty password into bufferRaw, so the
            // getter can decrypt it later.
            this.password = "";
            this.lastModified = System.DateTime.UtcNow;
            this.lastModifiedBuild = System.Convert.ToDateTime("#1900/01/01#");
            // Runs after the fields are set, so a fresh item gets the 120-character default
            // permission string.
            this._AppPermissionCreateDefaults();
        }
        public Item(Category category,System.Guid parentID,galrarix.Schema.Product.Item productItem)
        {
            this.category = category;
            this.parentID = parentID;
            this.productID = productItem.ID;
            this.codeSub = productItem.codeSub;
            this.password = "";
            this.lastModified = System.DateTime.UtcNow;
            this.lastModifiedBuild = System.Convert.ToDateTime("#1900/01/01#");
            this._AppPermissionCreateDefaults();
            // Links the property list to its product, so the list has a parent before any sync.
            this.property.parent = productItem;
        }
        [System.Xml.Serialization.XmlIgnore]
        public string password
        {
            get
            {
                try
                {
                    return galrarix.Library.Data.DecryptTripleDES(this.ID.ToString(), bufferRaw);
                }
                catch(System.Exception ee)
                {
                    // On a decryption failure, overwrites bufferRaw before throwing, so the old
                    // encrypted text is lost.
                    this.bufferRaw = galrarix.Library.Data.EncryptTripleDES("P" + this.ID.ToString(), "");
                    throw new System.Exception("Invalid encryption data found on user mapping password '" + this.userName + "'\r\nProduct ID=" + this.productID.ToString() + "\r\n" + ee.Message);
                }
            }
            set
            {
                this.bufferRaw = galrarix.Library.Data.EncryptTripleDES(this.ID.ToString(),value);
            }
        }

        #region Custom Serialization
        public const short fixedID = 1041;

        /// <summary>
        /// Field order here is the wire format; Deserialize reads values back by position, so any
        /// change must be made in both methods.
        /// </summary>
        void galrarix.Library.SerializeFast.INxSerializable.Serialize(galrarix.Library.SerializeFast.IO.INxBinaryWriter w)
        {
            w.WriteObject(this.ID);
            w.WriteObject(this.parentID);
            w.WriteObject(this.productID);
            w.WriteObject(this.codeSub);
            w.WriteObject(this.category);
            w.WriteObject(this.userName);
            w.WriteObject(this.bufferRaw);
            w.WriteObject(this.otherAttributes);
            // The array length goes out first so Deserialize can size the array before reading the
            // entries.
            w.WriteObject(this.transactionLimit.Length);
            for (int f = 0; f < this.transactionLimit.Length; f++)
            {
                w.WriteObject(this.transactionLimit[f]);
            }
            w.WriteObject(this.lastModifiedBuild);
            w.WriteObject(this.lastModified);
            w.WriteObject(this.accessGranted);
            w.WriteObject(this.appPermissionsRaw);
            w.WriteObject(this.crc);
            w.WriteObject(this.property);
        }
        void galrarix.Library.SerializeFast.INxSerializable.Deserialize(galrarix.Library.SerializeFast.IO.INxBinaryReader r)
        {
            // Each cast must match the type written at the same position, or it throws an
            // InvalidCastException.
            this.ID = (System.Guid)r.ReadObject();
            this.parentID = (System.Guid)r.ReadObject();
            this.productID = (System.Guid)r.ReadObject();
            this.codeSub = (string)r.ReadObject();
            this.category = (Category)r.ReadObject();
            this.userName = (string)r.ReadObject();
            this.bufferRaw =(string) r.ReadObject();
            this.otherAttributes = (string)r.ReadObject();
            // Allocates from the stored length, e.g. a stored 5 gives a five-entry array filled by
            // the next five reads.
            this.transactionLimit = new int[(int)r.ReadObject()];
            for (int f = 0; f < this.transactionLimit.Length; f++)
            {
                this.transactionLimit[f] = (int)r.ReadObject();
            }
            this.lastModifiedBuild = (System.DateTime)r.ReadObject();
            this.lastModified = (System.DateTime)r.ReadObject();
            this.accessGranted = (bool)r.ReadObject();
            this.appPermissionsRaw = (string)r.ReadObject();
            this.crc = (string)r.ReadObject();
            this.property = (galrarix.Schema.Property.List)r.ReadObject();
        }
        #endregion

        /// <summary>
        /// Returns true when the stored crc equals a hash recomputed from the current fields and
        /// the XML of the property list.
        /// </summary>
        public bool CrcIsValid()
        {
            

            // With the global check switched off, every item passes.
            if (!App.crcCheck)
            {
                return true;
            }
            // The property list is turned into XML text so the hash covers its contents; the code
            // that writes crc must build the same text.
            string propertyBuffer = galrarix.Library.Serialize.XmlStringWrite(this.property);
            
            if (this.crc.Equals(this.CrcCalculate(propertyBuffer)))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Hashes, in order, ID, parentID, productID, userName, appPermissionsRaw, bufferRaw,
        /// otherAttributes and the given property text; changing any of them changes the result.
        /// </summary>
        public string CrcCalculate(string productPropertyBuffer)
        {
            string line = this.ID.ToString() + this.parentID.ToString() + this.productID.ToString() + this.userName.ToString() + this.appPermissionsRaw + this.bufferRaw + this.otherAttributes + productPropertyBuffer;
            // Adds "1" only when access is granted, so flipping that flag alone changes the hash.
            if (this.accessGranted)
            {
                line += "1";
            }
            return galrarix.Library.Data.HashSHA1(line);
        }
        /// <summary>
        /// Sets the flag at position category minus one, so category 1 maps to the first character;
        /// an index past the string's end throws.
        /// </summary>
        public bool AppPermissions(galrarix.Types.Product.PermissionsCat category,bool setValue)
        {
            int index = (int)category - 1;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(this.appPermissionsRaw);
            if(setValue)
            {
                sb[index] = '1';
            }
            else
            {
                sb[index] = '0';
            }
            this.appPermissionsRaw = sb.ToString();
            return setValue;
        }
        /// <summary>
        /// Same as the category overload with a plain one-based index, e.g. index 3 writes
        /// character 3, which is string index 2.
        /// </summary>
        public bool AppPermissions(int index, bool setValue)
        {
            int index_ = index - 1;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(this.appPermissionsRaw);
            if (setValue)
            {
                sb[index_] = '1';
            }
            else
            {
                sb[index_] = '0';
            }
            this.appPermissionsRaw = sb.ToString();
            return setValue;
        }
        /// <summary>
        /// Reads a one-based flag; a category beyond the string's length counts as not granted
        /// rather than throwing.
        /// </summary>
        public bool AppPermissions(galrarix.Types.Product.PermissionsCat category)
        {
            if((int)category > this.appPermissionsRaw.Length)
            {
                return false;
            }
            if(this.appPermissionsRaw.Substring((int)category-1,1).Equals("1"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// With the default string, index 90 returns true, 91 returns false, and 121 returns false
        /// from the length check.
        /// </summary>
        public bool AppPermissions(int index)
        {
            if (index > this.appPermissionsRaw.Length)
            {
                return false;
            }
            if (this.appPermissionsRaw.Substring(index-1, 1).Equals("1"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }


        #region private

        /// <summary>
        /// Keeps an existing string only if it is exactly 120 characters; any other length is
        /// replaced by the defaults.
        /// </summary>
        private void _AppPermissionCreateDefaults()
        {
            if (this.appPermissionsRaw.Length == 120)
            {
                return;
            }
            else
            {
                this.appPermissionsRaw = "";
            }
            System.Text.StringBuilder sb = new System.Text.StringBuilder(125);
            // Builds 120 flags: positions 1 to 90 are granted ('1') and 91 to 120 are denied
            // ('0').
            for (int i = 0; i < 120; i++)
            {
                if (i < 90)
                {
                    sb.Append("1");
                }
                else
                {
                    sb.Append("0");
                }
            }
            this.appPermissionsRaw = sb.ToString();
        }
        #endregion




        /// <summary>
        /// Returns true only when the property list was rebuilt and lastModifiedBuild updated;
        /// false means a mismatch, nothing to do, or a logged error.
        /// </summary>
        public bool SyncProperties(galrarix.Schema.Product.Item productItem, galrarix.Schema.Property.List productProperties)
        {
            try
            {
                // Refuses to sync against a product with a different ID or sub-code.
                if (!this.productID.Equals(productItem.ID) || !this.codeSub.Equals(productItem.codeSub))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "Product ID,SubCode does not match!!");
                    return false;
                }
                // Skips the rebuild when the product build time equals the last synced build and
                // the property counts agree.
                if (galrarix.Library.Data.DateTimCompareTo(productItem.version.lastModified, this.lastModifiedBuild) == 0 && productProperties != null && productProperties.items.Count == this.property.items.Count)
                {
                    return false;
                }

                if (productProperties == null)
                {
                    // A null list is replaced by a new list for the product, so the loop below
                    // always has a list to clone.
                    productProperties = new galrarix.Schema.Property.List(productItem);
                }
                //make a clone
                galrarix.Schema.Property.List pl = (galrarix.Schema.Property.List)galrarix.Library.Serialize.XmlStringRead(galrarix.Library.Serialize.XmlStringWrite(productProperties), productProperties.GetType());
                for (int i = 0; i < pl.items.Count; i++)
                {
                    bool found = false;
                    for (int b = 0; b < this.property.items.Count; b++)
                    {
                        // A value is kept only when both the ID and the data type match; a
                        // property whose type changed falls back to its default.
                        if (pl.items[i].ID.Equals(this.property.items[b].ID) && pl.items[i].dataType == this.property.items[b].dataType)
                        {
                            found = true;
                            pl.items[i].value = this.property.items[b].value;
                            break;
                        }
                    }
                    if (!found)
                    {
                        pl.items[i].value = pl.items[i].valueDefault;
                    }
                }
                //keep restricTables, so user restrictions are kept
                galrarix.Schema.Property.Item restrictTables;
                galrarix.Schema.Property.Item restrictTablesClone;
                // Copies the user's _restrictTables entry across only when the product list lacks
                // one, so the product's own entry wins.
                if (!pl.FindCode("_restrictTables", out restrictTablesClone) && this.property.FindCode("_restrictTables", out restrictTables))
                {
                    pl.Add(restrictTables);
                }
                this.property = pl;
                // Records the build just synced; the early-exit check above compares against this
                // value.
                this.lastModifiedBuild = productItem.version.lastModified;
                return true;
            }
            catch (System.Exception ee)
            {

                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
                return false;
            }
        }
        /// <summary>
        /// Global-category items return at once and leave the node's color unchanged.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node)
        {
            try
            {
                if(this.category==Category.Global)
                {
                    return;
                }
                if (!this.accessGranted)
                {
                    node.ForeColor = System.Drawing.Color.Gray;
                }
                else
                {
                    node.ForeColor = System.Drawing.Color.Black;
                }
                // Checked after the access color, so disabled (red) overrides gray or black.
                if (this.disabled)
                {
                    node.ForeColor = System.Drawing.Color.Red;
                }


            }
            catch (System.Exception ee)
            {

                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
            }

        }
        /// <summary>
        /// Unlike the other overload, this one also colors Global items, then sets text, the same
        /// icon key for all three image slots, and the tag.
        /// </summary>
        public void TreeNodeSet(System.Windows.Forms.TreeNode node, string description, string iconKey, DetailsEdit tag)
        {
            try
            {
                if (!this.accessGranted)
                {
                    node.ForeColor = System.Drawing.Color.Gray;
                }
                else
                {
                    node.ForeColor = System.Drawing.Color.Black;
                }

                if (this.disabled)
                {
                    node.ForeColor = System.Drawing.Color.Red;
                }
                node.Text = description;
                node.ImageKey = iconKey;
                node.SelectedImageKey = node.ImageKey;
                node.StateImageKey = node.ImageKey;
                node.Tag = tag;
            }
            catch (System.Exception ee)
            {

                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ee.Message);
            }

        }

        /// <summary>
        /// Orders by productIndex only, so items with equal indexes compare as equal.
        /// </summary>
        public int CompareTo(Item other)
        {
            return this.productIndex.CompareTo(other.productIndex);
        }

        /// <summary>
        /// Shallow copy: the clone shares the transactionLimit array and the property list with the
        /// original.
        /// </summary>
        public Item Clone()
        {
            return (Item)this.MemberwiseClone();
        }
    }
}
