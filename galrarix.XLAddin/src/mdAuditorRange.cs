/*
 * Plain data holders. An mdAuditorRange groups a sheet name and hidden flag with an optional
 * range, formula, method, writeback name, query, shape button or sheet property. A CustomProperty
 * holds one key/value pair with its worksheet.
 */
using System;
using System.Reflection;
using ExcelDna.Integration;
using galrarix.Query;

namespace galrarix.XLAddin
{
    class mdAuditorRange
    {
        /// <summary>
        /// Only these three strings start empty; every other member starts null or false.
        /// </summary>
        public mdAuditorRange()
        {
            WorksheetName = "";
            formulaString = "";
            QueryName = "";
        }

        public string WorksheetName { get; set; }

        public bool WorksheetHidden { get; set; }

        internal Range Range { get; set; }
        public MethodInfo Method { get; set; }
        public string formulaString { get; set; }
        public string WritebackName { get; set; }

        // Support for queries assigned to argument range
        // RangeName is a named range
        public string QueryName { get; set; }
        public galrarix.Query.Command.Item Command { get; set; }
        public string QueryTableDescription { get; set; }

        public Shape Shape { get; set; }

        public string ButtonType { get; set; }

        public CustomProperty Property { get; set; }
    }

    // Support for Properties assigned to sheet
    class CustomProperty
    {
        public string key {get;set;}
        public string value { get; set; }
        public Worksheet worksheet { get; set; }
        /// <summary>
        /// For example, key Region and value West give Property : Region : West.
        /// </summary>
        public override string ToString()
        {
            return "Property : " + key + " : " + value;
        }
    }
}
