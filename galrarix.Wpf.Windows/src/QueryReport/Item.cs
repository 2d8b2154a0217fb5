/*
 * Holds the XML-serializable settings for a report title: a title item with a position, text and
 * font, plus the font and RGB colour types it uses. TextResolved expands placeholders of the form
 * {*...} in the title text. It hands each placeholder's inner code to _ResolveValues, which builds
 * date and time strings, current-user details, company details, global values or query filter
 * values through the gateway for the given user session. Company, global-value and filter codes
 * reach the query item through parent.parent.queryItem, and parent is not serialized, so it has to
 * be assigned after loading. The colour type exposes its stored bytes as WPF Color and
 * SolidColorBrush values.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace galrarix.Wpf.Windows.QueryReport
{
    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "TitleItem")]
    public class ReportDetailsTitleItem
    {
        /// <summary>
        /// Written as an XML attribute holding the enum member name, for example Top_Center.
        /// </summary>
        [XmlAttribute]
        public Position position;

        /// <summary>
        /// Back reference to the owning list; the serializer skips it, so it stays null after
        /// deserialization or the parameterless constructor until assigned.
        /// </summary>
        [XmlIgnore]
        public ReportDetailsTitleList parent;

        /// <summary>
        /// Raw title text, which may contain placeholders such as {*Date} that TextResolved
        /// expands.
        /// </summary>
        public string text = "";
        public ReportDetailsFont font = new ReportDetailsFont();

        public enum Position
        {
            Top_Left,
            Top_Center,
            Top_Right,
            Bottom_Left,
            Bottom_Center,
            Bottom_Right
        }

        /// <summary>
        /// The parameterless constructor is what XmlSerializer uses; position stays at its default
        /// Top_Left and parent stays null.
        /// </summary>
        public ReportDetailsTitleItem()
        {
        }

        public ReportDetailsTitleItem(Position position, ReportDetailsTitleList parent)
        {
            this.position = position;
            this.parent = parent;
        }

        /// <summary>
        /// Same as the two-argument constructor, but overrides the default 12-point size of the new
        /// font.
        /// </summary>
        public ReportDetailsTitleItem(Position position, ReportDetailsTitleList parent, float fontSize)
        {
            this.position = position;
            this.font.size = fontSize;
            this.parent = parent;
        }

        /// <summary>
        /// Text that lacks either brace is returned as is, with no gateway calls; otherwise
        /// placeholders are replaced one pass at a time until none starting with "{*" remain.
        /// </summary>
        public string TextResolved(galrarix.Gateway.Main gateway, Guid userSessionID)
        {
            if (!(text.Contains("{") && text.Contains("}")))
            {
                return text;
            }

            // The working copy is returned on every exit path, including errors, so substitutions
            // already made are kept.
            string result = text;
            try
            {
                string value, key;
                // Each pass should remove one placeholder; after 1000 passes the current text is
                // logged and returned as a guard against a replacement that keeps producing "{*".
                int maxSearch = 0;
                while (result.Contains("{*"))
                {
                    maxSearch++;
                    if (maxSearch > 1000)
                    {
                        galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "Endless loop detected in title values\r\n\r\n" + result);
                        return result;
                    }

                    // As used here, key is the placeholder text to replace and value is the code
                    // handed to _ResolveValues.
                    if (galrarix.Library.Strings.FindBlock("{*", "{", "}", ref result, out key, out value) == true)
                    {
                        object data;
                        if (_ResolveValues(userSessionID, gateway, value, out data) == true)
                        {
                            // Replace swaps every occurrence of key, so a placeholder repeated in
                            // the text is resolved only once.
                            result = result.Replace(key, galrarix.Library.Strings.FormatObject(data));
                        }
                        else
                        {
                            // An unknown code has its braces turned into "!", so "{*Foo}" becomes
                            // "!*Foo}" in the output; the loop then stops, leaving any later
                            // placeholders as typed.
                            result = result.Replace(key, key.Replace("{", "!"));
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                // Failures from the gateway or formatting are logged and the partly resolved text
                // is returned instead of throwing.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return result;
            }
        }

        /// <summary>
        /// Returns false only for codes it does not recognise; known codes whose data is missing
        /// (no company, failed query validation, unknown filter name, index past the end) return
        /// true with an empty string, so the placeholder simply vanishes.
        /// </summary>
        bool _ResolveValues(Guid userSessionID, galrarix.Gateway.Main gateway, string code, out object value)
        {
            value = null;
            string after, found;

            // Also catches the DateTime codes, since they start with "Date"; when a [ ] block is
            // found, its after output becomes a custom .NET format string for the current time.
            if (code.StartsWith("Date") == true)
            {
                if (galrarix.Library.Strings.FindBlock("[", "]", ref code, out found, out after))
                {
                    value = string.Format("{0:" + after + "}", DateTime.Now);
                    return true;
                }
                // Standard formats d, D, g and G follow the current culture.
                switch (code)
                {
                    case "Date":
                        value = string.Format("{0:d}", DateTime.Now);
                        return true;

                    case "Date.Long":
                        value = string.Format("{0:D}", DateTime.Now);
                        return true;

                    case "DateTime":
                        value = string.Format("{0:g}", DateTime.Now);
                        return true;

                    case "DateTime.Long":
                        value = string.Format("{0:G}", DateTime.Now);
                        return true;
                }
                return false;
            }
            else if (code.StartsWith("Time") == true)
            {
                if (galrarix.Library.Strings.FindBlock("[", "]", ref code, out found, out after))
                {
                    value = string.Format("{0:" + after + "}", DateTime.Now);
                    return true;
                }
                switch (code)
                {
                    case "Time":
                        value = string.Format("{0:t}", DateTime.Now);
                        return true;

                    case "Time.Long":
                        value = string.Format("{0:T}", DateTime.Now);
                        return true;
                }
                return false;
            }
            else if (code.StartsWith("User") == true)
            {
                // Both the dotted and undotted spellings are accepted for description and email.
                switch (code)
                {
                    case "User":
                        value = gateway.server.user.GetCurrentUserCode(userSessionID);
                        return true;

                    case "User.Desc":
                    case "UserDesc":
                        value = gateway.server.user.GetCurrentUserDescription(userSessionID);
                        return true;

                    case "User.Email":
                    case "UserEmail":
                        value = gateway.server.user.GetCurrentUserEmail(userSessionID);
                        return true;
                }
                return false;
            }
            else if (code.StartsWith("Company.") == true)
            {
                // The service code falls back to "" when any link in the parent chain is missing.
                string serviceCode = "";
                if (parent != null && parent.parent != null && parent.parent.queryItem != null)
                {
                    serviceCode = parent.parent.queryItem.serviceCode;
                }
                galrarix.Schema.Company.Item company;
                gateway.server.settings.CompanyDetailsGet(userSessionID, serviceCode, out company);
                // A missing company yields empty text, not an unknown-code failure.
                if (company == null)
                {
                    value = "";
                    return true;
                }
                switch (code)
                {
                    case "Company.Name":
                        value = company.companyName;
                        return true;

                    case "Company.Email":
                        value = company.email;
                        return true;

                    case "Company.Phone":
                        value = company.phone;
                        return true;

                    case "Company.Fax":
                        value = company.fax;
                        return true;

                    case "Company.WebSite":
                        value = company.webSite;
                        return true;

                    case "Company.Address1":
                        value = company.address1;
                        return true;

                    case "Company.Address2":
                        value = company.address2;
                        return true;

                    case "Company.City":
                        value = company.city;
                        return true;

                    case "Company.State":
                        value = company.state;
                        return true;

                    case "Company.Country":
                        value = company.country;
                        return true;
                }
                return false;
            }
            else if (code.StartsWith("Global.Value.") == true)
            {
                string serviceCode = "";
                if (parent != null && parent.parent != null && parent.parent.queryItem != null)
                {
                    serviceCode = parent.parent.queryItem.serviceCode;
                }
                // The name after the prefix is trimmed and looked up with "" as the default, then
                // formatted before it is returned.
                value = galrarix.Library.Strings.FormatObject(gateway.server.settings.GlobalValueFind(userSessionID, serviceCode, code.Replace("Global.Value.", "").Trim(), ""), true);
                return true;
            }
            else if (code.StartsWith("Filter") == true)
            {
                // Unlike the company and global branches, this dereferences the parent chain
                // directly; a null there throws and is caught in TextResolved.
                galrarix.Query.Command.Item queryItem = parent.parent.queryItem;
                // Validation runs only when details are absent; the ref argument is the local
                // reference, so a replacement object from Validate is used here but not stored
                // back on the parent.
                if (queryItem.details == null && gateway.query.Validate(userSessionID, ref queryItem, galrarix.Query.ValidLevel.Complete, galrarix.Query.ValidDetails.Details) == false)
                {
                    value = "";
                    return true;
                }

                string value_name = "";
                int filterOrder = 0;
                if (galrarix.Library.Strings.FindBlock("[", "]", ref code, out found, out after))
                {
                    // A name form matches filter item names case-insensitively: "@Region" gives
                    // the display value, "@Region1" the first raw value and "@Region2" the second;
                    // exact names are tried before the numbered forms.
                    if (after.StartsWith("@"))
                    {
                        filterOrder = -1;
                        value_name = "Value";
                        bool foundIt = false;
                        for (int i = 0; i < queryItem.filter.items.Count; i++)
                        {
                            if (queryItem.filter.items[i].name.Length > 0 && after.Equals("@" + queryItem.filter.items[i].name, StringComparison.OrdinalIgnoreCase) == true)
                            {
                                value_name = "Value";
                                filterOrder = i;
                                foundIt = true;
                                break;
                            }
                        }
                        if (filterOrder == -1)
                        {
                            for (int i = 0; i < queryItem.filter.items.Count; i++)
                            {
                                if (queryItem.filter.items[i].name.Length > 0 && after.Equals("@" + queryItem.filter.items[i].name + "1", StringComparison.OrdinalIgnoreCase) == true)
                                {
                                    value_name = "Value[1]";
                                    filterOrder = i;
                                    foundIt = true;
                                    break;
                                }
                            }
                        }
                        if (filterOrder == -1)
                        {
                            for (int i = 0; i < queryItem.filter.items.Count; i++)
                            {
                                if (queryItem.filter.items[i].name.Length > 0 && after.Equals("@" + queryItem.filter.items[i].name + "2", StringComparison.OrdinalIgnoreCase) == true)
                                {
                                    value_name = "Value[2]";
                                    filterOrder = i;
                                    foundIt = true;
                                    break;
                                }
                            }
                        }
                        if (foundIt == false)
                        {
                            value = "";
                            return true;
                        }
                    }
                    else
                    {
                        // Only the last bracket character is read as a one-based index, so
                        // Filter[3].Value gives index 2, and value_name takes the rest of the code
                        // after the closing bracket, here ".Value".
                        filterOrder = galrarix.Library.Data.ValInt(galrarix.Library.Strings.Right(after, 1)) - 1;
                        value_name = galrarix.Library.Strings.MidZ(code, code.IndexOf("]") + 1, 1000);
                    }
                }
                else
                {
                    // Without brackets, "Filter.Value" gives ".Value" and a bare "Filter" gives
                    // "", which is treated as Value on the first filter item.
                    value_name = galrarix.Library.Strings.MidZ(code, ("Filter".Length + 1), 1000);
                }
                // A zero or negative index, such as the -1 from Filter[0], falls back to the first
                // filter item.
                if (filterOrder <= 0)
                {
                    filterOrder = 0;
                }

                // Also covers a query with no filter items, since 0 > -1.
                if (filterOrder > queryItem.filter.items.Count - 1)
                {
                    value = "";
                    return true;
                }
                if (value_name.StartsWith(".") == true)
                {
                    value_name = galrarix.Library.Strings.MidZ(value_name, 1, 1000);
                }

                galrarix.Query.Command.FilterItem filterItem = queryItem.filter.items[filterOrder];

                // "" and Value give the resolved display text, while Value[1] and Value[2] give
                // the raw filter values at positions 0 and 1; any other name is unknown.
                switch (value_name)
                {
                    case "":
                    case "Value":
                        value = galrarix.Query.Library.Filter.GetDisplayWindowResolvedValues(queryItem, filterItem, queryItem.mode, true);
                        return true;

                    case "Value[1]":
                        value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 0);
                        return true;

                    case "Value[2]":
                        value = galrarix.Query.Library.Filter.GetFilterValue(filterItem, 1);
                        return true;
                }
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// Defaults are 12-point Arial, not bold or italic, with black text on a white background.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "Font")]
    public class ReportDetailsFont
    {
        [XmlAttribute]
        public bool bold = false;

        [XmlAttribute]
        public bool italic = false;

        [XmlAttribute]
        public string name = "Arial";

        [XmlAttribute]
        public float size = 12f;

        /// <summary>
        /// The parameterless colour leaves every byte at 0, which is black.
        /// </summary>
        public ReportDetailsColor foreGround = new ReportDetailsColor();
        public ReportDetailsColor backGround = new ReportDetailsColor(255, 255, 255);
    }

    [Serializable]
    [XmlType(Namespace = "QueryReport.Details", TypeName = "Color")]
    public class ReportDetailsColor
    {
        /// <summary>
        /// Needed by XmlSerializer; R, G and B stay 0.
        /// </summary>
        public ReportDetailsColor()
        {
        }

        public ReportDetailsColor(byte R, byte G, byte B)
        {
            this.R = R;
            this.G = G;
            this.B = B;
        }

        [XmlAttribute]
        public Byte R;

        [XmlAttribute]
        public Byte G;

        [XmlAttribute]
        public Byte B;

        /// <summary>
        /// Not serialized; only the R, G and B attributes persist, and this view is derived from
        /// them.
        /// </summary>
        [XmlIgnore]
        public System.Windows.Media.SolidColorBrush colorBrush
        {
            get
            {
                // Each read builds a new brush; FromRgb makes it fully opaque.
                return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(this.R, this.G, this.B));
            }
            set
            {
                // The brush's alpha is dropped; only its red, green and blue bytes are kept.
                System.Windows.Media.Color value2 = value.Color;
                this.R = value2.R;
                this.G = value2.G;
                this.B = value2.B;
            }
        }

        [XmlIgnore]
        public System.Windows.Media.Color color
        {
            get
            {
                return System.Windows.Media.Color.FromRgb(this.R, this.G, this.B);
            }
            // The alpha of the assigned colour is discarded, so reads always return an opaque
            // colour.
            set
            {
                this.R = value.R;
                this.G = value.G;
                this.B = value.B;
            }
        }
    }
}
