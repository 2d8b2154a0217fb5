/*
 * Stores publish templates as serialized strings in the server settings, one entry per template
 * under "Publish.Template." plus its code, with a separate "Publish!Template." key written only by
 * sync-mode updates. ListGet reads and deserializes every entry under the normal prefix, Find
 * reads one, Update serializes and writes, and Delete removes the normal key. TemplateDefaultGet
 * builds on ListGet to pick the enabled template whose comma-separated scope best fits a group and
 * code.
 */
using System;

namespace galrarix.Query.Library
{
    public static class PublishTemplates
    {
        public static string GetPropertyKey(string code)
        {
            return "Publish.Template." + code;
        }

        /// <summary>
        /// The "!" in place of the dot keeps these keys outside the "Publish.Template." prefix that
        /// ListGet searches, so hidden entries are not listed.
        /// </summary>
        public static string GetPropertyHiddenKey(string code)
        {
            return "Publish!Template." + code;
        }

        /// <summary>
        /// Chooses a template in three passes over enabled templates and returns on the first hit.
        /// First it looks for a scope entry equal to "group.code", or to code alone when group is
        /// empty. Next it looks for one equal to group. Last, only when some scope contains * or %,
        /// it tries SqlLike against the lowercased group and "group.code". Spaces are removed from
        /// scopes, and the first two passes ignore case. Example: group "Sales" and code "Monthly"
        /// match scope "sales.monthly, Other" in the first pass and "Sales" in the second.
        /// </summary>
        public static galrarix.Query.Publish.TemplateItem TemplateDefaultGet(Core core, string group, string code)
        {
            galrarix.Query.Publish.TemplateList allTemplates; galrarix.Query.Publish.TemplateItem matching = null;
            string scopeCheck = code; if (group.Length > 0) { scopeCheck = group + "." + code; }
            string errorMessage; if (ListGet(core, out allTemplates, out errorMessage))
            {
                // matching keeps only the first enabled template with an empty scope, in ListGet's
                // sorted order. It is the fallback when no pass matches, and null when there is
                // none, but a scoped exact match later in the list still wins.
                foreach (galrarix.Query.Publish.TemplateItem tmpl in allTemplates.items) { if (tmpl.enabled) { if (tmpl.scope.Length == 0 && matching == null) { matching = tmpl; } if (tmpl.scope.Length > 0) { string[] scopes = tmpl.scope.Replace(" ", "").Split(','); foreach (string scope in scopes) { if (scope.Length != 0) { if (scope.Equals(scopeCheck, StringComparison.OrdinalIgnoreCase)) { return tmpl; } } } } } }

                bool checkExtras = false;
                foreach (galrarix.Query.Publish.TemplateItem tmpl in allTemplates.items) { if (tmpl.enabled && tmpl.scope.Length != 0) { string[] scopes = tmpl.scope.Replace(" ", "").Split(','); if (!checkExtras) { checkExtras = tmpl.scope.Contains("*") || tmpl.scope.Contains("%"); } foreach (string scope in scopes) { if (scope.Length != 0) { if (scope.Equals(group, StringComparison.OrdinalIgnoreCase)) { return tmpl; } } } } }

                if (checkExtras)
                {
                    foreach (galrarix.Query.Publish.TemplateItem tmpl in allTemplates.items) { if (tmpl.enabled && tmpl.scope.Length != 0) { string[] scopes = tmpl.scope.Replace(" ", "").Split(','); foreach (string scope in scopes) { if (scope.Length != 0) { if (galrarix.Library.Data.SqlLike(scope.ToLower(), group.ToLower())) { return tmpl; } if (galrarix.Library.Data.SqlLike(scope.ToLower(), scopeCheck.ToLower())) { return tmpl; } } } } }
                }
            }

            return matching;
        }

        /// <summary>
        /// Loads every setting whose key starts with the template prefix, deserializes each value
        /// and sorts the list. A null result from FindLike returns false. A record that fails to
        /// parse, even after the "&amp;#x1;" replacement, becomes a placeholder built from the code
        /// part of its key and the first parse error. A record that throws in any other way is
        /// skipped, so one bad record does not fail the whole list.
        /// </summary>
        public static bool ListGet(Core core, out galrarix.Query.Publish.TemplateList list, out string errorMessage)
        {
            errorMessage = "Query Publish Templdates ListGet error: ";
            list = new galrarix.Query.Publish.TemplateList();
            try
            {
                Server.Settings.List records = core.server.settings.FindLike(GetPropertyKey("") + "%");
                if (records == null) { errorMessage += "database FindLike failed"; return false; }
                foreach (Server.Settings.Item record in records.items)
                {
                    try
                    {
                        galrarix.Query.Publish.TemplateItem template = new galrarix.Query.Publish.TemplateItem();
                        try
                        {
                            template = template.SerializeStringRead(record.value.ToString());
                        }
                        catch (Exception zip)
                        {
                            try
                            {
                                // Second try replaces the "&#x1;" sequence with a space, which is
                                // what Update writes in its place.
                                template = template.SerializeStringRead(record.value.ToString().Replace("&#x1;", " "));
                            }
                            catch
                            {
                                template = new galrarix.Query.Publish.TemplateItem(record.code.Replace(GetPropertyKey(""), ""), "!Broken Database Record" + zip.Message, "", false);
                            }
                        }
                        list.Add(template);
                    }
                    catch { }
                }

                list.items.Sort();
                errorMessage = ""; return true;
            }
            catch (Exception zip) { errorMessage += zip.Message; return false; }
        }

        /// <summary>
        /// Reads one template by its exact key. It returns false with a not-found message when the
        /// setting is missing, and with a separate message when the value fails to deserialize. In
        /// both cases templateItem stays a new empty item.
        /// </summary>
        public static bool Find(Core core, string code, out galrarix.Query.Publish.TemplateItem templateItem, out string errorMessage)
        {
            errorMessage = "";
            templateItem = new galrarix.Query.Publish.TemplateItem();
            try
            {
                Server.Settings.Item setting;
                if (!core.server.settings.Find(GetPropertyKey(code), out setting))
                { errorMessage = "Publish Template Code '" + code + "' was not found.\r\nMaybe someone has renamed or deleted it."; return false; }

                try { templateItem = templateItem.SerializeStringRead(setting.value.ToString()); }
                catch
                { errorMessage = errorMessage + "Found Publish Template Code '" + code + "' but failed to deserialize.\r\nThis is most likely because the Dash Report was created on a later version of the Application\r\nPlease try updating to the lastest version of JalraNex"; return false; }
                return true;
            }
            catch (Exception zip) { errorMessage = "Publish Template Find Error" + errorMessage + "r\n" + zip.Message; return false; }
        }

        /// <summary>
        /// Delegates with syncMode false, so the template is always written under the normal key.
        /// </summary>
        public static bool Update(Core core, galrarix.Query.Publish.TemplateItem templateItem, out string errorMessage) { return Update(core, templateItem, false, out errorMessage); }

        /// <summary>
        /// Serializes the template and writes it to settings. Outside sync mode, or when the author
        /// has no marker, the normal key is written and a failed write returns false. In sync mode,
        /// an author containing "[hidden]" in any case writes the hidden key instead, and one
        /// containing "[delete]" removes the hidden key, ignoring Remove's result; "[hidden]" is
        /// checked first. A blank code returns false.
        /// </summary>
        public static bool Update(Core core, galrarix.Query.Publish.TemplateItem templateItem, bool syncMode, out string errorMessage)
        {
            errorMessage = "Publish Template Update error: ";
            try
            {
                if (templateItem.code.Trim().Length == 0) { errorMessage += "code is blank"; return false; }
                string serializedString = templateItem.SerializeStringWrite();
                // Strips the "&#x1;" sequence before storing so the first read attempt in ListGet
                // can parse the value directly.
                if (serializedString.Contains("&#x1;")) { serializedString = serializedString.Replace("&#x1;", " "); }

                if (syncMode && templateItem.author.Length > 0 && templateItem.author.ToLower().Contains("[hidden]")) // Using Hidden naming
                {
                    if (!core.server.settings.Update(GetPropertyHiddenKey(templateItem.code), (object)serializedString))
                    { errorMessage += "failed to write hidden Publish Templdate to database"; }
                }
                else if (syncMode && templateItem.author.Length > 0 && templateItem.author.ToLower().Contains("[delete]")) // Using Hidden naming
                {
                    core.server.settings.Remove(GetPropertyHiddenKey(templateItem.code));
                }
                else
                {
                    if (!core.server.settings.Update(GetPropertyKey(templateItem.code), (object)serializedString))
                    { errorMessage += "failed to write to database"; return false; }
                }

                // A failed hidden settings write only appends to the message and still returns true
                // with the message cleared.
                errorMessage = ""; return true;
            }
            catch (Exception zip) { errorMessage += zip.Message; return false; }
        }

        /// <summary>
        /// A blank or whitespace code returns false without touching settings. Otherwise only the
        /// normal key is removed, never the hidden one.
        /// </summary>
        public static bool Delete(Core core, string code, out string errorMessage)
        {
            errorMessage = "Query Dash Page Delete error: ";
            try
            {
                if (code.Trim().Length == 0) { errorMessage += "code is blank"; return false; }

                // Remove succeeds for a missing key, so only a database failure returns false.
                if (!core.server.settings.Remove(GetPropertyKey(code)))
                { errorMessage += "failed to write to database"; return false; }

                errorMessage = ""; return true;
            }
            catch (Exception zip) { errorMessage += zip.Message; return false; }
        }
    }
}
