/*
 * Holds one filter comparison value: value is the resolved text written as the "val" attribute,
 * and unresolvedValue keeps the text from before resolution and is left out of both XML and JSON.
 * Constructors given a single value set both fields to the same text, while the two-string
 * constructor keeps them separate.
 */
using galrarix.Library;
using Newtonsoft.Json;
using System;

namespace galrarix.Query.Command
{
    #region Class : FilterValue
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Query.Filter", TypeName = "Value")]
    public class FilterValue
    {
        [System.Xml.Serialization.XmlAttributeAttribute("val")]
        public String value;

        [System.Xml.Serialization.XmlIgnore]
        [JsonIgnore]
        public string unresolvedValue;

        public FilterValue()
        {

        }

        public FilterValue(String value)
        {
            this.value = value;
            this.unresolvedValue = value;
        }

        public FilterValue(string unresolvedValue, string resolvedValue)
        {
            this.value = resolvedValue;
            this.unresolvedValue = unresolvedValue;
        }

        /// <summary>
        /// The object is turned into text by Strings.FormatObject, and that text is used for both
        /// fields.
        /// </summary>
        public FilterValue(Object value)
        {
            this.value = Strings.FormatObject(value);
            this.unresolvedValue = this.value;
        }
    }
    #endregion
}
