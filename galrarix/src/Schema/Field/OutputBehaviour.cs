/*
 * Holds a field's output restriction, mode and total-display setting as XML attributes.
 */
namespace galrarix.Schema.Field
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "FieldOutputBehaviour", Namespace = "Schema.Field")]
    public class OutputBehaviour
    {
        [XmlAttribute]
        public OutputRestrictions restrict;

        [XmlAttribute]
        public OutputMode mode;

        private OutputShowTotal _showTotals;

        /// <summary>
        /// The JSON converter writes this enum by its name instead of its number.
        /// </summary>
        [XmlAttribute]
        [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public galrarix.Schema.Field.OutputShowTotal showTotals
        {
            // Both accessors fold @false and @true into Auto. Setting @true stores Auto, and the
            // getter never returns @false or @true, so those two values never survive a write and
            // read.
            get
            {
                switch (this._showTotals)
                {
                    case OutputShowTotal.@false:
                        return OutputShowTotal.Auto;
                    case OutputShowTotal.@true:
                        return OutputShowTotal.Auto;
                    default:
                        return this._showTotals;
                }
            }
            set
            {
                if (value == OutputShowTotal.@false)
                {
                    this._showTotals = OutputShowTotal.Auto;
                    return;
                }
                if (value == OutputShowTotal.@true)
                {
                    this._showTotals = OutputShowTotal.Auto;
                    return;
                }
                this._showTotals = value;
            }
        }

        public OutputBehaviour()
        {
        }
    }
}
