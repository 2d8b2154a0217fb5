/*
 * Holds display text that is either literal (xntext) or a link to an entry in the owning product
 * item's dictionary, identified by dictionaryID. The binary form stores a link as its ID plus its
 * position in the dictionary list. Deserialize only records these values, so Sync must then run
 * against the product item to resolve the link. Sync uses the stored position when it still
 * matches the ID and searches by ID otherwise. Links that cannot be resolved turn into literal
 * text. The getText overloads return the literal text, the linked entry's text or a translation,
 * and one also passes the result through a resolver.
 */
using galrarix.Library.SerializeFast;
using galrarix.Library.SerializeFast.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace galrarix.Schema
{
    [Serializable]
    [XmlType("CommonDescription", Namespace = "Schema.Description")]
    public class Description
        : INxSerializable
    {
        [XmlIgnore]
        public Dictionary.Item dictionary;
        [XmlAttribute("id")]
        public Guid dictionaryID = Guid.Empty;
        [XmlAttribute("text")]
        public string xntext = "";
        /// <summary>
        /// Position read by Deserialize; -1 means there is none. Sync uses it once and then resets
        /// it.
        /// </summary>
        [XmlIgnore]
        private int index = -1;
        [XmlIgnore]
        public galrarix.Schema.Product.Item parent;

        public const short fixedID = 3351;

        public Description() { }

        public Description(galrarix.Schema.Product.Item productItem, string text)
        {
            xntext = text;
            Sync(productItem);
        }

        /// <summary>
        /// Resolves dictionary from dictionaryID against productItem's dictionary and sets parent.
        /// If the link cannot be resolved, the object falls back to literal text.
        /// </summary>
        public void Sync(galrarix.Schema.Product.Item productItem)
        {
            parent = productItem;
            if (index >= 0)
            {
                if (index < productItem.dictionary.items.Count)
                {
                    dictionary = productItem.dictionary.items[index];
                }
                index = -1;
                // A stale index is detected by comparing IDs; if no entry was found, the lookup
                // by ID below is used.
                if (dictionary != null && dictionary.ID.Equals(dictionaryID))
                    return;
            }

            // An empty ID means the text is literal.
            if (dictionaryID.Equals(Guid.Empty))
            {
                dictionary = null;
                return;
            }
            // Already linked to the right entry, so no search is needed.
            if (dictionary != null && dictionaryID.Equals(dictionary.ID))
                return;

            galrarix.Schema.Dictionary.Item ditem;
            if (productItem.dictionary.FindID(dictionaryID, out ditem))
            {
                dictionary = ditem;
                return;
            }

            // With no literal text to keep, extension products keep the unresolved ID. Other
            // products get a visible placeholder that includes the ID.
            if (xntext.Length == 0)
            {
                if (parent.IsExtension())
                    return;
                xntext = "broken dictionary link " + dictionaryID.ToString();
            }

            // Turns the description into literal text, keeping any existing xntext.
            dictionaryID = Guid.Empty;
            dictionary = null;
        }

        /// <summary>
        /// Tag 1 writes the ID and the entry's position in parent's dictionary, so parent must
        /// already be set by Sync. Tag 2 writes the literal text. If the entry is not in the list,
        /// IndexOf writes -1, and Sync then searches by ID.
        /// </summary>
        void INxSerializable.Serialize(INxBinaryWriter w)
        {
            if (dictionary != null && dictionaryID != System.Guid.Empty)
            {
                w.WriteObject((short)1);
                w.WriteObject(dictionaryID);
                w.WriteObject(parent.dictionary.items.IndexOf(dictionary));
            }
            else
            {
                w.WriteObject((short)2);
                w.WriteObject(xntext);
            }
        }

        void INxSerializable.Deserialize(INxBinaryReader r)
        {
            // Any tag other than 2 is read as a link. The literal text is cleared because the link
            // form does not carry it.
            short type = (short)r.ReadObject();
            if (type == 2)
            {
                xntext = (string)r.ReadObject();
                index = -1;
                return;
            }
            xntext = "";
            dictionaryID = (Guid)r.ReadObject();
            index = (int)r.ReadObject();
        }

        /// <summary>
        /// Applies only when the text has both "##IF" and "Writeback". Up to five "##IF(" …
        /// "##ENDIF" blocks are handled, and the cap bounds the loop. A block containing "&lt;&gt;"
        /// keeps its body, with the first "##IF(" … ")" part and "##ENDIF" stripped. Any other
        /// block is removed entirely.
        /// </summary>
        public string getTextGroomed()
        {
            var parsedText = getText();
            if (parsedText.Contains("##IF") && parsedText.Contains("Writeback"))
            {
                for (int maxCount = 1; maxCount <= 5; maxCount++) //Write Back (WB) Conditionals
                {
                    if (!galrarix.Library.Strings.FindBlock("##IF(", "##ENDIF" , ref parsedText, out string blockText, out string remainingText))
                        break;
                    if (blockText.Contains("<>"))
                    {
                        if (galrarix.Library.Strings.FindBlock("##IF(", ")", ref blockText, out string firstIFText, out remainingText))
                        {
                            string updatedText = blockText.Replace(firstIFText, "").Replace("##ENDIF", "");
                            parsedText = parsedText.Replace(blockText, updatedText);
                        }
                    }
                    else
                    {
                        parsedText = parsedText.Replace(blockText, "");
                    }
                }
            }
            return parsedText;
        }

        public string getText()
        {
            if (dictionary == null)
                return xntext;
            return dictionary.text;
        }

        /// <summary>
        /// A translation whose code matches the language wins unless it is empty. An empty match,
        /// no match, or a null or empty language gives the base entry text.
        /// </summary>
        public string getText(galrarix.Schema.Dictionary.LanguageItem language)
        {
            if (dictionary == null)
                return xntext;

            if (dictionary.translations != null && language != null && language.code.Length > 0)
            {
                for (int c = 0; c < dictionary.translations.Count; c++)
                {
                    if (language.code.Equals(dictionary.translations[c].languageCode))
                    {
                        if (dictionary.translations[c].text.Length > 0)
                            return dictionary.translations[c].text;
                        return dictionary.text;
                    }
                }
            }

            return dictionary.text;
        }

        public string getText(string languageCode)
        {
            if (dictionary == null)
                return xntext;

            if (dictionary.translations != null && languageCode.Length > 0)
            {
                for (int c = 0; c < dictionary.translations.Count; c++)
                {
                    if (languageCode.Equals(dictionary.translations[c].languageCode))
                    {
                        if (dictionary.translations[c].text.Length > 0)
                            return dictionary.translations[c].text;
                        return dictionary.text;
                    }
                }
            }

            return dictionary.text;
        }

        /// <summary>
        /// Picks the literal text, or the entry text or a translation for the session's language.
        /// Text with no "{" and no "##" is returned as is. Otherwise the resolver, when given,
        /// parses it in place.
        /// </summary>
        public string getText(galrarix.Library.Resolver resolver)
        {
            string s;
            if (dictionary == null)
            {
                if (xntext.Length == 0)
                    return xntext;
                s = xntext;
            }
            else
            {
                s = dictionary.text;

                if (dictionary.translations != null && resolver != null && resolver._userSession != null && resolver._userSession.language != null && resolver._userSession.language.code.Length > 0)
                {
                    for (int c = 0; c < dictionary.translations.Count; c++)
                    {
                        if (resolver._userSession.language.code.Equals(dictionary.translations[c].languageCode))
                        {
                            if (dictionary.translations[c].text.Length > 0)
                                s = dictionary.translations[c].text;
                            else
                                s = dictionary.text;
                            break;
                        }
                    }
                }
            }

            if (s.Length == 0)
                return s;

            if (!s.Contains("{") && !s.Contains("##"))
                return s;

            if (resolver != null)
                resolver.Parse(ref s);

            return s;
        }

        public override string ToString()
        {
            return getText();
        }
    } 
}
