/*
 * Helpers for the REST service's query handling. They copy form-encoded POST bodies or plain
 * strings into the current WCF request's query parameters, and build Kendo UI widget scripts. They
 * decide from the caller's IP address whether a query call must be blocked, and swap a publish
 * item's query for its cascade query. They also keep the shared _globalCust list of per-code
 * style, header, footer and color customizations: GlobalCustomSet fills it from one publish item,
 * and GlobalCustomApply later merges it into another by longest matching code prefix. Several
 * methods swallow exceptions and report only through their return value or by leaving state
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.ServiceModel;
using galrarix.Schema.GeneralList;
using galrarix.Library;
using System.Security.Principal;
using System.Security.Cryptography.X509Certificates;
using galrarix.Query;
using galrarix.Query.Command;
using System.Net;
using galrarix.Schema;
using galrarix.Types;

namespace galrarix.Service.Contract
{
	/// <summary>
	/// Various library methods used by the service
	/// </summary>
	public partial class Library
	{


        /// <summary>
        /// Get POST URL parms into a collection that double as GET URL parms
        /// </summary>
        /// <param name="core"></param>
        /// <param name="postData"></param>
        public static bool ConvertPostDataToURLParms(Core core, Stream postData)
        {
            // Pairs go straight into the query parameters of the current request's URI template
            // match, so code that later reads GET parameters sees the POST fields too. This needs
            // an active WebOperationContext whose request matched a UriTemplate.
            NameValueCollection qC = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;

            // The whole body is read as text in one pass before any parsing.
            string data = (new StreamReader(postData)).ReadToEnd();

            // Bodies that begin with the "DES0x" prefix are decrypted with a key taken from
            // App.processID first. Any other body is parsed as plain form data.
            if (data.StartsWith("DES0x") == true)
            {
                try
                {
                    // TrimEnd with an empty character array removes trailing white-space
                    // characters from the decrypted text.
                    data = galrarix.Library.Data.DecryptTripleDES_SL(App.processID, data, "").TrimEnd(new char[] {});
                }
                catch (Exception ex)
                { //assume not encrypted
                    // If decryption throws, no parameters are added, and false tells the caller
                    // the body was not parsed.
                    return false; //bail used to be base exception condition
                }
            }

            // Splits into name=value pieces on '&'. Example: "a=1&=x&c" adds a with value 1. It
            // skips "=x" because its '=' is at position 0, and skips "c" because it has no '='.
            foreach (string sParms in data.Split(new char[] { '&' }))
            {
                if (sParms != null)
                {
                    string sParm = sParms.ToString();
                    if (sParm.Length > 0)
                    {
                        // Only the first '=' separates name from value, so "k=a=b" gives name k
                        // and value "a=b".
                        int x = sParm.IndexOf("=");

                        if (x > 0)
                        {
                            string c = Strings.MidZ(sParm, 0, x);
                            string v = Strings.MidZ(sParm, x + 1, sParm.Length);

                            // NameValueCollection.Add keeps earlier values for the same name
                            // rather than replacing them. A repeated name, or one already present
                            // in the URL, ends up holding several values, which Get returns
                            // comma-joined.
                            qC.Add(c, v);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Convert a string into name/value pairs for use by the query
        /// </summary>
        /// <param name="core"></param>
        /// <param name="paramList"></param>
        public static bool ConvertStringToURLParms(Core core, string paramList)
        {
            // Same parsing as ConvertPostDataToURLParms, but with no stream and no decryption.
            // Nothing here catches exceptions, so a null paramList throws; otherwise the result is
            // always true.
            NameValueCollection qC = WebOperationContext.Current.IncomingRequest.UriTemplateMatch.QueryParameters;

            foreach (string sParms in paramList.Split(new char[] { '&' }))
            {
                if (sParms != null)
                {
                    string sParm = sParms.ToString();
                    if (sParm.Length > 0)
                    {
                        int x = sParm.IndexOf("=");

                        if (x > 0)
                        {
                            string c = Strings.MidZ(sParm, 0, x);
                            string v = Strings.MidZ(sParm, x + 1, sParm.Length);

                            qC.Add(c, v);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Record the publish item's customization of a category for one or more comma separated codes
        /// </summary>
        /// <param name="qdt"></param>
        /// <param name="category"></param>
        /// <param name="code"></param>
        private static void GlobalCustomSet(RestQueryDetails qdt, string category, string code)
        {
            // Any exception, including one from a null code, is swallowed, so the caller gets no
            // signal that nothing was recorded.
            try
            {
                // multiple codes
                if (code.Contains(","))
                {
                    string[] c = code.Split(',');

                    for (int i = 0; i < c.Length; i++)
                    {
                        // An empty piece ends the whole loop, not just that piece: for "A,,B" only
                        // A is recorded. A piece made only of spaces passes this check, but
                        // _GlobalCustomSet drops it once trimmed.
                        if (c[i].Length == 0)
                            return;

                        // Each piece is trimmed, so "A, B" records A and B.
                        _GlobalCustomSet(qdt, category, c[i].Trim());
                    }
                }
                else
                    _GlobalCustomSet(qdt, category, code.Trim());
            }
            catch
            {
            }
        }

        /// <summary>
        /// Record the publish item's customization of a category for a single code
        /// </summary>
        /// <param name="qdt"></param>
        /// <param name="category"></param>
        /// <param name="code"></param>
        private static void _GlobalCustomSet(RestQueryDetails qdt, string category, string code)
        {
            try
            {
                // Empty codes are never recorded here; because GlobalCustomApply matches with
                // StartsWith, an empty code would match every publish item.
                if (code.Length == 0)
                    return;

                int r = -1;

                // Looks for an entry with the same code and category using case-sensitive Equals.
                // A pair added through this method therefore appears once, and a repeat call
                // overwrites its description.
                for (int i = 0; i < _globalCust.items.Count; i++)
                {
                    if (_globalCust.items[i].code.Equals(code) && _globalCust.items[i].other.Equals(category))
                    {
                        r = i;
                        break;
                    }
                }

                if (r == -1)
                {
                    // New entries start with only the code and category; the description is filled
                    // below.
                    galrarix.Schema.GeneralList.Item jI = new galrarix.Schema.GeneralList.Item(code);

                    jI.other = category;

                    _globalCust.items.Add(jI);
                    r = _globalCust.items.Count - 1;
                }

                // The description copies the publish item's current value for the category. An
                // unrecognised category still leaves an entry, with whatever description the Item
                // constructor gave it.
                if (category.Equals("glCSS"))
                {
                    _globalCust.items[r].description = qdt.publishItem.customHtmlStyle;
                }
                else if (category.Equals("glHeader"))
                {
                    _globalCust.items[r].description = qdt.publishItem.customHtmlHeader;
                }
                else if (category.Equals("glFooter"))
                {
                    _globalCust.items[r].description = qdt.publishItem.customHtmlFooter;
                }
                else if (category.Equals("glColor"))
                {
                    _globalCust.items[r].description = qdt.publishItem.customHtmlColors;
                }
                else if (category.Equals("glChartColor"))
                {
                    // glChartColor reads from the chart sub-object. If chart is null this throws
                    // after the entry has already been added, and the exception is swallowed.
                    _globalCust.items[r].description = qdt.publishItem.chart.customColors;
                }

                _globalCust.items[r].other = category;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Merges the shared customizations into qdt.publishItem. For each category it picks the
        /// entry whose code is the longest prefix of the item's codeUnique, then applies that
        /// entry's description.
        /// </summary>
        private static void GlobalCustomApply(RestQueryDetails qdt)
        {
            try
            {
                string qCode = qdt.publishItem.codeUnique;

                // Each pair holds the longest matching code length seen so far for one category
                // (-1 means none) and that entry's description. s_ is for CSS, c_ for colors, h_
                // for the header, H_ for chart colors and f_ for the footer.
                int s_ = -1;
                string s_val = "";

                int c_ = -1;
                string c_val = "";

                int h_ = -1;
                string h_val = "";

                int H_ = -1;
                string H_val = "";

                int f_ = -1;
                string f_val = "";

                for (int i = 0; i < _globalCust.items.Count; i++)
                {
                    // Case-sensitive prefix match on the unique code. Example: with codeUnique
                    // "SALES01" and glCSS entries "SA" and "SALES", both match and "SALES" wins
                    // because 5 > 2. An entry "SALES02" does not match at all.
                    if (qCode.StartsWith(_globalCust.items[i].code))
                    {
                        galrarix.Schema.GeneralList.Item jI = _globalCust.items[i];

                        if (jI.other.Equals("glCSS"))
                        { // set css

                            // The strict < keeps the first entry found when two matching codes
                            // have the same length.
                            if (s_ < jI.code.Length)
                            {
                                s_ = jI.code.Length;
                                s_val = jI.description;
                            }
                        }
                        else if (jI.other.Equals("glHeader"))
                        { // set header

                            if (h_ < jI.code.Length)
                            {
                                h_ = jI.code.Length;
                                h_val = jI.description;
                            }
                        }
                        else if (jI.other.Equals("glFooter"))
                        { // set footer

                            if (f_ < jI.code.Length)
                            {
                                f_ = jI.code.Length;
                                f_val = jI.description;
                            }
                        }
                        else if (jI.other.Equals("glColor"))
                        { // set colors

                            if (c_ < jI.code.Length)
                            {
                                c_ = jI.code.Length;
                                c_val = jI.description;
                            }
                        }
                        else if (jI.other.Equals("glChartColor"))
                        { // set chart colors

                            if (H_ < jI.code.Length)
                            {
                                H_ = jI.code.Length;
                                H_val = jI.description;
                            }
                        }
                    }
                }

                // An empty description counts as no customization, so it neither enables nor
                // overrides anything.
                if (s_val.Length > 0)
                {
                    if (qdt.publishItem.customHtmlStyleEnabled)
                    {
                        // If the item's own style is already enabled, the global text goes before
                        // it, separated by CRLF. Otherwise the global text replaces the item's
                        // style and enables it.
                        qdt.publishItem.customHtmlStyle = s_val + "\r\n" + qdt.publishItem.customHtmlStyle;
                    }
                    else
                    {
                        qdt.publishItem.customHtmlStyleEnabled = true;
                        qdt.publishItem.customHtmlStyle = s_val;
                    }
                }

                // The header and footer follow the same prepend-or-replace rule as the style.
                if (h_val.Length > 0)
                {
                    if (qdt.publishItem.customHtmlHeaderEnabled)
                    {
                        qdt.publishItem.customHtmlHeader = h_val + "\r\n" + qdt.publishItem.customHtmlHeader;
                    }
                    else
                    {
                        qdt.publishItem.customHtmlHeaderEnabled = true;
                        qdt.publishItem.customHtmlHeader = h_val;
                    }
                }

                if (f_val.Length > 0)
                {
                    if (qdt.publishItem.customHtmlFooterEnabled)
                    {
                        qdt.publishItem.customHtmlFooter = f_val + "\r\n" + qdt.publishItem.customHtmlFooter;
                    }
                    else
                    {
                        qdt.publishItem.customHtmlFooterEnabled = true;
                        qdt.publishItem.customHtmlFooter = f_val;
                    }
                }

                // Colors are not combined: the global value replaces the item's own colors and
                // turns them on.
                if (c_val.Length > 0)
                {
                    qdt.publishItem.customHtmlColorsEnabled = true;
                    qdt.publishItem.customHtmlColors = c_val;
                }

                // Chart colors are likewise replaced outright rather than merged.
                if (H_val.Length > 0)
                {
                    qdt.publishItem.chart.customColorsEnabled = true;
                    qdt.publishItem.chart.customColors = H_val;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Block IPv4 and IPv6 addresses from calling queries. Blocking IPv4 address will block access
        /// completely since using address v6 the address would virtually never be on the lists. This 
        /// applies whether you are using the default sam white list or populating system.usr (users) and
        /// system.usx (user specific white lists). For example, to let any IPv6 address with a local domain suffix:
        /// 
        /// localhost|\[::1\]|1234:.*|fe80::.*|0:0:0:0:0:ffff:c0a8:.*|::ffff:c0a8:.*
        /// 
        /// Note: "|0:0:0:0:0:ffff:c0a8:.*" - system internally maps IPv4 addresses to IPv6 addresses like
        /// ::ffff:192.168.8.40  (this can't be entered in javascript, it is a .Net false that sees 192.168.8.40
        /// 
        /// </summary>
        /// <param name="core"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool WhitelistLocationsErrorCheck(Core core, string languageCode, ref string errorMessage)
        {
            // A true result means the request must be blocked, and errorMessage has been extended.
            // False means allowed, whitelisting inactive, or an exception.
            try
            {
                if (!core.server.user.WhitelistLocationsActive())
                    return false;

                // The caller's address comes from AdddressIpGet; the decision itself is made by
                // the string overload.
                string _addressIP = AdddressIpGet();

                return WhitelistLocationsErrorCheck(core, _addressIP, languageCode, ref errorMessage);
            }
            catch
            {
            }

            return false; // don't want to block for any reason other than as expected in above code
        }

        public static bool WhitelistLocationsErrorCheck(Core core, RestSecurityDetails security, string languageCode, ref string errorMessage)
        {
            // Same as the overload above, but the address is taken from the supplied security
            // details.
            try
            {
                if (!core.server.user.WhitelistLocationsActive())
                    return false;

                // Without security details there is no address to check, so the call is allowed.
                if (security == null)
                    return false;

                return WhitelistLocationsErrorCheck(core, security.addressIP, languageCode, ref errorMessage);
            }
            catch
            {
            }

            return false; // don't want to block for any reason other than as expected in above code
        }

        /// <summary>
        /// see above
        /// </summary>
        /// <param name="core"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool WhitelistLocationsErrorCheck(Core core, string addressIP, string languageCode, ref string errorMessage)
        {
            try
            {
                if (!core.server.user.WhitelistLocationsActive())
                    return false;

                // Missing from the cached lists does not block yet; the lists are reloaded once
                // and checked again first.
                if (!core.server.user.WhitelistLocationsUserAllowed(addressIP, ""))
                {
                    // The loop body runs exactly once. The continue below skips the blocking code
                    // and falls through to the final return false when the reloaded lists allow
                    // the address.
                    for (int l = 0; l < 1; l++)
                    {
                        // cached address IP lists (even addresses not found)
                        core.server.user._whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(-5); // forced reload from database after next up to 5 seconds
                        // The cached machine details are cleared along with the moved window
                        // before WhitelistLocationsGet is called again.
                        core.server.user._whitelistCacheMachineDetails = "";

                        core.server.user.WhitelistLocationsGet();

                        if (core.server.user.WhitelistLocationsUserAllowed(addressIP, ""))
                            continue; // allow query logic which occurs after security (needed to update with new rows)

                        // block
                        if (errorMessage == null)
                            errorMessage = "";

                        // A colon marks an IPv6 literal. The message lists it plus, when parsing
                        // succeeds, the IPv4 form that MapToIPv4 builds from its last 32 bits, so
                        // a client seen through an IPv4-mapped address is reported in both forms.
                        if (addressIP.Contains(":")) // ipv6 - log ipv6 and ipv4 versions
                        {
                            string _addressIP_v4 = "";
                            errorMessage += "IP Address is not whitelisted \r\n" + addressIP;

                            try
                            {
                                // A parse failure only leaves the IPv4 line out of the message;
                                // the request is still blocked.
                                _addressIP_v4 = System.Net.IPAddress.Parse(addressIP).MapToIPv4().ToString();
                                errorMessage += "\r\n" + _addressIP_v4;
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            errorMessage += "IP Address is not whitelisted " + addressIP;
                        }

                        return true;
                    }
                }
            }
            catch
            {
            }

            return false; // don't want to block for any reason other than as expected in above code
        }

        public static string KendoUiComponentGets(RestQueryDetails qdt, KendoUiComponentType typeIs, string kendoFilterAreaAdjustEvents, string culture)
        {
            // Extra options are appended inside each widget's options object, so they need a
            // leading comma. Example: "change: f" becomes ",change: f". An empty string adds
            // nothing, and null throws here.
            if (kendoFilterAreaAdjustEvents.Length > 0)
            {
                kendoFilterAreaAdjustEvents = "," + kendoFilterAreaAdjustEvents;
            }

            // Every script targets the '#id' selector, and culture is inserted between single
            // quotes as given. Dates are limited to year 0 through 31 Dec 9999, because JavaScript
            // months are zero-based and 11 is December.
            string _dtDatePicker = "$('#id').kendoDatePicker( { culture: '" + culture + "',parseFormats: ['MMMM yyyy','d MMMM yyyy','MMM yyyy','d MMM yyyy','d/MM/yyyy','d/MM/yy','yyyy/MM/dd','d-MM-yyyy','d-MM-yy','yyyy-MM-dd','yyyyMMdd'],max: new Date(9999,11,31) , min: new Date('0000-01-01T00:00:00.000Z')" + kendoFilterAreaAdjustEvents + "} );\r\n";
            string _dtDateTimePicker = "$('#id').kendoDateTimePicker( { culture:'" + culture + "' ,parseFormats: ['h:mm tt','h:mm:ss tt', 'HH:mm','HH:mm:ss','MMMM yyyy h:mm tt','d MMMM yyyy h:mm tt','MMM yyyy h:mm tt','d MMM yyyy h:mm tt','d/MM/yyyy h:mm tt','d/MM/yy h:mm tt','yyyy/MM/dd h:mm tt','d-MM-yyyy h:mm tt','d-MM-yy h:mm tt','yyyy-MM-dd h:mm tt','yyyyMMdd HHmm','yyyyMMdd h:mm tt','MMMM yyyy HH:mm','d MMMM yyyy HH:mm','MMM yyyy HH:mm','d MMM yyyy HH:mm','d/MM/yyyy HH:mm','d/MM/yy HH:mm','yyyy/MM/dd HH:mm','d-MM-yyyy HH:mm','d-MM-yy HH:mm','yyyy-MM-dd HH:mm','yyyyMMdd HHmm','yyyyMMdd HH:mm','MMMM yyyy','d MMMM yyyy','MMM yyyy','d MMM yyyy','d/MM/yyyy','d/MM/yy','yyyy/MM/dd','d-MM-yyyy','d-MM-yy','yyyy-MM-dd','yyyyMMdd'],max: new Date(9999,11,31) , min: new Date('0000-01-01T00:00:00.000Z')" + kendoFilterAreaAdjustEvents + "} );\r\n";

            // Combo boxes and multi-selects take no culture. The multi-select also hooks
            // LookupMultiSelectAllCheck on select and keeps the {_DictJsDataClear} token in its
            // clear message.
            string _dtComboBox = "$('#id').kendoComboBox( { autoWidth:true,clearButton: false" + kendoFilterAreaAdjustEvents + "} );\r\n";
            string _dtMultiSelect = "$('#id').kendoMultiSelect( {  clear:true,messages: {clear:'{_DictJsDataClear}'},autoWidth:true" + kendoFilterAreaAdjustEvents + ",select: LookupMultiSelectAllCheck } ).data(\"kendoMultiSelect\");\r\n";
            string _dtTimePicker = "$('#id').kendoTimePicker( {  culture: '" + culture + "' " + kendoFilterAreaAdjustEvents + "} );\r\n";

            // For en-US, the day-first numeric patterns become month-first. The leading quote
            // limits the match to patterns that start with d/ or d-: 'd/MM/yyyy becomes 'MM/d/yyyy
            // and 'd-MM-yy becomes 'MM-d-yy. 'd MMMM yyyy and 'yyyy/MM/dd are untouched. Without
            // security details the day-first forms stay.
            if (qdt.security != null && qdt.security.cultureCode.Equals("en-US", StringComparison.OrdinalIgnoreCase))
            {
                _dtDatePicker = _dtDatePicker.Replace("'d/MM/yy", "'MM/d/yy").Replace("'d-MM-yy", "'MM-d-yy");
                _dtDateTimePicker = _dtDateTimePicker.Replace("'d/MM/yy", "'MM/d/yy").Replace("'d-MM-yy", "'MM-d-yy");
            }

            // A component type with no case below yields an empty string.
            switch (typeIs)
            {
                case KendoUiComponentType.DatePicker:
                    return _dtDatePicker;

                case KendoUiComponentType.DateTimePicker:
                    return _dtDateTimePicker;

                case KendoUiComponentType.TimePicker:
                    return _dtTimePicker;

                case KendoUiComponentType.ComboBox:
                    return _dtComboBox;

                case KendoUiComponentType.MultiSelect:
                    return _dtMultiSelect;
            }

            return "";
        }


        /// <summary>
        /// Returns details for the API call
        /// </summary>
        /// <param name="core"></param>
        /// <param name="qdt"></param>
        /// <returns></returns>
        public static QueryDetailsStatus QueryDetailsGet(Core core, RestQueryDetails qdt)
		{
            // Delegates with closeSession and validateQuery both false.
            return QueryDetailsGet(core, qdt, false, false);
        }

        /// <summary>
        /// Merge cascade query filters with {parm} evaluated query items
        /// </summary>
        /// <param name="core"></param>
        /// <param name="qdt"></param>
        /// <returns></returns>
        public static QueryDetailsStatus QueryCascadeSet(Core core, RestQueryDetails qdt)
        {
            // The run query is cloned first, so the filter values resolved below come from its
            // state at this point.
            galrarix.Query.Command.Item runQi = qdt.publishItem.queryItem.Clone();

            // hostQi is the cascade object itself, not a copy, so the inheritance and filter
            // resolution below change it in place. A null cascade throws at the next call.
            galrarix.Query.Command.Item hostQi = qdt.publishItem.queryItem.cascade;

            // set cascade inheritance from run query settings
            hostQi.OptionsQueryCascadeSet(runQi);

            // Only values containing both "{@" and "}" are resolved. Each is rewritten in place
            // through ref with the value taken from the run query.
            foreach (galrarix.Query.Command.FilterItem f in hostQi.filter.items)
            {
                foreach (galrarix.Query.Command.FilterValue v in f.items)
                {
                    if (v.value != null && v.value.Contains("{@") && v.value.Contains("}"))
                    {
                        galrarix.Query.Library.Filter.NamedFilterResolver(runQi, f, ref v.value, false, false, false);
                    }
                }
            }

            // the cascade item might also have context variables like {@filterULR}. Check other
            // frequently used values are resolved here
            if (hostQi.output.ToString().Contains("filterLink=\"("))
            {
                // Validation runs only when the cascade output has a filterLink="( attribute. It
                // uses Product level with dynamic outputs set, and needs qdt.security with user
                // details for the session ID.
                galrarix.Query.Process p = new galrarix.Query.Process(core);
                galrarix.Query.ValidateOptions v = new galrarix.Query.ValidateOptions();

                v.level = galrarix.Query.ValidLevel.Product;
                v.setDynamicOutputs = true;

                bool isValid = p.Validate(qdt.security.userDetails.userSessionID, hostQi, v);

                if (isValid == false)
                {
                    // The message comes from qdt.publishItem.queryItem.status. Access-denied
                    // messages pass through unchanged; any other is prefixed with the query code.
                    if (qdt.publishItem.queryItem.status != null && qdt.publishItem.queryItem.status.category == galrarix.Query.Status.Category.AccessDenied)
                        qdt.errorMessage = qdt.publishItem.queryItem.status.message;
                    else
                        qdt.errorMessage = "Query '" + qdt.queryCode + "' Error: " + qdt.publishItem.queryItem.status.message;

                    // On failure the publish item keeps its original query item.
                    return QueryDetailsStatus.InvalidQuery;
                }
            }

            // On success the cascade replaces the publish item's query, so later processing runs
            // the cascade.
            qdt.publishItem.queryItem = hostQi;

            return QueryDetailsStatus.Ok;
        }

        /// <summary>
        /// Get query details from database identifier in VB style "url" for catching system requests
        /// like bookmarks and emails that contain query referencing parameters (other than what is collected
        /// from post data).
        /// 
        /// e.g.;
        /// http://localhost:9100/V1/Report/bookmark.htm?color=Pink&responsetype=HTML&sql=Select+hairColor+As+%22Hair+Color%22%2C%0D%0A%5BD.Pet+Count%5D+%2F+count%28%2A%29+Over+%28Partition+By+C.id%2C+hairColor%29+As+petRatio+%0D%0A++From+Cat+C+Left+Outer+Join+%09Dog+D+On+D.id+%3D+C.id+%0D%0AWhere+D.petCount+%3C%3E+--1+--+Remove+%2F+Add+-10+To+See+Placeholder+Message+If+No+Data+%0D%0AGroup+By+Cube%28hairColor%2C+%5BD.Pet+Count%5D++As+%22petCount%22%29+%0D%0AOrder+By+GroupingId%28hairColor%2C+%5BD.Pet+Count%5D%29+%2C+hairColor+%2C+%5BD.Pet+Count%5D%0D%0Ahaving+grouping_id%28hairColor%2C%5BD.Pet+Count%5D%29+%21%3D2+--remove+subtotal+by+petcount+rows&connectionName=One&identifier=
        /// </summary>
        /// <param name="core"></param>
        /// <param name="qdt"></param>
        public static QueryDetailsStatus QueryDetailsGet(Core core, RestQueryDetails qdt, bool closeSession, bool validateQuery)
        {
            // Passes closeSession and validateQuery through and fixes the last two arguments to
            // false and true.
            return QueryDetailsGet(core, qdt, closeSession, validateQuery, false, true);
        }


    } // class Library
}
