/*
 * Stores named setting values, each optionally kept in encrypted form, and reads them back by code
 * with a default supplied by the caller. An Item keeps its stored form in _valueRaw. Its value
 * property encrypts on write and decrypts on read, using a key built from the item's code, so code
 * and encrypt must be set before value is assigned. List scans its items in order and takes the
 * first code that matches exactly, with case counted. It converts that value to the type of the
 * default through the galrarix.Library.Data helpers, and returns the default unchanged when no
 * code matches.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.Library;

namespace galrarix.SellarenlisedQuery.Settings
{
    [Serializable, XmlType(Namespace="MQ.Settings" , TypeName="Item")]
    public class Item : IComparable<Item>
    {
        [XmlAttribute]
        public string code = "";            //XML tag safe, no spaces
        /// <summary>
        /// Stored form of the value: the encrypted text when encrypt is true, otherwise the object
        /// as assigned. The XmlSerializer does not write it because it is internal.
        /// </summary>
        internal object _valueRaw = "";
        [XmlAttribute]
        public bool encrypt = false;

        public Item(){}

        public Item(string code, object value)
        {
            this.code = code;
            this.encrypt = false;           
            this.value = value;
        }

        public Item(string code, object value, bool encrypt)
        {
            // The order matters: the value setter reads both code and encrypt to decide whether to
            // encrypt and which key to use.
            this.code = code;
            this.encrypt = encrypt;
            this.value = value;
        }

        /// <summary>
        /// The key is a fixed prefix plus the code, so each code has its own key. If code is
        /// changed after an encrypted value is stored, the getter decrypts with a different key
        /// than the one used to encrypt.
        /// </summary>
        private string _EncryptKey()
        {
            return "1.618" + this.code;
        }

        public object value
        {
            get
            {
                object o;

                // The raw value is turned into text with FormatObject and then decrypted. Any
                // failure is rethrown as a plain Exception that carries the code and the inner
                // message, but not the inner exception itself.
                if (this.encrypt)
                {
                    try
                    {
                        o = galrarix.Library.Data.DecryptTripleDES(_EncryptKey(),galrarix.Library.Strings.FormatObject(_valueRaw));
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Invalid encryption data found on server property key '" + this.code + "'\r\n" + e.Message);
                    }
                }
                else
                {
                    return _valueRaw;
                }
                return o;
            }
            set
            {
                // With encrypt on, only the encrypted FormatObject text is kept. Reading back
                // gives the decrypted result, not the object that was assigned.
                if (this.encrypt)
                {
                    this._valueRaw = galrarix.Library.Data.EncryptTripleDES(_EncryptKey(),galrarix.Library.Strings.FormatObject(value));
                }
                else
                {
                    this._valueRaw = value;
                }
            }
        }

        #region IComparable Members

        /// <summary>
        /// Compares lower-cased codes, so "Beta" and "beta" compare equal and "alpha" sorts before
        /// "Beta".
        /// </summary>
        public int CompareTo(Item other)
        {
            return this.code.ToLower().CompareTo(other.code.ToLower());
        }

        #endregion

    }


    [Serializable, XmlType(Namespace="MQ.Settings" , TypeName="List")]
    public class List
	{

        public List<Item> items = new List<Item>();

        public List() { }


        /// <summary>
        /// The overload is picked by the type of the default. Each scans items in list order and
        /// returns the first item whose code equals the argument exactly, case included. Later
        /// items with the same code are never reached.
        /// </summary>
        public object GetValue(string code, object defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) 
                {
                    return item.value;
                }
            }
            return defaultValue;
        }




        /// <summary>
        /// Returns the value's ToString text, so an encrypted item yields the text of its decrypted
        /// value.
        /// </summary>
        public string GetValue(string code, string defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) 
                {
                    return item.value.ToString();
                }
            }
            return defaultValue;
        }

        public System.DateTime GetValue(string code, System.DateTime defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) {
                    return galrarix.Library.Data.ValDateTime(item.value, false);                   
                }
            }
            return defaultValue;
        }

        public System.Guid GetValue(string code, System.Guid defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) {
                    return galrarix.Library.Data.ValGuid(item.value);  
                }
            }
            return defaultValue;
        }


        public int GetValue(string code, int defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) {
                    // The default applies only when no code matches. A matching item whose value
                    // is hard to convert is handled by the Library helper's own rules, not by the
                    // default.
                    return galrarix.Library.Data.ValInt(item.value);
                }
            }
            return defaultValue;
        }

        public decimal GetValue(string code, decimal defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) {
                    return galrarix.Library.Data.ValDecimal(item.value);
                }
            }
            return defaultValue;
        }

        public double GetValue(string code, double defaultValue)
        {           
            foreach (Item item in this.items)
            {
                if (item.code.Equals(code)) {
                    return galrarix.Library.Data.ValDouble(item.value);
                }
            }
            return defaultValue;
        }
    }
}
