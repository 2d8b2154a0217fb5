/*
 * Menu actions of the studio's Process class that work on the loaded product model in
 * _productItem: importing field descriptions or comments from pasted CSV, creating virtual tables,
 * detecting table joins, launching the foundry, building a Publisher report pack file and opening
 * a second model for comparison. Most actions return early when no product is loaded, while
 * TableCreateVirtual first tries ProductNew and ProductFoundry needs no product. Each action
 * reports exceptions through Debug.Log.ShowError with the class and method name. The import keeps
 * its annotated result in _fieldImportDicBuffer or _fieldImportDicBufferComment, so reopening the
 * dialog shows how each row fared. The report pack temporarily tags unselected tables in their
 * comments, and the comparison temporarily swaps _productItem so that ProductOpen can load into
 * it.
 */
using galrarix.Debug;
using galrarix.Schema;
using galrarix.Windows;
using galrarix.Windows.Misc;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using galrarix.Windows.Lookup;
using galrarix.Schema.Foundry;
using Newtonsoft.Json;
using System.Timers;

namespace galrarix.Windows.Studio.Menu
{
    public partial class Process
    {
        /// <summary>
        /// commentMode picks the target: true writes Field.Item.comment, false writes
        /// description.xntext and clears the dictionary link. Each row needs a table, a field and a
        /// text value; the table is found first, then the field inside it.
        /// </summary>
        public void ImportFieldDictionary(bool commentMode)
        {
            try
            {
                // Receives each counted row again as quoted comma CSV, plus a "**..." status
                // column when it fails, and at the end replaces the stored buffer for the current
                // mode.
                System.Text.StringBuilder buffer = new StringBuilder(10000);
                string csvBuffer = "";

                if (this._productItem == null) return;

                // Each mode keeps its own stored buffer. An empty buffer is seeded with two sample
                // rows, one plain and one schema-qualified; an existing buffer has its tabs turned
                // into commas for display.
                if (commentMode)
                {
                    if (this._fieldImportDicBufferComment.Length == 0)
                    {
                        this._fieldImportDicBufferComment  = "\"SqlTableName1\",\"SqlFieldName1\",\"Field Comment 1\"\r\n";
                        this._fieldImportDicBufferComment += "\"Schema.SqlTableName2\",\"SqlFieldName2\",\"Field Comment 2\"\r\n";
                    }
                    else
                        this._fieldImportDicBufferComment = this._fieldImportDicBufferComment.Replace("\t", ",");
                    csvBuffer = this._fieldImportDicBufferComment;
                }
                else
                {
                    if (this._fieldImportDicBuffer.Length == 0)
                    {
                        this._fieldImportDicBuffer  = "\"SqlTableName1\",\"SqlFieldName1\",\"Field Description 1\"\r\n";
                        this._fieldImportDicBuffer += "\"Schema.SqlTableName2\",\"SqlFieldName2\",\"Field Description 2\"\r\n";
                    }
                    else
                        this._fieldImportDicBuffer = this._fieldImportDicBuffer.Replace("\t", ",");
                    csvBuffer = this._fieldImportDicBuffer;
                }

                // The dialog opens with csvBuffer prefilled, and the edited text is read through
                // GetBuffer only after the user confirms with OK.
                galrarix.Windows.Misc.EditText editText = new  galrarix.Windows.Misc.EditText("Import Field Dictionary in CSV Format", galrarix.Windows.Lookup.Reference.Category.None, csvBuffer);
                if (editText.ShowDialog() != DialogResult.OK) return;
                if (csvBuffer.Trim().Length == 0) return;
                csvBuffer = editText.GetBuffer().Trim();

                // Line endings become \n, and a single Replace of "\n\n" collapses each pair, so
                // three newlines in a row become two and leave an empty row; that row has one
                // column and is skipped below.
                csvBuffer = csvBuffer.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n");

                bool isComma = true;
                bool fuzzyMatch = true;
                bool includeWriteBack = true;
                // Text containing a tab triggers a prompt; answering Yes sets isComma to false, so
                // rows are split on their raw tabs and the comma rewrite is skipped.
                if (csvBuffer.Contains("\t"))
                {
                    if (MessageBox.Show("Is the format using tab delimiters?", "Format comma or tab", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                        isComma = false;
                }
                // Quote-comma-quote separators, with or without a space on either side, become
                // quote-tab-quote: "A","B","C" becomes "A"\t"B"\t"C". Unquoted A,B,C stays one
                // column and is skipped by the column check.
                if (isComma)
                    csvBuffer = csvBuffer.Replace("\",\"", "\"\t\"").Replace("\" , \"", "\"\t\"").Replace("\" ,\"", "\"\t\"").Replace("\", \"", "\"\t\"");

                // Yes adds fallback passes on sql.orginal names for both tables and fields; No
                // restricts matching to sql.name.
                if (MessageBox.Show("Match the Tables with a fuzzy search based on the Table SQL Name or the orginal Sql Name?\r\n\r\nNo will do a strict match based on the Table SQL Name", "Strict or Fuzzy match", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    fuzzyMatch = true;
                else
                    fuzzyMatch = false;

                // Any answer other than Yes makes every table pass skip items whose
                // behaviour.allowWriteBack is true.
                if (MessageBox.Show("Include writeback enabled Tables in the search?\r\n\r\nYou may want to exclude Writeback Tables as changing the field description in rare cases can break custom writeback entry forms", "Include Writeback Tables", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    includeWriteBack = false;

                string[] rows = csvBuffer.Split('\n');
                int replaced = 0;
                int found = 0;
                foreach(string row in rows)
                {
                    // Only the first three tab-separated columns are used, and any extra columns
                    // are ignored.
                    string[] columns = row.Split('\t');
                    if (columns.Length < 3) continue;

                    string tableName = columns[0].Trim();
                    // For a value wrapped in double quotes, MidZ is called with start 1 and length
                    // Length-2, the span between the two quote characters.
                    if (tableName.StartsWith("\"") && tableName.EndsWith("\"")) tableName = galrarix.Library.Strings.MidZ(tableName, 1, tableName.Length-2).Trim();
                    // The groomed key is CodeGroomForInvalidChars output, lowercased, with spaces
                    // and quotes removed; model names get the same treatment below, so differences
                    // in case and spacing do not prevent a match.
                    string tableNameGroom = galrarix.Library.Strings.CodeGroomForInvalidChars(tableName).ToLower().Replace(" ", "").Replace("\"", "");

                    string fieldName = columns[1].Trim();
                    if (fieldName.StartsWith("\"") && fieldName.EndsWith("\"")) fieldName = galrarix.Library.Strings.MidZ(fieldName, 1, fieldName.Length - 2).Trim();
                    string fieldNameGroom = galrarix.Library.Strings.CodeGroomForInvalidChars(fieldName).ToLower().Replace(" ", "").Replace("\"", "");

                    string fieldDescription = columns[2].Trim();
                    if (fieldDescription.StartsWith("\"") && fieldDescription.EndsWith("\"")) fieldDescription = galrarix.Library.Strings.MidZ(fieldDescription, 1, fieldDescription.Length - 2).Trim();

                    // A row with any empty value is neither counted nor copied into buffer, so it
                    // disappears from the stored text shown the next time.
                    if (tableName.Length == 0 || fieldName.Length == 0 || fieldDescription.Length == 0) continue;

                    // found counts rows that have all three values, while replaced counts only
                    // rows that were actually written; the closing message reports both.
                    found++;
                    buffer.Append("\"" + tableName + "\",\"" + fieldName + "\",\"" + fieldDescription + "\"");

                    //Find Table
                    galrarix.Schema.Table.Item tableItem = null;
                    // A dot marks schema-qualified input such as "Schema.SqlTableName2". For such
                    // input the comparisons that strip "[dbo]." from model names are skipped.
                    bool tableHasSchema = tableName.Contains(".") ? true : false;
                    // Strict pass on sql.name. It skips writeback tables when they are excluded,
                    // names that after GroomWhiteSpace are wholly wrapped in {} or (), and names
                    // containing "##IF". The first match in list order wins.
                    foreach (galrarix.Schema.Table.Item item in this._productItem.table.items)
                    {
                        if (includeWriteBack == false && item.behaviour.allowWriteBack == true) continue;
                        if (galrarix.Library.Strings.GroomWhiteSpace(item.sql.name).StartsWith("{") && galrarix.Library.Strings.GroomWhiteSpace(item.sql.name).EndsWith("}")) continue;
                        if (galrarix.Library.Strings.GroomWhiteSpace(item.sql.name).StartsWith("(") && galrarix.Library.Strings.GroomWhiteSpace(item.sql.name).EndsWith(")")) continue;
                        if (item.sql.name.Contains("##IF")) continue;

                        string itemSqlName = item.sql.name.Trim().Replace("\r", "").Replace("\n", "");
                        // When the name contains "}", only the text after the first "}" is kept,
                        // up to 1000 characters, and a leading "." is dropped, so a braced prefix
                        // followed by ".Name" compares as Name.
                        if (itemSqlName.Contains("}"))
                        {
                            itemSqlName = galrarix.Library.Strings.MidZ(itemSqlName, itemSqlName.IndexOf("}") + 1, 1000).Trim();
                            if (itemSqlName.StartsWith(".")) itemSqlName = galrarix.Library.Strings.ReplaceFirst(itemSqlName, ".", "");
                        }

                        // Schema-less input is compared with the model name after "[dbo]." is
                        // stripped, which lets "Orders" match "[dbo].Orders".
                        if (tableHasSchema == false)
                        {
                            itemSqlName = galrarix.Library.Strings.CodeGroomForInvalidChars(itemSqlName.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));
                            if (tableNameGroom.Equals(itemSqlName))
                            {
                                tableItem = item;
                                break;
                            }
                        }

                        // This comparison is also reached for schema-qualified input, and for
                        // schema-less input after the stripped comparison fails; each side keeps
                        // whatever CodeGroomForInvalidChars leaves of any schema part.
                        string itemName = galrarix.Library.Strings.CodeGroomForInvalidChars(itemSqlName.ToLower().Replace(" ", "").Replace("\"", ""));
                        if (tableNameGroom.Equals(itemName))
                        {
                            tableItem = item;
                            break;
                        }
                    }

                    //Check misc search options
                    if (tableItem == null && fuzzyMatch == true)
                    {
                        foreach (galrarix.Schema.Table.Item item in this._productItem.table.items)
                        {
                            if (includeWriteBack == false && item.behaviour.allowWriteBack == true) continue;

                            if (tableHasSchema == false)
                            {
                                string orginalName = galrarix.Library.Strings.CodeGroomForInvalidChars(item.sql.orginal.name.ToLower().Replace("[dbo].", "").Replace(" ", "").Replace("\"", ""));
                                if (tableNameGroom.Equals(orginalName))
                                {
                                    tableItem = item;
                                    break;
                                }
                            }

                            string fullOrginalName = galrarix.Library.Strings.CodeGroomForInvalidChars(item.sql.orginal.schema.Trim().ToLower() + item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
                            if (tableNameGroom.Equals(fullOrginalName))
                            {
                                tableItem = item;
                                break;
                            }
                        }
                    }
                    // The last fuzzy pass compares only the groomed orginal name, with no schema
                    // handling, so schema-qualified input can reach it as well.
                    if (tableItem == null && fuzzyMatch == true)
                    {
                        foreach (galrarix.Schema.Table.Item item in this._productItem.table.items)
                        {
                            if (includeWriteBack == false && item.behaviour.allowWriteBack == true) continue;

                            string orginalName = galrarix.Library.Strings.CodeGroomForInvalidChars(item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
                            if (tableNameGroom.Equals(orginalName))
                            {
                                tableItem = item;
                                break;
                            }
                        }
                    }
                    // A row with no matching table gets a "**Table not Found" status column and is
                    // not counted as replaced.
                    if (tableItem == null)
                    {
                        buffer.Append(",\"**Table not Found\"\n");
                        continue;
                    }

                    //Find Field
                    galrarix.Schema.Field.Item fieldItem = null;
                    // Only items of Category.Field whose sql.name has no "{" are candidates. The
                    // strict pass compares sql.name, and the fuzzy pass below compares
                    // sql.orginal.name.
                    foreach (galrarix.Schema.Field.Item item in tableItem.field.items)
                    {
                        if (item.category != Schema.Field.Category.Field || item.sql.name.Contains("{")) continue;
                        string itemName = galrarix.Library.Strings.CodeGroomForInvalidChars(item.sql.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
                        if (fieldNameGroom.Equals(itemName))
                        {
                            fieldItem = item;
                            break;
                        }
                    }
                    if (fieldItem == null && fuzzyMatch == true)
                    {
                        foreach (galrarix.Schema.Field.Item item in tableItem.field.items)
                        {
                            if (item.category != Schema.Field.Category.Field || item.sql.name.Contains("{")) continue;
                            string orginalName = galrarix.Library.Strings.CodeGroomForInvalidChars(item.sql.orginal.name.Trim().ToLower()).Replace(" ", "").Replace("\"", "");
                            if (fieldNameGroom.Equals(orginalName))
                            {
                                fieldItem = item;
                                break;
                            }
                        }
                    }
                    if (fieldItem == null)
                    {
                        buffer.Append(",\"**Field not Found\"\n");
                        continue;
                    }

                    //Replace
                    if (commentMode == true)
                        fieldItem.comment = fieldDescription;
                    else
                    {

                        // In comment mode the comment is written with no further checks. In
                        // description mode, fields whose description text contains "{", that have
                        // a non-empty linkID or that have an sql join are left unchanged and their
                        // row gets a status instead.
                        if (fieldItem.description.xntext.Contains("{"))
                        {
                            buffer.Append(",\"**Field had State Values\"\n");
                            continue;
                        }
                        if (fieldItem.linkID.Equals(System.Guid.Empty) == false)
                        {
                            buffer.Append(",\"**Field inherit join\"\n");
                            continue;
                        }
                        if (fieldItem.sql.join.Length > 0)
                        {
                            buffer.Append(",\"**Field has field join\"\n");
                            continue;
                        }

                        // The new text is set directly, and dictionaryID and dictionary are reset
                        // to Guid.Empty and null, so the description no longer refers to a
                        // dictionary entry.
                        fieldItem.description.xntext = fieldDescription;
                        fieldItem.description.dictionaryID = System.Guid.Empty;
                        fieldItem.description.dictionary = null; 
                    }

                    // Reached only for written rows; rows that fail end with the newline inside
                    // their status text.
                    replaced++;
                    buffer.Append("\n");
                }
                // The stored buffer is replaced with the annotated output, so reopening the import
                // shows each row with its status. If no row was counted the buffer is empty, and
                // the next opening shows the sample rows again.
                if (commentMode == true)
                    this._fieldImportDicBufferComment = buffer.ToString();
                else
                    this._fieldImportDicBuffer = buffer.ToString();

                MessageBox.Show("Replaced " + replaced.ToString() + " of " + found.ToString() + " field descriptions" + "\r\nIf you want to see want was replaced reopen this Window", "Import", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                // Puts the cursor back to the default before the error is shown.
                Cursor.Current = Cursors.Default;
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Creates a product through ProductNew, or asks for a connection through
        /// ProductConnection, when either is missing. After the dialog closes, whatever its result,
        /// it resyncs the tables, the objects and the tree. The finally block calls SyncObjects
        /// again on every path, including early returns.
        /// </summary>
        public Boolean TableCreateVirtual()
        {
            try
            {
                if (this._productItem == null && this.ProductNew() == false) return false;
                if (this._connDetails == null && this.ProductConnection() == false) return false;

                TableVirtual tableVirtual = new TableVirtual(this._core, this._productItem, this._connDetails);
                tableVirtual.ShowDialog();

                this._productItem.table.Sync(this._productItem, true);
                this.SyncObjects();
                this._mainWin._studioMainTree.TableDisplayNodes();

                return true;
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return false;
            }
            finally
            {
                this.SyncObjects();
            }
        }

        /// <summary>
        /// Unlike TableCreateVirtual, this requires a product that is already loaded; only a
        /// missing connection is requested. Display is called with false, and after it returns the
        /// objects are synced and the table nodes redrawn.
        /// </summary>
        public void TableJoinDetect()
        {
            try
            {
                if (this._productItem == null) return;
                if (this._connDetails == null && this.ProductConnection() == false) return;

                TableJoinDetect tableJoinDetect = new TableJoinDetect();
                tableJoinDetect.parentWin = this._mainWin;
                tableJoinDetect.Display(this._core, this._productItem, false);
                this.SyncObjects();
                this._mainWin._studioMainTree.TableDisplayNodes();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
            finally
            {
                this.SyncObjects();
            }
        }

        /// <summary>
        /// Launches the application with the "/foundry" argument and needs no loaded product or
        /// connection.
        /// </summary>
        public void ProductFoundry()
        {
            try
            {
                galrarix.Library.Misc.ApplicationsLaunchWithArgs("/foundry", false);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Asks the user to choose tables, marks the unchosen ones, asks for a group code, builds
        /// the pack with ProductCreateReportPack and serializes the resulting list to a file the
        /// user picks.
        /// </summary>
        public void ProductPublisherReportPack()
        {
            try
            {
                if (this._productItem == null) return;
                if (MessageBox.Show("Select the tables to be included in the Publisher Report Pack import file.", "Report Pack", MessageBoxButtons.OKCancel) != DialogResult.OK) return;

                galrarix.Windows.Lookup.Table tableWin = new galrarix.Windows.Lookup.Table(this._productItem, null, true);
                if (tableWin.ShowDialog() != DialogResult.OK) return;

                galrarix.Schema.Product.Item productItem = this._productItem;

                // Walks the tables backwards and appends "<PubIgnor/>" to the comment of each
                // table whose ID is not in tableWin.tableItemList. The product is then passed to
                // ProductCreateReportPack with those tags in place.
                for (int i = productItem.table.items.Count - 1; i >= 0; i--)
                {
                    bool found = false;
                    for (int t = 0; t < tableWin.tableItemList.Count; t++)
                    {
                        if (productItem.table.items[i].ID.Equals(tableWin.tableItemList[t].ID) == true)
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false) productItem.table.items[i].comment += "<PubIgnor/>";
                }

                //Show Group prompt
                string groupCode = productItem.code;

                // The prompt starts with the product code. Cancelling it strips the tags again
                // before returning.
                InputPrompt inputPrompt = new InputPrompt();
                if (inputPrompt.Display("Publisher Group Code", "Please enter the Publisher Group you want assigned to the reports. (10 characters)", ref groupCode) == false)
                {
                    foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items) tableItem.comment = tableItem.comment.Replace("<PubIgnor/>", "");
                    return;
                }

                groupCode = galrarix.Library.Strings.CodeGroomForInvalidChars(groupCode);
                // After invalid characters are removed, a code must be at least 2 characters long.
                // The <PubIgnor/> tags are removed from the table comments before returning here.
                if (groupCode.Length <= 1)
                {
                    foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items) tableItem.comment = tableItem.comment.Replace("<PubIgnor/>", "");
                    MessageBox.Show("Group code is too short", "Error");
                    return;
                }

                //Build Group
                galrarix.Query.Publish.List pubList;
                // The pack is built into pubList from the tagged product. The tags are removed
                // straight afterwards, before the save dialog, so cancelling the save still leaves
                // the comments restored.
                galrarix.Library.Publisher.ProductCreateReportPack(productItem, productItem.version, groupCode, "", "Jalranex", "", "", "", null, true, true, null, out pubList);

                foreach (galrarix.Schema.Table.Item tableItem in productItem.table.items)
                {
                    tableItem.comment = tableItem.comment.Replace("<PubIgnor/>", "");
                }

                //Save
                this._mainWin.saveFileDialog.Reset();
                this._mainWin.saveFileDialog.DefaultExt = "pbqlist";
                this._mainWin.saveFileDialog.Filter = "Publisher Import (*.pbqlist)|*.pbqlist|All files (*.*)|*.*";
                this._mainWin.saveFileDialog.Title = "Save Publisher Report Pack [" + this._productItem.code + "]";
                // The default file name is the groomed group code with the pbqlist extension.
                this._mainWin.saveFileDialog.FileName = groupCode + ".pbqlist"; ;
                if (this._mainWin.saveFileDialog.ShowDialog() != DialogResult.OK) return;
                string filename = this._mainWin.saveFileDialog.FileName;

                // pubList is written to the chosen file, and a message then points the user to the
                // import step.
                pubList.SerializeFileWrite(filename);

                MessageBox.Show("The next step is to import the file into Publisher.\r\n\r\n" + filename, "Complete", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }

        /// <summary>
        /// Loads a second model with ProductOpen and opens a StudioSearch window comparing it with
        /// the current one.
        /// </summary>
        public void ProductCompare()
        {
            try
            {
                if (this._productItem == null) return;

                if (MessageBox.Show("Please select the Datamodel you wish to compare the current one with.", "Compare", MessageBoxButtons.OKCancel) != DialogResult.OK) return;

                galrarix.Schema.Product.Item tempPI = this._productItem;
                galrarix.Schema.Product.Item comparePI = new galrarix.Schema.Product.Item();
                // ProductOpen leaves the model it opens in _productItem, so the current model is
                // held in tempPI and the field is cleared first. A false result puts the original
                // model back.
                this._productItem = null;
                if (this.ProductOpen("Compare") == false)
                {
                    this._productItem = tempPI;
                    return;
                }
                else comparePI = this._productItem;

                this._productItem = tempPI;

                // The search window receives the current model and, through _comparePi, the opened
                // one. It is shown without blocking, so this method returns at once.
                StudioSearch studioSearch = new StudioSearch(this._productItem, this._mainWin);
                studioSearch._comparePi = comparePI;
                studioSearch.Show();
            }
            catch (Exception ex)
            {
                Debug.Log.ShowError(GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            }
        }
    }
}
