/*
 * Serializable setup records for API instances and for the tables synced through them, each with a
 * list wrapper for XML storage. Instance items hold connection details and the async, active and
 * sync flags. Table items point to an instance by instanceId and instanceCode and describe how
 * their SQL table is synced. Both item types copy themselves through an XML round trip.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;
using galrarix.Library;

using System.Windows.Forms;
using galrarix.Schema.Response;
using System.Web.Configuration;
using System.CodeDom;

namespace galrarix.Schema.Product

{
    [Serializable()]
    [XmlTypeAttribute(TypeName="ApiSetupInstanceItem")]
    public class ApiSetupInstanceItem
    {
        public string code;
        public string description;
        public string dataUrl;
        public string appUrl;
        public string tenantId;
        public string clientId;
        public string clientSecret;
        public string userName;
        public string userPassword;
        public string status;
        public string other;
        public string meta;
        public bool async = false;
        public bool active = true;
        public bool sync = true;
        public int rowID = -1;
        public string errorMessage = "";

        public ApiSetupInstanceItem()
        {
        }

        /// <summary>
        /// Deep copy made by writing this item to an XML string and reading it back as the same
        /// type. If the write gives an empty string, a default item is returned instead and every
        /// value is lost.
        /// </summary>
        public ApiSetupInstanceItem Clone()
        {
            string json = Serialize.XmlStringWrite(this);
            if (json.Length == 0) return new ApiSetupInstanceItem();
            return (ApiSetupInstanceItem)Serialize.XmlStringRead(json, this.GetType());
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="ApiSetupInstanceList")]
    public class ApiSetupInstanceList
    {
        public System.Collections.Generic.List<ApiSetupInstanceItem > items = new System.Collections.Generic.List<ApiSetupInstanceItem >();

        public ApiSetupInstanceList()
        {
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="ApiSetupTableItem")]
    public class ApiSetupTableItem
    {
        public bool changed = false;
        public string module;
        public string sqlTableName;
        public string tableCode;
        public string tableDescription;
        public int tableLevel = 0;
        /// <summary>
        /// Defaults to -1, and instanceCode starts null, until the item is tied to an instance.
        /// </summary>
        public int instanceId = -1;
        public string instanceCode;
        public bool tableSyncActive  = true;
        public string apiSyncMode = "FULL";
        public string apiSyncDeltaField;
        public string apiSyncDeltaOffset;
        public string apiSyncPreserveField;
        public string apiSyncPreserveData;

        public ApiSetupTableItem()
        {
        }

        /// <summary>
        /// Uses the same write-then-read copy as ApiSetupInstanceItem.Clone, so the changed flag
        /// goes into the copy along with the sync settings.
        /// </summary>
        public ApiSetupTableItem Clone()
        {
            string json = Serialize.XmlStringWrite(this);
            if (json.Length == 0) return new ApiSetupTableItem();
            return (ApiSetupTableItem)Serialize.XmlStringRead(json, this.GetType());
        }
    }

    [Serializable()]
    [XmlTypeAttribute(TypeName="ApiSetupTableList")]
    public class ApiSetupTableList
    {
        public System.Collections.Generic.List<ApiSetupTableItem > items = new System.Collections.Generic.List<ApiSetupTableItem >();

        public ApiSetupTableList()
        {
        }
    }
}
