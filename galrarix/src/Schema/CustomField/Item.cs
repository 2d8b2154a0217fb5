using System;
using System.Xml;
using System.Xml.Serialization;
using galrarix.Library;
using galrarix.Types;
using Field = galrarix.Schema.Field;


namespace galrarix.Schema.CustomField
{
    [Serializable]
    [XmlType(Namespace = "Schema.CustomField", TypeName = "CustomFieldItem")]
    public class Item
    {
        // XML Element Content  -  different custom field formats

        // Attribute Content
        [XmlAttribute]
        public Field.Category category;
        [XmlAttribute]
        public string productCode = "";
        [XmlAttribute]
        public string tableCode = "";
        [XmlAttribute]
        public string fieldCode = "";
        [XmlAttribute]
        public bool enabled = true;
        /// <summary>
        /// Excluded from XML, so it is empty after any read or Clone unless the caller sets it
        /// again.
        /// </summary>
        [XmlIgnore]
        public Table.Item tableItem;

        // Insert After ValueId
        public Guid insertAfterHierarchyID = Guid.Empty;  // overrides Field ID, no field will have none as their ID
        public Guid insertAfterFieldID = Guid.Empty;
        public string insertAfterFieldCode = "";

        // Core list maintenance fields
        public Field.Item fieldItem = new Field.Item();
        public Security security = new Security();
        public string author = "";
        public string history = "";
        public Version version = new Version();

        // Instructor
        public Item()
        {
        }
        /// <summary>
        /// The fieldCode argument goes to fieldItem.code, not to the fieldCode attribute, which
        /// keeps its empty default.
        /// </summary>
        public Item(string productCode, string tableCode, string fieldCode, string description)
        {
            this.productCode = productCode;
            this.tableCode = tableCode;
            this.fieldItem.code = fieldCode;
            this.fieldItem.description.xntext = description;
        }

        // Properties
        [XmlIgnore]
        public string codeUnique { get { return this.productCode + "." + this.tableCode + "." + this.fieldItem.ID.ToString(); } }

        // various serialization methods
        public Item SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") ||
                    filename.ToLower().StartsWith("https://"))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.Load(filename);
                var buffer = xmlDoc.InnerXml;
                var dict = SerializeStringRead(buffer);
                return dict;
            }
            else
            {
                var dict = (Item)Serialize.XmlFileRead(filename, GetType());
                return dict;
            }
        }
        public Item SerializeStringRead(string buffer)
        {
            // An empty buffer yields a default Item without any parse attempt; a null buffer
            // throws at Length.
            if (buffer.Length == 0)
                return new Item();
            return (Item)Serialize.XmlStringRead(buffer, GetType());
        }
        public void SerializeFileWrite(string filename)
        {
            Serialize.XmlFileWrite(filename, this);
        }
        public string SerializeStringWrite()
        {
            return Serialize.XmlStringWrite(this);
        }

        // clone
        public Item Clone(bool newID)
        {
            // Writing to XML text and reading it back yields a separate object graph, so later
            // edits to the clone's fieldItem, security or version do not reach the source.
            var buf = SerializeStringWrite();
            var customField = SerializeStringRead(buf);
            // Only fieldItem.ID is renewed, and productCode and tableCode are kept, so a clone's
            // codeUnique differs from the source's only in its last part.
            if (newID)
            {
                if (customField.fieldItem != null)
                    customField.fieldItem.ID = Guid.NewGuid();
            }
            return customField;
        }

        // tostring
        public override string ToString()
        {
            // A serialization failure returns the exception message as the text, so ToString does
            // not throw from that call.
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception ex) { return ex.Message; }
        }
    }

    [Serializable]
    [XmlType(Namespace = "Schema.CustomField", TypeName = "CustomFieldSecurity")]
    public class Security
    { 
        // Editor security
        [XmlAttribute]
        public bool ownerLocked;
        [XmlAttribute]
        public string userName = "";
    }
}
