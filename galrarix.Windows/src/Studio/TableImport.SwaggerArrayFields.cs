/*
 * Marks imported schema tables and adds system bookkeeping fields to them.
 * ImportSwaggerOpenApiTableAdjustAllFieldsAreInArray walks _tableList and tags a table's comment
 * with "<ApiRootArray>" when its ordinary fields all carry an "<ApiArray[" marker.
 * ImportSwaggerOpenApiTableFieldSystemRowIdAdd appends instance, row hash, sync date and row ID
 * fields to one table, skipping any that already exist.
 * ImportSwaggerOpenApiTableArrayParentFieldRefAdd gives a child table one reference field per
 * "__sysRowID_" field on its parent, so the parent's row ID fields must already be added for the
 * child to receive any.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using galrarix.Library;
using galrarix.DataProvider;
using System.Data.SqlClient;

namespace galrarix.Windows.Studio
{
    public partial class TableImport : Form
    {
        public void ImportSwaggerOpenApiTableAdjustAllFieldsAreInArray()
        {
            foreach (var ti in _tableList.items)
            {
                // Tables whose code starts with "__sys" are never tagged.
                if (ti.code.StartsWith("__sys")) continue;

                // Starts true, so a table with no fields outside the "__" prefix also gets tagged.
                Boolean allFieldsAreInArray = true;

                foreach (var fi in ti.field.items)
                {
                    // Fields prefixed "__" are left out of the check, so system fields added
                    // earlier cannot stop the tag.
                    if (fi.code.StartsWith("__")) continue;
                    // A single field without the marker rules the table out, and the loop stops
                    // there.
                    if (!fi.comment.Contains("<ApiArray[")) { allFieldsAreInArray = false; break; }
                }
                if (allFieldsAreInArray) ti.comment = ti.comment + "<ApiRootArray>";
            }
        }

        public void ImportSwaggerOpenApiTableFieldSystemRowIdAdd(galrarix.Schema.Table.Item ti, Boolean processArrayTables)
        {
            // Tables whose code starts with "__sys" get no system fields.
            if (ti.code.StartsWith("__sys")) return;

            var fieldName = "__sysInstance";
            // Each field is added only when FindCode reports it missing, so repeated calls do not
            // duplicate it.
            if (!ti.field.FindCode(fieldName))
            {
                var fi = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Instance", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.Integer, galrarix.Schema.Field.SqlDataType.Integer);
                fi.sql.isUnique = true;
                fi.sql.orginal.dataType = "int";
                fi.sql.orginal.name = fieldName;
                // Bookkeeping fields use ordinals 2000 to 2002, and row ID fields use 2100 and up,
                // the same 2100 + n scheme the parent reference method uses.
                fi.sql.orginal.ordinal = 2000;
                ti.field.items.Add(fi);
            }

            fieldName = "__sysRowHash";
            if (!ti.field.FindCode(fieldName))
            {
                var fi = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Row Hash", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar);
                fi.sql.orginal.dataType = "uniqueidentifier";
                fi.sql.orginal.name = fieldName;
                fi.sql.orginal.ordinal = 2001;
                ti.field.items.Add(fi);
            }

            fieldName = "__sysRowSyncDate";
            if (!ti.field.FindCode(fieldName))
            {
                var fi = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Row Sync Date", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.Date, galrarix.Schema.Field.SqlDataType.DateTime);
                fi.sql.orginal.name = fieldName;
                fi.sql.orginal.ordinal = 2002;
                ti.field.items.Add(fi);
            }

            fieldName = "__sysRowID_0";
            if (!ti.field.FindCode(fieldName))
            {
                var fi = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Row ID", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar);
                fi.sql.orginal.dataType = "uniqueidentifier";
                fi.sql.orginal.name = fieldName;
                fi.sql.orginal.ordinal = 2100;
                fi.sql.isUnique = true;
                ti.field.items.Add(fi);
            }

            // The second row ID is added only when array tables are being processed and the
            // table's comment carries an "<ApiArray[" marker.
            if (processArrayTables && ti.comment.Contains("<ApiArray["))
            {
                fieldName = "__sysRowID_1";
                if (!ti.field.FindCode(fieldName))
                {
                    var fi = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Row ID 1", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar);
                    fi.sql.orginal.dataType = "uniqueidentifier";
                    fi.sql.orginal.name = fieldName;
                    fi.sql.orginal.ordinal = 2101;
                    fi.sql.isUnique = true;
                    ti.field.items.Add(fi);
                }
            }
        }

        public void ImportSwaggerOpenApiTableArrayParentFieldRefAdd(galrarix.Schema.Table.Item tiParent, galrarix.Schema.Table.Item ti)
        {
            // Loop through parent fields
            short fieldRefNum = 0;
            // Numbering starts at 1 and follows the order of the matches. A parent holding
            // __sysRowID_0 and __sysRowID_1 gives the child __sysRowID_1 with ordinal 2101 and
            // __sysRowID_2 with ordinal 2102.
            foreach (var fi in tiParent.field.items)
            {
                if (fi.code.StartsWith("__sysRowID_"))
                {
                    // The number comes from this count, not from the suffix in the parent field's
                    // name.
                    fieldRefNum++;
                    var fieldName = "__sysRowID_" + fieldRefNum.ToString();
                    var fiParent = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Field, fieldName, "System - Row ID (Parent " + fieldRefNum.ToString() + ")", "[" + fieldName + "]", galrarix.Schema.Field.CalDataType.String, galrarix.Schema.Field.SqlDataType.VarChar);
                    fiParent.sql.orginal.dataType = "uniqueidentifier";
                    fiParent.sql.orginal.name = fieldName;
                    fiParent.sql.orginal.ordinal = (short)(2100 + fieldRefNum);
                    ti.field.items.Add(fiParent);
                }
            }
        }
    }
}
