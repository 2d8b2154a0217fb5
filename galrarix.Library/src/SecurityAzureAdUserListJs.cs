/*
 * JSON shape for a page of user entries with its OData metadata.
 */
using System.Collections.Generic;

using Newtonsoft.Json;


namespace galrarix.Library
{
    public class SecurityAzureAdUserListJs
    {
        /// <summary>
        /// JsonProperty maps OData keys that are not valid C# identifiers.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.context")]
        public string odataContext = "";
        /// <summary>
        /// In OData, this key holds the link to the next page.
        /// </summary>
        [JsonProperty(PropertyName = "@odata.nextLink")]
        public string odataNextLink = "";

        public List<SecurityAzureAdUserItemJs> value = new List<SecurityAzureAdUserItemJs>();
    }
}
