/*
 * Groups writeback items with transaction settings into a data contract. It can be written as JSON
 * or XML and read back from either, so a response matches the format of the request that produced
 * it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace galrarix.Gateway.JavaScript
{
    /// <summary>
    /// Member order 0 to 2 fixes the element order in the serialized output.
    /// </summary>
    [DataContract()]
    public class WritebackBatch
    {
        /// <summary>
        /// Defaults to no transaction and an empty custom id.
        /// </summary>
        [DataMember(Order = 0)]
        public bool transactionActive = false;
        [DataMember(Order = 1)]
        public String transactionCustomID = "";
        /// <summary>
        /// Starts empty, never null, so items can be added right after construction or
        /// deserialization.
        /// </summary>
        [DataMember(Order = 2)]
        public List<galrarix.Gateway.JavaScript.WritebackItem> items = new List<galrarix.Gateway.JavaScript.WritebackItem>();
        
        //------------------------------------------------------------
        //---------            CONSTRUCTOR              --------------
        //------------------------------------------------------------
        public WritebackBatch()
        { }

        //-------------------
        //PREDCOMPILATION
        //-------------------

        public string ConvertResponse(string jsonOrXml)
        {
            // Any input that IsXml rejects, including JSON, produces JSON.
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
        public WritebackBatch ConvertToObject(String xmlOrJson)
        {
            // Returns a new batch and leaves this instance untouched. It yields null when the
            // parsed result is not a WritebackBatch.
            return galrarix.Library.Serialize.XmlOrJsonStringRead(xmlOrJson, typeof(WritebackBatch)) as WritebackBatch;
        }



    }
}
