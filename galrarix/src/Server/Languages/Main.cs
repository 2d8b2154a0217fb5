/*
 * Builds the list of languages offered for selection: English first, then each language code found
 * in the dictionaries of the core's products, each added once. Known English names are swapped for
 * their native spelling as they are added. The first product to list a code decides its name.
 */
using System;
using galrarix.Schema;
using galrarix.Schema.Dictionary;
using galrarix.Schema.Language;

namespace galrarix.Server.Languages
{
    public class Main
    {
        internal Core _core;

        public Main(Core core)
        {
            _core = core;
        }

        public ListSelection GetActiveLanguages()
        {
            ListSelection listSelection;
            Schema.Language.Item item;
            listSelection = new ListSelection();
            // English is added unconditionally, so a product that also lists "en" is skipped below
            // whenever Exists matches it by code.
            listSelection.items.Add(new Schema.Language.Item("en", "English"));
            foreach (Schema.Product.Item item2 in _core.product.items)
            {
                // Products with a null or empty language list contribute nothing.
                if (item2.dictionary.languages == null || item2.dictionary.languages.Count <= 0)
                {
                    continue;
                }
                foreach (LanguageItem language in item2.dictionary.languages)
                {
                    if (!listSelection.Exists(language.code))
                    {
                        item = new Schema.Language.Item(language.code, language.text);
                        // These matches need the whole name, ignoring case, so "Japanese (Kansai)"
                        // would keep its English name.
                        if (item.name.Equals("Japanese", StringComparison.OrdinalIgnoreCase))
                        {
                            item.name = "日本語";
                        }
                        else if (item.name.Equals("French", StringComparison.OrdinalIgnoreCase))
                        {
                            item.name = "Français";
                        }
                        else if (item.name.Equals("Spanish", StringComparison.OrdinalIgnoreCase))
                        {
                            item.name = "Español";
                        }
                        else if (item.name.Equals("German", StringComparison.OrdinalIgnoreCase))
                        {
                            item.name = "Deutsch";
                        }
                        else if (item.name.Equals("Italian", StringComparison.OrdinalIgnoreCase))
                        {
                            item.name = "Italiano";
                        }
                        else if (item.name.Contains("Portuguese"))
                        {
                            item.name = item.name.Replace("Portuguese", "Português");
                        }
                        listSelection.items.Add(item);
                    }
                }
            }
            return listSelection;
        }
    }
}
