/*
 * Holds an ordered list of product Items, with lookups over it, conversion to a list of product
 * types, and both XML and registered binary serialization. The binary Serialize writes the ID, the
 * item count and then each item, and Deserialize reads them back in that same order. Code lookups
 * first test each item's comma-separated redirect code list without regard to case, then its own
 * code, and return the first match in list order. The Transfer methods convert each qualifying
 * item and collect the results; on an exception they log it and return false.
 */
namespace galrarix.Schema.Product
{
    using galrarix.Debug;
    using galrarix.Library;
    using galrarix.Library.SerializeFast;
    using galrarix.Library.SerializeFast.IO;
    using galrarix.Types;
    using galrarix.Types.Product;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(Namespace = "Schema.Product", TypeName = "ProductList")]
    public class List : galrarix.Library.SerializeFast.INxSerializable
    {
        /// <summary>
        /// Binary type ID for this class; the related types registered with it use the numbers that
        /// follow.
        /// </summary>
        public const short fixedID = 3840;

        [XmlAttribute]
        public Guid ID = Guid.NewGuid();

        [XmlElement(ElementName = "ProductItem")]
        public List<Item> items = new List<Item>();

        [XmlIgnore]
        public Item this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        /// <summary>
        /// Pairs each type with a short ID for the binary serializer; data can only be read back
        /// correctly if the same pairings are registered when reading as when writing.
        /// </summary>
        public static void SerializeFastRegister()
        {
            Serialize.Register(typeof(List), List.fixedID);
            Serialize.Register(typeof(Item), (short)3841);
            Serialize.Register(typeof(ProcessEvents), (short)3842);
            Serialize.Register(typeof(Details), (short)3843);
            Serialize.Register(typeof(Properties), (short)3844);
            Serialize.Register(typeof(SuperField), (short)3847);
        }

        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            // The write order here is ID, count, items; Deserialize has to read in exactly this
            // order.
            w.WriteObject(this.ID);

            w.WriteObject(this.items.Count);
            for (int c = 0; c < this.items.Count; c++)
                w.WriteObject(this.items[c]);
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            this.ID = (System.Guid)r.ReadObject();

            int itemsCount = (int)r.ReadObject();
            // The list is replaced rather than appended to, so any items held before reading are
            // dropped.
            this.items = new List<Item>();
            for (int c = 0; c < itemsCount; c++)
                this.items.Add((Item)r.ReadObject());
        }

        public void Add(Item xitem)
        {
            this.items.Add(xitem);
        }

        public void Remove(Item xitem)
        {
            // List<T>.Remove drops only the first equal entry and does nothing if the item is
            // absent.
            this.items.Remove(xitem);
        }

        /// <summary>
        /// Linear scan that returns the first item with this ID; xitem is null when the result is
        /// false.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            foreach (Item item in this.items)
            {
                if (item.ID.Equals(ID))
                {
                    xitem = item;
                    return true;
                }
            }

            xitem = null;

            return false;
        }

        public bool FindMountID(Guid ID, out Item xitem)
        {
            foreach (Item item in this.items)
            {
                if (item.mountID.Equals(ID))
                {
                    xitem = item;
                    return true;
                }
            }

            xitem = null;

            return false;
        }

        public bool FindCode(string code)
        {
            foreach (Item item in this.items)
            {
                // Wrapping both sides in commas matches whole entries only: redirect "ab,CD"
                // becomes ",AB,CD,", so code "cd" matches as ",CD,", while "C" does not match
                // ",C,". The compare on item.code that follows is case-sensitive.
                if (("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + code.ToUpper() + ","))
                    return true;
                if (item.code.Equals(code))
                    return true;
            }

            return false;
        }

        public bool FindCode(string code, out Item xitem)
        {
            foreach (Item item in this.items)
            {
                // The redirect test is skipped for items with no template or an empty redirect
                // list.
                if (item.connectionTemplate != null && item.connectionTemplate.redirectProductCode.Length > 0 && ("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + code.ToUpper() + ","))
                {
                    xitem = item;
                    return true;
                }

                if (item.code.Equals(code))
                {
                    xitem = item;
                    return true;
                }
            }

            xitem = null;

            return false;
        }

        /// <summary>
        /// Same as FindCode, but the item's own value compared is codeUnique instead of code.
        /// </summary>
        public bool FindCodeUnique(string codeUnique)
        {
            foreach (Item item in this.items)
            {
                if (item.connectionTemplate != null && item.connectionTemplate.redirectProductCode.Length > 0 && ("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + codeUnique.ToUpper() + ","))
                    return true;
                if (item.codeUnique.Equals(codeUnique))
                    return true;
            }

            return false;
        }

        public bool FindCodeUnique(string codeUnique, out Item xitem)
        {
            foreach (Item item in this.items)
            {
                if (item.connectionTemplate != null && item.connectionTemplate.redirectProductCode.Length > 0 && ("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + codeUnique.ToUpper() + ","))
                {
                    xitem = item;
                    return true;
                }

                if (item.codeUnique.Equals(codeUnique))
                {
                    xitem = item;
                    return true;
                }
            }

            xitem = null;

            return false;
        }

        /// <summary>
        /// Takes two passes: first the full codeUnique against redirect lists and codeUnique,
        /// ignoring case; then, if that finds nothing, the prefix before the first underscore
        /// against redirect lists and the plain code.
        /// </summary>
        public bool FindCodeFuzzy(string codeUnique, out Item xitem)
        {
            foreach (Item item in this.items)
            {
                if (item.connectionTemplate != null && item.connectionTemplate.redirectProductCode.Length > 0 && ("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + codeUnique.ToUpper() + ","))
                {
                    xitem = item;
                    return true;
                }

                if (item.codeUnique.Equals(codeUnique, StringComparison.CurrentCultureIgnoreCase))
                {
                    xitem = item;
                    return true;
                }
            }

            if (codeUnique.Contains("_"))
            {
                // For "ABC_2", IndexOf gives 3, so Strings.MidZ is asked for 3 characters from
                // index 0.
                codeUnique = Strings.MidZ(codeUnique, 0, codeUnique.IndexOf("_"));
                foreach (Item item in this.items)
                {
                    if (item.connectionTemplate != null && item.connectionTemplate.redirectProductCode.Length > 0 && ("," + item.connectionTemplate.redirectProductCode + ",").ToUpper().Contains("," + codeUnique.ToUpper() + ","))
                    {
                        xitem = item;
                        return true;
                    }

                    if (item.code.Equals(codeUnique, StringComparison.CurrentCultureIgnoreCase))
                    {
                        xitem = item;
                        return true;
                    }
                }
            }

            xitem = null;

            return false;
        }

        /// <summary>
        /// Returns the first item whose IsSystem() is true, or null if there is none.
        /// </summary>
        public Item GetSystem()
        {
            for (int c = 0; c < this.items.Count; c++)
                if (this.items[c].IsSystem())
                    return this.items[c];

            return null;
        }

        public Boolean TransferSiteSetup(galrarix.Core core, Guid userSessionID, out galrarix.Types.Product.List productTypeList, Boolean connectedOnly)
        {
            productTypeList = new galrarix.Types.Product.List();

            try
            {
                for (int c = 0; c < this.items.Count; c++)
                {
                    Item xitem = this.items[c];
                    // Since the test is enabled || connectedOnly, passing connectedOnly as true
                    // includes every item, disabled ones too.
                    if (xitem.connectionTemplate.enabled || connectedOnly)
                    {
                        xitem.Transfer(userSessionID, null, false, out galrarix.Types.Product.Item productType);
                        // productIndex records the position in this list, so indices skip over
                        // items that were left out.
                        productType.productIndex = c;
                        var f5 = productType.code;
                        var f6 = productType.licence.productCode;
                        productTypeList.Add(productType);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // If an item fails partway through, productTypeList keeps the items converted
                // before it, and the method returns false.
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public Boolean Transfer(Guid userSessionID, out galrarix.Types.Product.List productTypeList, Boolean connectedOnly)
        {
            productTypeList = new galrarix.Types.Product.List();

            try
            {
                for (int c = 0; c < this.items.Count; c++)
                    if (!this.items[c].code.Equals("MQSYSDM"))
                        if (this.items[c].connectionTemplate.enabled || connectedOnly)
                        {
                            this.items[c].Transfer(userSessionID, null, false, out galrarix.Types.Product.Item productType);
                            productTypeList.Add(productType);
                        }
                return true;
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        public void SerializeWrite(String filename)
        {
            // The file layout comes from the XmlType, XmlAttribute and XmlElement attributes on
            // this class.
            Serialize.XmlFileWrite(filename, this);
        }

        public void SerializeRead(String filename)
        {
        }
    }
}
