/*
 * Describes how one writeback destination column gets its value, and is persisted as XML
 * attributes. The map kind is stored as text in mapType and converted to and from the MapType enum
 * by a case-insensitive match on member names. Text that matches no member reads as Auto. The
 * remaining fields hold the inputs each kind may use: column name or index, fixed position and
 * width, default value, expression and map list. Clone copies an item by writing it to an XML
 * string and reading that string back as the same type.
 */
using System;
using galrarix.Library;
using galrarix.Schema.Field;
using galrarix.Types;
using galrarix.Types.Scheduler;

namespace galrarix.Types.Scheduler
{
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Types.Scheduler", TypeName = "SchedulerTaskWritebackMapItem")]
    [System.Xml.Serialization.XmlInclude(typeof(TaskWritebackMapItem))]
    [System.Xml.Serialization.SoapInclude(typeof(TaskWritebackMapItem))]
    public class TaskWritebackMapItem
    {
        public TaskWritebackMapItem()
        {
        }
        /// <summary>
        /// The member names are the persisted form, so renaming one stops saved mapType text from
        /// matching it; such items then read as Auto.
        /// </summary>
        public enum MapType
        {
            Auto = 0,
            MapToColumnIndex = 1,
            MapToColumnName = 2,
            Constant = 3,
            Expression = 4,
            MapList = 5,
            UseDefaultValue = 6,
            ExcludeFromUpdate = 7
        }
        /// <summary>
        /// XmlIgnore leaves this out of the XML because the mapType string is what gets saved. For
        /// example, stored text "maptocolumnname" reads as MapToColumnName, and empty text reads as
        /// Auto.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TaskWritebackMapItem.MapType MapTypeEnum
        {
            get
            {
                foreach (TaskWritebackMapItem.MapType mapType in Enum.GetValues(typeof(MapType)))
                {
                    if (mapType.ToString().Equals(this.mapType, StringComparison.OrdinalIgnoreCase))
                        return mapType;
                }

                return TaskWritebackMapItem.MapType.Auto;
            }
            set
            {
                this.mapType = value.ToString();
            }
        }
        public TaskWritebackMapItem.MapType MapTypeGet()
        {
            foreach (TaskWritebackMapItem.MapType mapType in Enum.GetValues(typeof(MapType)))
            {
                if (mapType.ToString().Equals(this.mapType, StringComparison.OrdinalIgnoreCase))
                    return mapType;
            }

            return TaskWritebackMapItem.MapType.Auto;
        }
        /// <summary>
        /// Spaces are removed before matching, so the label "Map To Column Name" stores
        /// "MapToColumnName". If nothing matches, mapType is left unchanged and Auto is returned.
        /// </summary>
        public TaskWritebackMapItem.MapType MapTypeSet(string label)
        {
            foreach (TaskWritebackMapItem.MapType mapType in Enum.GetValues(typeof(MapType)))
            {
                if (mapType.ToString().Equals(label.Replace(" ", ""), StringComparison.OrdinalIgnoreCase))
                {
                    this.mapType = mapType.ToString();
                    return mapType;
                }
            }

            return TaskWritebackMapItem.MapType.Auto;
        }
        [System.Xml.Serialization.XmlAttribute]
        public string code = "";
        [System.Xml.Serialization.XmlAttribute]

        public string description = "";
        /// <summary>
        /// Canonical member-name text written by the MapTypeEnum setter and by MapTypeSet. Empty or
        /// unknown text is treated as Auto.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string mapType = "";
        [System.Xml.Serialization.XmlAttribute]
        public string mapToColumnName = "";
        [System.Xml.Serialization.XmlAttribute]
        public int mapToColumnIndex = 0;
        [System.Xml.Serialization.XmlAttribute]
        public int fixedPos = 0;
        [System.Xml.Serialization.XmlAttribute]
        public int fixedWidth = 0;
        [System.Xml.Serialization.XmlAttribute]

        public CalDataType dataType;
        [System.Xml.Serialization.XmlAttribute]
        public string defaultValue = "";
        [System.Xml.Serialization.XmlAttribute]
        public string expression = "";
        [System.Xml.Serialization.XmlAttribute]
        public string mapList = "";
        [System.Xml.Serialization.XmlAttribute]
        public string other = "";
        [System.Xml.Serialization.XmlAttribute]

        public int columnDestIndex;
        [System.Xml.Serialization.XmlAttribute]
        public bool columnDestIsIdentity;

        /// <summary>
        /// Only UseDefaultValue disallows a fixed width, so unrecognised mapType text, which
        /// resolves to Auto, still allows one.
        /// </summary>
        public bool FixedWidthAllowed()
        {
            if (MapTypeGet() == TaskWritebackMapItem.MapType.UseDefaultValue)
                return false;
            return true;
        }
        public TaskWritebackMapItem Clone()
        {
            string s = galrarix.Library.Serialize.XmlStringWrite(this);
            // An empty serialization result gives a fresh default item instead of an attempt to
            // parse nothing.
            if (s.Length == 0)
                return new TaskWritebackMapItem();

            object o = galrarix.Library.Serialize.XmlStringRead(s, this.GetType());
            return (TaskWritebackMapItem)o;
        }
    }
}
