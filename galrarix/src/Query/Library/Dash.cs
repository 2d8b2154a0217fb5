/*
 * Stores dashboard items as serialized strings in the server settings store, one setting per item,
 * under a key built from the item's group and code. GetPropertyKey builds that key. ListGet reads
 * every key under the prefix back into a sorted list, Find loads one item, and Update and Delete
 * write or remove one. Each query method returns false with a message in errorMessage instead of
 * throwing, and clears the message on success.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace galrarix.Query.Library
{
    public static class Dash
    {
        /// <summary>
        /// Builds the settings key; an empty group drops the middle segment, so group "Ops" and
        /// code "Daily" give "Dash.Item.Ops.Daily", while an empty group gives "Dash.Item.Daily".
        /// </summary>
        public static string GetPropertyKey(string group, string code)
        {
            if (group.Length == 0)
            {
                return "Dash.Item." + code;
            }
            else
            {
                return "Dash.Item." + group + "." + code;
            }
        }

        /// <summary>
        /// Gives the "group.code" form used in messages, or just the code when there is no group.
        /// </summary>
        public static string GetUniqueCode(string group, string code)
        {
            if (group.Length == 0)
            {
                return code;
            }
            else
            {
                return group + "." + code;
            }
        }

        public static bool ListGet(galrarix.Core core, out galrarix.Schema.Dash.List list, out string errorMessage)
        {
            // The prefix keeps failure messages tied to this method; it is replaced by "" only on
            // success.
            errorMessage = "Query Dash ListGet error: ";
            list = new galrarix.Schema.Dash.List();
            try
            {
                // Passing "%" as the code with no group yields "Dash.Item.%", a LIKE-style pattern
                // over every dash key, grouped or not.
                galrarix.Server.Settings.List mdSettingList = core.server.settings.FindLike(GetPropertyKey("", "%"));
                if (mdSettingList == null)
                {
                    errorMessage = errorMessage + "database FindLike failed";
                    return false;
                }

                foreach (galrarix.Server.Settings.Item mdSettingItem in mdSettingList.items)
                {
                    // A failure while building or adding one record skips only that record, and
                    // the loop goes on.
                    try
                    {
                        galrarix.Schema.Dash.Item item = new galrarix.Schema.Dash.Item();
                        try
                        {
                            item = item.SerializeStringRead(mdSettingItem.value.ToString());
                        }
                        catch (System.Exception Ex)
                        {
                            // An unreadable record is still listed as a placeholder, so it stays
                            // visible and can be deleted. Its code is the key without the
                            // "Dash.Item." prefix, and it carries "!Broken Database Record" and
                            // the exception text.
                            item = new galrarix.Schema.Dash.Item("", "", mdSettingItem.code.Replace(GetPropertyKey("", ""), ""), "!Broken Database Record", Ex.Message);
                        }

                        list.Add(item);
                    }
                    catch
                    {
                    }
                }
                // Sorting relies on the items' own comparison.
                list.items.Sort();
                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }

        public static bool Find(galrarix.Core core, string group, string code, out galrarix.Schema.Dash.Item dashItem, out string errorMessage)
        {
            errorMessage = "";
            dashItem = new galrarix.Schema.Dash.Item();

            try
            {
                galrarix.Server.Settings.Item mdSettingItem;
                // Lookup is by exact key; a miss returns false with a message naming the
                // group.code form.
                if (core.server.settings.Find(GetPropertyKey(group, code), out mdSettingItem) == false)
                {
                    errorMessage = "Dash Code '" + GetUniqueCode(group, code) + "' was not found.\r\nMaybe someone has renamed or deleted it.";
                    return false;
                }
                try
                {
                    // The parsed item replaces the empty one only when deserialization succeeds;
                    // on failure the out value stays empty.
                    dashItem = dashItem.SerializeStringRead(mdSettingItem.value.ToString());
                }
                catch
                {
                    errorMessage = errorMessage + "Found Dash Code '" + GetUniqueCode(group, code) + "' but failed to deserialize.\r\nThis is most likely because the Dash Report was created on a later version of the Application\r\nPlease try updating to the lastest version of JalraNex";
                    return false;
                }
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = "Dash Find Error" + errorMessage + "\r\n" + Ex.Message;
                return false;
            }
        }



        public static bool Update(galrarix.Core core, galrarix.Schema.Dash.Item dashItem, out string errorMessage)
        {
            errorMessage = "Query Dash Update error: ";
            try
            {
                //--------------
                // code
                //--------------
                if (dashItem.code.Trim().Length == 0)
                {
                    // A code of only spaces counts as blank; the group may be empty.
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }


                //--------------
                // save
                //--------------
                string serializedMdSetting = dashItem.SerializeStringWrite(); //ordinarily this will be inside the database so long database limits apply
                // The key comes from the item's own group and code, so changing either writes a
                // new record and leaves any record under the old key in place.
                if (core.server.settings.Update(GetPropertyKey(dashItem.group, dashItem.code), serializedMdSetting) == false)
                {
                    errorMessage = errorMessage + "failed to write to database";
                    return false;
                }


                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }

        public static bool Delete(galrarix.Core core, string group, string code, out string errorMessage)
        {
            errorMessage = "Query Dash Delete error: ";
            try
            {
                //--------------
                // code
                //--------------
                if (code.Trim().Length == 0)
                {
                    // Only the code is checked; a Remove result of false is reported as a database
                    // write failure.
                    errorMessage = errorMessage + "code is blank";
                    return false;
                }

                //--------------
                // db delete
                //--------------
                if (core.server.settings.Remove(GetPropertyKey(group, code)) == false)
                {
                    errorMessage = errorMessage + "failed to write to database";
                    return false;
                }

                errorMessage = "";
                return true;
            }
            catch (System.Exception Ex)
            {
                errorMessage = errorMessage + Ex.Message;
                return false;
            }
        }
    }
}
