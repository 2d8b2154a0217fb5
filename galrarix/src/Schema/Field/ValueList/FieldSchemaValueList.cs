/*
 * Parses and checks field value lists written as tagged text, where each <item> holds a <code>, a
 * <description> and optional <where> and <value> parts. List.Load runs the resolver's lookup-mode
 * pass over the text and records which optional tags occur anywhere. It then pulls out item blocks
 * one at a time into Item objects. List.CheckCode decides whether a value is acceptable. It tries
 * a plain text match first, then a match after where blocks are stripped and the text is resolved.
 * After that it tries the default language, ranges, blanks and an ignore marker, and it finally
 * reports the allowed codes.
 */
using System;
using System.Collections.Generic;
using galrarix.Library;
using galrarix.Debug;

namespace galrarix.Schema.Field.ValueList
{
    /// <summary>
    /// When built with the parameterless constructor, which XML serialization uses, all four
    /// strings start empty.
    /// </summary>
    [Serializable()]
    [System.Xml.Serialization.XmlType("ValueItem", Namespace = "Schema.FieldValueList")]
    public class Item
    {
        public String code = "";
        public String description = "";
        public String sqlWhere = "";
        public String outputValue = "";

        public Item() { }

        public Item(String code, String description, String sqlWhere, String outputValue)
        {
            this.code = code;
            this.description = description;
            this.sqlWhere = sqlWhere;
            this.outputValue = outputValue;
        }
    }

    [Serializable()]
    [System.Xml.Serialization.XmlType("ValueList", Namespace = "Schema.FieldValueList")]
    public class List
    {
        /// <summary>
        /// Load sets these three flags from whether &lt;where&gt;, &lt;value&gt; or
        /// &lt;output&gt;codes&lt;/output&gt; text occurs anywhere in the buffer, not from the
        /// parsed items.
        /// </summary>
        public Boolean valuePresent = false;
        public Boolean wherePresent = false;
        public Boolean outputCodes = false;
        /// <summary>
        /// Serialized as repeated FieldItem elements with no wrapping element.
        /// </summary>
        [System.Xml.Serialization.XmlElement("FieldItem")]
        public System.Collections.Generic.List<Item> items = new System.Collections.Generic.List<Item>();
        
        public List() { }

        /// <summary>
        /// Excluded from XML serialization; it forwards to items, so an index out of range throws
        /// just as the list does.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public Item this[int index]
        {
            get { return this.items[index]; }
            set { this.items[index] = value; }
        }

        public Boolean CheckCode(String valueListBuffer, string value, galrarix.Library.Resolver resolver, out String errorMessage)
        {
            try
            {
                // Keeps the text as passed in, before the resolver passes rewrite valueListBuffer,
                // for the default-language retry below.
                var buffer = valueListBuffer;
                errorMessage = "";

                resolver.ParseLookupMode(ref valueListBuffer);

                // The whole value must match exactly between tags, so "Y" matches "<code>Y</code>"
                // but not "<code>YES</code>".
                if (valueListBuffer.Contains("<code>" + value + "</code>") || valueListBuffer.Contains("<description>" + value + "</description>"))
                {
                    return true;
                };

                //  remove wheres, and try again ...
                int loop = 0;
                String content = "";
                String block = "";
                // Each pass cuts out one where block and every identical copy of it, since Replace
                // removes all occurrences. A failed FindBlock ends the loop.
                while (valueListBuffer.Contains("<where>") && loop < 1000)
                {
                    if (!galrarix.Library.Strings.FindBlock("<where>", "</where>", ref valueListBuffer, out block, out content)) { break; };
                    valueListBuffer = valueListBuffer.Replace(block, "");
                }

                resolver.Parse(ref valueListBuffer);

                // After resolving, a code match counts only when the same value does not also
                // appear as a description.
                if (valueListBuffer.Contains("<code>" + value + "</code>") && !valueListBuffer.Contains("<description>" + value + "</description>"))
                {
                    return true;
                };

                galrarix.Schema.Field.ValueList.List listContent = new galrarix.Schema.Field.ValueList.List();
                // A list that Load rejects fails here, and errorMessage carries Load's message.
                if (!listContent.Load(valueListBuffer, resolver, false, out errorMessage))
                {
                    return false;
                }

                // Reached only when neither tag form matches in the resolved text; each fallback
                // below can still accept the value.
                if (!valueListBuffer.Contains("<code>" + value + "</code>") && !valueListBuffer.Contains("<description>" + value + "</description>"))
                {
                    //  try the default language: the value may come from the untranslated value list
                    try
                    {
                        // The retry runs only for a non-empty value and a session language that
                        // has a non-empty code.
                        if (value.Length > 0 && resolver != null && resolver._userSession != null && resolver._userSession.language != null && resolver._userSession.language.code.Length > 0)
                        {
                            // The empty override applies only to this parse of the original text.
                            // The finally clause clears it again even if parsing throws.
                            resolver._languageCodeOverride = "";
                            var fvlBuffer2 = buffer; resolver.Parse(ref fvlBuffer2);
                            resolver._languageCodeOverride = null;

                            var listContent2 = new galrarix.Schema.Field.ValueList.List();
                            if (listContent2.Load(fvlBuffer2, resolver, false, out errorMessage))
                            {
                                if (fvlBuffer2.Contains("<code>" + value + "</code>") || fvlBuffer2.Contains("<description>" + value + "</description>"))
                                {
                                    return true;
                                };
                            }
                        }
                    }
                    catch { }
                    finally { if (resolver != null) { resolver._languageCodeOverride = null; } }

                    //  check for ranges ...
                    if (value.Contains("..") && !value.StartsWith("..") && !value.EndsWith(".."))
                    {
                        // For "10..20", the text before the first ".." gives from "10" and the
                        // text after it gives to "20". Values that start or end with ".." never
                        // reach this point.
                        String from = galrarix.Library.Strings.MidZ(value, 0, value.IndexOf(".."));
                        String to = galrarix.Library.Strings.MidZ(value, value.IndexOf("..") + 2, 1000);
                        // Both bounds are compared without regard to case, each as whole element
                        // text such as ">10<".
                        if (valueListBuffer.ToLower().Contains(">" + from.ToLower() + "<") && valueListBuffer.ToLower().Contains(">" + to.ToLower() + "<"))
                        {
                            return true; //  doesn't need to be exactly within range, just needs a from and a to present, as the from .. to might cross multiple whole blocks.
                        };
                    };
                    //  check for blanks ...
                    if (value.Equals("<blank>"))
                    {
                        // "<blank>" is accepted when the list has an empty code or a literal
                        // "<blank>" code.
                        if (valueListBuffer.Contains("<code></code>") || valueListBuffer.Contains("<code><blank></code>"))
                        {
                            return true;
                        }
                    }
                    //  check for ignore list ...
                    if (valueListBuffer.Contains("<ignore>"))
                    {
                        // With an ignore marker, any value is accepted except one holding a comma
                        // that isn't at its start, such as "A,B".
                        if (value.Contains(",") && !value.StartsWith(","))
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }

                    errorMessage = "";
                    // Joins the allowed codes with commas in list order, so codes Y and N with
                    // value "X" give "Invalid value 'X', expecting Y,N".
                    for (int i = 0; i < listContent.items.Count; i++)
                    {
                        if (errorMessage.Length == 0)
                        {
                            errorMessage = listContent.items[i].code;
                        }
                        else
                        {
                            errorMessage += "," + listContent.items[i].code;
                        }
                    }
                    errorMessage = "Invalid value '" + value + "', expecting " + errorMessage;
                    return false;
                };

                // The value matched a code or description in the resolved text and the list
                // loaded, so it is accepted.
                return true;
            }
            catch (Exception ex)
            {
                // A failure inside the try is reported with the buffer text appended, logged
                // through ShowError, and treated as invalid.
                errorMessage = ex.Message + "\r\n\r\n" + valueListBuffer;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n\r\n" + valueListBuffer);
                return false;
            }
        }

        /// <summary>
        /// Appends to items without clearing it, so loading twice into one List adds the entries
        /// again. writebackMode lets an item lack a description or a required where part.
        /// </summary>
        public Boolean Load(String buffer, galrarix.Library.Resolver resolver, Boolean writebackMode, out String errorMessage)
        {
            errorMessage = "";
            try
            {
                String block;
                String content;
                String contentOuter;

                String code;
                String description;
                String sqlWhere;
                String outputValue;

                int count = 0;
                String innerLoop;

                innerLoop = buffer;
                // Only the lookup-mode pass runs here; unlike CheckCode, Load applies no full
                // Parse before reading items.
                resolver.ParseLookupMode(ref innerLoop);

                if (innerLoop.Contains("<where>"))
                {
                    this.wherePresent = true;
                }
                else
                {
                    this.wherePresent = false;
                };

                if (innerLoop.Contains("<value>"))
                {
                    this.valuePresent = true;
                }
                else
                {
                    this.valuePresent = false;
                };

                if (innerLoop.Contains("<output>codes</output>"))
                {
                    this.outputCodes = true;
                }
                else
                {
                    this.outputCodes = false;
                };

                while (true)
                {
                    // Once an item is stored, every copy of its block is removed from innerLoop,
                    // so the next search finds the next item. Identical duplicate blocks therefore
                    // give only one entry.
                    if (!Strings.FindBlock("<item>", "</item>", ref innerLoop, out block, out content)) { break; };
                    count += 1;
                    // The 10000th item block fails the load, so at most 9999 items are accepted.
                    if (count >= 10000)
                    {
                        errorMessage = "Field Value List in endless loop!";
                        return false;
                    };
                    if (!Strings.FindBlock("<code>", "</code>", ref content, out contentOuter, out code))
                    {
                        errorMessage = "Field Value List missing <code></code> section";
                        return false;
                    };
                    if (!Strings.FindBlock("<description>", "</description>", ref content, out contentOuter, out description))
                    {
                        if (!writebackMode)
                        {
                            errorMessage = "Field Value List missing <description></description> section";
                            return false;
                        }
                    };
                    if (!Strings.FindBlock("<where>", "</where>", ref content, out contentOuter, out sqlWhere))
                    {
                        // Once any where tag occurs in the list, every item needs one except an
                        // item whose code is <ALL>. writebackMode tolerates the gap.
                        if (this.wherePresent && !content.Contains("<code><ALL></code>"))
                        {
                            if (!writebackMode)
                            {
                                errorMessage = "Field Value List missing <where></where> section";
                                return false;
                            }
                        }
                        else
                        {
                            sqlWhere = "";
                        }
                    };
                    // A missing value part is stored as an empty string.
                    if (!Strings.FindBlock("<value>", "</value>", ref content, out contentOuter, out outputValue))
                    { outputValue = ""; };
                    this.items.Add(new Item(code, description, sqlWhere, outputValue));
                    innerLoop = innerLoop.Replace(block, "");
                };

                if (this.items.Count == 0)
                {
                    // The error text includes whatever remained after the item blocks were
                    // removed.
                    errorMessage = "No items found in Field Value List!" +
                        "\r\nThis may be caused by invalid control tags" +
                        "\r\n" + innerLoop;
                    return false;
                };
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message + "\r\n\r\n" + buffer;
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\n\r\n" + buffer);
                return false;
            }
            return true;
        }
    }
}
