/*
 * Converts a server-side writeback status list into a serializable result for script code.
 * WritebackStatusItem holds one per-field entry, and WritebackStatus holds the overall message,
 * the error text, the affected-record count, the record id and a list of those entries. The
 * constructor that takes a StatusList maps each server item to an entry. It also fills
 * errorMessage from the first item description when no general error is given. The result can be
 * written as JSON or XML, either from an explicit flag or to match the request's format, and
 * parsed back from either.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace galrarix.Gateway.JavaScript
{
    [DataContract()]
    public class WritebackStatusItem
    {
        /// <summary>
        /// Field, codes and indexes have no defaults and stay null or 0 unless set. Category and
        /// message start as "".
        /// </summary>
        [DataMember(Order = 0)]
        public String field;
        [DataMember(Order = 1)]
        public String fieldCode;
        [DataMember(Order = 2)]
        public String tableCode;
        [DataMember(Order = 3)]
        public int batchNo;
        [DataMember(Order = 4)]
        public int recordIndex;
        [DataMember(Order = 5)]
        public String category = "";
        [DataMember(Order = 6)]
        public String message = "";

        //------------------------------------------------------------
        //---------            CONSTRUCTOR              --------------
        //------------------------------------------------------------
        public WritebackStatusItem()
        { }
        /// <summary>
        /// Assigns every member as given, with no checks or defaults.
        /// </summary>
        public WritebackStatusItem(string field, string fieldCode, string tableCode, int batchNo, int recordIndex, string category, string message )
        {
            this.field = field;
            this.fieldCode = fieldCode;
            this.tableCode = tableCode;
            this.batchNo = batchNo;
            this.recordIndex = recordIndex;
            this.category = category;
            this.message = message;
        }

    }

    [DataContract()]
    public class WritebackStatus
    {
        [DataMember(Order = 0)]
        public String message = "";
        [DataMember(Order = 1)]
        public String errorMessage = "";
        [DataMember(Order = 2)]
        public int recordsAffected = 0;
        /// <summary>
        /// Stays at -1 unless a status list supplies a record id.
        /// </summary>
        [DataMember(Order = 3)]
        public int recordId = -1;
        [DataMember(Order = 4)]
        public int statusCount = 0;
        /// <summary>
        /// Starts empty, never null.
        /// </summary>
        [DataMember(Order = 5)]
        public List<galrarix.Gateway.JavaScript.WritebackStatusItem> status = new List<WritebackStatusItem>();

        //------------------------------------------------------------
        //---------            CONSTRUCTOR              --------------
        //------------------------------------------------------------
        public WritebackStatus()
        { }

        /// <summary>
        /// A null status list leaves all defaults in place: empty texts, 0 records affected, record
        /// id -1 and no entries.
        /// </summary>
        public WritebackStatus( galrarix.Types.Writeback.StatusList statusList )
        {
            if ( statusList == null ){ return ; }

            this.message = statusList.message;
            this.errorMessage = statusList.errorMessageGeneral;
            
            // Keeps errorMessage non-null, so the Length check in the loop below is always valid.
            if (this.errorMessage == null)
            {
                this.errorMessage = "";
            }

            recordId = statusList.recordId;
            recordsAffected = statusList.recordsAffected;

            if (statusList.items != null && statusList.items.Count > 0)
            {
                foreach (galrarix.Types.Writeback.StatusItem item in statusList.items)
                {

                    // The field name is "ipf" plus the column index, so colIndex 3 becomes "ipf3".
                    // The row index is stored as recordIndex, and the category is stored as its
                    // text form.
                    this.status.Add(new WritebackStatusItem("ipf" + item.colIndex.ToString(), item.fieldCode, item.tableCode, item.batchNo, item.rowIndex, item.category.ToString(), item.description));

                    // Without a general error, the first non-empty item description becomes the
                    // error text. For descriptions null, "Bad date", "Too long", errorMessage ends
                    // up "Bad date", because a null becomes "" and leaves the slot open.
                    if (errorMessage.Length == 0)
                    {
                        errorMessage = item.description ?? "";
                    }
                }
            }

        }

        /// <summary>
        /// Add, Remove and Clear change only the status list, not the other fields.
        /// </summary>
        public void Add(WritebackStatusItem statusItem )
        {
            this.status.Add(statusItem);
        }
        public void Remove(WritebackStatusItem statusItem)
        {
            // List.Remove drops the first matching entry. Nothing happens if the entry is not in
            // the list.
            this.status.Remove(statusItem);
        }
        public void Clear()
        {
            this.status.Clear();
        }

        //-------------------
        //PREDCOMPILATION
        //-------------------
        public string ConvertResponse(bool responseIsXML)
        {
            // The flag picks the format directly. The string overload below detects it from the
            // request text instead.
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
        public WritebackStatus ConvertToObject(String xmlOrJson)
        {
            // Returns a new parsed instance, or null if the result is not a WritebackStatus. This
            // object is not changed.
            return galrarix.Library.Serialize.XmlOrJsonStringRead(xmlOrJson, typeof(WritebackStatus)) as WritebackStatus;
        }


    }
}
