/*
 * Describes a writeback table together with its product and table descriptions, mode, error flag,
 * error text, and column, order-by, option and row lists. It serializes to JSON or XML. The format
 * comes either from an explicit flag or from checking whether a request string is XML, and it can
 * be parsed back from either format.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace galrarix.Gateway.JavaScript
{
    [DataContract()]
    public class WritebackMetaData
    {
        [DataMember(Order = 0)]
        public String productCode = "";
        [DataMember(Order = 1)]
        public String productDesc = "";
        [DataMember(Order = 2)]
        public String superCode = "";
        [DataMember(Order = 3)]
        public String tableCode = "";
        [DataMember(Order = 4)]
        public String tableDesc = "";
        [DataMember(Order = 5)]
        public String mode = "";
        /// <summary>
        /// Defaults to true.
        /// </summary>
        [DataMember(Order = 6)]
        public bool breakOnFirstRowError = true;
        /// <summary>
        /// Defaults to empty, so an unset error serializes as "" rather than null.
        /// </summary>
        [DataMember(Order = 7)]
        public string errorMessage = "";
        /// <summary>
        /// Columns and options share the WritebackColumnItem type but are kept as separate lists.
        /// All four lists start empty.
        /// </summary>
        [DataMember(Order = 8)]
        public List<WritebackColumnItem> columns = new List<WritebackColumnItem>();
        [DataMember(Order = 9)]
        public List<WritebackOrderByItem> orderBy = new List<WritebackOrderByItem>();
        [DataMember(Order = 10)]
        public List<WritebackColumnItem> options = new List<WritebackColumnItem>();
        [DataMember(Order = 11)]
        public List<WritebackRowItem> rows = new List<WritebackRowItem>();

        //------------------------------------------------------------
        //---------            CONSTRUCTOR              --------------
        //------------------------------------------------------------
        public WritebackMetaData()
        { }

        //-------------------
        //PREDCOMPILATION
        //-------------------
        public string ConvertResponse(bool responseIsXML)
        {
            // Lets a caller that already knows the format skip the content check done by the
            // string overload below.
            if (responseIsXML)
            {
                return this.ConvertToXml();
            }

            return this.ConvertToJson();
        }

        public string ConvertResponse(string jsonOrXml)
        {
            // Text that IsXml rejects gets a JSON response.
            if (galrarix.Library.Serialize.IsXml(jsonOrXml))
            {
                return this.ConvertToXml();
            }

            return this.ConvertToJson();
        }

        //-------------------
        //JSON
        //-------------------
        public String ConvertToJson()
        {
            return galrarix.Library.Serialize.JsonStringWrite(this);
        }

        //-------------------
        //XML
        //-------------------
        public String ConvertToXml()
        {
            return galrarix.Library.Serialize.XmlStringWrite(this);
        }

        //-------------------
        //UTILITIES
        //-------------------
        public WritebackMetaData ConvertToObject(String xmlOrJson)
        {
            // Parses into a new instance, or null when the result is not WritebackMetaData.
            return galrarix.Library.Serialize.XmlOrJsonStringRead(xmlOrJson, typeof(WritebackMetaData)) as WritebackMetaData;
        }
        

    }
}
