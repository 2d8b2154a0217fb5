/*
 * Holds header field definitions as plain in-memory objects: each HeaderRuntimeItem pairs a code
 * with a column name and fixed-width position data, and HeaderRuntimeList gathers them in its
 * public items list in the order callers add them. Neither type carries serializer attributes or
 * validation, so any lookup by code or column name, and any check on positions, happens elsewhere.
 * The list starts empty, and whoever holds the instance can replace or change its items field
 * freely.
 */
using galrarix.Types.Writeback;
using System.Collections.Generic;

namespace galrarix.Types.Scheduler
{
    /// <summary>
    /// reprersents a runtime item for header processing, which includes the code, column name, and fixed position information for
    /// the header field, this type is used at runtime to represent the header fields in a runtime list that can be progressable
    /// for running and/or cross-validation of sent data items.
    /// </summary>
    public class HeaderRuntimeItem
    {
        /// <summary>
        /// represents the code for the header field, this is used to identify the header field in the payload and to map it to the correct  header field in the dataset,
        /// </summary>
        public string code = "";
        /// <summary>
        /// represents the column name for the header field, this is used to map the field in the payload to the correct column in the dataset, if the column name is not found in 
        /// the dataset then the field is considered invalid and can be handled accordingly (e.g., producing a formatted error or rejection during runtime)
        /// </summary>
        public string columnName = "";
        /// <summary>
        /// fixed position start for the field, this is used for fixed width file processing, it defines where the field starts in the payload row data, the
        /// actual renlalin implementation does not use this.
        /// </summary>
        public int fixedPosStart = 0;
        /// <summary>
        /// defines the fixed width for the field, this is also used for fixed-width file processing. the actual renlalin implementation does not use this.
        /// we just included it for completeness and to allow for fixed-width file processing if needed in the future.
        /// </summary>
        public int fixedWidth = 0;

        /// <summary>
        /// conscribes the header column definitions that are part of the column definitions to be added to the table at runtime
        /// </summary>
        /// <param name="code"></param>
        /// <param name="columnName"></param>
        /// <param name="fixedPosStart"></param>
        /// <param name="fixedWidth"></param>
        public HeaderRuntimeItem(string code, string columnName, int fixedPosStart, int fixedWidth)
        {
            // The four arguments are stored as given, with no trimming, null check or range check.
            // A null code or column name stays null instead of the "" the field initializers would
            // leave, and a zero or negative start or width is kept. For example, new
            // HeaderRuntimeItem("H01", "Region", 10, 5) describes a field that starts at position
            // 10 and is 5 characters wide.
            this.code = code;
            this.columnName = columnName;
            this.fixedPosStart = fixedPosStart;
            this.fixedWidth = fixedWidth;
        }
    }

    /// <summary>
    /// reprersents the runtime list for header processing, which includes the list of items that are defined in the .eh descriptor file attached to the scheduler, this is
    /// used at runtime to represent the HEADER fields in a runtime list progressable for binding and interactive running or automation with file ingestion.
    /// </summary>
    public class HeaderRuntimeList
    {
        /// <summary>
        /// list of header runtime items that are defined in the .eh descriptor file attached to the scheduler,
        ///this is used at runtime to represent the HEADER fields in a runtime list that can be progressable for running and/or file ingestion.
        /// </summary>
        public List<HeaderRuntimeItem> items = new List<HeaderRuntimeItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="HeaderRuntimeList"/> class.
        /// </summary>
        public HeaderRuntimeList()
        {
        }
    }
}
