/*
 * Keeps language codes with display names for two uses: ListSelection holds a user's chosen
 * languages, and List holds every language in a static name/code table. Both collections write
 * each entry as a LanguageItem element. Both look codes up case-insensitively with a linear scan.
 * Item.ToString shows an item's stored name, or falls back to the static List.FindName lookup when
 * no name is stored, so showing an item needs no List instance.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Schema.Language
{
    /// <summary>
    /// A user's chosen languages. It starts empty, unlike List, which fills itself from the
    /// built-in table.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("LanguageListSelection", Namespace = "galrarix.Schema.Language")]
    public class ListSelection
    {
        /// <summary>
        /// Entries are written directly under the selection element, with no wrapping list element,
        /// in the same form List uses.
        /// </summary>
        [System.Xml.Serialization.XmlElement("LanguageItem")]
        public List<Item> items = new List<Item>();

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object when
        /// reading.
        /// </summary>
        public ListSelection() { }

        /// <summary>
        /// Codes match case-insensitively, so "EN-us" finds "en-us".
        /// </summary>
        public Boolean Exists(String code)
        {
            // This is a linear scan over the selection, so its cost grows with the number of
            // chosen languages.
            foreach (Item xitem in this.items)
            {
                // An item whose code is null throws here. A null argument matches nothing, because
                // String.Equals with a comparison type returns false for a null value.
                if (xitem.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return true; };
            }
            return false;
        }

        /// <summary>
        /// Returns the first item whose code matches, so a later item with the same code is never
        /// returned.
        /// </summary>
        public Item Find(String code)
        {
            foreach (Item xitem in this.items)
            {
                if (xitem.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return xitem; };
            };
            // No match, including an empty selection, gives null rather than an exception, so
            // callers must check the result.
            return null;
        }
    }

    /// <summary>
    /// One language, with its code and an optional display name, both written as XML attributes.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("LanguageItem", Namespace = "galrarix.Schema.Language")]
    public class Item
    {
        [System.Xml.Serialization.XmlAttribute]
        public String code;
        [System.Xml.Serialization.XmlAttribute]
        public String name;

        /// <summary>
        /// Used by the serializer. It leaves code and name null, which ToString shows as
        /// "&lt;Default&gt;".
        /// </summary>
        public Item() 
        { }

        /// <summary>
        /// Arguments are code first, then name, which is the reverse of the column order in
        /// List.list.
        /// </summary>
        public Item(String code, String name)
        {
            this.code = code;
            this.name = name;
        }

        public override string ToString()
        {
            // A blank code stands for the default language.
            if (this.code == null || this.code.Trim().Length == 0) { return "<Default>"; }
            // A null name and an empty name both count as missing here.
            if (String.IsNullOrEmpty(this.name))
            {
                // With no stored name, the table name is used. A code missing from the table gives
                // FindName null and text like " / xx".
                return List.FindName(this.code) + " / " + this.code;
            }
            else
            {
                // For example, name "English" and code "en" give "English / en". A stored name
                // wins over the table's name even when they differ.
                return this.name + " / " + this.code;
            }
        }
    }

    /// <summary>
    /// Unlike ListSelection, each new instance starts filled with every row of the static table.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("LanguageList", Namespace = "galrarix.Schema.Language")]
    public class List
    {
        /// <summary>
        /// Same element name as in ListSelection, so both collections write their entries in the
        /// same form.
        /// </summary>
        [System.Xml.Serialization.XmlElement("LanguageItem")]
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();

        /// <summary>
        /// Fills items from the table. Rows are name then code, while Item takes code then name,
        /// hence the swapped indexes. Length / 2 is the row count because there are two columns.
        /// </summary>
        public List()
        {
            // The field starts empty, so this leaves the built-in table as the only content when
            // construction finishes.
            this.items.Clear();
            for (int i = 0; i < list.Length / 2; i++)
            {
                // For example, the row {"Afrikaans", "af"} becomes an Item with code "af" and name
                // "Afrikaans".
                this.items.Add(new Item(list[i, 1], list[i, 0]));
            };
        }

        /// <summary>
        /// Searches this instance's items, which may have been changed after construction, while
        /// FindName always reads the static table.
        /// </summary>
        public Boolean Exists(String code)
        {
            foreach (Item xitem in this.items)
            {
                // An item with a null code throws, and a null argument matches nothing.
                if (xitem.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return true; };
            }
            return false;
        }

        /// <summary>
        /// Returns the first match, or null. Codes that appear twice, as "sr" does, always resolve
        /// to the earlier row.
        /// </summary>
        public Item Find(String code)
        {
            foreach (Item xitem in this.items)
            {
                if (xitem.code.Equals(code, StringComparison.OrdinalIgnoreCase)) { return xitem; };
            };
            return null;
        }

        /// <summary>
        /// Returns the first matching row, so a code listed twice resolves to the earlier name.
        /// Returns null when there is no match.
        /// </summary>
        public static string FindName(string code)
        {
            // GetLength(0) is the row count, the same value as Length / 2 in the constructor.
            for (int i = 0; i < list.GetLength(0); i++)
            {
                // A null code never matches, so FindName(null) returns null.
                if (list[i, 1].Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    return list[i, 0];
                }
            }
            return null;
        }

        /// <summary>
        /// Column 0 is the display name and column 1 the code. The table is static and never
        /// serialised.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public static String[,] list =
        {   {"Afrikaans", "af"},
            {"Albanian", "sq"},
            {"Arabic", "ar"},
            {"Arabic (Algeria)", "ar-dz"},
            {"Arabic (Bahrain)", "ar-bh"},
            {"Arabic (Egypt)", "ar-eg"},
            {"Arabic (Iraq)", "ar-iq"},
            {"Arabic (Jordan)", "ar-jo"},
            {"Arabic (Kuwait)", "ar-kw"},
            {"Arabic (Lebanon)", "ar-lb"},
            {"Arabic (Libya)", "ar-ly"},
            {"Arabic (Morocco)", "ar-ma"},
            {"Arabic (Oman)", "ar-om"},
            {"Arabic (Qatar)", "ar-qa"},
            {"Arabic (Saudi Arabia)", "ar-sa"},
            {"Arabic (Syria)", "ar-sy"},
            {"Arabic (Tunisia)", "ar-tn"},
            {"Arabic (U.A.E.)", "ar-ae"},
            {"Arabic (Yemen)", "ar-ye"},
            {"Basque", "eu"},
            {"Belarusian", "be"},
            {"Bulgarian", "bg"},
            {"Combonian", "km"},
            {"Catalan", "ca"},
            {"Chinese (Hong Kong SAR)", "zh-hk"},
            {"Chinese (PRC)", "zh-cn"},
            {"Chinese (Singapore)", "zh-sg"},
            {"Chinese (Taiwan)", "zh-tw"},
            {"Croatian", "hr"},
            {"Czech", "cs"},
            {"Danish", "da"},
            {"Dutch", "nl"},
            {"Dutch (Belgium)", "nl-be"},
            {"English", "en"},
            {"English (Australia)", "en-au"},
            {"English (Belize)", "en-bz"},
            {"English (Canada)", "en-ca"},
            {"English (Ireland)", "en-ie"},
            {"English (Jamaica)", "en-jm"},
            {"English (New Zealand)", "en-nz"},
            {"English (South Africa)", "en-za"},
            {"English (Trinidad)", "en-tt"},
            {"English (United Kingdom)", "en-gb"},
            {"English (United States)", "en-us"},
            {"Estonian", "et"},
            {"Faeroese", "fo"},
            {"Farsi", "fa"},
            {"Finnish", "fi"},
            {"French", "fr"},
            {"French (Belgium)", "fr-be"},
            {"French (Canada)", "fr-ca"},
            {"French (Luxembourg)", "fr-lu"},
            {"French (Switzerland)", "fr-ch"},
            {"Gaelic (Scotland)", "gd"},
            {"German", "de"},
            {"German (Austria)", "de-at"},
            {"German (Liechtenstein)", "de-li"},
            {"German (Luxembourg)", "de-lu"},
            {"German (Switzerland)", "de-ch"},
            {"Greek", "el"},
            {"Hebrew", "he"},
            {"Hindi", "hi"},
            {"Hungarian", "hu"},
            {"Icelandic", "is"},
            {"Indonesian", "id"},
            {"Irish", "ga"},
            {"Italian", "it"},
            {"Italian (Switzerland)", "it-ch"},
            {"Japanese", "ja"},
            {"Korean", "ko"},
            {"Laotian", "lo"},
            {"Latvian", "lv"},
            {"Lithuanian", "lt"},
            {"Macedonian (FYROM)", "mk"},
            {"Mongolian", "mn"},
            {"Malaysian", "ms"},
            {"Maltese", "mt"},
            {"Norwegian", "no"},
            {"Polish", "pl"},
            {"Portuguese (Brazil)", "pt-br"},
            {"Portuguese (Portugal)", "pt"},
            {"Rhaeto-Romanic", "rm"},
            {"Romanian", "ro"},
            {"Romanian (Republic of Moldova)", "ro-mo"},
            {"Russian", "ru"},
            {"Russian (Republic of Moldova)", "ru-mo"},
            {"Sami (Lappish)", "sz"},
            {"Serbian (Cyrillic)", "sr"},
            {"Serbian (Latin)", "sr"},
            {"Slovak", "sk"},
            {"Slovenian", "sl"},
            {"Sorbian", "sb"},
            {"Spanish", "es"},
            {"Spanish (Argentina)", "es-ar"},
            {"Spanish (Bolivia)", "es-bo"},
            {"Spanish (Chile)", "es-cl"},
            {"Spanish (Colombia)", "es-co"},
            {"Spanish (Costa Rica)", "es-cr"},
            {"Spanish (Dominican Republic)", "es-do"},
            {"Spanish (Ecuador)", "es-ec"},
            {"Spanish (El Salvador)", "es-sv"},
            {"Spanish (Guatemala)", "es-gt"},
            {"Spanish (Honduras)", "es-hn"},
            {"Spanish (Mexico)", "es-mx"},
            {"Spanish (Nicaragua)", "es-ni"},
            {"Spanish (Panama)", "es-pa"},
            {"Spanish (Paraguay)", "es-py"},
            {"Spanish (Peru)", "es-pe"},
            {"Spanish (Puerto Rico)", "es-pr"},
            {"Spanish (Uruguay)", "es-uy"},
            {"Spanish (Venezuela)", "es-ve"},
            {"Sutu", "sx"},
            {"Swedish", "sv"},
            {"Swedish (Finland)", "sv-fi"},
            {"Thai", "th"},
            {"Tsonga", "ts"},
            {"Tswana", "tn"},
            {"Turkish", "tr"},
            {"Ukrainian", "uk"},
            {"Urdu", "ur"},
            {"Venda", "ve"},
            {"Vietnamese", "vi"},
            {"Xhosa", "xh"},
            {"Yiddish", "ji"},
            {"Zulu", "zu"}  };
    }
}
