/*
 * Serializable list of product items with index access, add, remove, and a lookup by product code
 * that prefers unique codes over base codes.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Types.Product
{
    [XmlType(Namespace = "Types.Product", TypeName = "ProductList")]
    [Serializable()]
    public class List
    {
        /// <summary>
        /// Each item is written as a ProductItem element directly inside the list element.
        /// </summary>
        [XmlElement("ProductItem")] public List<Item> items = new List<Item>();

        public List()
        {
        }

        [XmlIgnore()]
        public Item this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }

        public bool Find(string productCode)
        {
            Item item;
            return Find(productCode, out item);
        }

        /// <summary>
        /// Searches in two passes, so any codeUnique match wins before any code match. Searching
        /// SALES finds the item whose unique code is SALES even when an item with base code SALES
        /// and unique code SALES_EU comes first. Matching ignores case, and xitem is null when
        /// nothing matches.
        /// </summary>
        public bool Find(string productCode, out Item xitem)
        {
            xitem = null;

            foreach (var item in items)
            {
                if (item.codeUnique.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    xitem = item;
                    return true;
                }
            }

            foreach (var item in items)
            {
                if (item.code.Equals(productCode, StringComparison.InvariantCultureIgnoreCase))
                {
                    xitem = item;
                    return true;
                }
            }

            return false;
        }

        public void Add(Item xitem)
        {
            items.Add(xitem);
        }

        public void Remove(Item xitem)
        {
            items.Remove(xitem);
        }
    }
}
