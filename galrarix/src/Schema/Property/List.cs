/*
 * Holds the ordered property items of a product item and guards most reads and writes with a
 * private lock object. Items are found by code, ID or property-grid description through linear
 * scans that stop at the first match. The list persists two ways: as XML through
 * Serialize.XmlFileWrite and XmlFileRead in a "_properties.xml" file, or as binary through
 * INxSerializable, whose Deserialize must read fields in the same order Serialize writes them.
 * Neither path stores the parent links, so after loading, Sync has to be called to reattach the
 * product parent and each item's back-reference.
 */
using galrarix.Debug;
using galrarix.Library;
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using galrarix.Schema.Product;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Schema.Property
{
    [Serializable]
    [XmlType(Namespace = "Schema.Property", TypeName = "PropertyList")]
    public class List : INxSerializable
    {
        [XmlIgnore]
        public Product.Item parent;

        [XmlIgnore]
        public object tag;

        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlElement("PropertyItem")]
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Excluded from XML but written by the binary serializer, so only a binary round trip
        /// keeps this and the group.
        /// </summary>
        [XmlIgnore]
        public string propertyGridTitle = "";

        [XmlIgnore]
        public string propertyGridGroup = "";

        /// <summary>
        /// The list registers under this value and Item under the next one (529).
        /// </summary>
        public const short fixedID = 528;

        /// <summary>
        /// Private, so XmlSerializer does not write it.
        /// </summary>
        private object lockThis = new object();

        [XmlIgnore]
        public Item this[int index]
        {
            get
            {
                return this.items[index];
            }
            set
            {
                this.items[index] = value;
            }
        }

        public List() { }
        public List(Product.Item parent)
        {
            this.parent = parent;
        }

        public static void SerializeFastRegister()
        {
            // These registrations give the binary serializer the type mapping it needs to write
            // and read these two types.
            Serialize.Register(typeof(List), fixedID);
            Serialize.Register(typeof(Item), fixedID + 1);
        }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The write order is ID, count, each item, title, group. For two items that is ID, 2,
            // item0, item1, title, group, and Deserialize reads in that same order.
            w.WriteObject(this.ID);

            w.WriteObject(this.items.Count);
            for (int c = 0; c < items.Count; c++)
            {
                w.WriteObject(items[c]);
            }

            w.WriteObject(this.propertyGridTitle);
            w.WriteObject(this.propertyGridGroup);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.ID = (Guid)r.ReadObject();

            int count = (int)r.ReadObject();
            // A new list replaces the old one, so nothing earlier is kept or appended to.
            this.items = new List<Item>();
            for (int c = 0; c < count; c++)
            {
                this.items.Add((Item)r.ReadObject());
            }

            this.propertyGridTitle = (string)r.ReadObject();
            this.propertyGridGroup = (string)r.ReadObject();

            // A fresh lock object is assigned so the instance has one whatever way it was created.
            this.lockThis = new object();
        }

        public void Sync(Product.Item parent)
        {
            // None of this runs under the lock. Items get this list as parent, and their
            // descriptions get the product item.
            this.parent = parent;

            for (int c = 0; c < this.items.Count; c++)
            {
                this.items[c].parent = this;

                if (this.items[c].description != null)
                {
                    this.items[c].description.Sync(parent);
                }
            }
        }

        public void Add(Item xitem)
        {
            lock (this.lockThis)
            {
                // The back-reference is set before insertion. Duplicate codes are not checked.
                xitem.parent = this;
                this.items.Add(xitem);
            }
        }

        public void Remove(Item xitem)
        {
            lock (this.lockThis)
            {
                // Only the first matching item is removed, and whether one was found is not
                // reported.
                this.items.Remove(xitem);
            }
        }

        public void Clear()
        {
            lock (this.lockThis)
            {
                this.items.Clear();
            }
        }

        public bool Update(Item xitem)
        {
            lock (this.lockThis)
            {
                // Replaces the first item whose code matches exactly, case-sensitively; the new
                // item's parent is left as the caller set it.
                for (int c = 0; c < this.items.Count; c++)
                {
                    if (this.items[c].code.Equals(xitem.code))
                    {
                        this.items[c] = xitem;
                        return true;
                    }
                }

                return false;
            }
        }

        public bool Update(string code, object value)
        {
            lock (this.lockThis)
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    // Only the value changes; the matched item itself stays in place.
                    if (this.items[c].code.Equals(code))
                    {
                        this.items[c].value = value;
                        return true;
                    }
                }

                return false;
            }
        }

        public object FindValue(string code, object DefaultValuesIfNotFound)
        {
            lock (this.lockThis)
            {
                // If a matching item holds a null value, that null is returned, not the default.
                // For example, FindValue("Width", 100) with no "Width" item returns 100.
                for (int c = 0; c < this.items.Count; c++)
                {
                    if (this.items[c].code.Equals(code))
                    {
                        return this.items[c].value;
                    }
                }
                if (DefaultValuesIfNotFound != null)
                {
                    return DefaultValuesIfNotFound;
                }

                return null;
            }
        }

        public bool FindID(Guid ID, out Item xitem)
        {
            lock (this.lockThis)
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    if (this.items[c].ID.Equals(ID))
                    {
                        xitem = this.items[c];
                        return true;
                    }
                }

                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public bool FindCode(string code)
        {
            // Reports only whether some item has exactly this code, case-sensitively.
            lock (this.lockThis)
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    if (this.items[c].code.Equals(code))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public bool FindCode(string code, out Item xitem)
        {
            lock (this.lockThis)
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    if (this.items[c].code.Equals(code))
                    {
                        xitem = this.items[c];
                        return true;
                    }
                }

                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public bool FindDescriptionPropertyGrid(string code, Localization localization, out Item xitem)
        {
            lock (this.lockThis)
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    // The first pass compares the raw grid description exactly and
                    // case-sensitively.
                    if (this.items[c].descriptionPropertyGrid.Equals(code))
                    {
                        xitem = this.items[c];
                        return true;
                    }
                }

                // The second pass runs only when a non-empty language code is set, and compares
                // the localized text ignoring case.
                if (localization != null && localization._languageCode != null && localization._languageCode.Length > 0)
                {
                    for (int c = 0; c < this.items.Count; c++)
                    {
                        if (this.items[c].DescriptionPropertyGridGet(localization).Equals(code, StringComparison.OrdinalIgnoreCase))
                        {
                            xitem = this.items[c];
                            return true;
                        }
                    }
                }

                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public string CreateUniqueCode(string prefix)
        {
            lock (this.lockThis)
            {
                string code = "";
                // Tries the prefix plus a four-digit number from 0001 to 3999. With prefix "P" and
                // P0001 and P0002 taken, this returns "P0003".
                for (int i = 1; i < 4000; i++)
                {
                    code = prefix + string.Format("{0:0000}", i);

                    bool lookFound = false;
                    for (int c = 0; c < this.items.Count; c++)
                    {
                        if (this.items[c].code.Equals(code))
                        {
                            lookFound = true;
                            break;
                        }
                    }

                    if (!lookFound)
                    {
                        return code;
                    }
                }

                // If all 3999 codes are taken, the result is a Guid string with no prefix.
                code = Guid.NewGuid().ToString();
                return code;
            }
        }

        /// <summary>
        /// NOT LOCKED
        /// </summary>
        public string folderName(string directory)
        {
            // The directory is passed by ref and the adjusted string is returned. fileName and the
            // two-argument serializers append file names directly to this result.
            Library.Files.FolderGroomWithSlash(ref directory);
            return directory;
        }

        /// <summary>
        /// NOT LOCKED
        /// </summary>
        public string fileName(string directory)
        {
            // The default file name is the groomed folder followed by "_properties.xml".
            return folderName(directory) + "_properties.xml";
        }

        public void SerializeWrite(string directory)
        {
            SerializeWrite(directory, null);
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public void SerializeWrite(string directory, string fileName)
        {
            try
            {
                lock (this.lockThis)
                {
                    // The folder is ensured before writing, so a missing directory does not stop
                    // the write.
                    Files.FolderEnsureExists(folderName(directory), false);

                    if (fileName == null)
                    {
                        // The XML holds only ID and items, because parent, tag and the grid
                        // strings are XmlIgnore.
                        Serialize.XmlFileWrite(this.fileName(directory), this);
                    }
                    else
                    {
                        Serialize.XmlFileWrite(folderName(directory) + fileName, this);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, so the caller cannot tell whether the file was
                // written.
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
            }
        }

        public List SerializeRead(string directory)
        {
            return SerializeRead(directory, null);
        }

        /// <summary>
        /// LOCK
        /// </summary>
        public List SerializeRead(string directory, string fileName)
        {
            try
            {
                lock (this.lockThis)
                {
                    if (fileName == null)
                    {
                        // A new List is returned rather than filling this one, and its parent
                        // links are unset until Sync is called.
                        return (List)Serialize.XmlFileRead(this.fileName(directory), this.GetType());
                    }
                    else
                    {
                        return (List)Serialize.XmlFileRead(folderName(directory) + fileName, this.GetType());
                    }
                }
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                // A failed read yields null, so callers must check the result before use.
                return null;
            }
        }
    }
}
