/*
 * Holds a free-text expression in buffer and answers keyword questions about it by
 * case-insensitive substring search. It also maps between the schema's Field.CalDataType values
 * and a smaller Category list used for output fields. Every search method lowercases buffer into
 * bufferLower on demand and then tests with Contains. buffer is therefore the only input, and the
 * lowercase copy and the sqlOverRide flag are caches derived from it. The type-mapping methods do
 * not use buffer: DataTypeCategoryGet narrows a data type to a category and DataTypeCategorySet
 * turns a category back into a data type.
 */
using System;
using System.Xml.Serialization;
using galrarix.Schema;
using Field = galrarix.Schema.Field;
using Newtonsoft.Json;

namespace galrarix.Query.Command
{
    [Serializable]
    [XmlType(Namespace = "Query.EvalExpress", TypeName = "QueryEvalExpression")]
    public class Expression
    {
        /// <summary>
        /// Runtime-only slot excluded from both XML and JSON serialization; Reset clears it and
        /// nothing else.
        /// </summary>
        [XmlIgnore]
        [JsonIgnore]
        public object details = null;
        /// <summary>
        /// The expression text all searches run against; an empty buffer makes every Contains
        /// method return false before any phrase is looked at.
        /// </summary>
        public string buffer = "";
        /// <summary>
        /// Lowercased copy of buffer, rebuilt when it is empty or when its length differs from
        /// buffer; being private, it is not written by XmlSerializer.
        /// </summary>
        private string bufferLower = "";
        /// <summary>
        /// Cached result of ContainsSqlOverride: 0 means not yet checked, 1 means checked and
        /// absent, 2 means checked and present.
        /// </summary>
        private int sqlOverRide = 0;

        /// <summary>
        /// Tests for the literal sqloverride in any letter case and caches the answer in
        /// sqlOverRide; once that is 1 or 2, the cached answer is returned without reading buffer
        /// again. An empty buffer returns false without caching, so a later non-empty buffer is
        /// still checked.
        /// </summary>
        public bool ContainsSqlOverride()
        {
            if (sqlOverRide > 0){
                if (sqlOverRide == 2)
                    return true;
                else
                    return false;
            }
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains("sqloverride")){
                sqlOverRide = 2;
                return true;
            }
            sqlOverRide = 1;
            return false;
        }
        /// <summary>
        /// Only buffer is lowercased, so phrase must already be lowercase to match; an empty phrase
        /// matches any non-empty buffer because Contains of an empty string is true.
        /// </summary>
        public bool ContainsPhrase(string phrase)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(phrase))
                return true;

            return false;
        }
        /// <summary>
        /// True when either phrase occurs; phrase1 is tested first and short-circuits the second
        /// test.
        /// </summary>
        public bool ContainsPhrase(string phrase1, string phrase2)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(phrase1))
                return true;
            if (bufferLower.Contains(phrase2))
                return true;

            return false;
        }

        /// <summary>
        /// Both topic and phrase1 must occur, anywhere and in either order; a buffer of 'Sales by
        /// Region' matches topic 'sales' with phrase 'region'.
        /// </summary>
        public bool ContainsPhraseTopic(string topic, string phrase1)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(topic) && bufferLower.Contains(phrase1))
                return true;

            return false;
        }

        /// <summary>
        /// The topic is a required gate and the phrases are alternatives: true only when topic
        /// occurs and at least one of phrase1 or phrase2 does.
        /// </summary>
        public bool ContainsPhraseTopic(string topic, string phrase1, string phrase2)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(topic)){
                if (bufferLower.Contains(phrase1))
                    return true;
                if (bufferLower.Contains(phrase2))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same gate as the three-argument form, with three alternatives after the topic.
        /// </summary>
        public bool ContainsPhraseTopic(string topic, string phrase1, string phrase2, string phrase3)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(topic)){
                if (bufferLower.Contains(phrase1))
                    return true;
                if (bufferLower.Contains(phrase2))
                    return true;
                if (bufferLower.Contains(phrase3))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same gate again with four alternatives; all overloads refresh bufferLower in the same
        /// way before searching.
        /// </summary>
        public bool ContainsPhraseTopic(string topic, string phrase1, string phrase2, string phrase3, string phrase4)
        {
            if (buffer.Length == 0)
                return false;
            if (bufferLower.Length == 0 || buffer.Length != bufferLower.Length)
                bufferLower = buffer.ToLower();
            if (bufferLower.Contains(topic)){
                if (bufferLower.Contains(phrase1))
                    return true;
                if (bufferLower.Contains(phrase2))
                    return true;
                if (bufferLower.Contains(phrase3))
                    return true;
                if (bufferLower.Contains(phrase4))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Clears only the runtime details object; buffer and the cached lowercase text and
        /// override flag are left as they are.
        /// </summary>
        public void Reset()
        {
            details = null;
        }

        #region Output Field
        /// <summary>
        /// Categories serialize to JSON by name rather than number. The first eleven members take 0
        /// to 10 and DateTimeUtc is pinned to 17.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public enum Category { Text, Decimal, Integer, Currency, Perentage, Boolean, Date, DateTime, URL, HTML, Icon, DateTimeUtc = 17}

        /// <summary>
        /// Captions line up by index with Category values 0 to 10, so a caption's position equals
        /// the enum's numeric value. DateTimeUtc has no caption here, and the list reads Percentage
        /// where the enum member is Perentage.
        /// </summary>
        public string[] DataTypeCaptionListGet()
        {
            return new string[] { "Text", "Decimal", "Integer", "Currency", "Percentage", "Boolean", "Date", "Date Time", "URL", "HTML", "Icon" };
        }

        /// <summary>
        /// Maps a schema data type onto the output category list. None is treated as Decimal, while
        /// Time, Period, the binary kinds, GUID and any unlisted value fall back to Text.
        /// </summary>
        public Category DataTypeCategoryGet(Field.CalDataType dataType)
        {
            switch (dataType)
            {
                case Field.CalDataType.None:
                    return Category.Decimal;
                case Field.CalDataType.String:
                    return Category.Text;
                case Field.CalDataType.URL:
                    return Category.URL;
                case Field.CalDataType.HTML:
                    return Category.HTML;
                case Field.CalDataType.Icon:
                    return Category.Icon;
                case Field.CalDataType.Integer:
                    return Category.Integer;
                case Field.CalDataType.Decimal:
                    return Category.Decimal;
                case Field.CalDataType.Currency:
                    return Category.Currency;
                case Field.CalDataType.Boolean:
                    return Category.Boolean;
                case Field.CalDataType.Percentage:
                    return Category.Perentage;
                case Field.CalDataType.Date:
                    return Category.Date;
                case Field.CalDataType.DateTime:
                    return Category.DateTime;
                case Field.CalDataType.DateTimeUtc:
                    return Category.DateTimeUtc;
                case Field.CalDataType.Time:
                case Field.CalDataType.Period:
                case Field.CalDataType.Binary:
                case Field.CalDataType.BinaryPicture:
                case Field.CalDataType.BinaryDocument:
                case Field.CalDataType.BinarySound:
                case Field.CalDataType.BinaryVideo:
                case Field.CalDataType.GUID:
                default:
                    return Category.Text;
            }
        }
        /// <summary>
        /// Inverse of DataTypeCategoryGet, returned through an out parameter. String goes to Text
        /// and back to String, but None comes back as Decimal, and Time or GUID come back as
        /// String, so those types do not survive a round trip. Any value outside the enum yields
        /// String.
        /// </summary>
        public void DataTypeCategorySet(Category value, out Field.CalDataType dataType)
        {
            switch (value)
            {
                case Category.Text:
                    dataType = Field.CalDataType.String;
                    return;
                case Category.Decimal:
                    dataType = Field.CalDataType.Decimal;
                    return; 
                case Category.Integer:
                    dataType = Field.CalDataType.Integer;
                    return;
                case Category.Currency:
                    dataType = Field.CalDataType.Currency;
                    return;
                case Category.Perentage:
                    dataType = Field.CalDataType.Percentage;
                    return;
                case Category.Boolean:
                    dataType = Field.CalDataType.Boolean;
                    return;
                case Category.Date:
                    dataType = Field.CalDataType.Date;
                    return;
                case Category.DateTime:
                    dataType = Field.CalDataType.DateTime;
                    return;
                case Category.DateTimeUtc:
                    dataType = Field.CalDataType.DateTimeUtc;
                    return;
                case Category.URL:
                    dataType = Field.CalDataType.URL;
                    return;
                case Category.HTML:
                    dataType = Field.CalDataType.HTML;
                    return;
                case Category.Icon:
                    dataType = Field.CalDataType.Icon;
                    return;
                default:
                    dataType = Field.CalDataType.String;
                    return;
            }
        }
    }

    #endregion
}
