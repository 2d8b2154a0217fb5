using System;
using System.Linq;

namespace galrarix.Query.Publish
{
    /// <summary>
    /// Object that holds the silver light row item buffer from query
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishSilverLight")]
    public class SilverLight
    {
        /// <summary>
        /// Width of silverlight plugin
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public int width;
        /// <summary>
        /// Height of silverlight plugin
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int height;
        /// <summary>
        /// Level at which columns will stop being grouped, 0=group always (at any level)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public int groupUpTo;
        /// <summary>
        /// All grouping at collapsed at start
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool groupCollapse;
        /// <summary>
        /// Buffer containing the data
        /// </summary>
        public byte[] buffer = null;
        /// <summary>
        /// Flag to denote that publish item is to be used
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool enable = true;
        /// <summary>
        /// Allow for Silver light item to se set to windows, xbap mode
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool iswindowless = true;
        /// <summary>
        /// The exe version of the application that produced this publish output
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public string baseVersion = "";
        /// <summary>
        /// Render in windowless mode (allow application to overlay on container, great for popup buttons to allow download)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute]
        public bool isWindowLess = true;

        /// <summary>
        /// is item active
        /// </summary>
        /// <returns></returns>
        public bool Active()
        {
            // An item is active only when it is enabled and has a data buffer; an empty array
            // still counts as active.
            if (this.enable == false) { return (false); }
            if (this.buffer == null) { return (false); }
            return (true);
        }
    }
}
