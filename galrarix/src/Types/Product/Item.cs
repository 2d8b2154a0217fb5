/*
 * Describes one product as a service offers it: identifying codes, enabled and access flags, two
 * sets of period counters, a permission string, a super field and nested branding, details,
 * version and licence objects. The constructors derive codeUnique from code and codeSub.
 * Permissions reads single flags out of permissionsRaw, and Clone copies the whole object through
 * XML.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Schema;
using galrarix.Schema.Branding;

namespace galrarix.Types.Product
{
    [XmlType(Namespace = "Types.Product", TypeName = "ProductItem")]
    [Serializable()]
    public class Item
    {
        [XmlAttribute()] public Guid ID;

        [XmlAttribute()] public string serviceCode;

        [XmlAttribute()] public string code;

        [XmlAttribute()] public string codeSub;

        [XmlAttribute()] public string codeUnique;

        [XmlAttribute()] public string enabled;
        [XmlAttribute()] public bool accessGranted;

        public string description;

        public string descriptionUnique;

        public int periodCurrent;
        public int periodMax;
        public bool periodStartsAtZero;

        public int periodCurrent2;
        public int periodMax2;
        public bool periodStartsAtZero2;

        public string permissionsRaw = "";

        public SuperField superField = new SuperField();

        public string setupError = "";

        public Item()
        {
            
        }

        public Item(string code, string description)
        {
            this.code = code;
            // With no sub code, codeUnique equals code, and List.Find compares codeUnique first.
            this.codeUnique = this.code;
            this.description = description;
            // branding is already non-null here even though it is declared further down, because
            // field initializers run before any constructor body.
            this.branding.icon = galrarix.Library.Icons.GetIcon("Product");
        }

        public Item(string serviceCode, string code, string subCode, string description)
        {
            this.serviceCode = serviceCode;
            this.code = code;
            codeSub = subCode;

            // Builds the unique code: code SALES with sub code EU gives SALES_EU, while an empty
            // sub code leaves SALES.
            if (codeSub.Length == 0)
            {
                codeUnique = this.code;
            }
            else
            {
                codeUnique = this.code + "_" + codeSub;
            }

            this.description = description;
            this.branding.icon = galrarix.Library.Icons.GetIcon("Product");
        }

        public bool IsSystem()
        {
            if (this.code.Equals("system", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        } //IsSystem

        /// <summary>
        /// permissionsRaw is a string of 0 and 1 characters read by 1-based position. With "101",
        /// categories 1 and 3 give true, 2 gives false, and 4 gives false because it lies past the
        /// end of the string.
        /// </summary>
        public bool Permissions(PermissionsCat category)
        {
            if ((int) category > permissionsRaw.Length)
            {
                return false;
            }

            if (permissionsRaw.Substring((int) category - 1, 1).Equals("1"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same lookup as the enum overload, with the position given as a plain int.
        /// </summary>
        public bool Permissions(int category)
        {
            if (category > permissionsRaw.Length)
            {
                return false;
            }

            if (permissionsRaw.Substring(category - 1, 1).Equals("1"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the copy by writing this object to an XML string and reading it back as the same
        /// runtime type, so nested objects are new instances too.
        /// </summary>
        public Item Clone()
        {
            string xbuf;
            xbuf = galrarix.Library.Serialize.XmlStringWrite(this);
            Item xreturn = (Item) galrarix.Library.Serialize.XmlStringRead(xbuf, this.GetType());
            return xreturn;
        } //Clone

        public Schema.Branding.Item branding = new Schema.Branding.Item();
        public Types.Product.Details details = new Types.Product.Details();
        public string mappedUser = "";
        public Schema.Version version = new Schema.Version();
        public Types.Product.Licence licence = new Types.Product.Licence();

        public string funcLimitations = "";

        public int productIndex = -1;
    }
}
