/*
 * Holds the filter rules for a field and answers two questions for a given query mode: whether the
 * filter takes single values only, and whether it must be filled. Both answers come from the
 * restrict and mandatory settings, and some cases also depend on the mode passed in.
 */
namespace galrarix.Schema.Field
{
    using System;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    [Serializable()]
    [XmlType(TypeName = "FieldFilterBehaviour", Namespace = "Schema.Field")]
    public class FilterBehaviour
    {
        /// <summary>
        /// restrict and mandatory are written as XML attributes, while the validation and
        /// default-value settings are written as elements.
        /// </summary>
        [XmlAttribute]
        public galrarix.Schema.Field.FilterRestrictions restrict;

        [XmlAttribute]
        public galrarix.Schema.Field.FilterMandatory mandatory;

        public galrarix.Schema.Field.FilterValidationMethod validationMethod;

        public string validationBuffer = "";

        public string defaultValue1 = "";

        public string defaultValue2 = "";

        public bool defaultPreserve;

        public bool suppressWhereClause;

        public FilterBehaviour()
        {
        }

        public bool IsSingleValuesOnly(galrarix.Query.QueryMode mode)
        {
            switch (this.restrict)
            {
                // With no restriction, single values are still forced when validation uses a value
                // list or when the query runs in Reference mode.
                case galrarix.Schema.Field.FilterRestrictions.None:
                    if (this.validationMethod == galrarix.Schema.Field.FilterValidationMethod.ValueList)
                    {
                        return true;
                    }
                    if (mode == galrarix.Query.QueryMode.Reference)
                    {
                        return true;
                    }
                    return false;
                // These three restrictions force single values in every mode.
                case galrarix.Schema.Field.FilterRestrictions.SingleValues:
                case galrarix.Schema.Field.FilterRestrictions.SingleValuesOnlyOnce:
                case galrarix.Schema.Field.FilterRestrictions.SingleNoOperatorsOnlyOnce:
                    return true;
                // This restriction forces single values only in Reference mode. Any other
                // restriction, Suppress included, falls to the default and gives false.
                case galrarix.Schema.Field.FilterRestrictions.SingleWhenReference:
                    if (mode == galrarix.Query.QueryMode.Reference)
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        public bool IsMandatory(galrarix.Query.QueryMode mode)
        {
            // Suppress overrides the mandatory setting: a suppressed filter is never required,
            // even when mandatory is Always.
            if (this.restrict == galrarix.Schema.Field.FilterRestrictions.Suppress)
            {
                return false;
            }
            switch (this.mandatory)
            {
                case galrarix.Schema.Field.FilterMandatory.Never:
                    return false;
                // Always, AlwaysWithValidation and TableModifier make the filter required in every
                // mode.
                case galrarix.Schema.Field.FilterMandatory.Always:
                    return true;
                case galrarix.Schema.Field.FilterMandatory.AlwaysWithValidation:
                    return true;
                case galrarix.Schema.Field.FilterMandatory.TableModifier:
                    return true;
                // The mode-named settings require the filter only in the matching mode. For
                // example, mandatory Detail gives false for a Summary query and true for a Detail
                // query.
                case galrarix.Schema.Field.FilterMandatory.Summary:
                    if (mode == galrarix.Query.QueryMode.Summary)
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterMandatory.Detail:
                    if (mode == galrarix.Query.QueryMode.Detail)
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterMandatory.Aggregation:
                    if (mode == galrarix.Query.QueryMode.Aggregation)
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterMandatory.Reference:
                    if (mode == galrarix.Query.QueryMode.Reference)
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterMandatory.Task:
                    if (mode == galrarix.Query.QueryMode.Task)
                    {
                        return true;
                    }
                    return false;
                case galrarix.Schema.Field.FilterMandatory.Writeback:
                    if (mode == galrarix.Query.QueryMode.Writeback)
                    {
                        return true;
                    }
                    return false;
                // WritebackOption, like Never and any unlisted value, never makes the filter
                // required.
                case galrarix.Schema.Field.FilterMandatory.WritebackOption:
                    return false;
                default:
                    return false;
            }
        }
    }
}
