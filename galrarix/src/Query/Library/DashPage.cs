/*
 * Stores dashboard page definitions as serialized text in the server settings store, one setting
 * per page, under a key built from an optional group and a code. Visible pages use keys that begin
 * "Dash.Page." and hidden pages use keys that begin "Dash!Page.". ListGet reads every visible key.
 * Find looks up the visible key and falls back to the hidden one. Update picks the key from the
 * sync mode and author markers. Each public method reports through its bool result and an error
 * message out parameter.
 */
using galrarix.Library;
using galrarix.Server.Settings;
using System;
using System.Collections.Generic;

namespace galrarix.Query.Library
{
   public static class DashPage
   {
      /// <summary>
      /// Builds the visible settings key, and an empty group drops its segment: ("", "Home") gives
      /// "Dash.Page.Home" and ("Sales", "Weekly") gives "Dash.Page.Sales.Weekly". A null group
      /// throws on Length.
      /// </summary>
      public static string GetPropertyKey(string group, string code)
      {
         if (group.Length == 0)
         {
            return "Dash.Page." + code;
         }
         else
         {
            return "Dash.Page." + group + "." + code;
         }
      }
      //************************************************************************
      public static string GetPropertyHiddenKey(string group, string code)
      {
         // Has the same shape as GetPropertyKey but uses the prefix "Dash!Page.", so ("Sales",
         // "Weekly") gives "Dash!Page.Sales.Weekly". This key does not start with "Dash.Page.", so
         // it falls outside the pattern ListGet searches.
         if (group.Length == 0)
         {
            return "Dash!Page." + code;
         }
         else
         {
            return "Dash!Page." + group + "." + code;
         }
      }
      //************************************************************************
      public static string GetUniqueCode(string group, string code)
      {
         // Joins the group and code with a dot for messages and for Find(core, uniqueCode):
         // ("Sales", "Weekly") gives "Sales.Weekly", and an empty group gives the bare code.
         if (group.Length == 0)
         {
            return code;
         }
         else
         {
            return group + "." + code;
         }
      }
      //************************************************************************
      public static bool ListGet(galrarix.Core core, out galrarix.Schema.Dash.PageList list, out string errorMessage)
      {
         errorMessage = "Query Dash Page ListGet error: ";
         list = new galrarix.Schema.Dash.PageList();
         try
         {
            // GetPropertyKey("", "%") yields "Dash.Page.%", the pattern handed to FindLike. A null
            // result is reported as a store failure.
            galrarix.Server.Settings.List settings = core.server.settings.FindLike(GetPropertyKey("", "%"));
            if (settings == null)
            { errorMessage = errorMessage + "database FindLike failed"; return false; }
            foreach (galrarix.Server.Settings.Item setting in settings.items)
            {
               // Any other failure for this setting is swallowed, so the item is skipped and
               // listing goes on.
               try
               {
                  galrarix.Schema.Dash.PageItem pageItem = new galrarix.Schema.Dash.PageItem();
                  // Deserialization is tried on the stored text first. It is then retried with
                  // "&#x1;" turned into spaces, the same substitution Update makes before writing.
                  try
                  { pageItem = pageItem.SerializeStringRead(setting.value.ToString()); }
                  catch (Exception e)
                  { 
                     try
                     { pageItem = pageItem.SerializeStringRead(setting.value.ToString().Replace("&#x1;", " ")); }
                     catch
                     {
                        // If both attempts fail, a placeholder is listed instead, so one bad
                        // record does not hide the rest. It carries the code with "Dash.Page."
                        // stripped, the "!Broken Database Record" text and the first exception's
                        // message.
                        pageItem = new galrarix.Schema.Dash.PageItem("", "", setting.code.Replace(GetPropertyKey("", ""), ""), "!Broken Database Record", e.Message);
                     }
                  }
                  list.Add(pageItem);
               }
               catch
               { }
            }
            list.items.Sort();
            errorMessage = "";
            return true;
         }
         catch (Exception e)
         {
            errorMessage = errorMessage + e.Message;
            return false;
         }
      }
      //************************************************************************
      public static bool Find
      (
           galrarix.Core core
         , string uniqueCode
         , out galrarix.Schema.Dash.PageItem pageItem
         , out string errorMessage
      )
      {
         // Splits at the first dot only. "Sales.Weekly" gives group "Sales" and code "Weekly",
         // "Weekly" gives an empty group, and "A.B.C" gives group "A" and code "B.C". A group
         // whose name contains a dot therefore cannot be reached through this overload.
         int p1 = uniqueCode.IndexOf(".");
         string group = "";
         string code = uniqueCode;
         if (p1 >= 0)
         {
            group = (Strings.MidZ(uniqueCode, 0, p1));
            code = (Strings.MidZ(uniqueCode, p1+1, 1000));
         }
         return Find(core, group, code, out pageItem, out errorMessage);
      }

      //************************************************************************
      public static bool Find
      (
           galrarix.Core core
         , string group
         , string code
         , out galrarix.Schema.Dash.PageItem pageItem
         , out string errorMessage
      )
      {
         errorMessage = "";
         pageItem = new galrarix.Schema.Dash.PageItem();
         try
         {
            galrarix.Server.Settings.Item setting;
            // The hidden key is tried only when the visible key is missing, because && stops at
            // the first false. setting then holds whichever lookup succeeded.
            if (core.server.settings.Find(GetPropertyKey(group, code), out setting) == false && core.server.settings.Find(GetPropertyHiddenKey(group, code), out setting) == false)
            { errorMessage = "Dash Page Code '" + GetUniqueCode(group, code) + "' was not found.\r\nMaybe someone has renamed or deleted it."; return false; }
            // A record that is found but cannot be deserialized returns false with its own
            // message, separate from the not-found message.
            try
            { pageItem = pageItem.SerializeStringRead(setting.value.ToString()); }
            catch
            { errorMessage = errorMessage + "Found Dash Page Code '" + GetUniqueCode(group, code) + "' but failed to deserialize.\r\nThis is most likely because the Dash Report was created on a later version of the Application" + "\r\nPlease try updating to the lastest version of JalraNex"; return false; }
            return true;
         }
         catch (Exception e)
         {
            errorMessage = "Dash Page Find Error" + errorMessage + "\r\n" + e.Message;
            return false;
         }
      }
      //************************************************************************
      public static bool Update(galrarix.Core core, galrarix.Schema.Dash.PageItem pageItem, out string errorMessage)
      {
         // Without sync mode the author text is ignored, and the page always goes to its visible
         // key.
         return Update(core, pageItem, false, out errorMessage);
      }
      //************************************************************************
      public static bool Update(galrarix.Core core, galrarix.Schema.Dash.PageItem pageItem, bool syncMode, out string errorMessage)
      {
         errorMessage = "Query Dash Page Update error: ";
         try
         {
            if (pageItem.code.Trim().Length == 0)
            { errorMessage = errorMessage + "code is blank"; return false; }
            string value = pageItem.SerializeStringWrite();
            // The serialized text gets "&#x1;" replaced with spaces before it is stored.
            if (value.Contains("&#x1;"))
            { value = value.Replace("&#x1;", " "); }
            // Author markers only count in sync mode and are matched case-insensitively.
            // "[hidden]" is checked first, so an author containing both markers is written as
            // hidden.
            if (syncMode == true && pageItem.author.Length > 0 && pageItem.author.ToLower().Contains("[hidden]"))
            { 
               if (!core.server.settings.Update(GetPropertyHiddenKey(pageItem.group, pageItem.code), value))
               { errorMessage = errorMessage + "failed to write hidden page to database"; return false; }
            }
            else if(syncMode == true && pageItem.author.Length > 0 && pageItem.author.ToLower().Contains("[delete]"))
            {
               // A "[delete]" author removes only the hidden key. The Remove result is not
               // checked, so this branch returns true even when no such key existed.
               core.server.settings.Remove(GetPropertyHiddenKey(pageItem.group, pageItem.code));
            }
            else if (!core.server.settings.Update(GetPropertyKey(pageItem.group, pageItem.code), value))
            { errorMessage = errorMessage + "failed to write to database"; return false; }

            errorMessage = "";
            return true;
         }
         catch (Exception e)
         {
            errorMessage = errorMessage + e.Message;
            return false;
         }
      }
      //************************************************************************
      public static bool Delete(galrarix.Core core, string group, string code, out string errorMessage)
      {
         errorMessage = "Query Dash Page Delete error: ";
         try
         {
            if (code.Trim().Length == 0)
            { errorMessage = errorMessage + "code is blank"; return false; }
            // Removes only the visible key built from the group and code.
            if (!core.server.settings.Remove(GetPropertyKey(group, code)))
            { errorMessage = errorMessage + "failed to write to database"; }
            errorMessage = "";
            return true;
         }
         catch (Exception e)
         {
            errorMessage = errorMessage + e.Message;
            return false;
         }
      }
      //************************************************************************

   }
}
