/*
 * Records one metadata product in the client settings: the loaded product, its source file name
 * and last-write time, and its connection templates. It also carries a process action that the
 * loader sets on each run. Sorting puts system products first, then orders by description and
 * unique code.
 */
using System;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace galrarix.Client.Settings.Metadata
{
    [Serializable, XmlType(Namespace = "Schema.Client", TypeName = "ClientSettingsProductItem")]
    public class ProductItem : IComparable<ProductItem>
    {
        public ProductItem() { }

        /// <summary>
        /// Not serialized, so it is None after a read and is set again on every load.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public ProcessAction processAction;
        public DateTime metaDataFileLastModifiedDateTime;
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        public galrarix.Schema.Product.Item product = new galrarix.Schema.Product.Item();
        public Boolean visible = true;
        public String metaDataFileName = "";
        public galrarix.Connection.Template.List connectionTemplate = new galrarix.Connection.Template.List();

        public bool IsHidden()
        {
            if (!visible) return true;
            if (processAction == ProductItem.ProcessAction.Hide
                || processAction == ProductItem.ProcessAction.Delete) return true;
            return false;
        }

        #region IComparable
        /// <summary>
        /// System products rank first, and two system products compare equal. Others compare by
        /// lowercased description text followed by lowercased codeUnique, so entries with equal
        /// descriptions are ordered by code.
        /// </summary>
        public int CompareTo(ProductItem other)
        {
            if (this.product.IsSystem())
            {
                if (other.product.IsSystem()) return 0;
                return -1;
            }
            else if (other.product.IsSystem())
            {
                return 1;
            }

            string source = this.product.description.getText().ToLower() + this.product.codeUnique.ToLower();
            string target = other.product.description.getText().ToLower() + other.product.codeUnique.ToLower();
            return source.CompareTo(target);
        }
        #endregion IComparable

        #region Enumerators

        public enum ProcessAction { None, Delete, Same, New, Updated, Hide };

        #endregion Enumerators

    }
}
