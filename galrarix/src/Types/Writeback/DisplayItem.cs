/*
 * Describes one writeback field or folder with its logical, base and SQL types, its current value,
 * its constraint flags, lookup data and display text, in a form that can be written to XML and
 * read back. Most behaviour centres on sqlFieldName, which can carry tagged attribute blocks
 * besides a column name. SqlAttributeHas and SqlAttributeGet search it and check realFieldItem's
 * sqlFieldName first when one is set, while TagGet, TagMetaFind and TagMetaExists search only this
 * item's own text. Blocks are extracted through Strings.FindBlock. The small Get methods turn enum
 * members into their names, and Clone copies the item through an XML round trip.
 */
using System;
using System.Xml.Serialization;

using galrarix.Library;

namespace galrarix.Types.Writeback
{
    // represents fields for writeback operation and provides comprehensive information about the field's schema as defined in the WriteBackFields table
    // which is used to drive most of what goes on with the write-back module.  The writeback fields table is used to define the structure of the WriteBack tables,
    // which equally define the structure of the PowerBI, PowerApps and custom forms that can be built to work with the writeback module.
    // All fields defined in the writeback fields table are reflected in this type, which allows us to maintain a single source of truth for the field definitions while still providing a rich object model
    // for working with fields in the writeback context.
    [Serializable, XmlType("WritebackDisplayItem", Namespace = "Types.WriteBack")]
    public class DisplayItem
    {
        // indicates the category of this display item, which can be used to differentiate between different types of display items such as input fields, output fields, computed fields, or grouping folders.
        [Serializable, XmlType("WritebackDisplayItemCategory", Namespace = "Types.WriteBack")]
        public enum Category
        {
            /// <summary>
            /// The numbers are explicit, so a value stored as an integer keeps its meaning if
            /// members are reordered; None (0) is what a new DisplayItem starts with.
            /// </summary>
            None = 0
            , Field = 1
            , Folder = 2
        }
        // defines whether this display item is a field or a grouping folder, which is used to organize fields into logical groups for better readability and usability in the UI.
        public Category category = Category.None;

        // Unique identifier for this display item, which is used to track the configuration of this field in the write-back table and to link configurations together in most advanced scenarios.
        public Guid ID = Guid.Empty;

        // The data type that User works with for this field - in the case of DataBase fields this will tend to mean much higher level data,
        // you ought to query these in XML, but the value is available anyway
        public galrarix.Schema.Field.CalDataType dataType;

        // The data type in the actual database
        public Schema.Field.CalDataTypeBase dataTypeBase;

        // The value of the field at runtime - this is the actual data that will be written back to the database
        // don't confuse this with sqlValue, which is the SQL representation of the value sent to the write-back stored procedure.
        public object value = null;

        // Data type as defined for the SQL database
        public Schema.Field.SqlDataType sqlDataType;

        // length declared for the SQL data type of the field
        public int length = 0;

        // scale declared for the SQL data type of the field
        public int scale = 0;

        // This indicates whether the display item is part of a link to represent a write-back field in your underlying database (WriteBackTable)
        // false indicates this is a user supplied value which is passed through scripts but never written back to the database
        // this must be maintained in parallel with the write-back fields setup when changes there affect the layout of the write-back table in SQL
        // but equally the layout of the streaming XML packet that goes to the service
        public bool isWritebackField = false;

        // indicates whether this field is required to have a value, from the WriteBackFields table.
        public bool isMandatory = false;

        // indicates whether this field allows null values, from the WriteBackFields table.
        public bool isNullable = false;

        // indicates whether this field must be unique within the context of the write-back table, from the WriteBackFields table.
        public bool isUnique = false;

        // indicates whether this field indetifies the sub payload set in the write-back table, from the WriteBackFields table.
        public bool isUniqueDriver = false;

        // Maps to a field in the write-back table that is an auto-increment field, from the WriteBackFields table.
        public bool isIdentity = false;

        // indicates whether this field is read-only on the renlalin SQL Object, from the WriteBackFields table.
        public bool isReadyOnly = false;

        // indicates whether this field is a multiple line field, from the WriteBackFields table.
        public bool isMulipleLine = false;

        // indicates where the field value is renlalin representing the true value of the field, or whether its declare as an _Init only field and
        // thus passed through the script but not written back.
        public bool isValueRequired = false;

        // indicates whether this field is unmapped from the WriteBackFields table.
        public bool isUnmapped = false;

        // indicates whether this field is configured to be excluded from updates, which can be useful for fields that should only be set on insert or that should not be modified after the initial write-back,
        // from the WriteBackFields table.
        public bool isExcludeFromUpdate = false;

        // indicates the validation method to be used to ensure the valid values, content and format of the supplied data.
        public Schema.Field.FilterValidationMethod validationMethod;

        // indicates whether the field is locked, which can be used to prevent modifications to the field in a user interface or via script, from the WriteBackFields table.
        public bool isLocked = false;

        // indicates whether the field is hidden, which can be used to control whether the field is displayed in a user interface or accessible via script, from the WriteBackFields table.
        public bool isHidden = false;

        // indicates whether the field has lookup values, which can be used to determine whether the field should be treated as a dropdown or select list in a user interface, from the WriteBackFields table.
        public bool hasLookup = true;
        
        // indicates the ordinal position of the field within the write-back table, which can be used to determine the order in which fields are written back to the database or displayed in a user interface, from the WriteBackFields table.
        public int ordinal = -1;

        // indicates whether the field is visible, which can be used to control whether the field is displayed in a user interface or accessible via script, from the WriteBackFields table.
        public bool visible = true;

        // indicates the default value to be used for this field if no value is provided, from the WriteBackFields table.
        // this value is typically used when inserting new records in a user interface or script, but may also be used in other contexts where a default value is needed.
        // not applicable for raw SQL exection scripts - e.g., "usp_src_XXX_save" which do no validation and know nothing of ordinal positions or meta data.
        public string defaultValue = "";

        // indicates the icon key to be used for this field, which can be used to associate a specific icon with the field in a user interface,
        // from the WriteBackFields table.
        public string iconKey = "";

        // indicates the description of the group that this field belongs to, which can be used to organize fields into logical groups for better readability and usability in the UI, from the WriteBackFields table.
        public string groupDescription = "";

        // allows declaration of array of acceptable values for the field, where the first value in the array is the code and the second value is the buffer
        // description. These buffers are only used as a lookup mechanism for display in the UI.
        public string validationBuffer = "";

        // used for business logic between the application and the service when using the form based framework.
        public string lookupParams = "";

        // registry containing the allowed value for the field, which includes both the code and description of the value, as well as any metadata about the
        // value itself and how it should be displayed in the UI
        public LookupValueList lookupValueList = new LookupValueList();

        // code path identifying this field, used to look the field up within a display list
        public string codePath = "";

        // presentation description of the field
        public string description = "";

        // extended presentation description of the field
        public string descriptionExt = "";

        // description of the join associated with the field
        public string joinDescription = "";

        // indicates the column name in the write-back table that corresponds to this field from the WriteBackFields table.  This value is used to determine how to read and write this field's value to/from the database in raw SQL scripts.
        public string sqlFieldName = "";

        // this is a string representation of the data type in the actual database, which is used to determine how to format the value when
        // writing data back to the database.
        public string sqlDataTypeRaw = "";

        // SQL representative value used when sending data to the write-back stored procedure - this is must be compatible with the
        // sqlDataType and should appear as if it does in the SQL database. This value is not serialized.
        // e.g., for a date field this would be a string in 'yyyy-MM-dd' format, for a boolean field this would be '0' or '1', etc.
        [XmlIgnore]
        public string sqlValue = "";

        // indicates whether this field has a valid value check, from the WriteBackFields table.  This is typically used for fields that have a tied lookup or validation relationship
        // with another field - e.g., Card_Holder must be a valid ID in the HRPIS.REMUN_EMP table - here there is a lookup buffer but also a secondary check against the actual table to see if the value exists.
        // This check will also be conducted in the payload processing schema.  This is useful to perform early,
        // check the assocated usp for a validation procedure.
        public string sqlValidValueCheck = "";

        // indicates the table name to be used for the valid value check, from the WriteBackFields table.  This is the table that will be checked
        // to see if the value exists for the valid value check, if sqlValidValueCheck is set.
        public string sqlValidTableName = "";

        // Internal cache for resolved lookup values, used to store the list of valid values for this field after they have been resolved from the lookup
        // value list or by querying the allowed lookup query script in the stored procdures table. This is typically used to improve performance for
        // fields with lookup values, as it allows the application to store the list of valid values for the field in memory and quickly validate input
        // values without needing to query the database or execute the lookup query every time. Not serialized.
        [XmlIgnore]
        public string sqlValidValuesCache = "";

        // Equates to a tag that can be used to store additional information about the display item, in case when for example a series
        // fields is represented by multiple display items tagged with a runtime object so we can determine the "field group" they belong to, this
        // should not be confused with ordinal which represents the position of the field within the write-back table, tags can be used to group fields
        // together for display purposes in the UI, and are not related to the actual database structure or write-back table layout
        public object tag = null;

        // allows SQL types to override details from the data base e.g. group, description, iconNail, defaultValue but doesn't need to use all of these
        // only items that are different to the database, it is up to the application as to how this is handled, but it can be used to override
        // some of the configuration in the write-back fields table for specific scenarios where the believed schema needs to be overridden, e.g.,
        // for presentation purposes or which require a different default value than what is stored in the write-back fields table.  When set, its
        // sqlFieldName is consulted first by SqlAttributeHas and SqlAttributeGet.
        public DisplayItem realFieldItem = null;

        // sequence of the field
        public string sequence = "";

        // Serializer automation requires a default constructor, so an empty constructor is provided for this purpose.
        // This constructor is required for the class to be used with reflection-based serialization and deserialization
        // processes, such as XML serialization or JSON deserialization.
        public DisplayItem() { }

        /// <summary>
        /// Convenience method to determine if a SQL attribute with the specified start tag exists in the sqlFieldName string.  This is typically used to check for
        /// the presence of special attributes in the sqlFieldName that indicate specific behavior for the field, such as identity fields
        /// with the tag "&lt;ForceBas:Whatever&gt;" or "&lt;identity&gt;" for the older legacy system.  The useBothRealAndShadow parameter allows the
        /// method to check for the presence of the attribute in either the realFieldItem or the current object, which can be useful for determining
        /// the behavior of fields when they are overridden by scripts or presentation layers.
        /// </summary>
        /// <param name="startTag"></param>
        /// <param name="useBothRealAndShadow"></param>
        public bool SqlAttributeHas(string startTag, bool useBothRealAndShadow = true)
        {
            bool b = false;
            // When realFieldItem is present, its text is checked first. If useBothRealAndShadow is
            // false, the answer comes from realFieldItem alone, even when that answer is false and
            // this item's own text would match. If the flag is true, a hit on realFieldItem
            // returns true at once and a miss falls through to this item's text. Example: with
            // realFieldItem.sqlFieldName "col", own sqlFieldName "<identity>" and startTag
            // "<identity>", the result is true by default but false when the flag is false.
            if (realFieldItem != null)
            {
                // Contains is an ordinal, case-sensitive substring test, so "<Identity>" does not
                // match "<identity>". Only the start tag is checked, so text with no closing part
                // still counts as present.
                b = realFieldItem.sqlFieldName.Contains(startTag);
                if (!useBothRealAndShadow)
                    return b;
                if (b)
                    return b;
            }
            // Reached when there is no realFieldItem, or when it did not match and the flag is
            // true; the result now depends only on this item's own sqlFieldName.
            b = sqlFieldName.Contains(startTag);
            return b;
        }

        /// <summary>
        /// Convenience method to retrieve the value of a SQL attribute with the specified start and end tags from the sqlFieldName string.
        /// This is typically used to extract special attributes from the sqlFieldName that indicate specific behavior for the field, such as
        /// identity fields with the tag "&lt;ForceBas:Whatever&gt;" or "&lt;identity&gt;" for the older legacy system.  The useBothRealAndShadow parameter
        /// allows the method to check for the attribute in either the realFieldItem or the current object, which can be useful for
        /// determining the behavior of fields when they are overridden by scripts or presentation layers.
        /// </summary>
        /// <param name="startTag"></param>
        /// <param name="endTag"></param>
        /// <param name="useBothRealAndShadow"></param>
        public string SqlAttributeGet(string startTag, string endTag, bool useBothRealAndShadow = true)
        {
            // realFieldItem's text is tried only when it contains startTag. When it does not, the
            // method always moves on to the item's own text, whatever useBothRealAndShadow says.
            // The flag matters only when realFieldItem contains the start tag but FindBlock
            // extracts no block: then false returns "" at once and true falls through. In
            // SqlAttributeHas, by contrast, the flag alone decides whether the own text is
            // consulted.
            if (realFieldItem != null)
                if (realFieldItem.sqlFieldName.Contains(startTag))
                {
                    // FindBlock receives sqlFieldName by reference and reports the text between
                    // startTag and endTag through result; buffer is not used afterwards.
                    if (Strings.FindBlock(startTag, endTag, ref realFieldItem.sqlFieldName, out string buffer, out string result))
                    {
                        // A value that begins with "_base64:" is treated as encoded.
                        // Strings.ReplaceFirst strips the first occurrence of the prefix, and the
                        // remainder goes to Data.DecryptBase64. Any exception from that call is
                        // swallowed and result keeps its old value, so the caller then gets the
                        // text with its "_base64:" prefix still attached instead of an error.
                        if (result.StartsWith("_base64:"))
                        {
                            try { result = Data.DecryptBase64(Strings.ReplaceFirst(result, "_base64:", "")); }
                            catch { }
                        }
                        // A found block is returned even when it is empty.
                        return result;
                    }
                    // Reached only when realFieldItem contains startTag but no block was
                    // extracted; with the flag false, the item's own text is never consulted.
                    if (!useBothRealAndShadow)
                        return "";
                }
            // The same extraction runs against this item's own text, with the same "_base64:"
            // handling and the same fallback when decoding fails.
            if (sqlFieldName.Contains(startTag))
            {
                if (Strings.FindBlock(startTag, endTag, ref sqlFieldName, out string buffer, out string result))
                {
                    if (result.StartsWith("_base64:"))
                    {
                        try { result = Data.DecryptBase64(Strings.ReplaceFirst(result, "_base64:", "")); }
                        catch { }
                    }
                    return result;
                }
            }
            // "" stands both for no start tag in either text and for a start tag without a block
            // FindBlock could extract, so callers cannot tell these apart from an empty block.
            return "";
        }
       
        /// <summary>
        /// gets the string representing the data type as defined in the CAL data type enum, which is used to determine how to format and validate the value of the field.
        /// eg "STRING", "NUMBER", "INTEGER", "BOOLEAN", "DATE", "DATETIME", etc.
        /// </summary>
        public string DataTypeGet()
        {
            // Enum ToString gives the member name, or the number as text for a value that has no
            // named member. The Get methods below do nothing more than this conversion on their
            // own enum fields.
            return dataType.ToString();
        }

        /// <summary>
        /// Gets the string representing the data type as defined in the CalDataTypeBase enum, which is used to determine how to format and validate the
        /// value of the field in the context of the underlying database schema.  eg "STRING", "NUMBER", "INTEGER", "BOOLEAN", "DATE", "DATETIME", etc.
        /// </summary>
        public string DataTypeBaseGet()
        {
            return dataTypeBase.ToString();
        }

        /// <summary>
        /// Gets the string representing the SQL data type as specified in the WriteBackFields table, such as VARCHAR(100), INT, BIT, DATETIME, etc.
        /// This is used to determine how to format the value when writing it back to the database, and how to validate the input value based on
        /// the expected SQL data type.
        /// </summary>
        public string SqlDataTypeGet()
        {
            return sqlDataType.ToString();
        }

        /// <summary>
        /// Gets the string representing the category of the display item, which is either "Field" or "Folder".
        /// This is used to determine how to organize and present the display item in the UI, and can be used to filter or group display items based on
        /// their category.
        /// </summary>
        public string CategoryGet()
        {
            // Gives "None", "Field" or "Folder" for the named values.
            return category.ToString();
        }

        /// <summary>
        /// Gets the string representing the validation method to be used for this field, which is defined in the FilterValidationMethod enum.  This can
        /// be used by the application to perform appropriate validation of the field's value based on the specified validation method, such as checking
        /// against a lookup value list, validating against an SQL query, or performing custom validation via a script.
        /// </summary>
        public string ValidationMethodGet()
        {
            return validationMethod.ToString();
        }

        /// <summary>
        /// Gets the string representing the tag, which is a special attribute that can be included in the sqlFieldName to indicate that this field should be treated as a group of related fields, defining how subsequent
        /// fields are related to this field. Tag sare not used in actually field names but are used to identify the field group and how it should be treated in the application.
        /// </summary>
        public string TagGet()
        {
            // Unlike SqlAttributeGet, this reads only the item's own sqlFieldName and ignores
            // realFieldItem, and it does no "_base64:" decoding. The block runs from "<TagMeta:"
            // to "_/>", so for "<TagMeta:Grp1_/>" the result is whatever FindBlock returns between
            // those two markers. A null sqlFieldName returns "" instead of throwing.
            if (sqlFieldName != null)
                if (sqlFieldName.Contains("<TagMeta:"))
                    if (Strings.FindBlock("<TagMeta:", "_/>", ref sqlFieldName, out string buffer, out string result))
                        return result;
            return "";
        }

        /// <summary>
        /// Convenience method to find and retrieve the value of a tag-meta with the specified start and end tags from the sqlFieldName string.
        /// </summary>
        /// <param name="startTag"></param>
        /// <param name="endTag"></param>
        public string TagMetaFind(string startTag, string endTag)
        {
            // The general form of TagGet: the caller supplies both markers, the search is
            // case-sensitive and looks only at this item's own text, and no "_base64:" decoding is
            // applied.
            if (sqlFieldName != null)
                if (sqlFieldName.Contains(startTag))
                    if (Strings.FindBlock(startTag, endTag, ref sqlFieldName, out string buffer, out string result))
                    {
                        return result;
                    }
            return "";
        }

        /// <summary>
        /// Convenience method to determine if a tag-meta with the specified tag exists in the sqlFieldName string.
        /// </summary>
        /// <param name="tag"></param>
        public bool TagMetaExists(string tag)
        {
            // A plain substring test: it returns true whenever tag appears anywhere in
            // sqlFieldName and does not look for a closing marker, so it can say yes where
            // TagMetaFind still returns "".
            if (sqlFieldName != null)
                if (sqlFieldName.Contains(tag))
                {
                    return true;
                }
            return false;
        }

        /// <summary>
        /// Creates a deep copy of the current DisplayItem object.
        /// </summary>
        public DisplayItem Clone()
        {
            // Writes this item to XML and reads the text back as a new object of the same runtime
            // type, so nested objects that the XML carries, such as lookupValueList and
            // realFieldItem, are duplicated instead of shared. sqlValue and sqlValidValuesCache
            // are marked XmlIgnore, so they do not travel and come back at their initial ""
            // values.
            return (DisplayItem)Serialize.XmlStringRead(Serialize.XmlStringWrite(this), GetType());
        }

        /// <summary>
        /// serializes the current DisplayItem object into an XML string representation for debugging or logging purposes.  If an error occurs during serialization, the method
        /// returns the error message instead.
        /// </summary>
        public override string ToString()
        {
            // Any exception from serialization is caught and its message returned in place of the
            // XML, so callers logging an item may receive an error text instead of a document.
            try
            {
                return Serialize.XmlStringWrite(this);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }
    }
}
