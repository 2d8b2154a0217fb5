/*
 * Serializable writeback settings. Writeback holds product, service and table codes plus lists of
 * column bindings, and each binding pairs a field code with a Reference. WritebackLookupitems
 * holds lookup list items, each with its LookupRow results. Fields marked both NonSerialized and
 * XmlIgnore carry runtime values that neither the binary nor the XML serializer stores.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Types;

namespace galrarix.XLAddin.Types
{
    [Serializable]
    public class Writeback
    {
        public string ProductCode { get; set; }
        public string SuperFieldValue { get; set; }
        public List<WriteBackColumnBinding> ColumnBindings;
        public List<WriteBackColumnBinding> OptionBindings;
        public List<WriteBackColumnBinding> ProcessOptions;
        public string Table { get; set; }
        public string ServiceCode { get; set; }
        public Writeback()
        {
            ProductCode = "";
            ServiceCode = "";
            SuperFieldValue = "";
            Table = "";
            ColumnBindings = new List<WriteBackColumnBinding>();
            OptionBindings = new List<WriteBackColumnBinding>();
        }

    }
    [Serializable]
    public class WriteBackColumnBinding
    {
        /// <summary>
        /// Public field, so both serializers store it.
        /// </summary>
        public int version;
        /// <summary>
        /// Runtime-only data; these values are not stored and start at their defaults after
        /// deserialization.
        /// </summary>
        [NonSerialized(), XmlIgnore]
        public galrarix.Types.Writeback.DisplayItem displayItem;
        [NonSerialized(), XmlIgnore]
        public object[,] values;
        [NonSerialized(), XmlIgnore]
        public object singleValue;
        [NonSerialized(), XmlIgnore]
        public bool AbsoluteReference;
        [NonSerialized(), XmlIgnore]
        public bool HorizontalRange;
        public string fieldCode { get; set; }
        public Reference bindingReference { get; set; }
        public WriteBackColumnBinding()
        {
            // A new binding starts with an empty, non-driver Reference.
            bindingReference = new Reference();
        }
    }


    [Serializable]
    public class Reference
    {
        public bool driver { get; set; }
        public string ReferenceValue { get; set; }
        public Reference()
        {
            driver = false;
            ReferenceValue = "";
        }

        /// <summary>
        /// Chains to the two-argument constructor with driver set to false.
        /// </summary>
        public Reference(string referenceValue) : this(referenceValue, false)
        {
        }

        public Reference(string referenceValue, bool driver)
        {
            this.driver = driver;
            this.ReferenceValue = referenceValue;
        }

    }
    [Serializable]
    public class WritebackLookupitems
    {
        public string BatchIDCellReference { get; set; }
        public string BaseTableName { get; set; }
        public bool HideExecuteWritebackButton { get; set; }
        public bool HideClearWritebakeButton { get; set; }
        public System.Collections.Generic.List<WritebackLookupListItem> items { get; set; }
        public bool ClearAfterSucessfulWriteback { get; set; }
        public bool HideCellReference { get; set; }
        public string AlternativeReferenceWorkbook { get; set; }
        public bool AutoRefresh { get; set; }
        public WritebackLookupitems()
        {
            items = new System.Collections.Generic.List<WritebackLookupListItem>();
            // items starts empty, and clearing after writeback is off by default.
            ClearAfterSucessfulWriteback = false;
        }
    }
    [Serializable]
    public class LookupRow
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            try
            {
                // A null or non-LookupRow obj makes the cast give null, and reading .Code then
                // throws; the catch turns that into false. Two rows are equal when both Code and
                // Description match by string equality.
                return this.Code == (obj as LookupRow).Code && this.Description == (obj as LookupRow).Description;
            }
            catch
            {
                return false;
            }
        }
        public LookupRow()
        {
        }
    }


    [Serializable]
    public class WritebackLookupListItem
    {
        public string FieldCode { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public galrarix.Schema.Field.CalDataTypeBase DataType { get; set; }
        public List<LookupRow> Results { get; set; }
        public bool IsValueRequired { get; set; }
        public bool ValidFromLookupOnly { get; set; }
        public bool SkipColumn { get; set; }
        public string RangeReferenceForLookupList { get; set; }
        public bool NoLookup { get;set;}
        public LookupItemDescriptionLocation  DescriptionLocation{get;set;}

        public WritebackLookupListItem()
        {
            // Results starts empty. DescriptionLocation starts as None, the enum's first member.
            Results = new List<LookupRow>();
        }
    }

}
