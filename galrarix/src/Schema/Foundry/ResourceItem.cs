/*
 * Describes one project resource, such as a file, folder, publisher or scheduled task, and defines
 * how it sorts. CompareTo compares the strings built by CompareBuffer. These follow displayOrder
 * normally and switch to grouping by type once SortOverride(true) is set; ResourceList sets that
 * flag on all its items at once.
 */
using System;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.Schema.Foundry
{
    public class ResourceItem : IComparable<ResourceItem>
    {
        // Attributes
        [XmlAttribute]
        public Guid ID = Guid.NewGuid();
        [XmlAttribute]
        public string type = "";
        [XmlAttribute]
        public string code = "";
        [XmlAttribute]
        public string menu = "";
        [XmlAttribute]
        public string menuTitle = "";
        [XmlAttribute]
        public string description = "";
        [XmlAttribute]
        public string status = "";
        [XmlAttribute]
        public string targetFolder = "";
        [XmlAttribute]
        public DateTime modifiedDate;
        [XmlAttribute]
        public bool dataModelEmbedded;
        [XmlAttribute]
        public bool execute;
        [XmlAttribute]
        public long size;
        [XmlAttribute]
        public int displayOrder;

        // Members
        public Version version = new Version();
        public string buf = "";

        // private member properties
        private bool _resortMode;

        // instructors
        public ResourceItem()
        {
        }

        // ToString
        public override string ToString()
        {
            return code + " - " + description;
        }

        // Sorting logic
        public void SortOverride(bool state)
        {
            _resortMode = state;
        }
        // sort controller
        public string CompareBuffer()
        {
            // Example: a Folder with code "img" gives "002img" and a File with code "zz" gives
            // "001zz", so files sort ahead of folders; a type not listed gets no prefix and is
            // compared by code alone.
            if (_resortMode)
            {
                var buf = "";
                if (type == "File")
                    buf = "001";
                if (type == "Folder")
                    buf = "002";
                if (type == "ReportRows")
                    buf = "005";
                if (type == "Publisher")
                    buf = "010";
                if (type == "DashboardPage")
                    buf = "011";
                if (type == "ScheduledTask")
                    buf = "020";
                return buf + code;
            }
            // Padding to eight digits makes string order follow numeric order, e.g. 5 gives
            // "00000005", which sorts before 40 ("00000040"); this holds only for non-negative
            // values below 100000000.
            return displayOrder.ToString("00000000") + code;
        }
        public int CompareTo(ResourceItem other)
        {
            // The comparison is string.CompareTo, which is culture-aware; both items should be in
            // the same sort mode for the buffers to be comparable.
            return CompareBuffer().CompareTo(other.CompareBuffer());
        }
    }
}
