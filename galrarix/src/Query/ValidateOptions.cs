/*
 * Holds the settings passed to query validation. level defaults to All, setDynamicOutputs to true
 * and upToIndex to -99, and the remaining flags start false.
 */
using System;


namespace galrarix.Query
{
    [Serializable()]
    [System.Xml.Serialization.XmlType(Namespace = "Query.Validate", TypeName = "ValidateOptions")]
    public class ValidateOptions
    {
        public bool resolveAll;
        public ValidDetails details;
        public bool useFilterDefaultsIfInvalid;
        public bool editQueryMode;
        public ValidLevel level = ValidLevel.All;
        public int upToIndex = -99;
        public bool setDynamicOutputs = true;
     }

}
