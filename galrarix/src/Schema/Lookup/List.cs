using System;
using System.Xml.Serialization;

namespace galrarix.Schema.Lookup
{
    /// <summary>
    /// The product's lookups part: written beside the other parts of a saved product, with its own
    /// folder for lookup files.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "Schema.Lookup", TypeName = "LookupList")]
    public class List
    {
        public List() { }

        public string folderName(string directory)
        {
            galrarix.Library.Files.FolderGroomWithSlash(ref directory);
            return directory + "Lookup\\";
        }

        public void SerializeWrite(string directory)
        {
            galrarix.Library.Serialize.XmlFileWrite(directory + "_lookup.xml", this);
        }
    }
}
