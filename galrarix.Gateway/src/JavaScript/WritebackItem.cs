/*
 * Describes one writeback request against a table: the product, super and table codes, a mode, an
 * error-handling flag, and ordering, option and row lists. It serializes to JSON or XML, matching
 * the request format, and parses back from either. Sort reorders rows by the value of their first
 * cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace galrarix.Gateway.JavaScript
{
    [DataContract()]
    public class WritebackItem
    {
        [DataMember(Order = 0)]
        public String productCode = "";
        [DataMember(Order = 1)]
        public String superCode = "";
        [DataMember(Order = 2)]
        public String tableCode = "";
        [DataMember(Order = 3)]
        public String mode = "";
        /// <summary>
        /// Defaults to true.
        /// </summary>
        [DataMember(Order = 4)]
        public bool beakOnFirstError = true;
        /// <summary>
        /// All three lists start empty, never null.
        /// </summary>
        [DataMember(Order = 5)]
        public List<WritebackOrderByItem> orderBy = new List<WritebackOrderByItem>();
        [DataMember(Order = 6)]
        public List<WritebackColumnItem> options = new List<WritebackColumnItem>();
        [DataMember(Order = 7)]
        public List<WritebackRowItem> rows = new List<WritebackRowItem>();

        //------------------------------------------------------------
        //---------            CONSTRUCTOR              --------------
        //------------------------------------------------------------
        public WritebackItem()
        { }

        /// <summary>
        /// Sets only the three codes. The mode stays empty and the lists stay empty.
        /// </summary>
        public WritebackItem(String productCode, String superCode, String tableCode)
        {
            this.productCode = productCode;
            this.superCode = superCode;
            this.tableCode = tableCode;
        }


        //-------------------
        //PREDCOMPILATION
        //-------------------

        public string ConvertResponse(string jsonOrXml)
        {
            // Chooses XML when the incoming text is XML, otherwise JSON.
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
        public WritebackItem ConvertToObject(String xmlOrJson)
        {
            // Returns a new parsed instance, or null if the result is not a WritebackItem. This
            // object is not changed.
            return galrarix.Library.Serialize.XmlOrJsonStringRead(xmlOrJson, typeof(WritebackItem)) as WritebackItem;
        }




        /// <summary>
        /// Each row must have at least one cell, because the sort key is cells[0].value.
        /// </summary>
        public void Sort()
        {
            _ = this.rows;


            // OrderBy is stable, so rows whose first cells hold equal values keep their relative
            // order. ToList builds a new list, so code still holding the old rows list does not
            // see the new order.
            rows = rows.OrderBy(i => i.cells[0].value).ToList();

        }


    }
}
