/*
 * Wraps a galrarix.Localization instance for Windows Forms callers and guards its lookups against
 * a missing dictionary list. Each text method first calls CheckInit: on failure it returns the
 * input text, the given default, or the dictionary code prefixed with "!!"; otherwise it delegates
 * to the wrapped object. It also stores and reads a per-user language code under the current
 * user's registry, and builds a language list that always begins with English. The wrapped
 * instance is a public reference, so a caller that passes one in shares its language code and
 * dictionaries with this wrapper.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Windows
{
    /// <summary>
    /// Windows Forms wrapper over galrarix.Localization; every lookup falls back to a marker or
    /// default text when no dictionary list is loaded, so callers never need their own null checks.
    /// </summary>
    public class Localization
    {
        //contructors
        public galrarix.Localization _localization;
        /// <summary>
        /// The language code is assigned only after the inner object is constructed, so the inner
        /// constructor never sees it.
        /// </summary>
        public Localization(Core core, string languageCode, bool loadSystemDict)
        {
                _localization = new galrarix.Localization(core, loadSystemDict);
                _localization._languageCode = languageCode;
        }
        public Localization(galrarix.Localization localization)
        {
            _localization = localization;
        }


        //check if there is valid _localization
        private bool CheckInit()
        {
            // A null inner object and a null dictionary list both count as uninitialised; an empty
            // list still passes.
            if (_localization == null) return false;
            if (_localization._dictList == null) return false;
            return true;
        }

        //public properties
        public string languageCode //get or set the current language code
        {
            // Unlike the lookup methods, this property does not call CheckInit and dereferences
            // _localization directly.
            get
            {
                return _localization._languageCode;
            }
            set
            {
                _localization._languageCode = value;
            }
        }

        /// <summary>
        /// Builds the path Software\projectName\UserSettings one level at a time, creating each
        /// folder under the current user before writing UserLanguageCode. Any exception is
        /// swallowed, so a failed write is silent.
        /// </summary>
        public void LanguageClientDefaultSet(string languageCode)
        {
            try
            {
                string keyPath = "Software";
                galrarix.Library.WinRegistry.RegFolderCreate(galrarix.Library.WinRegistry.RegCatetory.CurrentUser,keyPath, Core.environment.projectName);
                keyPath = keyPath + "\\" + Core.environment.projectName;
                galrarix.Library.WinRegistry.RegFolderCreate(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, keyPath, "UserSettings");
                keyPath += "\\UserSettings";
                galrarix.Library.WinRegistry.RegCommit(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, keyPath, "UserLanguageCode", languageCode);
            }
            catch
            {
            }
        }
        public string LanguageClientDefaultGet()
        {
            try
            {
                // Reads the same path and value name that LanguageClientDefaultSet writes; any
                // exception yields an empty string.
                string keyPath = "Software\\" + Core.environment.projectName + "\\UserSettings";
                object userLanguageCode; galrarix.Library.WinRegistry.RegFind(galrarix.Library.WinRegistry.RegCatetory.CurrentUser, keyPath, "UserLanguageCode", out userLanguageCode, "");
                return galrarix.Library.Strings.FormatObject(userLanguageCode);
            }
            catch
            {
                return "";
            }
        }

        public galrarix.Schema.Language.ListSelection GetActiveLanguages()
        {
            // English is added before the init check, so even an uninitialised wrapper offers
            // "en". Dictionary entries are appended after it without checking for duplicates.
            galrarix.Schema.Language.ListSelection listLanguage = new Schema.Language.ListSelection();
            //start with English
            listLanguage.items.Add(new Schema.Language.Item("en", "English"));

            if (!CheckInit())
            {
                return listLanguage;
            }

            try
            {
                foreach (Schema.Dictionary.LanguageItem langItem in _localization._dictList.languages)
                {
                    Schema.Language.Item schemaItem = new Schema.Language.Item(langItem.code, langItem.text);
                    // These text matches ignore case and replace the whole name with its native
                    // form. The Portuguese check is case-sensitive and replaces only that word, so
                    // "Portuguese (Brazil)" becomes "Português (Brazil)".
                    if (langItem.text.Equals("Japanese", StringComparison.OrdinalIgnoreCase)) schemaItem.name = "日本語";
                    if (langItem.text.Equals("French", StringComparison.OrdinalIgnoreCase)) schemaItem.name = "Français";
                    if (langItem.text.Equals("Spanish", StringComparison.OrdinalIgnoreCase)) schemaItem.name = "Español";
                    if (langItem.text.Equals("German", StringComparison.OrdinalIgnoreCase)) schemaItem.name = "Deutsch";
                    if (langItem.text.Equals("Italian", StringComparison.OrdinalIgnoreCase)) schemaItem.name = "Italiano";
                    if (langItem.text.Contains("Portuguese")) schemaItem.name = schemaItem.name.Replace("Portuguese", "Português");

                    listLanguage.items.Add(schemaItem);
                }

                return listLanguage;
            }
            catch
            {
                // An exception partway through the loop returns the entries added so far.
                return listLanguage;
            }
        }

        public void TranslateWinForm(Control winForm)
        {
            // Translates without tooltips by passing null.
            TranslateWinForm(winForm, null);
        }

        public void TranslateWinForm(Control winForm, ToolTip toolTipObject)
        {
            
            if (!CheckInit()) return;

            _localization.TranslateWinForm(winForm, toolTipObject);
        }

        public string GetTextBasedOnText(string text)
        {
            
            // When uninitialised, the input text is returned unchanged.
            if (!CheckInit()) return text;

            return _localization.GetTextBasedOnText(text);

        }

        public string GetTextWithDefault(string dictCode, string defaultText)
        {
            // The default is used only when uninitialised; once loaded, defaultText is ignored and
            // GetText decides. For example, with dictCode "btnOk" and an empty default, the result
            // is "!!btnOk". A null default throws on Length.
            if (!CheckInit())
            {
                if (defaultText.Length > 0)
                {
                    return defaultText;
                }
                else
                { 
                    return "!!" + dictCode; 
                }
            }

            
            return _localization.GetText(dictCode);
        }

        public string GetTextLang(string dictCode, string langCode)
        {
            
            // In the fallback, langCode and any parameters are dropped, so only the "!!"-prefixed
            // code is returned.
            if (!CheckInit()) return "!!" + dictCode;

            return _localization.GetTextLang(dictCode, langCode);

        }
        public string GetTextLang(string dictCode, string langCode, string param1)
        {
            
            if (!CheckInit()) return "!!" + dictCode;

            return _localization.GetTextLang(dictCode, langCode, param1);

        }


        public string GetText(string dictCode)
        {
            
            if (!CheckInit()) return "!!" + dictCode;

            return _localization.GetText(dictCode);

        }
        public string GetText(string dictCode, string param1)
        {
            
            // When uninitialised, param1 is not substituted; GetText("title", "x") returns
            // "!!title".
            if (!CheckInit()) return "!!" + dictCode;

            return _localization.GetText(dictCode, param1);

        }
        public string GetText(string dictCode, string param1, string param2)
        {
            
            if (!CheckInit()) return "!!" + dictCode;

            return _localization.GetText(dictCode, param1, param2);

        }


    }
}
