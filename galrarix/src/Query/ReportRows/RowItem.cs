using System;

namespace galrarix.Query.ReportRows
{
    /// <summary>
    /// A report row line item
    /// </summary>
    [System.Serializable]
    [System.Xml.Serialization.XmlType(Namespace = "Query.ReportRows", TypeName = "RowItem")]
    public class RowItem : System.IComparable<RowItem>
    {
        /// <summary>
        /// The ordering of the line (e.g line 1 or 1.2 or 1.2.1)
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public int lineNo = 0;
        /// <summary>
        /// Description of the line e.g 'First Line'
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string description = "";
        /// <summary>
        /// Category of line e.g SUBTOTAL etc
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string lineCategory = "";
        /// <summary>
        /// Name of line e.g. first_line
        /// </summary>
        [System.Xml.Serialization.XmlAttribute] 
        public string lineName = "";
        /// <summary>
        /// Formula for this line
        /// </summary>
        public string lineFormula = "";
        /// <summary>
        /// Filter critera A
        /// </summary>
        public string filterCriteriaA = "";
        /// <summary>
        /// Filter criteria B
        /// </summary>
        public string filterCriteriaB = "";
        /// <summary>
        /// Filter critera C
        /// </summary>
        public string filterCriteriaC = "";
        /// <summary>
        /// Filter criteria D
        /// </summary>
        public string filterCriteriaD = "";
        /// <summary>
        /// Filter criteria E
        /// </summary>
        public string filterCriteriaE = "";
        /// <summary>
        /// Filter criteria F
        /// </summary>
        public string filterCriteriaF = "";
        /// <summary>
        /// Filter criteria G
        /// </summary>
        public string filterCriteriaG = "";
        /// <summary>
        /// Filter criteria H
        /// </summary>
        public string filterCriteriaH = "";
        /// <summary>
        /// Stype format e.g B
        /// </summary>
        public string styleDescription = "";
        /// <summary>
        /// Style format e.g BI
        /// </summary>
        public string styleAmounts = "";
        /// <summary>
        /// Other stuff
        /// </summary>
        public string other = "";
        /// <summary>
        /// Disabled status flag
        /// </summary>
        public bool disable;
        /// <summary>
        /// reverse math sign
        /// </summary>
        public bool reverseSign = false;
        /// <summary>
        /// Query record carrier for rule row item
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int idRec = 0;

        /// <summary>
        /// Construct this query rule row item 
        /// </summary>
        public RowItem()
        {
        }

        /// <summary>
        /// Construct this query rule row item 
        /// </summary>
        public RowItem(int lineNo, string description)
        {
            this.lineNo = lineNo;
            this.description = description;
        }

        /// <summary>
        /// Simulated Extended filter criteria
        /// </summary>
        /// <returns>Block of buffer or null</returns>
        public string FilterCrieriaExtGet()
        {
            // Null means no extended criteria are set, which keeps it apart from an empty block.
            if (this.filterCriteriaD.Length == 0 && this.filterCriteriaE.Length == 0 && this.filterCriteriaF.Length == 0 && this.filterCriteriaG.Length == 0 && this.filterCriteriaH.Length == 0) { return (null); }
            string buf = "";
            // Each criterion is wrapped as "<FcX:value_X/>", e.g. D = "a" gives "<FcD:a_D/>";
            // FilterCrieriaExtlSet reads these same markers back.
            if (this.filterCriteriaD.Length > 0) { buf += "<FcD:" + this.filterCriteriaD + "_D/>"; }
            if (this.filterCriteriaE.Length > 0) { buf += "<FcE:" + this.filterCriteriaE + "_E/>"; }
            if (this.filterCriteriaF.Length > 0) { buf += "<FcF:" + this.filterCriteriaF + "_F/>"; }
            if (this.filterCriteriaG.Length > 0) { buf += "<FcG:" + this.filterCriteriaG + "_G/>"; }
            if (this.filterCriteriaH.Length > 0) { buf += "<FcH:" + this.filterCriteriaH + "_H/>"; }
            return (buf);
        }

        /// <summary>
        /// Set Extended Filter Critera on this rule line item
        /// </summary>
        /// <param name="buf">Block buffer from main criteria</param>
        public void FilterCrieriaExtlSet(string buf)
        {
            // All five fields are cleared first, so any marker missing from the buffer leaves its
            // field empty.
            this.filterCriteriaD = "";
            this.filterCriteriaE = "";
            this.filterCriteriaF = "";
            this.filterCriteriaG = "";
            this.filterCriteriaH = "";
            // Both null and the literal "<null>" are read as no extended criteria.
            if (string.IsNullOrEmpty(buf) == true || buf.Equals("<null>")) { return; }
            //
            string line; string content;
            // A value containing its own end marker, such as "_D/>", is cut short on read-back.
            if (galrarix.Library.Strings.FindBlock("<FcD:", "_D/>", ref buf, out line, out content) == true)
            {
                this.filterCriteriaD = content;
            }
            if (galrarix.Library.Strings.FindBlock("<FcE:", "_E/>", ref buf, out line, out content) == true)
            {
                this.filterCriteriaE = content;
            }
            if (galrarix.Library.Strings.FindBlock("<FcF:", "_F/>", ref buf, out line, out content) == true)
            {
                this.filterCriteriaF = content;
            }
            if (galrarix.Library.Strings.FindBlock("<FcG:", "_G/>", ref buf, out line, out content) == true)
            {
                this.filterCriteriaG = content;
            }
            if (galrarix.Library.Strings.FindBlock("<FcH:", "_H/>", ref buf, out line, out content) == true)
            {
                this.filterCriteriaH = content;
            }
        }

        /// <summary>
        /// Compare this row item
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(RowItem other)
        {
            // Only lineNo orders rows, so rows with equal numbers compare as equal and a sort may
            // reorder them.
            return this.lineNo.CompareTo(other.lineNo);
        }

        /// <summary>
        /// Clone (very slow)
        /// </summary>
        /// <returns></returns>
        public RowItem Clone()
        {
            // The XmlIgnore field idRec is reset to 0 on the clone.
            string buffer = galrarix.Library.Serialize.XmlStringWrite(this);
            if (buffer.Length == 0) { return (new RowItem()); }
            return ((RowItem)(galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType())));
        }
    }
}
