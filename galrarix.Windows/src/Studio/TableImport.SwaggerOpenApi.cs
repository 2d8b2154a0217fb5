/*
 * Reads a JSON OpenAPI/Swagger document and builds a preview list of tables from it. Each selected
 * HTTP operation becomes a table, and its fields come from the operation's parameters, request
 * body and responses. Fields tagged as array members are then moved into child tables, which are
 * joined back to their source through row-id columns. Later passes add primary-key copies of path
 * parameters, sync filters, index tags, an optional super field, path-level tags and a global
 * where clause. The result is compared with the product's existing tables and shown in the tree
 * for the user to tick. State is shared through form fields such as _tableList, _productItem,
 * _modulePrefixCode and _pathSep. Most metadata travels as angle-bracket tags appended to each
 * item's comment string, which FindBlock reads back further down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using galrarix.Debug;
using Newtonsoft.Json.Linq;

namespace galrarix.Windows.Studio
{
    public partial class TableImport : Form
    {
        /// <summary>
        /// Runs on the UI thread from start to finish. Any exception ends in the outer catch, which
        /// resets the form and logs the error. The finally block restores the cursor and clears
        /// _displayMode on every exit, including the early returns.
        /// </summary>
        public void ImportSwaggerOpenAPI()
        {
            try
            {
                // The text in the schema-owner filter box is used below as the path of the JSON
                // file to read, not as an owner filter.
                string strFilterSchemaOwner = txFilterShemaOwner.Text.Trim();
                string strFilterTables = txFilterTables.Text.Trim();
                // A semicolon-separated list of SqlLike patterns. An operation whose ID matches
                // any of them is left out of the import.
                string strFilterClassName = cbFilterClassName.Text.Trim();
                // When not empty, this names the path parameter that the super-field pass copies
                // into a plain column of the same name.
                string strSuperFieldSet = txSuperFieldSet.Text.Trim();
                // Filled by ImportSchemaCheck through its ref parameter. When it is non-empty,
                // every generated SQL name is qualified as [owner].[name].
                string strTopTableSchemaOwner = "";
                // The same checkbox decides whether system tables are created and whether the
                // generated joins also compare the __sysInstance column.
                bool isApiSystemObjectsCreate = ckApiSystemObjectsCreate.Checked;



                // A false result stops the import before the tree is cleared or the cursor
                // changes.
                if (!ImportSchemaCheck(ref strTopTableSchemaOwner))
                {
                    return;
                }

                // Lets pending window messages run so the form repaints before the long
                // synchronous work starts.
                Application.DoEvents();
                this.Cursor = Cursors.WaitCursor;

                // The old preview is removed and OK is disabled while the new list is built. OK is
                // re-enabled at the end only when the tree has nodes, so an early return leaves it
                // disabled.
                tvImportObjects.Nodes.Clear();
                btOK.Enabled = false;
                Application.DoEvents();

                this.Cursor = Cursors.WaitCursor;


                galrarix.Schema.Import.Tables import = new galrarix.Schema.Import.Tables();

                // The product's existing table codes are passed as reserved, so codes generated
                // for the new list do not clash with them.
                string reservedTableCodes = _productItem.table.CodesGetReservedList();

                // _tableList is replaced on every run and is parented to the product. Everything
                // built below is added to it, and the rest of the form reads it.
                _tableList = new galrarix.Schema.Table.List();
                _tableList.parent = _productItem;
                _tableList.CodesCreateUniqueList(reservedTableCodes);
                // The image list is loaded before any tree node gets an icon.
                galrarix.Windows.Library.ImageList.Load(this.imageList1);


                string strTableAlias = "";
                TreeNode nd = null;
                TreeNode child = null;


                // This return happens inside the try, so the finally block still resets the
                // cursor. The tree stays empty and OK stays disabled.
                if (System.IO.File.Exists(strFilterSchemaOwner) == false)
                {
                    System.Windows.Forms.MessageBox.Show("File not found\r\n" + strFilterSchemaOwner);
                    return;
                }




                //https://github.com/OAI/OpenAPI-Specification/blob/master/examples/v3.0/petstore.yaml
                //https://editor.swagger.io/
                //https://petstore.swagger.io/#/

                string[] strAbbrevations = galrarix.Library.Strings.AbbrevationsGet();



                string strData = System.IO.File.ReadAllText(strFilterSchemaOwner);
                // Only the first 100 characters are checked, after whitespace grooming. If the
                // text does not start with "{" it is treated as not being JSON, and the user is
                // asked to convert it first.
                if (galrarix.Library.Strings.GroomWhiteSpace(galrarix.Library.Strings.MidZ(strData, 0, 100)).StartsWith("{") == false)
                {
                    System.Windows.Forms.MessageBox.Show("First convert the YAML file to JSON using this online site first \r\nhttps://www.convertsimple.com/convert-yaml-to-json/", "Require JSON", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }



                // A malformed document makes Parse throw, and the outer catch then reports the
                // parser message.
                JObject json = JObject.Parse(strData);


                // Collects "[code]" tokens for every table created, so a repeated operation ID
                // adds only one table. Example: after two operations the value is
                // "[p_getPet][p_addPet]".
                string strTableKeys = "";
                // If the document has no "paths" property, the indexer returns null and this call
                // throws into the outer catch.
                var paths = json["paths"].Children();


                if (isApiSystemObjectsCreate == true)
                {
                    // System tables are created before any operation table is added to _tableList.
                    ImportSwaggerOpenApiSystemTablesCreate(strTopTableSchemaOwner);
                }





                // Three levels are walked. The first is each path property, the second its value
                // object, and the third each property inside that object. Each innermost property
                // is handled as one HTTP method entry.
                foreach (var path in paths)
                {
                    foreach (var operationint in path.Children())
                    {
                        foreach (var Operation in operationint.Children())
                        {


                            // The method name is the last segment of the token's JSON path. For
                            // example, "paths['/pet/{petId}'].get" gives "get".
                            string strPath = galrarix.Library.Strings.MidZ(Operation.Path, Operation.Path.LastIndexOf(".") + 1);
                            string strMethodSummary = "";
                            string strMethodDescription = "";
                            string strMethodOperationID = "";
                            string strApiUrl = "";

                            // Only get, post, put, patch and delete are imported, and only when
                            // their checkbox is ticked. Other keys under a path, such as head or a
                            // shared parameters list, are skipped here.
                            string strJsonOperation = strPath;
                            //GET, POST, DELETE, PUT, PATCH, HEAD, OPTIONS or TRACE


                            if ((ckSwaggerMethodGet.Checked == true && strJsonOperation.Equals("get", StringComparison.OrdinalIgnoreCase))
                                || (ckSwaggerMethodPost.Checked == true && strJsonOperation.Equals("post", StringComparison.OrdinalIgnoreCase))
                                || (ckSwaggerMethodPut.Checked == true && strJsonOperation.Equals("put", StringComparison.OrdinalIgnoreCase))
                                || (ckSwaggerMethodPatch.Checked == true && strJsonOperation.Equals("patch", StringComparison.OrdinalIgnoreCase))
                                || (ckSwaggerMethodDelete.Checked == true && strJsonOperation.Equals("delete", StringComparison.OrdinalIgnoreCase))
                            )
                            {
                                try
                                {
                                    // Operation.Parent is the path's object, and indexing it by
                                    // the method name gives the operation object. A missing
                                    // summary casts to null and is normalised to an empty string.
                                    if (Operation.Parent[strPath] != null)
                                    {
                                        strMethodSummary = (string)Operation.Parent[strPath]["summary"];
                                    }
                                    if (strMethodSummary == null)
                                    {
                                        strMethodSummary = "";
                                    }

                                    if (Operation.Parent[strPath] != null)
                                    {
                                        strMethodDescription = (string)Operation.Parent[strPath]["description"];
                                    }
                                    if (strMethodDescription == null)
                                    {
                                        strMethodDescription = "";
                                    }

                                    // When an operation has only a description, that text becomes
                                    // the summary and the description is cleared. The text then
                                    // becomes the table's caption instead of its extended
                                    // description.
                                    if (strMethodSummary.Length == 0 && strMethodDescription.Length > 0)
                                    {
                                        strMethodSummary = strMethodDescription;
                                        strMethodDescription = "";
                                    }


                                    if (Operation.Parent[strPath] != null)
                                    {
                                        strMethodOperationID = (string)Operation.Parent[strPath]["operationId"];
                                    }

                                    // Without an operationId, the ID is built from the path, and
                                    // both the bracket and the dot form of the path are handled.
                                    // Example: "paths['/pet/{petId}'].get" becomes
                                    // "pet/{petId}.get", then "pet_{petId}.get", then
                                    // "pet_petId.get". The next line then turns it into
                                    // "pet_petId_get".
                                    if (strMethodOperationID == null || strMethodOperationID.Length == 0)
                                    {
                                        strMethodOperationID = Operation.Path.Replace("paths['/", "").Replace("']", "").Replace("paths./", "").Replace("/", "_").Replace("{", "").Replace("}", "");
                                    }


                                    // Dots are replaced so the ID can be used as a table code.
                                    strMethodOperationID = strMethodOperationID.Replace(".", "_");


                                    // The API URL comes from the parent path token. Example:
                                    // "paths['/pet/{petId}']" loses "paths['" and "']" and gives
                                    // "/pet/{petId}".
                                    strApiUrl = galrarix.Library.Strings.ReplaceFirst(galrarix.Library.Strings.ReplaceFirst(Operation.Parent.Path, "paths['", ""), "paths.", "").Replace("['", "").Replace("']", "");
                                }
                                catch
                                {
                                    // A failure while reading one operation skips only that
                                    // operation. The other operations of the same path are still
                                    // processed.
                                    Console.WriteLine("ERROR: " + Operation.Path);
                                    continue;
                                }





                                if (strMethodSummary.Length == 0)
                                {
                                    // Without any summary, a caption is produced from the words of
                                    // the operation ID, using the abbreviation list.
                                    strMethodSummary = galrarix.Library.Strings.TranformObjectNameIntoDescription(strMethodOperationID.Replace(".", " "), strAbbrevations);
                                }
                                else
                                {
                                    // The summary is flattened to one line. Line breaks become
                                    // spaces and runs of spaces are shortened by repeated
                                    // replacement.
                                    strMethodSummary = strMethodSummary
                                        .Replace("\n", " ")
                                        .Replace("\r", " ")
                                        .Replace("   ", " ")
                                        .Replace("  ", " ")
                                        .Replace("  ", " ")
                                        .Replace("  ", " ");
                                }





                                #region  "Filter by ClassName"

                                // This filter excludes. The first pattern that matches the
                                // unprefixed operation ID skips the operation. Empty entries, such
                                // as those from a trailing ';', are ignored.
                                if (strFilterClassName.Length > 0)
                                {

                                    string[] split = strFilterClassName.Split(new Char[] { ';' });
                                    bool fini = false;
                                    foreach (string s in split)
                                    {

                                        if (s.Trim().Length > 0
                                            && galrarix.Library.Data.SqlLike(s.Trim(), strMethodOperationID))
                                        {
                                            fini = true;
                                            break;
                                        }
                                    }

                                    if (fini == true)
                                    {
                                        continue;
                                    }
                                }
                                #endregion


                                #region  "Filter by Table"

                                // This filter includes. The operation is kept only if at least one
                                // non-empty pattern matches its ID. Both filters run before the
                                // module prefix is added, so patterns are written against raw IDs.
                                if (strFilterTables.Length > 0)
                                {



                                    string[] split = strFilterTables.Split(new Char[] { ';' });
                                    bool nomatch = true;
                                    foreach (string s in split)
                                    {

                                        if (s.Trim().Length > 0
                                            && galrarix.Library.Data.SqlLike(s.Trim(), strMethodOperationID))
                                        {
                                            nomatch = false;
                                            break;
                                        }
                                    }

                                    if (nomatch == true)
                                    {
                                        continue;
                                    }
                                }
                                #endregion





                                // The prefix is added after filtering, so both the duplicate check
                                // and the table code use the prefixed ID.
                                strMethodOperationID = _modulePrefixCode + strMethodOperationID;

                                // When two operations produce the same prefixed ID, only the first
                                // creates a table. Later ones are dropped without notice.
                                if (strTableKeys.Contains("[" + strMethodOperationID + "]") == false)
                                {
                                    strTableKeys = strTableKeys + "[" + strMethodOperationID + "]";


                                    // Every operation table starts in the View category.
                                    // ImportSqlMaxWidthCheck produces its SQL name from the code
                                    // and summary.
                                    galrarix.Schema.Table.Item tableItem = new galrarix.Schema.Table.Item(strMethodOperationID, strMethodSummary, galrarix.Schema.Table.Category.View, _tableList);
                                    tableItem.sql.orginal.name = ImportSqlMaxWidthCheck(strMethodOperationID, strMethodSummary);
                                    tableItem.sql.name = "[" + tableItem.sql.orginal.name + "]";
                                    // The schema is stored even when empty. The bracketed owner
                                    // prefix is added only when an owner exists, for example
                                    // "[api].[p_getPet]".
                                    tableItem.sql.orginal.schema = strTopTableSchemaOwner;
                                    if (strTopTableSchemaOwner.Length > 0)
                                    {
                                        tableItem.sql.name = "[" + strTopTableSchemaOwner + "]." + tableItem.sql.name;
                                        strMethodOperationID = galrarix.Library.Strings.CodeGroomForInvalidChars(strTopTableSchemaOwner) + "_" + strMethodOperationID;
                                    }

                                    // The URL and method tags are read back later in this method
                                    // to build the tree caption and its <METHOD> prefix.
                                    tableItem.comment = "<ApiUrl[" + strApiUrl + "]><ApiMethod[" + strJsonOperation + "]><ApiSyncMode[FULL]>";
                                    tableItem.descriptionExt.xntext = strMethodDescription;
                                    // GET tables stay views. Every other method gets <SQL.Ignor>,
                                    // the same tag that later passes strip from the key fields
                                    // they copy.
                                    if (strJsonOperation.Equals("get", StringComparison.OrdinalIgnoreCase))
                                    {
                                        tableItem.category = galrarix.Schema.Table.Category.View;

                                    }
                                    else if (strJsonOperation.Length > 0)
                                    {
                                        tableItem.comment = tableItem.comment + "<SQL.Ignor>";
                                    }

                                    // The root operation table sits at level 0 and is its own
                                    // root. Array tables created below take level + 1 and copy
                                    // this root tag.
                                    tableItem.comment = tableItem.comment + "<ApiTableLevel[0]><ApiRootID[" + tableItem.ID + "]><SQL.Sync.Schema><SQL.Sync.ExtProp>";
                                    _tableList.items.Add(tableItem);

                                    //add Operation params
                                    short iOrdinal = 0;
                                    // Each section has its own empty catch. A failure in
                                    // parameters still lets the request body and responses be
                                    // read, and the table stays in the list in any case.
                                    try
                                    {
                                        var parameters2 = Operation.Parent[strPath]["parameters"];
                                        if (parameters2 != null)
                                        {
                                            int iParam = 0;
                                            ImportSwaggerOpenApiFields(_tableList, tableItem, parameters2, strPath, "", "", "", json, strAbbrevations, ref iOrdinal, ref iParam);
                                        }
                                    }
                                    catch
                                    {
                                    }


                                    //add Operation request
                                    try
                                    {
                                        var requestBody = Operation.Parent[strPath]["requestBody"];
                                        if (requestBody != null)
                                        {
                                            int iParam = 0;
                                            ImportSwaggerOpenApiFields(_tableList, tableItem, requestBody, strPath, "", "", "", json, strAbbrevations, ref iOrdinal, ref iParam);
                                        }
                                    }
                                    catch
                                    {
                                    }



                                    //add response body fields

                                    try
                                    {
                                        var responses = Operation.Parent[strPath]["responses"];
                                        if (responses != null)
                                        {
                                            int iParam = 0;
                                            ImportSwaggerOpenApiFields(_tableList, tableItem, responses, strPath, "", "", "", json, strAbbrevations, ref iOrdinal, ref iParam);
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                }



                // Runs once, after all operation tables and their fields exist and before any
                // array splitting.
                ImportSwaggerOpenApiTableAdjustAllFieldsAreInArray();


                // From here on, strData and strData2 are reused as the out buffers for FindBlock.
                // FindBlock returns the whole tag in the first and its inner text in the second.
                string strData2 = "";
                strData = "";


                #region -- Array Handling

                // The loop reads Count on every pass. Array tables appended during the loop are
                // therefore visited too, which lets nested arrays be split again at the next
                // level.
                for (int iTable = 0; iTable < _tableList.items.Count; iTable++)
                {
                    galrarix.Schema.Table.Item tableItem = _tableList.items[iTable];

                    //primary key table for each

                    if (!tableItem.code.StartsWith("__sys"))
                    {
                        // The source table gets its row-id field before any of its fields are
                        // moved out.
                        ImportSwaggerOpenApiTableFieldSystemRowIdAdd(tableItem, false);

                        // Remembers the array path handled last. Following fields with the same
                        // path reuse the same child table. An untagged field whose code starts
                        // with that path plus _pathSep is treated as part of that array.
                        string fieldArrayParent = "";

                        galrarix.Schema.Table.Item tableArrayParent = null;

                        for (int iParam = 0; iParam <= tableItem.field.items.Count - 1; iParam++)
                        {

                            // Only ordinary data fields are candidates. System fields and joins
                            // stay where they are.
                            galrarix.Schema.Field.Item field = (galrarix.Schema.Field.Item)tableItem.field.items[iParam];
                            if (field.code.StartsWith("__sys") == false
                                && field.category == galrarix.Schema.Field.Category.Field)
                            {
                                string strArray = "";
                                // For a tagged field, strData receives the whole <ApiArray[..]>
                                // tag, used later to strip it from the clone. strArray receives
                                // the array path inside it.
                                if (field.comment.Contains("<ApiArray["))
                                {
                                    //<ApiArray[Links.Self]><ApiParentID[1]><SQL.Sync.Schema>
                                    galrarix.Library.Strings.FindBlock("<ApiArray[", "]>",
                                        ref field.comment, out strData, out strArray);
                                }
                                else
                                {
                                    // Until an array has been seen, fieldArrayParent is empty.
                                    // Only a code that begins with the separator itself would then
                                    // match, and every other untagged field is left in place.
                                    if (field.code.StartsWith(fieldArrayParent + _pathSep))
                                    {
                                        strArray = fieldArrayParent;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }



                                string strArray0 = strArray;
                                string strArray1 = strArray;
                                string strArray2 = strArray;
                                string strArray3 = strArray;


                                // strArray3 is the last segment of the array path. It later
                                // decides the child table's JSON path.
                                if (strArray3.Contains(_pathSep))
                                {
                                    strArray3 = galrarix.Library.Strings.MidZ(strArray3, strArray3.LastIndexOf(_pathSep) + 1);
                                }

                                // When the field code holds more than one separator, strArray1 is
                                // the array path after its first separator and strArray0 is its
                                // head up to that separator. Otherwise strArray0 is the whole path
                                // plus the separator, and strArray1 stays the whole path.
                                if (field.code.Length - field.code.Replace(_pathSep, "").Length > 1)
                                {
                                    strArray1 = galrarix.Library.Strings.MidZ(strArray1, strArray1.IndexOf(_pathSep) + 1);
                                    strArray0 = galrarix.Library.Strings.MidZ(strArray, 0, strArray.IndexOf(_pathSep) + 1);
                                }
                                else
                                {
                                    strArray0 = strArray + _pathSep;
                                }


                                strArray2 = galrarix.Library.Strings.ReplaceFirst(strArray, strArray0, "");
                                if (strArray2.Contains(_pathSep))
                                {
                                    strArray2 = galrarix.Library.Strings.MidZ(strArray2, 0, strArray2.IndexOf(_pathSep));
                                }





                                // The clone is what moves to the child table. Its comment loses
                                // the array tag, and its code loses the leading strArray0 part.
                                galrarix.Schema.Field.Item fieldArray = field.Clone(true);
                                fieldArray.comment = field.comment.Replace(strData, "");

                                fieldArray.code = galrarix.Library.Strings.ReplaceFirst(fieldArray.code, strArray0, "");

                                // A child table is looked up or created only when the array path
                                // differs from the previous field's. Consecutive fields of the
                                // same array go straight to the table already held in
                                // tableArrayParent.
                                if (fieldArrayParent.Equals(strArray) == false)
                                {
                                    fieldArrayParent = strArray;

                                    //get new table object
                                    string tableCode = tableItem.code + "_" + strArray.Replace(_pathSep, "_");
                                    // If the source code already ends with this array suffix, the
                                    // source's own code is used. The lookup below then finds the
                                    // source table instead of creating a doubled name.
                                    if (tableItem.code.EndsWith("_" + strArray.Replace(_pathSep, "_")) == true)
                                    {
                                        tableCode = tableItem.code;
                                    }
                                    else
                                    {
                                        // Punctuation is turned into underscores or removed, and
                                        // one pass folds "__" into "_". Example:
                                        // "p_getPet_links.self" becomes "p_getPet_links_self".
                                        tableCode = galrarix.Library.Strings.CodeGroomForInvalidChars(tableCode.Replace(".", "_").Replace(" ", "_").Replace("/", "_").Replace("\"", "").Replace("'", "").Replace("[", "").Replace("]", "").Replace("{", "").Replace("}", "").Replace("__", "_"));
                                    }




                                    // The child's caption is the source caption followed by the
                                    // array path in words. Example: "Get pet - Tags".
                                    string tableDescription = tableItem.description.xntext + " - " + galrarix.Library.Strings.TranformObjectNameIntoDescription(strArray.Replace(_pathSep, " - ").Replace(".", " ").Replace("_", " "), strAbbrevations);

                                    // The <ApiSimpleArray> tag changes three things below: the
                                    // root ID source, the JSON path, and an "_ArrayList" suffix on
                                    // the SQL name.
                                    bool isSimpleArray = fieldArray.comment.Contains("<ApiSimpleArray>");


                                    // If a table with this code exists and already has this field,
                                    // the field is skipped and stays in the source table.
                                    // fieldArrayParent has already been updated, so following
                                    // fields use that existing table.
                                    if (_tableList.FindCode(tableCode, out tableArrayParent) == true)
                                    {
                                        if (tableArrayParent.field.FindCode(fieldArray.code) == true)
                                        {
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        //add table
                                        tableArrayParent = new galrarix.Schema.Table.Item(tableCode, tableDescription, tableItem.category, _tableList);

                                        //find link table

                                        galrarix.Schema.Table.Item tableLink = null;

                                        //first "_." - "." cannot be used as backtick "`" replaces it when querying SQL
                                        string linkTableCode = "_" + strArray1;
                                        if (strArray1.Contains(_pathSep))
                                        {
                                            //second try "_." 
                                            linkTableCode = "_" + galrarix.Library.Strings.MidZ(strArray1, strArray1.LastIndexOf(_pathSep) + 1);
                                        }

                                        string linkTableCode2 = galrarix.Library.Strings.ReplaceLast(tableCode, linkTableCode, "");
                                        if (_tableList.FindCode(linkTableCode2, out tableLink) == false)
                                        {
                                            //chop off end of table name find matching parent
                                            string strCodeTrim = tableCode;
                                            // If that guess is not in the list, the code is cut
                                            // back at its last "_" up to ten times. The first
                                            // existing code found is the link. Example:
                                            // "p_get_pet_tags_items" tries "p_get_pet_tags", then
                                            // "p_get_pet", and so on.
                                            for (int iTrim = 0; iTrim < 10; iTrim++)
                                            {
                                                if (strCodeTrim.Contains("_") == false)
                                                {
                                                    break;
                                                }

                                                strCodeTrim = galrarix.Library.Strings.MidZ(strCodeTrim, 0, strCodeTrim.LastIndexOf("_"));

                                                if (_tableList.FindCode(strCodeTrim, out tableLink) == true)
                                                {
                                                    linkTableCode2 = strCodeTrim;
                                                    break;
                                                }

                                            }



                                            // If no ancestor code matches, the child links to the
                                            // table its fields came from.
                                            if (tableLink == null)
                                            {
                                                tableLink = tableItem;
                                            }

                                        }


                                        // When the product already has a table with the link's
                                        // code, that table is linked instead. The parent ID and
                                        // the join then point at the existing product table.
                                        if (_productItem != null)
                                        {
                                            galrarix.Schema.Table.Item tableInProduct;
                                            if (_productItem.table.FindCode(tableLink.code, out tableInProduct) == true)
                                            {
                                                tableLink = tableInProduct;
                                            }


                                        }



                                        // These tags record the array path relative to its parent
                                        // and the ID of the linked table.
                                        tableArrayParent.comment = tableArrayParent.comment + "<ApiArray[" + strArray1 + "]>" + "<ApiParentID[" + tableLink.ID + "]>" + "<SQL.Sync.Schema>";

                                        tableArrayParent.comment += "<SQL.Sync.Schema>";

                                        // The child's level is the link's level plus one, so
                                        // children of a root are level 1. When the level is at
                                        // least one, the full array path is used for the JSON path
                                        // instead of its last segment. If the link has no level
                                        // tag, none is written.
                                        if (galrarix.Library.Strings.FindBlock("<ApiTableLevel[", "]>",
                                            ref tableLink.comment, out strData, out strData2))
                                        {
                                            int inc = 1;
                                            int iTableLevel = galrarix.Library.Data.ValInt(strData2) + inc;

                                            if (iTableLevel >= 1)
                                            {
                                                strArray3 = strArray;
                                            }

                                            tableArrayParent.comment += "<ApiTableLevel[" + iTableLevel + "]>";
                                        }
                                        //<ApiRootID[45]>
                                        if (isSimpleArray)
                                        {
                                            tableArrayParent.comment += "<ApiRootID[" + tableLink.ID + "]>";
                                        }
                                        else if (galrarix.Library.Strings.FindBlock("<ApiRootID[", "]>",
                                            ref tableItem.comment, out strData, out strData2))
                                        {
                                            tableArrayParent.comment += strData;
                                        }
                                        else
                                        {
                                            tableArrayParent.comment += "<ApiRootID[" + tableItem.ID + "]>";
                                        }



                                        // For simple arrays whose chosen path contains a dot, only
                                        // the text after the last dot is used. Either way, the
                                        // path is formatted by JSONPathForSqlGroom with a "$."
                                        // prefix.
                                        if (isSimpleArray && strArray3.Contains("."))
                                        {
                                            string jsonPath4 = galrarix.Library.Strings.MidZ(strArray3, (strArray3.LastIndexOf(".") + 1));
                                            tableArrayParent.comment = tableArrayParent.comment + "<ApiJsonPath[" + galrarix.Library.Strings.JSONPathForSqlGroom(jsonPath4, _pathSep, "$.") + "]>";
                                        }
                                        else
                                        {
                                            tableArrayParent.comment = tableArrayParent.comment + "<ApiJsonPath[" + galrarix.Library.Strings.JSONPathForSqlGroom(strArray3, _pathSep, "$.") + "]>";
                                        }


                                        // Children of view tables are marked with <SQL.Ignor> like
                                        // their source.
                                        if (tableItem.category == galrarix.Schema.Table.Category.View)
                                        {
                                            tableArrayParent.comment += "<SQL.Ignor>";
                                        }





                                        tableArrayParent.sql.orginal.schema = tableItem.sql.orginal.schema;


                                        // The SQL name uses the code with separators turned into
                                        // "_". Simple arrays add "_ArrayList", and the same
                                        // character cleanup as the code is applied.
                                        string strTableOID = tableCode.Replace(_pathSep, "_");
                                        if (isSimpleArray)
                                        {
                                            strTableOID += "_ArrayList";
                                        }

                                        tableArrayParent.sql.orginal.name = ImportSqlMaxWidthCheck(strTableOID, tableDescription);
                                        tableArrayParent.sql.orginal.name = tableArrayParent.sql.orginal.name.Replace(".", "_").Replace(" ", "_").Replace("/", "_").Replace("\"", "").Replace("'", "").Replace("[", "").Replace("]", "").Replace("{", "").Replace("}", "").Replace("__", "_");

                                        tableArrayParent.sql.name = "[" + tableArrayParent.sql.orginal.name + "]";
                                        if (strTopTableSchemaOwner.Length > 0)
                                        {
                                            tableArrayParent.sql.name = "[" + strTopTableSchemaOwner + "]." + tableArrayParent.sql.name;
                                        }

                                        // The row id and the reference to the link table are added
                                        // by these helpers before the table joins the list.
                                        ImportSwaggerOpenApiTableFieldSystemRowIdAdd(tableArrayParent, false);
                                        ImportSwaggerOpenApiTableArrayParentFieldRefAdd(tableLink, tableArrayParent);

                                        tableArrayParent.comment += "<SQL.Sync.ExtProp>";

                                        //add table
                                        _tableList.items.Add(tableArrayParent);

                                        galrarix.Schema.Field.Item fieldRef = null;
                                        string fields = "";

                                        // Each __path_ field of the source is copied into the
                                        // child as a __primary_ key column. The copy is never a
                                        // mandatory filter, is 100 wide when it is a Char column
                                        // with no length, and loses <SQL.Ignor>. The first copy
                                        // keeps a composite non-unique index over all copies, for
                                        // example "[__primary_petId],[__primary_storeId]".
                                        foreach (galrarix.Schema.Field.Item field2 in tableItem.field.items)
                                        {

                                            if (field2.code.StartsWith("__path_"))
                                            {
                                                galrarix.Schema.Field.Item field3 = field2.Clone(true);
                                                //<PrimaryKey[__path_personId]><PrimaryKey>
                                                field3.code = galrarix.Library.Strings.ReplaceFirst(field3.code, "__path_", "__primary_");
                                                field3.sql.orginal.name = ImportSqlMaxWidthCheck(field3.code.Replace(_pathSep, "_"), field3.description.xntext);
                                                field3.sql.name = "[" + field3.sql.orginal.name + "]";
                                                field3.behaviour.filter.mandatory = galrarix.Schema.Field.FilterMandatory.Never;


                                                if (field3.sql.length == 0 && field3.sql.dataType == galrarix.Schema.Field.SqlDataType.Char)
                                                {
                                                    field3.sql.length = 100;
                                                }

                                                field3.comment = field3.comment.Replace("<SQL.Ignor>", "");

                                                if (fieldRef == null)
                                                {
                                                    fieldRef = field3;
                                                }

                                                if (fields.Length > 0)
                                                {
                                                    fields += ",";
                                                }
                                                fields += field3.sql.name;

                                                tableArrayParent.field.Add(field3);
                                            }

                                        }



                                        // For simple arrays, every __sysRowID_N column except the
                                        // highest N is marked unique. Example: with __sysRowID_0,
                                        // _1 and _2, columns 0 and 1 become unique and 2 does not.
                                        if (isSimpleArray)
                                        {
                                            //get max key number
                                            int inum = 0;
                                            foreach (galrarix.Schema.Field.Item field2 in tableArrayParent.field.items)
                                            {
                                                if (field2.code.StartsWith("__sysRowID_"))
                                                {
                                                    int i = galrarix.Library.Data.ValInt(field2.code.Replace("__sysRowID_", ""));

                                                    if (i > inum) { inum = i; }
                                                }
                                            }

                                            if (inum > 0)
                                            {
                                                foreach (galrarix.Schema.Field.Item field2 in tableArrayParent.field.items)
                                                {
                                                    if (field2.code.StartsWith("__sysRowID_"))
                                                    {
                                                        int i = galrarix.Library.Data.ValInt(field2.code.Replace("__sysRowID_", ""));

                                                        if (i < inum)
                                                        {
                                                            field2.sql.isUnique = true;
                                                        }

                                                    }
                                                }
                                            }
                                        }

                                        if (fieldRef != null)
                                        {
                                            fieldRef.comment = fieldRef.comment + "<SQL.Index.NotUnique[" + fields + "]>";
                                        }



                                        //set join
                                        galrarix.Schema.Field.Item fieldParent = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Join, "", "", "", galrarix.Schema.Field.CalDataType.Integer, galrarix.Schema.Field.SqlDataType.Integer);
                                        galrarix.Schema.Field.Item fieldChild = new galrarix.Schema.Field.Item(galrarix.Schema.Field.Category.Join, "", "", "", galrarix.Schema.Field.CalDataType.Integer, galrarix.Schema.Field.SqlDataType.Integer);

                                        foreach (galrarix.Schema.Field.Item field2 in tableArrayParent.field.items)
                                        {
                                            if (field2.code.StartsWith("__sysRowID_"))
                                            {
                                                // Each __sysRowID_N with N of at least 1 adds a
                                                // comparison on column N-1. Example: a child with
                                                // __sysRowID_0 and __sysRowID_1 joins on
                                                // "{_Join.Alias}.[__sysRowID_0] =
                                                // {_Table.Alias}.[__sysRowID_0]". With only
                                                // __sysRowID_0, no join is added.
                                                int iRowID = galrarix.Library.Data.ValInt(field2.code.Replace("__sysRowID_", ""));


                                                if (iRowID - 1 >= 0)
                                                {
                                                    if (fieldParent.sql.join.Length > 0)
                                                    {
                                                        fieldParent.sql.join += " AND ";
                                                        fieldChild.sql.join += " AND ";
                                                    }

                                                    string strRowIdColumn = "[" + "__sysRowID_" + (iRowID - 1) + "]";
                                                    fieldParent.sql.join += "{_Join.Alias}." + strRowIdColumn + " = {_Table.Alias}." + strRowIdColumn;
                                                    fieldChild.sql.join += "{_Join.Alias}." + strRowIdColumn + " = {_Table.Alias}." + strRowIdColumn;
                                                }
                                            }
                                        }

                                        if (fieldParent.sql.join.Length > 0)
                                        {
                                            fieldParent.code = "Parent";
                                            string strInstanceJoin = "";
                                            // When system objects are created, rows must also
                                            // belong to the same __sysInstance, so that comparison
                                            // comes first in the ON clause.
                                            if (isApiSystemObjectsCreate)
                                            {
                                                strInstanceJoin = "{_Join.Alias}.[__sysInstance] = {_Table.Alias}.[__sysInstance] AND ";
                                            }
                                            fieldParent.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON " + strInstanceJoin + fieldParent.sql.join;
                                            fieldParent.description.xntext = "{_Join.Table.Description}";
                                            fieldParent.behaviour.allowWriteBack = false;
                                            fieldParent.linkID = tableLink.ID;
                                            // Join fields get fixed ordinals 1001 and 1002, apart
                                            // from the imported field ordinals. They are read-only
                                            // and take their caption from the joined table.
                                            fieldParent.sql.orginal.ordinal = 1001;
                                            tableArrayParent.field.Add(fieldParent);
                                        }


                                        if (fieldChild.sql.join.Length > 0)
                                        {
                                            fieldChild.code = "Child";
                                            string strInstanceJoin = "";
                                            if (isApiSystemObjectsCreate)
                                            {
                                                strInstanceJoin = "{_Join.Alias}.[__sysInstance] = {_Table.Alias}.[__sysInstance] AND ";
                                            }
                                            fieldChild.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON " + strInstanceJoin + fieldChild.sql.join;
                                            fieldChild.description.xntext = "{_Join.Table.Description}";
                                            fieldChild.behaviour.allowWriteBack = false;
                                            fieldChild.linkID = tableArrayParent.ID;
                                            fieldChild.sql.orginal.ordinal = 1002;
                                            tableLink.field.Add(fieldChild);
                                        }
                                    }
                                }


                                #region "desc rebuild"

                                // The caption inherited from the source is cut after its first " -
                                // ". Example: "Get pet - Tags - Name" becomes "Tags - Name".
                                if (fieldArray.description.xntext.Contains(" - "))
                                {
                                    fieldArray.description.xntext = galrarix.Library.Strings.MidZ(fieldArray.description.xntext,
                                        fieldArray.description.xntext.IndexOf(" - " + "")
                                        + (" - " + "").Length).Trim();



                                    // If " - " still appears, a tagged field keeps only the text
                                    // after the last one, so "Tags - Name" becomes "Name".
                                    if (fieldArray.description.xntext.Contains(" - "))
                                    {
                                        if (field.comment.Contains("<ApiArray["))
                                        {
                                            //parent had similar description remove
                                            fieldArray.description.xntext = galrarix.Library.Strings.MidZ(fieldArray.description.xntext,
                                                fieldArray.description.xntext.LastIndexOf(" - " + "")
                                                + (" - " + "").Length).Trim();

                                        }
                                        else
                                        {
                                            //only remove if similar, otherwise it may be desc for the field
                                            if (galrarix.Library.Strings.ReplaceLast(fieldArray.description.xntext, " - " + "", "_!_").Contains(" - " + ""))
                                            {
                                                fieldArray.description.xntext = galrarix.Library.Strings.ReplaceLast(fieldArray.description.xntext, " - " + "", "_!_");
                                                fieldArray.description.xntext = galrarix.Library.Strings.MidZ(fieldArray.description.xntext,
                                                    fieldArray.description.xntext.LastIndexOf(" - " + "")
                                                    + (" - " + "").Length).Trim().Replace("_!_", " - ");
                                            }

                                        }
                                    }
                                }

                                #endregion




                                //__path_campaignId
                                if (fieldArray.code.Contains(_pathSep) && fieldArray.code.Length - fieldArray.code.Replace(_pathSep, "").Length > 1)
                                {
                                    // The relative array prefix is removed from the code, and the
                                    // SQL name is rebuilt from what remains.
                                    fieldArray.code = galrarix.Library.Strings.ReplaceFirst(fieldArray.code, strArray1 + _pathSep, "");



                                    fieldArray.sql.orginal.name = ImportSqlMaxWidthCheck(fieldArray.code.Replace(_pathSep, "_"), fieldArray.description.xntext);
                                    fieldArray.sql.orginal.name = fieldArray.sql.orginal.name.Replace(".", "_").Replace(" ", "_").Replace("/", "_").Replace("\"", "").Replace("'", "").Replace("[", "").Replace("]", "").Replace("{", "").Replace("}", "").Replace("__", "_");

                                    fieldArray.sql.name = "[" + fieldArray.sql.orginal.name + "]";


                                    if (galrarix.Library.Strings.FindBlock("<ApiParentID[", "]>", ref fieldArray.comment, out strData, out strData2))
                                    {
                                        fieldArray.comment = fieldArray.comment.Replace(strData, "");
                                    }
                                    fieldArray.comment = fieldArray.comment + "<ApiArray[" + strArray1 + "]>" + "<SQL.Sync.Schema>";

                                }
                                else
                                {
                                    fieldArray.code = galrarix.Library.Strings.ReplaceFirst(fieldArray.code, strArray1 + _pathSep, "");
                                    fieldArray.sql.orginal.name = ImportSqlMaxWidthCheck(fieldArray.code.Replace(_pathSep, "_"), fieldArray.description.xntext);
                                    fieldArray.sql.orginal.name = fieldArray.sql.orginal.name.Replace(".", "_").Replace(" ", "_").Replace("/", "_").Replace("\"", "").Replace("'", "").Replace("[", "").Replace("]", "").Replace("{", "").Replace("}", "").Replace("__", "_");

                                    fieldArray.sql.name = "[" + fieldArray.sql.orginal.name + "]";
                                }



                                // The field moves only if the child lacks that code; otherwise the
                                // original stays in the source table. After the removal, iParam is
                                // stepped back so the field that slid into this index is not
                                // skipped.
                                if (tableArrayParent.field.FindCode(fieldArray.code) == false)
                                {
                                    // The moved field keeps the ordinal of the original, so its
                                    // position from the import is preserved.
                                    fieldArray.sql.orginal.ordinal = field.sql.orginal.ordinal;

                                    if (galrarix.Library.Strings.FindBlock("<ApiJsonPath[", "]>",
                                           ref fieldArray.comment, out strData, out strData2))
                                    {
                                        fieldArray.comment = fieldArray.comment.Replace(strData, "");
                                    }
                                    // The JSON path tag is rebuilt from the field's new code,
                                    // relative to the child table.
                                    fieldArray.comment = fieldArray.comment + "<ApiJsonPath[" + galrarix.Library.Strings.JSONPathForSqlGroom(fieldArray.code, _pathSep, "$.") + "]>";


                                    tableArrayParent.field.Add(fieldArray);
                                    tableItem.field.items.Remove(field);

                                    iParam -= 1;
                                }
                            }
                        }
                    }
                }

                #endregion




                #region -- Views Handling

                // Only non-view, non-system tables get primary-key copies, sync filters and
                // composite indexes here.
                foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                {
                    //build views on fields after abstracting data to tables

                    if (tableItem.category != galrarix.Schema.Table.Category.View
                        && !tableItem.code.StartsWith("__sys"))
                    {
                        galrarix.Schema.Field.Item tableItemField = null;
                        int pathCount = 0;
                        string filterFields = "";
                        string filterValues = "";

                        for (int iParam = 0; iParam <= tableItem.field.items.Count - 1; iParam++)
                        {

                            galrarix.Schema.Field.Item field = (galrarix.Schema.Field.Item)tableItem.field.items[iParam];

                            // Each __path_ field gets a __primary_ copy, which is inserted at the
                            // item currently at index pathCount - 1.
                            if (field.code.StartsWith("__path_") == true)
                            {
                                pathCount += 1;


                                galrarix.Schema.Field.Item field3 = field.Clone(true);

                                if (tableItemField == null)
                                {
                                    tableItemField = field3;
                                }


                                // Every "__path_" in the code is replaced, not just the leading
                                // one.
                                field3.code = field3.code.Replace("__path_", "__primary_");

                                field3.sql.orginal.name = ImportSqlMaxWidthCheck(field3.code.Replace(_pathSep, "_"), field3.description.xntext);
                                field3.sql.name = "[" + field3.sql.orginal.name + "]";
                                field3.behaviour.filter.mandatory = galrarix.Schema.Field.FilterMandatory.Never;


                                if (filterValues.Length > 0) { filterValues += ", "; }
                                // Builds a JSON fragment with one null entry per path parameter.
                                // Example: two parameters give "petId": null, "storeId": null,
                                // which is stored as <ApiSyncFilters[{ "petId": null, "storeId":
                                // null }]>.
                                filterValues += "\"" + field3.code.Replace("__primary_", "") + "\": null";


                                if (field3.sql.length == 0 && field3.sql.dataType == galrarix.Schema.Field.SqlDataType.Char)
                                {
                                    field3.sql.length = 100;
                                }

                                // A copy with no index tag that is not unique gets a plain
                                // non-unique index tag. The tag is removed again below once
                                // composite indexes are set.
                                if (field3.comment.Contains("<SQL.Index") == false
                                    && field3.isUnique == false)
                                {
                                    field3.comment = field3.comment + "<SQL.Index.NotUnique>";
                                }


                                field3.comment = field3.comment.Replace("<SQL.Ignor>", "");


                                // The list has grown by one here, and the iParam += 1 below
                                // advances the index past the slot that moved because of the
                                // insert.
                                tableItem.field.Insert(tableItem.field.items[pathCount - 1].ID, field3, false);

                                if (filterFields.Length > 0)
                                {
                                    filterFields += ",";
                                }
                                filterFields += field3.sql.name;




                                iParam += 1;

                            }



                        }

                        // When key copies exist, the __primary_ fields lose their plain index tag.
                        // Every other field with a plain tag gets a composite index led by the key
                        // columns, for example "[__primary_petId],[status]".
                        if (filterFields.Length > 0)
                        {

                            tableItem.comment = tableItem.comment + "<ApiSyncFilters[{ " + filterValues + " }]>";

                            foreach (galrarix.Schema.Field.Item field in tableItem.field.items)
                            {
                                if (field.code.StartsWith("__primary_"))
                                {
                                    field.comment = field.comment.Replace("<SQL.Index.NotUnique>", "");
                                }
                                else if (field.comment.Contains("<SQL.Index.NotUnique>"))
                                {
                                    field.comment = field.comment.Replace("<SQL.Index.NotUnique>", "");
                                    field.comment = field.comment + "<SQL.Index.NotUnique[" + filterFields + "," + galrarix.Library.Strings.RemoveComments(field.sql.name) + "]>";
                                }
                            }
                        }

                    }
                }






                // After all fields are placed, each table's fields are sorted and its indexes are
                // set automatically.
                foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                {
                    tableItem.field.items.Sort();
                    ImportTableFieldsIndexAutoSet(tableItem);
                }


                //super field
                if (strSuperFieldSet.Length > 0)
                {
                    // A non-view, non-system table with a __path_ field for the super-field name
                    // gets a clone under that exact name. The clone is placed at the item
                    // currently at index 0, and it is tagged <ApiSuperField> and non-unique
                    // indexed.
                    foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                    {
                        galrarix.Schema.Field.Item fieldPrimaryPath;
                        if (tableItem.category != galrarix.Schema.Table.Category.View
                            && !tableItem.code.StartsWith("__sys")
                            && tableItem.field.FindCode("__path_" + strSuperFieldSet, out fieldPrimaryPath) == true)
                        {
                            galrarix.Schema.Field.Item fieldIDnew = fieldPrimaryPath.Clone(true);
                            fieldIDnew.code = strSuperFieldSet;
                            fieldIDnew.sql.name = "[" + strSuperFieldSet + "]";
                            fieldIDnew.sql.orginal.name = strSuperFieldSet;

                            fieldIDnew.behaviour.filter.mandatory = galrarix.Schema.Field.FilterMandatory.Never;


                            if (fieldIDnew.sql.length == 0 && fieldIDnew.sql.dataType == galrarix.Schema.Field.SqlDataType.Char)
                            {
                                fieldIDnew.sql.length = 100;
                            }


                            if (fieldIDnew.comment.Contains("<SQL.Index") == false)
                            {
                                fieldIDnew.comment += "<SQL.Index.NotUnique>";
                            }

                            fieldIDnew.comment += "<ApiSuperField>";
                            fieldIDnew.comment = fieldIDnew.comment.Replace("<SQL.Ignor>", "");

                            tableItem.field.Insert(tableItem.field.items[0].ID, fieldIDnew, false);

                            // Each other field with a plain non-unique tag turns it into a
                            // composite index led by the super field. The super field then drops
                            // its own plain tag. It keeps the tag only when no other field has
                            // one.
                            foreach (galrarix.Schema.Field.Item field in tableItem.field.items)
                            {
                                if (field.comment.Contains("<SQL.Index.NotUnique>")
                                    && !field.code.Equals(fieldIDnew.code))
                                {
                                    fieldIDnew.comment = fieldIDnew.comment.Replace("<SQL.Index.NotUnique>", "");

                                    field.comment = field.comment.Replace("<SQL.Index.NotUnique>", "");
                                    field.comment = field.comment + "<SQL.Index.NotUnique[" + fieldIDnew.sql.name + "," + galrarix.Library.Strings.RemoveComments(field.sql.name) + "]>";
                                }
                            }
                        }
                    }
                }

                #endregion



                #region -- Super key

                // Only top-level tables without an <ApiArray[..]> tag get these tags, and system
                // tables are skipped.
                foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                {
                    //non-primary key views after initial simple upgrades

                    if (!tableItem.code.StartsWith("__sys")
                        && tableItem.comment.Contains("<ApiArray[") == false)
                    {

                        int pathCount = 0;
                        int primaryCount = 0;
                        for (int iParam = 0; iParam <= tableItem.field.items.Count - 1; iParam++)
                        {

                            galrarix.Schema.Field.Item field = (galrarix.Schema.Field.Item)tableItem.field.items[iParam];
                            // pathCount counts __path_ fields, and it is written even when it is
                            // zero. A __path_ or __body_ code containing the super-field name
                            // anywhere sets <ApiPathSuper>. The match is a case-sensitive
                            // substring test, so "petId" also matches "__body_petIdList".
                            if (field.code.StartsWith("__path_"))
                            {
                                pathCount += 1;
                                if (strSuperFieldSet.Length > 0
                                    && field.code.Contains(strSuperFieldSet) == true)
                                {
                                    primaryCount += 1;
                                }
                            }

                            if (field.code.StartsWith("__body_") == true)
                            {
                                if (strSuperFieldSet.Length > 0
                                    && field.code.Contains(strSuperFieldSet) == true)
                                {
                                    primaryCount += 1;
                                }
                            }
                        }

                        tableItem.comment += "<ApiPathLevel[" + pathCount + "]>";
                        if (primaryCount > 0)
                        {
                            tableItem.comment += "<ApiPathSuper>";
                        }

                    }
                }

                #endregion

                #region "Show Where on Static Tables"

                // The global where placeholder is applied only when the product's startup events
                // include an enabled InstanceWhere module. Any exception while checking this is
                // ignored, and the import goes on without it.
                try
                {
                    galrarix.Schema.Process.Item processEvent;
                    if (_productItem.processEvents.onStartUp.module.FindCode("InstanceWhere", out processEvent)
                        && processEvent.enabled == true)
                    {
                        foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                        {
                            if (!tableItem.code.StartsWith("__sys"))
                            {
                                tableItem.sql.whereGlobal = "{=InstanceWhere}";
                            }
                        }
                    }
                }
                catch { }

                #endregion






                // Merge is only requested when the checkbox is both ticked and enabled.
                bool isMerge = ckMerge.Checked && ckMerge.Enabled;
                import.CompareForDuplicates(_productItem.table, _tableList, isMerge);






                // The product's default schema replaces the {_Product.Schema} placeholder in tree
                // captions.
                string code = _productItem.AttributeGet("SchemaDefault", "");




                // Tables are sorted before display. A new owner folder is started whenever a
                // table's schema differs from the previous table's, so grouping depends on this
                // order.
                _tableList.items.Sort();






                tvImportObjects.BeginUpdate();
                foreach (galrarix.Schema.Table.Item tableItem in _tableList.items)
                {

                    string strOwner = tableItem.sql.orginal.schema;
                    // Tables without a schema appear under an "Import" folder.
                    if (strOwner.Trim().Length == 0) { strOwner = "Import"; }
                    if (strTableAlias.Length == 0 || strOwner.Equals(strTableAlias) == false)
                    {
                        nd = tvImportObjects.Nodes.Add(strOwner);
                        galrarix.Windows.Library.TreeView.NodeIconSet(nd, "FolderClosed");



                        nd.Checked = true;
                    }


                    // The caption reads "[sql name]  /  code  /  description [field count]", with
                    // the URL appended when an <ApiUrl[..]> tag is present.
                    string strCaption = tableItem.sql.name + "  /  " + tableItem.code + "  /  " + tableItem.description.xntext + " [" + tableItem.field.items.Count + "]";
                    if (strCaption.Contains("{_Product.Schema}"))
                    {
                        strCaption = strCaption.Replace("{_Product.Schema}", code);
                    }


                    if (galrarix.Library.Strings.FindBlock("<ApiUrl[", "]>",
                            ref tableItem.comment, out strData, out strData2))
                    {
                        strCaption += " URL: " + strData2;
                    }


                    if (nd == null)
                    {
                        child = tvImportObjects.Nodes.Add(strCaption);
                    }
                    else
                    {
                        child = nd.Nodes.Add(strCaption);
                    }

                    string strImage = "Table";
                    if (tableItem.category == galrarix.Schema.Table.Category.View)
                    {
                        strImage = "View";
                    }

                    // Array tables get the TableRow icon and a prefix such as "<ARRAY1> " from
                    // their level tag. "<ARRAY?> " is used when the tag text exists but cannot be
                    // read.
                    if (tableItem.comment.Contains("<ApiArray["))
                    {
                        strImage = "TableRow";


                        if (tableItem.comment.Contains("<ApiTableLevel["))
                        {
                            if (galrarix.Library.Strings.FindBlock("<ApiTableLevel[", "]>",
                                        ref tableItem.comment, out strData, out strData2))
                            {
                                child.Text = "<ARRAY" + strData2 + "> " + child.Text;
                            }
                            else
                            {
                                child.Text = "<ARRAY?> " + child.Text;
                            }
                        }
                        else
                        {
                            child.Text = "<ARRAY> " + child.Text;
                        }



                    }



                    // The method tag adds an upper-case prefix such as "<GET> ", placed before any
                    // array prefix.
                    if (tableItem.comment.Contains("<ApiMethod["))
                    {
                        if (galrarix.Library.Strings.FindBlock("<ApiMethod[", "]>",
                                    ref tableItem.comment, out strData, out strData2))
                        {
                            child.Text = "<" + strData2.ToUpper() + "> " + child.Text;
                        }
                    }




                    galrarix.Windows.Library.TreeView.NodeIconSet(child, strImage);


                    // Tables marked NotDisplayed are shown unticked in red, while all others start
                    // ticked.
                    if (tableItem.processStatus == Schema.ProcessStatus.NotDisplayed)
                    {
                        child.Checked = false;
                        child.ForeColor = Color.Red;
                    }
                    else
                    {
                        child.Checked = true;
                    }


                    // The node's Tag carries the table item, and SchemaFieldsDisplay adds its
                    // field nodes below it.
                    child.Tag = tableItem;
                    SchemaFieldsDisplay(child, tableItem, _includeJoins);



                    strTableAlias = strOwner;
                }


                lbStatus.Visible = false;
                tvImportObjects.EndUpdate();
                // OK is enabled only when the preview contains at least one node.
                btOK.Enabled = tvImportObjects.Nodes.Count > 0;
                tvImportObjects.Visible = true;

                try
                {
                    // With an empty tree this index throws, and the empty catch ignores it.
                    tvImportObjects.Nodes[0].Expand();

                }
                catch { }
                Application.DoEvents();
                this.Cursor = Cursors.Default;


            }
            catch (Exception ex)
            {
                // The tree may still be in BeginUpdate from the display loop, so EndUpdate is
                // called before the error is logged with this type and method name.
                lbStatus.Visible = false;
                tvImportObjects.EndUpdate();
                this.Cursor = Cursors.Default;
                Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message);
                return;
            }
            finally
            {
                this.Cursor = Cursors.Default;

                // The finally block clears _displayMode on every exit.
                _displayMode = false;
            }


        }
    }
}
