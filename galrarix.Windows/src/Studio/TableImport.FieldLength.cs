/*
 * Suggests SQL column lengths for imported text fields from their codes, and shortens SQL object
 * names that are too long. ImportFieldLengthAutoSet fills in an unset length on a Text field. It
 * tests the field code against word lists and then against endings in a fixed order, and the first
 * match sets the length and returns, so moving a check changes results. ImportSqlMaxWidthCheck
 * leaves names of up to 128 characters alone. Longer names are replaced by an abbreviated
 * description plus a hash fragment, and any square brackets and "_ArrayList" ending are kept. The
 * two methods share no state.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using galrarix.Library;
using static galrarix.Library.Files;
using galrarix.Gateway;
using galrarix.Schema;

namespace galrarix.Windows.Studio
{
    using Field = galrarix.Schema.Field;
	public partial class TableImport : System.Windows.Forms.Form
    {
        /// <summary>
        /// Changes fi.sql.length in place and returns nothing. A field that matches no rule keeps
        /// length 0. Rules run top to bottom and each one returns once it sets a value, so a code
        /// that reaches the suffix rules and ends in "Name" gets 400 before any later rule is
        /// looked at.
        /// </summary>
        public void ImportFieldLengthAutoSet(Field.Item fi)
        {
            // Only unsized Text fields are touched. A non-zero length or any other SQL data type
            // leaves the field as it is.
            if (fi.sql.length != 0 || fi.sql.dataType != Field.SqlDataType.Text)
                return;

            // Codes with any of these prefixes are skipped outright and keep length 0.
            if (fi.code.StartsWith("__body_") || fi.code.StartsWith("__path_") || fi.code.StartsWith("__header_") || fi.code.StartsWith("__query_"))
                return;

            // The word lists compare against fic, which has "__response_" removed and is
            // lower-cased. The suffix rules further down test the unchanged fi.code. For example,
            // "__response_Status" gives fic "status".
            string fic = fi.code.Replace("__response_", "").ToLower();

            if (Strings.MatchFoundInList(fic, true, new string[] { "id", "code", "no", "number", "group", "category", "type", "ref", "reference" }))
            {
                // A GUID field, or one whose original SQL type contains "uui", gets 2000 instead
                // of 100. The same test comes back in the Id-suffix rule and the late underscore
                // rule.
                if (fi.dataType == Field.CalDataType.GUID || fi.sql.orginal.dataType.Contains("uui"))
                    fi.sql.length = 2000;
                else
                    fi.sql.length = 100;
                return;
            }

            if (Strings.MatchFoundInList(fic, true, new string[] { "key", "status" }))
            {
                if (fi.dataType == Field.CalDataType.GUID || fi.sql.orginal.dataType.Contains("uui"))
                    fi.sql.length = 2000;
                else
                    fi.sql.length = 100;
                return;
            }

            // Name and title words get 400, the largest fixed length among the word-list rules.
            if (Strings.MatchFoundInList(fic, true, new string[] { "name", "title" }))
            {
                fi.sql.length = 400;
                return;
            }

            if (Strings.MatchFoundInList(fic, true, new string[] { "firstName", "lastName", "surname", "previousSurname", "middleName", "preferredName" }))
            {
                fi.sql.length = 100;
                return;
            }

            if (Strings.MatchFoundInList(fic, true, new string[] { "gender", "sex" }))
            {
                fi.sql.length = 50;
                return;
            }

            if (Strings.MatchFoundInList(fic, true, new string[] { "period", "year", "month" }))
            {
                fi.sql.length = 50;
                return;
            }

            // Banking, address-part and phone words get 70, the same length the matching suffix
            // rules below give.
            if (Strings.MatchFoundInList(fic, true, new string[] { "bsb", "abn", "town", "suburb", "city", "state", "country", "postcode", "phone", "homephone", "workphone", "telephone", "mobile", "mobilephone", "workmobile", "fax", "telex" }))
            {
                fi.sql.length = 70;
                return;
            }

            if (Strings.MatchFoundInList(fic, true, new string[] { "email", "emailAddress", "user", "userName" }))
            {
                fi.sql.length = 100;
                return;
            }

            // From here on the rules test endings of fi.code. EndsWith without a StringComparison
            // is case-sensitive, so "Code" matches "productCode" but not "productcode", while
            // "_Code" and "»code" match in any case.
            if (fi.code.EndsWith("Code") || fi.code.EndsWith("_Code", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»code", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Status") || fi.code.EndsWith("»status", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            // Key endings get 200, twice the 100 that the plain "key" word gets above.
            if (fi.code.EndsWith("Key") || fi.code.EndsWith("_key", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»key", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 200;
                return;
            }

            if (fi.code.EndsWith("Name") || fi.code.EndsWith("_Name", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»name", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 400;
                return;
            }

            // Id and Ids endings get 300 when not GUID-like, and 2000 when they are.
            if (fi.code.EndsWith("Id") || fi.code.EndsWith("_Id", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("Ids") || fi.code.EndsWith("_ids", StringComparison.OrdinalIgnoreCase))
            {
                if (fi.dataType == Field.CalDataType.GUID || fi.sql.orginal.dataType.Contains("uui"))
                    fi.sql.length = 2000;
                else
                    fi.sql.length = 300;
                return;
            }

            // Place endings, either joined to the code or after a "»", get 70 in any case.
            if (fi.code.EndsWith("Town", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»town", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("City", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»City", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("Suburb", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»suburb", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Town", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»town", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("City", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»city", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Country", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»country", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Postcode", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»postcode", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("PostalState", StringComparison.OrdinalIgnoreCase)  || fi.code.EndsWith("»postalstate", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 70;
                return;
            }

            // "No" must match case exactly, while "Number" and the "»" forms match in any case.
            if (fi.code.EndsWith("No") || fi.code.EndsWith("Number", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»no", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»number", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            if (fi.code.EndsWith("Type", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»type", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Category", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»category", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Method") || fi.code.EndsWith("»method", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Unit", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»unit", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Group", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»group", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            // Currency and Zone get 50, the same as the gender and period words.
            if (fi.code.EndsWith("Currency") || fi.code.EndsWith("»currency", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Zone") || fi.code.EndsWith("»zone", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 50;
                return;
            }

            // Reference endings get 300, the same as a non-GUID Id ending.
            if (fi.code.EndsWith("Ref") || fi.code.EndsWith("»ref", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Reference") || fi.code.EndsWith("»reference", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 300;
                return;
            }

            // Email, phone and mobile endings get 100 in any case.
            if (fi.code.EndsWith("Email", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»email", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("EmailAddress", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Phone", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»phone", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Mobile", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»mobile", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            if (fi.code.EndsWith("Abn", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("BSB", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 70;
                return;
            }

            // "Role" needs exact case, while "_Role" and "»Role" do not.
            if (fi.code.EndsWith("Role") || fi.code.EndsWith("_Role", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»Role", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            // Region, Branch, Provider and Vendor endings all get 200.
            if (fi.code.EndsWith("Region", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»region", StringComparison.OrdinalIgnoreCase) ||
                fi.code.EndsWith("Branch", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»branch", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 200;
                return;
            }

            if (fi.code.EndsWith("Provider") || fi.code.EndsWith("Vendor"))
            {
                fi.sql.length = 200;
                return;
            }

            // Any code containing "address" in any case and at any position gets 500. For example,
            // "homeAddressLine" reaching this rule gets 500.
            if (fi.code.ToLower().Contains("address") || fi.code.ToLower().Contains("»address"))
            {
                fi.sql.length = 500;
                return;
            }

            // This rule needs either the whole code equal to "Employee" in any case, or a final
            // "»employee" segment.
            if (fi.code.Equals("Employee", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("»employee", StringComparison.OrdinalIgnoreCase))
            {
                fi.sql.length = 100;
                return;
            }

            if (fi.code.Contains("Address"))
            {
                fi.sql.length = 500;
                return;
            }

            // need to be at the end, otherwise there will be too many override the existing value
            if (fi.code.EndsWith("_code", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("_no", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("_number") || fi.code.EndsWith("_ref", StringComparison.OrdinalIgnoreCase) || fi.code.EndsWith("_reference", StringComparison.OrdinalIgnoreCase))
            {
                // Codes that end in "_no", "_ref", "_reference" or "_code" in any case, or in
                // "_number" with exact case, land here only if nothing above matched. GUID-like
                // fields get 2000 and others get 100.
                if (fi.dataType == Field.CalDataType.GUID || fi.sql.orginal.dataType.Contains("uui"))
                    fi.sql.length = 2000;
                else
                    fi.sql.length = 100;
                return;
            }

            // The last check reads the field's comment, not its code: a "<PrimaryKey>" marker
            // there gives 100.
            if (fi.comment.Contains("<PrimaryKey>"))
            {
                fi.sql.length = 100;
                return;
            }

            // Falling through leaves length 0, so a later call examines the same field again.
            return;
        }

        /// <summary>
        /// Returns sqlObj unchanged when it has at most 128 characters. Otherwise it builds a
        /// replacement from desc and an MD5 hash of sqlObj.
        /// </summary>
        public string ImportSqlMaxWidthCheck(string sqlObj, string desc)
        {
            if (sqlObj.Length <= 128)
                return sqlObj;

            // With an empty description, the long name itself is abbreviated.
            if (desc.Length == 0)
                desc = sqlObj;

            // The flag is read from the incoming name before any rewriting, so the "_ArrayList"
            // ending can be added back if the abbreviated result lacks it.
            bool isArrayList = sqlObj.EndsWith("_ArrayList");

            // Bracket-quoted names take their own path: the hash is taken over the name without
            // brackets, and the brackets are put back around the result.
            if (sqlObj.StartsWith("["))
            {
                string sqlObj_ = sqlObj.Replace("[","").Replace("]","");
                // The hash piece after the underscore keeps two long names that share a
                // description apart. Their 30-character codes may be equal, but the differing
                // input strings give different MD5 digests, so the appended pieces will most
                // likely differ.
                string objm = Strings.CodeCreateUnique("", desc, 30) + "_" + Strings.MidZ(Strings.CodeGroomForInvalidChars(Data.HashMD5(sqlObj_).ToUpper()), 0, 6);
                if (isArrayList && ! objm.EndsWith("_ArrayList"))
                    objm += "_ArrayList";
                return "[" + objm + "]";
            }
            else
            {
                // Unlike the bracketed branch, this one turns underscores in desc into spaces
                // before passing it to CodeCreateUnique.
                string objm = Strings.CodeCreateUnique("", desc.Replace("_", " "), 30) + "_" + Strings.MidZ(Strings.CodeGroomForInvalidChars(Data.HashMD5(sqlObj).ToUpper()), 0, 6);
                if (isArrayList && !objm.EndsWith("_ArrayList"))
                    objm += "_ArrayList";
                return objm;
            }
        }
    }
}
