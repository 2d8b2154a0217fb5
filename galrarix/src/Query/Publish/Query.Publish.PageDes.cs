/*
 * Stores a page design for a published query, along with the extra designs and queries that go
 * with it. PageDesigner is written as XML, but its details field is not, so the design content
 * travels only as the buffer byte array. BufferGet unpacks buffer into a PageDesignerDetails, and
 * BufferSet packs it back, clearing buffer when nothing is left. Changes made to details therefore
 * reach the serialized form only after BufferSet. Active and IsBlank test the packed and unpacked
 * states, and the RawModeDetect methods answer from the design text when one exists, otherwise
 * from markers in the query text.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace galrarix.Query.Publish
{
    
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPageDes")]
    public class PageDesigner
    {
        [XmlAttribute()]
        public bool enable = true;
        [XmlAttribute()]
        public int width = 0;
        [XmlAttribute()]
        public int height = 0;
        [XmlAttribute()]
        public string media = "";
        [XmlAttribute()]
        public string bookmark = "";
        [XmlAttribute()]
        public DateTime lastModidifed;
        //
        public bool showInfo = false;
        public bool multipleSheets = false;
        public bool autoHeight = false;
        //
        public byte[] buffer;
        [XmlIgnore()]
        public PageDesignerDetails details;
        //
        [XmlAttribute()]
        public int previewRowLimit = -1;
        [XmlAttribute()]
        public string other = "";
        [XmlAttribute()]
        public string XXicons = "";
        //
        public string attribute1 = "";
        public bool allowEdit = true;
        public bool allowPrint = true;
        public bool showFilters = true;
        public bool showGrid = true;
        public bool useXlsx = true;
        public bool useDocx = true;
        public string companyName = "";
        public string sheetName = "";
        public string compatibility = "";
        public bool useStandard = false;
        public string wordFormat = "";


        public PageDesigner()
        {
        }

        /// <summary>
        /// Only the encrypted form in attribute1 is serialized. The getter returns an empty string
        /// when attribute1 is empty or decryption throws; the setter encrypts whatever it is given,
        /// including an empty string.
        /// </summary>
        [XmlIgnore()]
        public string password
        {
            get
            {
                try
                {
                    if (attribute1.Length == 0)
                        return "";
                    else
                        return galrarix.Library.Data.DecryptTripleDES("PageDesigner", attribute1);
                }
                catch
                {
                    return "";
                }
            }
            set
            {
                attribute1 = galrarix.Library.Data.EncryptTripleDES("PageDesigner", value);
            }
        }

        /// <summary>
        /// Counts designs whose media holds "[PDFMerge]": the main design counts once under the
        /// code "[Default]", then each flagged template item adds one. The out values name the
        /// first flagged design, main design first. Example: main flagged, template A unflagged, B
        /// and C flagged gives 3 with code "[Default]"; with the main unflagged it gives 2 with
        /// code "B" and B's bookmark. Null bookmarks met on the way are replaced with empty
        /// strings.
        /// </summary>
        public int PdfMergeCount(out string pdfMergeTemplateCurrentCode, out string pdfMergeTemplateCurrentBookmark)
        {
            int ret = 0;
            pdfMergeTemplateCurrentCode = "";
            pdfMergeTemplateCurrentBookmark = "";
            if (media.Contains("[PDFMerge]"))
            {
                ret += 1;
                pdfMergeTemplateCurrentCode = "[Default]";
                if (bookmark == null) bookmark = "";
                pdfMergeTemplateCurrentBookmark = bookmark;
            }
            // A null details returns the main design count from above. The out values
            // set above stay in place.
            if (details == null)
                return ret;
            if (details.templateItems.Count > 0)
            {
                foreach (var di in details.templateItems)
                {
                    if (di.media.Contains("[PDFMerge]"))
                    {
                        if (pdfMergeTemplateCurrentCode.Length == 0)
                        {
                            pdfMergeTemplateCurrentCode = di.code;
                            if (di.bookmark == null) di.bookmark = "";
                            pdfMergeTemplateCurrentBookmark = di.bookmark;
                        }
                        ret += 1;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// With no buffer, details becomes an empty PageDesignerDetails, so details is set either
        /// way after this call. Otherwise the buffer is deserialized, and null lists and template
        /// bookmarks are replaced with empty ones, letting PdfMergeCount and other callers iterate
        /// without null checks.
        /// </summary>
        public void BufferGet()
        {
            if (buffer == null)
            {
                details = new PageDesignerDetails();
                return;
            }
            // Get Main Details
            details = (galrarix.Library.Serialize.BinaryArrayRead(buffer, true, false) as galrarix.Query.Publish.PageDesignerDetails);
            if (details.templateItems == null)
                details.templateItems = new List<PageDesignerTemplateItem>();
            if (details.queryItems == null)
                details.queryItems = new List<PageDesignerQueryItem>();
            //
            for (int i = 0; i < details.templateItems.Count; i++)
            {
                if (details.templateItems[i].bookmark == null)
                    details.templateItems[i].bookmark = "";
            }
        }

        /// <summary>
        /// Inverse of BufferGet. buffer is cleared when details is null, or when the main
        /// rdlBuffer, queryItems and templateItems are all null or empty. Details with an empty
        /// main design but one template item are still written.
        /// </summary>
        public void BufferSet()
        {
            if (details == null)
            {
                buffer = null;
                return;
            }
            if (details.rdlBuffer == null || details.rdlBuffer.Length == 0)
            {
                if (details.queryItems == null || details.queryItems.Count == 0)
                {
                    if (details.templateItems == null || details.templateItems.Count == 0)
                    {
                        buffer = null;
                        return;
                    }
                }
            }
            buffer = galrarix.Library.Serialize.BinaryArrayWrite(details, true, false);
        }

        /// <summary>
        /// Looks only at enable and the packed buffer; details need not be loaded.
        /// </summary>
        public bool Active()
        {
            if (enable == false)
                return false;
            if (buffer == null)
                return false;
            if (buffer.Length == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Does not load details, so an active designer whose BufferGet has not run yet reports
        /// blank; otherwise blank means there is no main design text.
        /// </summary>
        public bool IsBlank()
        {
            if (Active() == false)
                return true;
            if (details == null)
                return true;
            if (details.rdlBuffer.Length == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Returns true when the design, or the query if there is no design, shows one of the
        /// markers below. A packed but unloaded design is unpacked first, with failures ignored, so
        /// that IsBlank can see it.
        /// </summary>
        public bool RawModeDetect(Query.Command.Item qi, bool checkExistingDesignAsWell)
        {
            if (Active() && details == null)
            {
                try
                {
                    BufferGet();
                }
                catch
                {
                }
            }
            // When IsBlank is false, details is loaded with non-empty design text, so the answer
            // comes from the design alone: true if it contains "_DataRowCat", otherwise false, and
            // the query is not consulted.
            if (IsBlank() == false)
            {
                try
                {
                    if (details != null && details.rdlBuffer.Length > 0 && details.rdlBuffer.Contains("_DataRowCat"))
                        return true;
                    if (details != null && details.rdlBuffer.Length > 0)
                        return false;
                    if (details == null)
                        BufferGet();
                    else if (details != null && details.rdlBuffer.Length == 0)
                        BufferGet();
                    if (details != null && details.rdlBuffer.Length > 0 && details.rdlBuffer.Contains("_DataRowCat"))
                        return true;
                }
                catch
                {
                }
                return false;
            }

            // Check using Query
            if (qi == null)
                return false;
            // The query's string form is lowercased and searched for lowercased markers, so the
            // match ignores case. A System product query on the ReportRow table (table code
            // matched exactly) returns false before any marker is checked, and after the HTML scan
            // a union query with the show-total-include tag still returns true.
            string qiS = qi.ToString().ToLower();
            // ReportRow?
            if (qi.productCode.Equals("System", StringComparison.OrdinalIgnoreCase) 
                && qi.tableCode.Equals("ReportRow")) return false;
            // Include Total Rows Check
            if (qiS.Contains("IncludeTotalRows".ToLower())
                || qiS.Contains("RowSkipExceptForTotals".ToLower())
                || qiS.Contains("WeightedAverage".ToLower()))
                return true;
            if (qiS.Contains("_format:"))
                return true;
            // HTML Check
            try
            {
                // Any visible output column typed HTML, directly or through its editor field
                // details, gives true. Hidden columns and columns whose names end in "_Raw" are
                // skipped, and an exception during the scan just ends it.
                foreach (Query.Command.OutputItem fi in qi.output.items)
                {
                    if (fi.hidden) continue;
                    if (fi.name.EndsWith("_Raw", StringComparison.OrdinalIgnoreCase)) continue;
                    if (fi.dataType == galrarix.Schema.Field.CalDataType.HTML)
                        return true;
                    if (fi.details is galrarix.Query.Editor.ItemDetails
                       && (fi.details as galrarix.Query.Editor.ItemDetails).field.dataType == galrarix.Schema.Field.CalDataType.HTML)
                        return true;
                }
            }
            catch
            {
            }
            // Totals outside SQL
            if (qiS.Contains("<queryunionitem")
                && qiS.Contains("[_showtotalinclude]"))
                return true;
            return false;
        }
    }

    /// <summary>
    /// One extra design held in PageDesignerDetails.templateItems and identified by its code; its
    /// design text is stored in the rdlBuffer element.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPageDesTempItem")]
    public class PageDesignerTemplateItem
    {
        [XmlAttribute()]
        public string code = "";
        [XmlAttribute()]
        public string description = "";
        [XmlAttribute()]
        public int width = 0;
        [XmlAttribute()]
        public int height = 0;
        [XmlAttribute()]
        public string media = "";
        [XmlAttribute()]
        public string other = "";
        [XmlAttribute()]
        public string bookmark = "";
        [XmlAttribute()]
        public DateTime lastModidifed;
        [XmlAttribute()]
        public string icons = "";
        // 
        public string rdlBuffer = "";


        public PageDesignerTemplateItem()
        {
        }

        public bool Active()
        {
            if (rdlBuffer == null || rdlBuffer.Length == 0)
                return false;
            return true;
        }
        /// <summary>
        /// Same rules as PageDesigner.RawModeDetect, applied to this item's own design text.
        /// Without a design, only the ReportRow exclusion and the total-row and "_format:" markers
        /// are checked, not HTML columns or union totals.
        /// </summary>
        public bool RawModeDetect(Query.Command.Item qi, bool checkExistingDesignAsWell)
        {
            if (Active())
            {
                if (rdlBuffer != null && rdlBuffer.Length > 0 && rdlBuffer.Contains("_DataRowCat"))
                    return true;
                return false;
            }

            // Check using Query
            if (qi == null)
                return false;
            string qiS = qi.ToString().ToLower();
            // ReportRow?
            if (qi.productCode.Equals("System", StringComparison.OrdinalIgnoreCase)
                && qi.tableCode.Equals("ReportRow")) return false;
            // Include Total Rows Check
            if (qiS.Contains("IncludeTotalRows".ToLower())
                || qiS.Contains("RowSkipExceptForTotals".ToLower())
                || qiS.Contains("WeightedAverage".ToLower()))
                return true;
            if (qiS.Contains("_format:"))
                return true;
            return false;
        }

        /// <summary>
        /// Copies this item by a round trip through an XML string.
        /// </summary>
        public PageDesignerTemplateItem Clone()
        {
            string buffer = SerializeStringWrite();
            PageDesignerTemplateItem ret = SerializeStringRead(buffer);
            return ret;
        }

        /// <summary>
        /// An empty string yields a new default item instead of a parse; the type passed to the
        /// reader is this instance's runtime type.
        /// </summary>
        public PageDesignerTemplateItem SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new PageDesignerTemplateItem();
            return (galrarix.Query.Publish.PageDesignerTemplateItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
    }

    /// <summary>
    /// A named query kept alongside a design in PageDesignerDetails.queryItems; the query itself is
    /// serialized as a nested element.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPageDesQueryItem")]
    public class PageDesignerQueryItem
    {
        [XmlAttribute()]
        public bool enable = true;
        [XmlAttribute()]
        public string code = "";
        [XmlAttribute()]
        public string description = "";
        //
        public galrarix.Query.Command.Item queryItem;


        public PageDesignerQueryItem()
        {
        }

        /// <summary>
        /// Same XML string round trip as the template item's Clone.
        /// </summary>
        public PageDesignerQueryItem Clone()
        {
            string buffer = SerializeStringWrite();
            PageDesignerQueryItem ret = SerializeStringRead(buffer);
            return ret;
        }

        public PageDesignerQueryItem SerializeStringRead(string buffer)
        {
            if (buffer.Length == 0)
                return new PageDesignerQueryItem();
            return (galrarix.Query.Publish.PageDesignerQueryItem)galrarix.Library.Serialize.XmlStringRead(buffer, this.GetType());
        }

        public string SerializeStringWrite()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }
    }

    /// <summary>
    /// The unpacked form of PageDesigner.buffer: the main design text plus the lists of extra
    /// queries and templates, which BufferGet and BufferSet convert to and from bytes.
    /// </summary>
    [Serializable()]
    [XmlType(Namespace = "Query.Publish", TypeName = "QueryPublishPageDesDetails")]
    public class PageDesignerDetails
    {
        /// <summary>
        /// With XmlSerializer, an XmlElement attribute on a list writes each entry as its own
        /// QueryItems element with no wrapping element.
        /// </summary>
        [XmlElement("QueryItems")]
        public List<PageDesignerQueryItem> queryItems = new List<PageDesignerQueryItem>();
        public List<PageDesignerTemplateItem> templateItems = new List<PageDesignerTemplateItem>();
        public string rdlBuffer = "";


        public PageDesignerDetails()
        {
        }

        /// <summary>
        /// True when the main design text is non-empty; the lists are not considered.
        /// </summary>
        public bool Active()
        {
            if (rdlBuffer == null || rdlBuffer.Length == 0)
                return false;
            return true;
        }

        /// <summary>
        /// Copies the whole queryItems list by a round trip through an XML string; an empty string
        /// from the writer would give an empty list.
        /// </summary>
        public List<PageDesignerQueryItem> CloneQueryItems()
        {
            string buffer = SerializeStringWriteQueryItems();
            List<PageDesignerQueryItem> ret = SerializeStringReadQueryItems(buffer);
            return ret;
        }

        public List<PageDesignerQueryItem> SerializeStringReadQueryItems(string buffer)
        {
            if (buffer.Length == 0)
                return new List<PageDesignerQueryItem>();
            return (List<PageDesignerQueryItem>)galrarix.Library.Serialize.XmlStringRead(buffer, this.queryItems.GetType());
        }

        public string SerializeStringWriteQueryItems()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this.queryItems);
        }
    }
}
