/*
 * Keeps system properties as an XML-serializable list and converts them to and from the
 * server-settings List. ServerSettingLoad replaces the contents from a Settings.List using each
 * item's stored form, and ServerSettingGet builds a Settings.List back with the Def.Global. prefix
 * set on every item. Typed lookups and reading from a file, URL or string work as they do in
 * Settings.List.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Connection;

namespace galrarix.Server.SystemProperties
{
    [Serializable]
    [XmlType(Namespace = "galrarix.Server.SystemProperties", TypeName = "SystemPropertiesList")]
    public class List
    {
        public List<Item> items = new List<Item>();

        /// <summary>
        /// Clears first, so the list is replaced rather than merged. Each entry gets the raw stored
        /// form, which may be ciphertext, together with its encrypt flag. Entries whose
        /// construction throws are skipped without notice, so the result can be shorter than the
        /// source.
        /// </summary>
        public void ServerSettingLoad(Settings.List serverSettingsList)
        {
            items.Clear();

            foreach (var settingsItem in serverSettingsList.items)
            {
                try
                {
                    items.Add(new Item(settingsItem.code, settingsItem.RawGet(), settingsItem.encrypt));
                }
                catch (Exception ex)
                {
                }
            }
        }

        public Settings.List ServerSettingGet()
        {
            var result = new Settings.List();

            foreach (var item in items)
            {
                try
                {
                    var setting = new Settings.Item();
                    // The prefix is set first so that reading value on the result decrypts with
                    // the Def.Global. key.
                    setting.SetServerPrefixCode("Def.Global.");
                    setting.code = item.code;
                    setting.encrypt = item.encrypt;
                    // RawSet stores the value without encrypting it again.
                    setting.RawSet(item.value);
                    result.items.Add(setting);

                }
                catch (Exception ex)
                {
                }
            }
            return result;
        }

        /// <summary>
        /// First match wins, compared case-sensitively; the typed overloads below pass the matched
        /// value to the Library.Data converters and return defaultValue only when no code matches.
        /// </summary>
        public object GetValue(string code, object defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return item.value;
                }
            }
            return defaultValue;
        }

        public string GetValue(string code, string defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return item.value.ToString();
                }
            }
            return defaultValue;
        }

        public DateTime GetValue(string code, DateTime defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDateTime(item.value, false);
                }
            }
            return defaultValue;
        }


        public Guid GetValue(string code, Guid defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValGuid(item.value);
                }
            }
            return defaultValue;
        }


        public int GetValue(string code, int defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValInt(item.value);
                }
            }
            return defaultValue;
        }


        public decimal GetValue(string code, decimal defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDecimal(item.value);
                }
            }
            return defaultValue;
        }

        public double GetValue(string code, double defaultValue)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code))
                {
                    return Library.Data.ValDouble(item.value);
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Unlike GetValue, codes are compared ignoring case, and the Item itself or null is
        /// returned.
        /// </summary>
        public Item Find(string code)
        {
            foreach (var item in items)
            {
                if (item.code.Equals(code, StringComparison.OrdinalIgnoreCase))
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// URLs are loaded through XmlDocument, and other names are read as local files into a new
        /// list.
        /// </summary>
        public List SerializeFileRead(string filename)
        {
            if (filename.ToLower().StartsWith("http://") || filename.ToLower().StartsWith("https://"))
            {
                var xdoc = new System.Xml.XmlDocument();
                xdoc.Load(filename);
                var serializableData = xdoc.InnerXml;
                return SerializeStringRead(serializableData);
            }
            else
            {
                return (SystemProperties.List)Library.Serialize.XmlFileRead(filename, GetType());
            }
        }

        public List SerializeStringRead(string buffer)
        {
            // An empty buffer yields a new empty List without parsing.
            if (buffer.Length == 0)
            {
                return new List();
            }
            else
            {
                return (List)Library.Serialize.XmlStringRead(buffer, GetType());
            }
        }

        public void SerializeFileWrite(string filename)
        {
            Library.Serialize.XmlFileWrite(filename, this);
        }

        public string SerializeStringWrite()
        {
            return Library.Serialize.XmlStringWrite(this);
        }
    }
}
