/*
 * Holds one filter condition: a code path, an operator, a list of FilterValue entries and a
 * FilterAttributes block whose options string carries most settings as tagged text. The reader
 * methods test options with Contains, pull a tag's content out with Strings.FindBlock, and return
 * false, 0, "" or a caller default when attributes or options are null or empty. The setters
 * rewrite options in place: they remove the old tag first and then append the new one, so a
 * setting occurs once. The checkbox and pick list setters also clear each other's tags. Copies go
 * through an XML round trip in Serialize, so fields marked XmlIgnore do not survive them.
 */
using galrarix.Library;
using System;
using System.Collections.Generic;

namespace galrarix.Query.Command
{
    using Data = global::galrarix.Library.Data;
    #region Class : FilterItem
    /// <summary>
    /// One filter condition: a field path, an operator, its values and its attributes. Members
    /// marked XmlIgnore and JsonIgnore are runtime state and are lost on every XML round trip,
    /// including Clone.
    /// </summary>
    [Serializable]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace = "Query.Filter", TypeName = "QueryFilterItem")]
    public class FilterItem
    {
        /// <summary>
        /// Serialized as the XML attribute "code". It is copied in by the constructors, and none of
        /// the methods here read it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("code")]
        public String codePath = "";

        /// <summary>
        /// Not serialized, so every Clone or XML read leaves it at 0 whatever the source item held.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        internal int _index;


        /// <summary>
        /// Runtime only. After Clone it holds the default value of CalDataType and must be set
        /// again by whatever code sets it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public galrarix.Schema.Field.CalDataType _dataType;

        /// <summary>
        /// New items, including ones built by the parameterless constructor, start as Equal.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("op")]
        public FilterOperator op = FilterOperator.Equal;

        [System.Xml.Serialization.XmlAttribute("name")]
        public String name = "";

        /// <summary>
        /// With XmlElement on a list, each value is written as its own "Filter" element directly
        /// under the item, with no wrapper element around the list.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Filter")]
        public List<FilterValue> items = new List<FilterValue>();

        /// <summary>
        /// Created with every new item, so the reader methods find it non-null unless something
        /// assigns null. It is serialized as the "attr" element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("attr")]
        public FilterAttributes attributes = new FilterAttributes();


        /// <summary>
        /// Serialized as the XML attribute "type". No method here reads or sets it.
        /// </summary>
        [System.Xml.Serialization.XmlAttributeAttribute("type")]
        public FilterType type;

        /// <summary>
        /// Runtime object of any type. It is never serialized, and Clone copies it only as a shared
        /// reference when includeDetails is true.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        [Newtonsoft.Json.JsonIgnore]
        public object details = null;


        /// <summary>
        /// Get, Set, Insert, Remove, Clear and Add pass straight through to the items list, so an
        /// index out of range throws the List exception and Remove drops only the first match.
        /// </summary>
        public FilterValue Get(int index)
        {
            return items[index];
        }

        public void Set(int index, FilterValue item)
        {
            items[index] = item;
        }

        public void Insert(int index, FilterValue item)
        {
            items.Insert(index, item);
        }

        public void Remove(FilterValue item)
        {
            items.Remove(item);
        }

        public void Clear()
        {
            items.Clear();
        }

        public void Add(FilterValue item)
        {
            items.Add(item);
        }

        /// <summary>
        /// Leaves codePath empty, op Equal, no values and a fresh attributes block.
        /// </summary>
        public FilterItem()
        {

        }

        /// <summary>
        /// Builds a condition with no values. Values can be added later through Add or Insert.
        /// </summary>
        public FilterItem(String codePath, FilterOperator op)
        {
            this.codePath = codePath;
            this.op = op;
        }

        /// <summary>
        /// A string argument binds to this overload and an object argument to the next one. Both
        /// store exactly one FilterValue at index 0.
        /// </summary>
        public FilterItem(String codePath, FilterOperator op, String value1)
        {
            this.codePath = codePath;
            this.op = op;
            items.Add(new FilterValue(value1));
        }

        public FilterItem(String codePath, FilterOperator op, Object value1)
        {
            this.codePath = codePath;
            this.op = op;
            items.Add(new FilterValue(value1));
        }

        /// <summary>
        /// value1 is stored at index 0 and value2 at index 1, in that order, for code that reads
        /// them by position.
        /// </summary>
        public FilterItem(String codePath, FilterOperator op, String value1, String value2)
        {
            this.codePath = codePath;
            this.op = op;
            items.Add(new FilterValue(value1));
            items.Add(new FilterValue(value2));
        }

        public FilterItem(String codePath, FilterOperator op, Object value1, Object value2)
        {
            this.codePath = codePath;
            this.op = op;
            items.Add(new FilterValue(value1));
            items.Add(new FilterValue(value2));
        }

        #region internal methods
        /// <summary>
        /// Deep copy by XML round trip. An empty serialization yields an empty list.
        /// unresolvedValue is not serialized, so it is null in the copies.
        /// </summary>
        public List<FilterValue> CloneItems()
        {
            // The whole list is serialized at once, so the copies share no FilterValue references
            // with the source.
            string xml = Serialize.XmlStringWrite(this.items);
            if (xml.Length == 0)
            {
                // When serialization gives empty text, an empty list is returned rather than an
                // attempt to parse nothing.
                return new List<FilterValue>();
            }
            return (List<FilterValue>)Serialize.XmlStringRead(xml, this.items.GetType());
        }

        /// <summary>
        /// Deep copy through XML. _index, _dataType and details are dropped, and details is
        /// restored only when includeDetails is set. In that case it is the same object reference,
        /// not a copy.
        /// </summary>
        public FilterItem Clone(bool includeDetails)
        {
            // The whole item is written to XML, including attributes and the values, so the copy
            // shares no references except details when it is requested.
            String xml = Serialize.XmlStringWrite(this);
            if (xml.Length == 0)
            {
                // An empty serialization gives a default item, so codePath, op and the values are
                // lost in that case as well.
                return new FilterItem();
            }
            FilterItem item = (FilterItem)Serialize.XmlStringRead(xml, this.GetType());
            if (includeDetails)
            {
                item.details = this.details;
            }
            return item;
        }

        /// <summary>
        /// Exact, case-sensitive match. Returns the first match, or -1 if there is none.
        /// </summary>
        public Int32 FindValueIndexPos(String value)
        {
            foreach (FilterValue item in items)
            {
                // A null argument never equals a stored value, so it always yields -1.
                if (item.value.Equals(value))
                {
                    // IndexOf scans the list again from the start to turn the matched object into
                    // its position.
                    return items.IndexOf(item);
                }
            }

            return -1;
        }

        /// <summary>
        /// The tag must appear whole. "[_Series:]" matches, but "[_Series:x]" does not, because the
        /// search text includes the closing bracket.
        /// </summary>
        public bool IsSeries()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_Series:]"))
            {
                return true;
            }

            return false;
        }

        public bool IsLinkedToDynamicOutput(string filterLink)
        {
            try
            {
                if (filterLink.Length == 0)
                {
                    return false;
                }

                // A link without "(" is rejected before any value is scanned, so a plain title
                // such as "Amount" never counts as linked.
                if (filterLink.Contains("(") == false)
                {
                    return false;
                }

                string title = filterLink;
                string bracketed;
                string inner;

                // For "Total (Amt)", which does not start with "(" and does end with ")", the text
                // between the brackets is used, so the title becomes "Amt". If FindBlock finds no
                // block, the title keeps the full link text, brackets included.
                if (title.StartsWith("(") == false && title.EndsWith(")"))
                {
                    if (Strings.FindBlock("(", ")", ref title, out bracketed, out inner))
                    {
                        // linked by alias
                        title = inner;
                    }
                }
                else
                {
                    // A link that starts with "(" or does not end with ")" has all its brackets
                    // removed and is matched as a whole title.
                    title = title.Replace("(", "");
                    title = title.Replace(")", "");
                }

                // With the title "Amt" the search texts are "{@Amt}" and "{@Amt2}". The closing
                // brace keeps "{@Amount}" from matching.
                string filterLinkDyn = "{@" + title + "}";
                string filterLink2Dyn = "{@" + title + "2}";

                for (Int32 i = 0; i <= items.Count - 1; i++)
                {
                    // The cheap "{@" test skips values that hold no dynamic reference at all
                    // before the two specific searches run.
                    if (items[i].value.Contains("{@"))
                    {
                        // {@} or {@2}
                        if (items[i].value.Contains(filterLinkDyn) ||
                            items[i].value.Contains(filterLink2Dyn))
                        {
                            return true;
                        }
                    }
                }

                // Reached when the list is empty or no value names this title.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True when options holds "[_SqlJoin]". The check has the same null and empty guards as
        /// the other flag readers.
        /// </summary>
        public bool IsApplyToJoinOnly()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_SqlJoin]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The tag "[_ExFilterMap]" must appear exactly, with the same case.
        /// </summary>
        public bool IsExFilterMapping()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_ExFilterMap]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only for the exact text "[_VListBaseOnDesc]" inside options.
        /// </summary>
        public bool IsValueListBasedOnDescription()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_VListBaseOnDesc]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the opening "[_BlankUseDef:" is tested, so this returns true even when no closing
        /// "_]" follows. IsWhenBlankUseDefaultGet then returns "".
        /// </summary>
        public bool IsWhenBlankUseDefault()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_BlankUseDef:"))
            {
                return true;
            }

            return false;
        }

        public string IsWhenBlankUseDefaultGet()
        {
            // The guard runs the null checks of IsWhenBlankUseDefault, so attributes.options is
            // non-null and non-empty before it is passed by ref below.
            if (IsWhenBlankUseDefault() == false)
            {
                return "";
            }

            string result;
            string outer;
            // For "[_BlankUseDef:10_]" the result is "10", returned as text with no numeric
            // conversion.
            if (Strings.FindBlock("[_BlankUseDef:", "_]", ref attributes.options, out outer, out result))
            {
                return result;
            }

            return "";
        }

        /// <summary>
        /// True when "[_RemoveAll]" appears in options.
        /// </summary>
        public bool IsRemoveAll()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_RemoveAll]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when "[_HideSingle]" appears in options.
        /// </summary>
        public bool IsHiddenSingle()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_HideSingle]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when "[_Locked]" appears in options. Nothing in this class writes this tag.
        /// </summary>
        public bool IsLocked()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_Locked]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Integer inside "[_Width:n]". This tag ends with "]", not "_]" as most other tags do. A
        /// missing tag gives 0.
        /// </summary>
        public Int32 IsWidth()
        {
            // [_Width:500]
            if (attributes is null)
            {
                return 0;
            }

            if (attributes.options is null)
            {
                return 0;
            }

            if (attributes.options.Length == 0)
            {
                return 0;
            }

            if (attributes.options.Contains("[_Width:"))
            {
                string result;
                string outer;
                // For "[_Width:500]" the block content "500" goes through Data.ValInt, and that
                // result is returned.
                if (Strings.FindBlock("[_Width:", "]", ref attributes.options, out outer, out result))
                {
                    return Data.ValInt(result);
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// True when "[_Mandatory]" appears in options.
        /// </summary>
        public bool IsMandatory()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_Mandatory]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when "[_AutoC]" appears in options.
        /// </summary>
        public bool IsAutoComplete()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_AutoC]"))
            {
                return true;
            }

            return false;
        }

        public bool IsCheckbox()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            // Only the opening of the tag is tested. CheckBoxSet with an empty yes-value and
            // no-value writes "[_CBox:_]", which still counts as a checkbox, while both value
            // getters return their defaults.
            if (attributes.options.Contains("[_CBox:"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The checkbox tag holds "yes|no", for example "[_CBox:Y|N_]". This returns the part
        /// before "|", or defaultValue when that part is empty.
        /// </summary>
        public string IsCheckboxYes(string defaultValue)
        {
            if (IsCheckbox() == false)
            {
                return defaultValue;
            }

            string result;
            string outer;
            if (Strings.FindBlock("[_CBox:", "_]", ref attributes.options, out outer, out result))
            {
                if (result.Contains("|"))
                {
                    // For "|N" the text before "|" is empty, so the caller default is returned.
                    result =  Strings.MidZ(result, 0, result.IndexOf("|"));
                }
                if (result.Length == 0)
                {
                    return defaultValue;
                }
                else
                {
                    return result;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns the part after "|". Without "|" there is no no-value, so defaultValue is
        /// returned.
        /// </summary>
        public string IsCheckboxNo(string defaultValue)
        {
            if (IsCheckbox() == false)
            {
                return defaultValue;
            }

            string result;
            string outer;
            if (Strings.FindBlock("[_CBox:", "_]", ref attributes.options, out outer, out result))
            {
                if (result.Contains("|"))
                {
                    // For "Y|" the text after "|" is empty, so the caller default is returned.
                    result = Strings.MidZ(result, result.IndexOf("|") + 1, 1000);
                }
                else
                {
                    result = "";
                }

                if (result.Length == 0)
                {
                    return defaultValue;
                }
                else
                {
                    return result;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Checkbox and pick list settings exclude each other.
        /// </summary>
        public void CheckBoxSet(bool enabled, string yesValue, string noValue)
        {
            // Calling this with enabled false clears the pick list tags but adds
            // "[_PickList_N:_]". The next step removes that tag again, so this order must be kept.
            PickListBufferSet(false, "", false, false, false, false, false);

            // remove custom list
            attributes.options = attributes.options.Replace("[_PickList_N:_]", "");

            // remove check box settings
            String result;
            String outer;
            // The whole outer block is removed by Replace, so every identical copy of that exact
            // tag goes too.
            if (Strings.FindBlock("[_CBox:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (enabled)
            {
                string yesNo = yesValue;
                // The no-value is optional. Without it the tag is "[_CBox:yes_]" and IsCheckboxNo
                // falls back to its default.
                if (noValue.Length > 0)
                {
                    // With yes "1" and no "0" the appended tag is "[_CBox:1|0_]".
                    yesNo += "|" + noValue;
                }

                attributes.options += "[_CBox:" + yesNo + "_]";
            }
        }

        /// <summary>
        /// "[_WC]" is written or removed by PickListBufferSet. That setter rewrites it on every
        /// call, even when the pick list is disabled.
        /// </summary>
        public bool IsWildCardSearch()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_WC]"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same as IsPickList with mode "": true whenever an enabled "[_PickList_Y:" tag is
        /// present.
        /// </summary>
        public bool IsPickList()
        {
            return IsPickList("");
        }

        public bool IsPickListShowDescription()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            // PickListBufferSet writes this tag as "[_PickSD:_]" with no content, and the
            // separator getter reads such a tag as the default " - ".
            if (attributes.options.Contains("[_PickSD:"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The separator is placed between a value and its description. Double quotes in it become
        /// "-". An empty or missing setting gives " - ".
        /// </summary>
        public string IsPickListShowDescriptionSep()
        {
            if (attributes is null)
            {
                return " - ";
            }

            if (attributes.options is null)
            {
                return " - ";
            }

            if (attributes.options.Length == 0)
            {
                return " - ";
            }

            string result;
            string outer;

            if (attributes.options.Contains("[_PickSD:"))
            {
                if (Strings.FindBlock("[_PickSD:", "_]", ref attributes.options, out outer, out result))
                {
                    if (result.Length == 0)
                    {
                        return " - ";
                    }
                    else
                    {
                        // For example, a stored separator of ` " ` is returned as ` - `.
                        return result.Replace("\"", "-");
                    }
                }
            }

            return " - ";
        }

        /// <summary>
        /// True when "[_PickST:" appears in options. PickListBufferSet writes this tag only while
        /// the pick list is enabled.
        /// </summary>
        public bool IsPickListStatic()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_PickST:"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when "[_PickMS:" appears in options. PickListBufferSet writes this tag only while
        /// the pick list is enabled.
        /// </summary>
        public bool IsPickListMultiSelect()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_PickMS:"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// True when "[_PickAV:" appears in options. PickListBufferSet writes this tag only while
        /// the pick list is enabled.
        /// </summary>
        public bool IsPickListAllowAnyValues()
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            if (attributes.options.Contains("[_PickAV:"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// mode "" asks whether any pick list is enabled. For "from" or "to", a list tagged for the
        /// other side returns false. An untagged list applies to both sides. Any other mode returns
        /// true.
        /// </summary>
        public bool IsPickList(string mode)
        {
            if (attributes is null)
            {
                return false;
            }

            if (attributes.options is null)
            {
                return false;
            }

            if (attributes.options.Length == 0)
            {
                return false;
            }

            // A disabled list is stored as "[_PickList_N:", which does not match here, so a
            // disabled list reads as false for every mode.
            if (attributes.options.Contains("[_PickList_Y:"))
            {
                //[_PickList_<from>ListName</from>_],[_PickList_<to>ListName</to>_]
                if (mode.Length == 0)
                {
                    // default list
                    return true;
                }

                // With "[_PickList_Y:<to>Regions</to>_]", mode "from" gives false, mode "to" gives
                // true and mode "" gives true.
                if (mode.Equals("from"))
                {
                    // 'link_from' filter item does have a tag
                    if (attributes.options.Contains("<from>") &&
                        attributes.options.Contains("</from>"))
                    {
                        return true;
                    }
                    else if (attributes.options.Contains("<to>") &&
                            attributes.options.Contains("</to>"))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (mode.Equals("to"))
                {
                    // 'link_to' filter item does have a tag
                    if (attributes.options.Contains("<to>") &&
                        attributes.options.Contains("</to>"))
                    {
                        return true;
                    }
                    else if (attributes.options.Contains("<from>") &&
                        attributes.options.Contains("</from>"))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Rewrites every pick list tag. Each old tag is removed before its new one is added, so
        /// repeated calls never duplicate tags. The checkbox tag is always removed. The Y or N list
        /// tag is always written, even with an empty list name.
        /// </summary>
        public void PickListBufferSet(bool enabled, string customPickList, bool showDescription, bool multiSelect, bool allowAnyValue, bool staticList, bool wildCardSearch)
        {
            // remove check box settings
            String result;
            String outer;
            // The checkbox tag is removed first because checkbox and pick list settings exclude
            // each other.
            if (Strings.FindBlock("[_CBox:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            // Removes the existing Y or N list tag before the new one is appended.
            if (Strings.FindBlock("[_PickList_", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (enabled)
            {
                // For example, enabled with "Regions" appends "[_PickList_Y:Regions_]". Disabled
                // with the same name appends "[_PickList_N:Regions_]".
                attributes.options += "[_PickList_Y:" + customPickList + "_]";
            }
            else
            {
                attributes.options += "[_PickList_N:" + customPickList + "_]";
            }

            // Each flag tag below is removed before it may be written again. Removing and
            // appending in this way also moves the tags to the end of options.
            if (Strings.FindBlock("[_PickSD:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            // The show-description, multi-select, allow-any and static flags are kept only while
            // the pick list is enabled.
            if (enabled && showDescription)
            {
                attributes.options += "[_PickSD:" + "_]";
            }

            if (Strings.FindBlock("[_PickMS:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (enabled && multiSelect)
            {
                attributes.options += "[_PickMS:" + "_]";
            }

            if (Strings.FindBlock("[_PickAV:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (enabled && allowAnyValue)
            {
                attributes.options += "[_PickAV:" + "_]";
            }

            if (Strings.FindBlock("[_PickST:", "_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (enabled && staticList)
            {
                attributes.options += "[_PickST:" + "_]";
            }

            // Wildcard search is set apart from enabled and survives a disabled pick list.
            attributes.options = attributes.options.Replace("[_WC]", "");
            if (wildCardSearch)
            {
                attributes.options += "[_WC]";
            }

        }

        /// <summary>
        /// "[_PickList_X:" only supplies the length of the "Y:" or "N:" prefix that is skipped. For
        /// example, "[_PickList_Y:Regions_]" gives "Regions". Line breaks become spaces.
        /// </summary>
        public String PickListCustomListGet()
        {
            if (attributes is null)
            {
                return "";
            }

            if (attributes.options is null)
            {
                return "";
            }

            if (attributes.options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (attributes.options.Contains("[_PickList_"))
            {
                if (Strings.FindBlock("[_PickList_", "_]", ref attributes.options, out outer, out result))
                {
                    // For "[_PickList_Y:Regions_]" the inner text "Y:Regions" is 9 characters
                    // long. Taking 9 characters from index 13 of the outer block gives
                    // "Regions_]", and the "_]" is then dropped by the Replace.
                    return Strings.MidZ(outer, "[_PickList_X:".Length, result.Length)
                        .Replace("_]", "")
                        .Replace("\r\n", " ")
                        .Replace("\r", " ")
                        .Replace("\n", " ");
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The tooltip tag ends with ":_]", not "_]". A blank or whitespace tooltip only removes
        /// the old one.
        /// </summary>
        public void CommentsSet(string tooltip)
        {
            // remove existing setting
            String result;
            String outer;
            // The tooltip tag closes with ":_]", and CommentsGet uses the same delimiters to read
            // it back.
            if (Strings.FindBlock("[_Cmt:", ":_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (tooltip.Trim().Length > 0)
            {
                // The tooltip is stored as given. The trim is used only to decide whether it is
                // blank.
                attributes.options += "[_Cmt:" + tooltip + ":_]";
            }
        }

        /// <summary>
        /// Reads back the text written by CommentsSet, or "" when there is no tooltip tag.
        /// </summary>
        public string CommentsGet()
        {
            if (attributes is null)
            {
                return "";
            }

            if (attributes.options is null)
            {
                return "";
            }

            if (attributes.options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (attributes.options.Contains("[_Cmt:"))
            {
                if (Strings.FindBlock("[_Cmt:", ":_]", ref attributes.options, out outer, out result))
                {
                    return result;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Same pattern as the tooltip: the old tag is removed first, and a blank format clears the
        /// setting.
        /// </summary>
        public void CustomFormatSet(string format)
        {
            // remove existing setting
            String result;
            String outer;
            // Removes the old "[_Cft:" block with the same ":_]" delimiters that CustomFormatGet
            // uses.
            if (Strings.FindBlock("[_Cft:", ":_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (format.Trim().Length > 0)
            {
                attributes.options += "[_Cft:" + format + ":_]";
            }

        }

        /// <summary>
        /// Reads the format written by CustomFormatSet, unchanged, or "" when there is none.
        /// </summary>
        public string CustomFormatGet()
        {
            if (attributes is null)
            {
                return "";
            }

            if (attributes.options is null)
            {
                return "";
            }

            if (attributes.options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (attributes.options.Contains("[_Cft:"))
            {
                if (Strings.FindBlock("[_Cft:", ":_]", ref attributes.options, out outer, out result))
                {
                    return result;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Any existing component tag is removed first, so a name that is not recognized clears the
        /// setting and adds nothing.
        /// </summary>
        public void FilterPaneComponentSet(string component)
        {
            // update setting
            String result;
            String outer;
            // The old component tag is removed before the name is checked, so input that is not
            // recognized leaves no component at all.
            if (Strings.FindBlock("[_FpC:", ":_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            // Input is matched in lower case with spaces removed. For example, "Drop Down Multi"
            // becomes "dropdown-multi".
            component = component.ToLower().Replace(" ", "");

            // The checks run in order. "dropdownmulti" is tested before "dropdown" because it
            // contains that text. "checkbox" must match exactly, while the other names only need
            // to appear somewhere in the input, so "Input Box" becomes "input".
            if (component.Equals("checkbox"))
                component = "checkbox";

            else if (component.Contains("radio"))
                component = "radio";

            else if (component.Contains("inputbox"))
                component = "input";

            else if (component.Contains("dropdownmulti"))
                component = "dropdown-multi";

            else if (component.Contains("dropdown"))
                component = "dropdown";

            else if (component.Contains("view"))
                component = "view";

            else if (component.Contains("switch"))
                component = "switch";

            else if (component.Contains("password"))
                component = "password";

            else
                return;

            // After the mapping, component is always one of the fixed non-empty names, so a tag is
            // appended whenever this point is reached.
            if (component.Trim().Length > 0)
            {
                attributes.options += "[_FpC:" + component + ":_]";
            }

        }

        /// <summary>
        /// Returns the stored name, such as "dropdown-multi", or "" when no component tag is
        /// present.
        /// </summary>
        public string FilterPaneComponent()
        {
            if (attributes is null)
            {
                return "";
            }

            if (attributes.options is null)
            {
                return "";
            }

            if (attributes.options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (attributes.options.Contains("[_FpC:"))
            {
                if (Strings.FindBlock("[_FpC:", ":_]", ref attributes.options, out outer, out result))
                {
                    return result;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Stores the filter pane expand or collapse setting as "[_FpS:...:_]". A blank value
        /// clears it.
        /// </summary>
        public void FilterPaneExpandCollapseSet(string format)
        {
            // update setting
            String result;
            String outer;
            // Removes the old "[_FpS:" block with the same ":_]" delimiters that
            // FilterPaneExpandCollapse reads.
            if (Strings.FindBlock("[_FpS:", ":_]", ref attributes.options, out outer, out result))
            {
                attributes.options = attributes.options.Replace(outer, "");
            }

            if (format.Trim().Length > 0)
            {
                attributes.options += "[_FpS:" + format + ":_]";
            }
        }

        /// <summary>
        /// Returns the stored expand or collapse text unchanged, or "" when the tag is missing.
        /// </summary>
        public string FilterPaneExpandCollapse()
        {
            if (attributes is null)
            {
                return "";
            }

            if (attributes.options is null)
            {
                return "";
            }

            if (attributes.options.Length == 0)
            {
                return "";
            }

            string result;
            string outer;
            if (attributes.options.Contains("[_FpS:"))
            {
                if (Strings.FindBlock("[_FpS:", ":_]", ref attributes.options, out outer, out result))
                {
                    return result;
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return "";
            }
        }
        #endregion

        /// <summary>
        /// XML text of the item, or the exception message if serialization throws.
        /// </summary>
        public override string ToString()
        {
            try
            {
                // The same XML writer is used by Clone, so this text shows exactly what a copy
                // would carry over.
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }

    #endregion
}
