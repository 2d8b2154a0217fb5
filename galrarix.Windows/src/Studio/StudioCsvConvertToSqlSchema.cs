/*
 * Converts every matching delimited text file in a folder into a SQL script for the MsSQL
 * platform: a table definition from DatabaseSchema, optionally followed by one INSERT per data
 * row. bExecute_Click runs each file through four stages in a fixed order. RepairData may write a
 * patched copy, LoadData parses that copy or the original into _rs, DataTypeDetect turns the
 * columns of _rs into typed fields on _ti, and CreateTableScehma writes the script from _ti and
 * _rs. The stages share state through form fields rather than arguments: _ti and _rs are rebuilt
 * for each file, _repairFile hands the repair copy from the first stage to the second, and
 * _maxErrors and _abort are set per run. All work runs on the UI thread, and Application.DoEvents
 * calls keep the log and the Abort button responsive.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace galrarix.Windows.Studio {

    public class StudioCsvConvertToSqlSchema : Form {

        // ================================================
        #region _Constructors

        private Schema.Table.Item _ti;
        /// <summary>
        /// Parsed contents of the current file. LoadData fills its column list from the first
        /// record and its rows from the rest, and the later stages read cells by column position.
        /// </summary>
        private global::galrarix.Query.Data.Results _rs;

        /// <summary>
        /// Set by the Abort button. It is read between the stages in bExecute_Click and before each
        /// record in LoadData, and it is cleared at the start of every run.
        /// </summary>
        private bool _abort = false;
        /// <summary>
        /// RepairData and LoadData increment their counters before comparing them with this cap, so
        /// with the default of 100 they log at most 99 lines each. DataTypeDetect compares first
        /// and can log 100. A value of 0 suppresses all three logs.
        /// </summary>
        private int _maxErrors = 0;

        public StudioCsvConvertToSqlSchema() {
            // This call is required by the designer.
            InitializeComponent();
        }

        #endregion

        // ================================================
        #region _Form_Events

        private void btCancel_Click(object sender, EventArgs e) {
            this.Close();
        }

        /// <summary>
        /// Full path of database.sql in the output folder, set on every run. CreateTableScehma
        /// appends every table to it when the single-file option is on.
        /// </summary>
        private string _outputFileSingle = "";
        /// <summary>
        /// Output folder validated for the current run. CreateTableScehma places per-file scripts
        /// here.
        /// </summary>
        private string _outputFolder = "";
        /// <summary>
        /// Path of the patched copy that RepairData wrote for the current file, or empty when no
        /// copy is in use. LoadData uses it to decide which file to parse.
        /// </summary>
        private string _repairFile = "";

        /// <summary>
        /// The CSV folder is validated first, then the output folder, then the delimiter. Any
        /// failure shows a message box and returns before database.sql is deleted or any input file
        /// is read.
        /// </summary>
        private void bExecute_Click(object sender, EventArgs e) {
            try {

                // The log is cleared on each run. The duplicate-message check in DataTypeDetect
                // searches the log text, so it only sees messages from this run.
                txLog.Text = "";
                _abort = false;

                if (!global::galrarix.Library.Files.FolderExists (txCsvFolder.Text.Trim())) {
                    MessageBox.Show ("Invalid CSV folder " + txCsvFolder.Text.Trim(), this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // With no output folder given, scripts are written next to the input files.
                string outputFolder = txOutputFolder.Text.Trim();
                if (outputFolder.Length == 0) {
                    outputFolder = txCsvFolder.Text.Trim();
                }

                if (!global::galrarix.Library.Files.FolderExists(outputFolder)) {
                    MessageBox.Show ("Invalid Output folder " + outputFolder, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                _outputFolder = outputFolder;

                // The combo labels Tab and Comma are mapped to their characters. Any other text is
                // used as typed.
                string delimiter = cbCsvDelimiter.Text.Trim().Replace("Tab", "\t").Replace("Comma", ",");
                // Trim runs before the label mapping, so a literal tab or space typed into the box
                // is removed and fails this check. Only the label Tab produces a tab delimiter.
                if (delimiter.Length == 0) {
                    MessageBox.Show ("Invalid CSV delimiter", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                

                // database.sql is removed once per run so the appends for each table build a fresh
                // combined script.
                _outputFileSingle = outputFolder + "\\" + "database.sql";
                if (ckOptionSingleSqlFile.Checked && File.Exists(_outputFileSingle)) {
                    File.Delete(_outputFileSingle);
                }

                Encoding encoding = global::galrarix.Library.Strings.EncodingGet(cbCsvEncoding.Text);

                // _maxErrors caps the log lines per stage for each file. The counters are local to
                // each method call.
                _maxErrors = global::galrarix.Library.Data.ValInt (spOptionMaxErrors.Value);

                // Abort becomes visible only for the length of a run.
                btAbort.Visible = true;
                // DoEvents lets the Abort click be handled. _abort is checked between each stage
                // of a file.
                Application.DoEvents();

                // The file filter is a SQL LIKE pattern matched against the name without its
                // extension. For example, "Accounts%" keeps Accounts2020.csv.
                foreach (string aFile in global::galrarix.Library.Files.FolderGetFiles(txCsvFolder.Text.Trim(),"*." + cbFileExtension.Text.Trim(),"")) {

                    // The filter text is re-read and trimmed for every file. A blank filter keeps
                    // every file with the chosen extension.
                    if (cbFileFilter.Text.Trim().Length > 0) {
                        if (!global::galrarix.Library.Data.SqlLike(cbFileFilter.Text.Trim(), Path.GetFileNameWithoutExtension(aFile))) {
                            continue;
                        }
                    }


                    // The size is used only for the log line and does not affect processing.
                    long fileLength = new FileInfo(aFile).Length;

                    // The name is padded to 40 characters so the Columns and Rows counts that
                    // LoadData appends line up across files. The line is ended with a break after
                    // the script is written.
                    txLog.Text += Path.GetFileName(aFile).PadRight(40) + " / Size: " + fileLength.ToString("N0");
                    // Moving the caret to the end and scrolling to it keeps the newest log text in
                    // view.
                    txLog.SelectionStart = txLog.Text.Length;
                    txLog.ScrollToCaret();
                    Application.DoEvents();

                    // Each file gets a fresh table and result set, so fields and rows never carry
                    // over between files.
                    _ti = new Schema.Table.Item("","",Schema.Table.Category.Users,null);
                    // Characters unusable in a SQL name become "_". The double "__" replacement is
                    // applied twice so runs of up to four underscores reduce to one.
                    _ti.description.xntext = Path.GetFileNameWithoutExtension(aFile).Trim().Replace(":","_").Replace(" ","_").Replace("/","_").Replace("\\","_").Replace("[","_").Replace("]","_").Replace("-","_").Replace("__","_").Replace("__","_");
                    _ti.code = global::galrarix.Library.Strings.CodeGroomForInvalidChars(_ti.description.xntext);
                    // The table's SQL name is the cleaned file name. For example, "Sales
                    // Data-2020.csv" gives Sales_Data_2020. DataTypeDetect applies the same
                    // cleaning to column captions.
                    _ti.sql.name = _ti.description.xntext;
                    _ti.sql.orginal.name = _ti.sql.name;

                    _rs = new global::galrarix.Query.Data.Results();
                    _rs.row = new global::galrarix.Query.Data.RowList();

                    // A break here leaves the file loop entirely, so no later file is processed
                    // and the run reports ABORTED.
                    if (_abort) {
                        break;
                    }

                    // A failed stage skips only this file. The loop continues with the next file.
                    if (!RepairData(aFile, delimiter)) {
                        continue;
                    }

                    if (_abort) {
                        break;
                    }


                    // The comment token is trimmed here. An empty box turns off comment skipping
                    // in LoadData.
                    if (!LoadData(aFile, delimiter, encoding , txCsvComments.Text.Trim())) {
                        continue;
                    }

                    if (_abort) {
                        break;
                    }

                    // DataTypeDetect adds fields to _ti as it goes. If it fails partway, this file
                    // gets no script even though some fields were already added.
                    if (!DataTypeDetect(aFile)) {
                        continue;
                    }


                    if (_abort) {
                        break;
                    }

                    // CreateTableScehma logs its own errors and returns nothing, so a write
                    // failure here does not stop the loop.
                    CreateTableScehma(aFile);


                    txLog.Text += "\r\n";

                }


                // The result depends only on the flag. A run in which every file was skipped by a
                // failed stage still ends with COMPLETE.
                if (_abort) {
                    txLog.Text += "\r\nABORTED\r\n";
                }
                else {
                    txLog.Text += "\r\nCOMPLETE\r\n";
                }


                return;


            }
            catch (Exception ex) {
                // An exception that reaches this point ends the whole run, unlike stage failures,
                // which skip only one file. The message is shown with this method's full name.
                Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
            } finally {
                // Abort is hidden however the run ends, including after an exception.
                btAbort.Visible = false;
            }

        }

        /// <summary>
        /// Gets the table SQL and any foreign-key SQL for _ti from DatabaseSchema, then writes them
        /// with the optional INSERT rows to a per-file script or to database.sql. It must run after
        /// DataTypeDetect, because the field list and the type that selects each value's SQL form
        /// both come from that stage.
        /// </summary>
        public void CreateTableScehma(string inputFile) {

            DatabaseSchema ds = new DatabaseSchema();

            try {

                string sqlTable;
                string sqlFk;
                // Only the table SQL decides whether anything is written. The foreign-key SQL is
                // appended only when non-empty.
                ds.CreateSchemaTableSqlGet(_ti, "", Connection.Platform.MsSQL, out sqlTable , out sqlFk);

                // When no table SQL comes back, nothing is written for this file, not even INSERT
                // rows.
                if (sqlTable.Length > 0) {

                    string outputFile = Path.GetFileNameWithoutExtension(inputFile) + ".sql";
                    outputFile = (_outputFolder.Length > 0 ? _outputFolder : Path.GetDirectoryName(inputFile)) + "\\" + outputFile;

                    // The per-file script is named after the input, for example orders.sql, in the
                    // output folder.
                    if (!ckOptionSingleSqlFile.Checked) {
                        if (File.Exists(outputFile)) {
                            File.Delete(outputFile);
                        }
                    } else {
                        // In single-file mode the per-file path is discarded without being
                        // deleted, so a script of the same name from an earlier run stays in
                        // place.
                        outputFile = _outputFileSingle;
                    }

                    StreamWriter sw = null;
                    // The writer appends, because in single-file mode every table adds to
                    // database.sql. Per-file output is deleted first so it starts empty.
                    sw = new StreamWriter(outputFile,true);

                    // The table SQL is written first, then any foreign-key SQL, then the INSERT
                    // rows, so the script defines the table before it fills it.
                    sw.Write (sqlTable);

                    if (sqlFk.Length > 0) {
                        sw.Write(sqlFk);
                    }

                    string sqlInsert = "";
                    if (ckOptionGenerateInsertSql.Checked) {

                        // The column list is built once per table in field order. For example,
                        // fields Id and Name on table orders give INSERT [orders] ([Id],[Name])
                        // VALUES(.
                        foreach (Schema.Field.Item fi in _ti.field.items) {
                            if (sqlInsert.Length > 0) sqlInsert += ",";
                            sqlInsert += "[" + fi.sql.name + "]";
                        }

                        sqlInsert = "INSERT [" + _ti.sql.name + "] (" + sqlInsert + ") VALUES(";

                        // One builder is reused for every row and cleared before each one. The
                        // capacity of 10000 is only a starting size, and the builder grows as
                        // needed.
                        StringBuilder sqlIns = new StringBuilder(10000);
                        string sql = "";
                        string column = "";
                        decimal cellDecimal = 0;

                        int i = 0;

                        foreach (global::galrarix.Query.Data.RowItem ri in _rs.row.items) {

                            // Starting at -1 lets the increment at the top of the field loop give
                            // 0 for the first field, which matches cell 0.
                            i = -1;
                            bool rowIncomplete = false;

                            sqlIns.Clear();

                            // Cells are matched to fields by position. A row with more cells than
                            // fields writes only the first cells, and the rest are ignored.
                            foreach (Schema.Field.Item fi in _ti.field.items) {

                                i++;

                                // A row with fewer cells than fields gets no INSERT at all. Its
                                // partly built values are discarded.
                                if (i > (ri.cell.Count - 1)) {
                                    rowIncomplete = true;
                                    break;
                                }

                                if (i > 0) {
                                    sqlIns.Append(",");
                                }

                                // A null cell, which LoadData produces from a NUL cell, writes SQL
                                // null for every type, before the empty-string rules below apply.
                                if (ri.cell[i].value == null) {
                                    sqlIns.Append("null");
                                    continue;
                                }

                                column = ri.cell[i].value.ToString();

                                // An empty cell becomes null for every type except Varchar, which
                                // keeps an empty string ''.
                                if (fi.dataType != Schema.Field.CalDataType.String && column.Length == 0) { 
                                    sqlIns.Append("null");
                                    continue;
                                }

                                else if (fi.dataType == Schema.Field.CalDataType.String) {
                                    if (column.Length == 0) {
                                        sqlIns.Append("''");
                                    } else {
                                        sqlIns.Append(global::galrarix.Library.Data.SqlNChar(column));
                                    }
                                } else if (fi.dataType == Schema.Field.CalDataType.Period) {
                                    // A Period value is written as the unquoted text of the
                                    // ValPeriod result.
                                    sqlIns.Append (global::galrarix.Library.Data.ValPeriod(column).ToString());
                                } else if (fi.dataType == Schema.Field.CalDataType.Integer) {
                                    // The texts 0 and 1 are written as they stand. Any other text
                                    // is written as whatever ValInt returns for it.
                                    if (column.Equals("0")) {
                                        sqlIns.Append("0");
                                    } else if (column.Equals("1")) {
                                        sqlIns.Append("1");
                                    } else {
                                        sqlIns.Append (global::galrarix.Library.Data.ValInt(column).ToString());
                                    }
                                } else if (fi.dataType == Schema.Field.CalDataType.GUID) {
                                    // A GUID is quoted as the string form of the ValGuid result.
                                    sqlIns.Append("'" + global::galrarix.Library.Data.ValGuid(column).ToString() + "'");
                                } else if (fi.dataTypeBase == Schema.Field.CalDataTypeBase.Number) {
                                    cellDecimal = global::galrarix.Library.Data.ValDecimal(column);
                                    // A zero result is written as 0 whatever its scale. For
                                    // example, 0.00 gives 0, so it never reaches the trailing-zero
                                    // trimming below.
                                    if (cellDecimal == 0) {
                                        sqlIns.Append("0");
                                    } else if (cellDecimal == 0) {
                                        sqlIns.Append("1");
                                    } else {

                                        // Decimal text is written with "." as the separator
                                        // whatever the culture. Trailing zeros are trimmed, so
                                        // 3.00000000 becomes 3 and 1.50000000 becomes 1.5000.
                                        column = cellDecimal.ToString().Replace(",",".");

                                        if (column.EndsWith(".00000000")) {
                                            sqlIns.Append(column.Replace(".00000000",""));
                                        } else if (column.EndsWith("0000")) {
                                            sqlIns.Append(global::galrarix.Library.Strings.ReplaceLast(column,"0000",""));
                                        } else if (column.EndsWith("000")) {
                                            sqlIns.Append(global::galrarix.Library.Strings.ReplaceLast(column,"000",""));
                                        } else {
                                            sqlIns.Append(column);
                                        }

                                    }
                                } else if (fi.dataType == Schema.Field.CalDataType.Date) {
                                    // Date cells are formatted by SqlDate. Any type not matched
                                    // above falls through to SqlNChar, the same as strings.
                                    sqlIns.Append(global::galrarix.Library.Data.SqlDate(column));
                                } else if (fi.dataType == Schema.Field.CalDataType.DateTime || fi.dataType == Schema.Field.CalDataType.DateTime) {
                                    sqlIns.Append(global::galrarix.Library.Data.SqlDateTime(column));
                                } else {
                                    sqlIns.Append (global::galrarix.Library.Data.SqlNChar(column));
                                }


                            }

                            if (rowIncomplete) {
                                continue;
                            }

                            // Each INSERT is followed by GO so every row runs as its own batch.
                            sql = sqlInsert + sqlIns.ToString() + ")" + "\nGO" + "\n";
                            sw.Write(sql);

                        }

                    }

                    sw.Close();

                }
            } catch (Exception e) {
                // Any exception in this method is logged and swallowed, so bExecute_Click moves on
                // to the next file.
                txLog.Text += "\r\nERROR: CreateTableScehma: " + e.Message + "\r\n";
            }
        }


        /// <summary>
        /// Creates one field per column of _rs and picks its type in this order: a "::" hint in the
        /// caption, then the first matching Force Data Types pattern, then a scan of the row
        /// values. Index and uniqueness hints are applied last, whichever way the type was chosen.
        /// The method returns false and logs the message on any exception.
        /// </summary>
        public bool DataTypeDetect(string inputFile) {

            try {

                bool UseVarcharMax = ckOptionUseVarcharMax.Checked;


                Schema.GeneralList.List dataTypeHint = new Schema.GeneralList.List();
                if (global::galrarix.Library.Strings.GroomWhiteSpace(txDataTypeForce.Text).Length > 0) {
                    // CR is turned into LF and double blank lines are collapsed so Windows line
                    // endings split into one hint per line.
                    string[] hints = txDataTypeForce.Text.Replace("\r","\n").Replace("\n\n","\n").Replace("\n\n","\n").Split('\n');
                    foreach (string hint in hints) {
                        // Each line is read as pattern=type, for example Amount%=decimal. Lines
                        // without "=" are ignored, and lines whose pattern or type is empty after
                        // trimming are dropped.
                        if (hint.Contains("=")) {
                            Schema.GeneralList.Item i = new Schema.GeneralList.Item();
                            i.code = global::galrarix.Library.Strings.MidZ(hint,0,hint.IndexOf("=")).Trim();
                            // Spaces are stripped from the type text, so "decimal (10, 2)" and
                            // "decimal(10,2)" reach DataTypeSetBasedOnHint as the same hint.
                            i.description = global::galrarix.Library.Strings.MidZ(hint,hint.IndexOf("=")+1,1000).Trim().Replace(" ","");
                            if (i.code.Length > 0 && i.description.Length > 0) {
                                dataTypeHint.Add(i);
                            }
                        }

                    }
                }

                // An Index Columns line can be a bare pattern, which gets the value index, or
                // pattern=value. Unlike the type hints, a line with an empty value after "=" is
                // still kept.
                Schema.GeneralList.List uniqueHint = new Schema.GeneralList.List();
                if (global::galrarix.Library.Strings.GroomWhiteSpace(txUniqueForce.Text).Length > 0) {
                    string[] hints = txUniqueForce.Text.Replace("\r","\n").Replace("\n\n","\n").Replace("\n\n","\n").Split('\n');
                    foreach (string hint in hints) {
                        Schema.GeneralList.Item i = new Schema.GeneralList.Item();
                        if (hint.Contains("=")) {
                            i.code = global::galrarix.Library.Strings.MidZ(hint,0,hint.IndexOf("=")).Trim();
                            // The value is lower-cased so the "un" prefix test is
                            // case-insensitive.
                            i.description = global::galrarix.Library.Strings.MidZ(hint,hint.IndexOf("=")+1,1000).Trim().Replace(" ","").ToLower();
                        } else {
                            i.code = hint.Trim();
                            i.description = "index";
                        }

                        if (i.code.Length > 0) {
                            uniqueHint.Add(i);
                        }

                    }
                }



                int columnNumber = -1;
                // This counter is shared by all columns of the file, so the cap applies to the
                // whole pass rather than to each column.
                int logErrors = 0;

                foreach (global::galrarix.Query.Data.ColumnItem ci2 in _rs.column.items) {

                    columnNumber++;

                    // Every field starts as a nullable VarChar. The value scan below runs only
                    // when no hint has set the type.
                    Schema.Field.Item fi = new Schema.Field.Item();
                    fi.category = Schema.Field.Category.Field;
                    fi.dataType = Schema.Field.CalDataType.None;
                    fi.sql.dataType = Schema.Field.SqlDataType.VarChar;
                    fi.sql.isNullable = true;

                    // The field is added before typing so its position matches columnNumber, which
                    // the insert writer relies on.
                    _ti.field.Add(fi);


                    bool dataTypeDefaultSet = false;

                    // A "::" type hint in the header caption takes precedence over the Force Data
                    // Types list. The caption is cut back before it is used for names.
                    if (ci2.caption.Contains("::")) {
                        // The full caption, hint included, is passed. The return value alone
                        // decides whether the scan is skipped, and the caption is cut back either
                        // way.
                        if (fi.DataTypeSetBasedOnHint(ci2.caption)) {
                            dataTypeDefaultSet = true;
                        }

                        ci2.caption = global::galrarix.Library.Strings.MidZ(ci2.caption,0,ci2.caption.IndexOf("::") - 1);
                    }


                    fi.code = global::galrarix.Library.Strings.CodeGroomForInvalidChars(ci2.caption.Trim());
                    // This uses the same character cleaning as the table name. For example, "Order
                    // Date" becomes Order_Date.
                    fi.sql.name = ci2.caption.Trim().Replace(":","_").Replace(" ","_").Replace("/","_").Replace("\\","_").Replace("[","_").Replace("]","_").Replace("-","_").Replace("__","_").Replace("__","_");
                    fi.sql.orginal.name = fi.sql.name;

                    fi.description.xntext = ci2.caption.Trim();


                    // The first pattern in the Force Data Types list that matches the caption
                    // decides. Later patterns are not tried, even when that hint does not set a
                    // type.
                    if (!dataTypeDefaultSet) {
                        if (dataTypeHint.items.Count > 0) {
                            foreach (Schema.GeneralList.Item i in dataTypeHint.items) {
                                // Patterns are SQL LIKE matches against the caption. For example,
                                // %Date matches OrderDate.
                                if (global::galrarix.Library.Data.SqlLike(i.code, ci2.caption)) {
                                    if (fi.DataTypeSetBasedOnHint(i.description)) {
                                        dataTypeDefaultSet = true;
                                    }
                                    break;
                                }
                            }

                        }
                    }


                    if (!dataTypeDefaultSet) {
                        // Starting at -1 means a column holding only empty strings ends at 0, and
                        // a column with no non-null value stays at -1.
                        int maxLength = -1;
                        int cntText = 0;
                        int cntDate = 0;
                        int cntDateTime = 0;
                        int cntNum = 0;
                        int cntInt = 0;
                        int cntBool = 0;

                        int rowNumber = 0;

                        string value;

                        // The result depends on the order in which values appear. A value is
                        // tested as a number only while no text or date has been counted, and as a
                        // date only while no number or text has been counted. So 12 followed by a
                        // date-like value that is not numeric makes the second value text.
                        foreach (global::galrarix.Query.Data.RowItem ri in _rs.row.items) {

                            rowNumber++;

                            // Short rows are skipped for typing this column. An identical message
                            // already in the log is not repeated or counted.
                            if (columnNumber > (ri.cell.Count - 1)) {
                                if (logErrors < _maxErrors) {
                                    string error = "\r\nERROR: DataTypeDetect Line: " + rowNumber.ToString() + " Columns do not match " + _rs.column.items.Count.ToString() + "/" + ri.cell.Count.ToString() + "\r\n";
                                    if (!txLog.Text.Contains(error)) {
                                        logErrors++;
                                        txLog.Text += error;
                                    }
                                }
                                continue;
                            }

                            // A null cell is ignored completely and counts toward neither the
                            // length nor any tally.
                            if (ri.cell[columnNumber].value == null) {
                                continue;
                            }
                            value = ri.cell[columnNumber].value.ToString();

                            if (value.Length > maxLength) {
                                maxLength = value.Length;
                            }


                            // Empty values are skipped for typing but still count toward the
                            // length. Once any value exceeds 100 characters, later values are no
                            // longer classified.
                            if (value.Length == 0) {
                            } else if (maxLength > 100) {
                            } else if (cntText == 0 && cntDate == 0 && global::galrarix.Library.Data.IsNumeric(value)) {

                                // Numbers with a leading zero, such as "007", count as text, so
                                // codes keep their zeros instead of becoming int.
                                if (value.Length >= 2 && value[0] == '0' && (value[1] >= '0' && value[1] <= '9')) {
                                    cntText++;
                                } else {

                                    // This branch is reached for 0, 0.5 and any number that does
                                    // not start with 0 followed by a digit, since the second
                                    // character must be a digit for the text rule to apply.
                                    cntNum++;

                                    if (!value.Contains(".")) {
                                        cntInt++;
                                    }

                                }
                            } else if (value.Length > 5 && cntNum == 0 && cntText == 0 && global::galrarix.Library.Data.IsDate(value , false)) {
                                // A date must be longer than five characters, so a short value
                                // like 1/2 falls through to text. A colon in any one date value
                                // makes the whole column date-time.
                                cntDate++;
                                if (value.Contains(":")) {
                                    cntDateTime++;
                                }
                            } else {
                                cntText++;
                                // Short text equal to true or false, in any case, counts toward
                                // the bool tally as well as the text tally.
                                if (value.Length <= 5) {
                                    if (value.Equals("false", StringComparison.OrdinalIgnoreCase) || value.Equals("true", StringComparison.OrdinalIgnoreCase)) {
                                        cntBool++;
                                    }
                                }

                            }



                        }



                        // test to see if bool
                        if (cntText > 0 && cntText == cntBool) {
                            // Only the text tally is compared with the bool tally, so numbers seen
                            // before the first text do not stop a Boolean result. For example, 1
                            // followed by true gives Boolean.
                            fi.dataType = Schema.Field.CalDataType.Boolean;
                            fi.sql.dataType = Schema.Field.SqlDataType.Boolean;
                            fi.sql.orginal.dataType = "tinyint";
                        }

                        else if (cntText > 0 || ((cntNum > 0 && cntDate > 0))) {
                            fi.dataType = Schema.Field.CalDataType.String;
                            fi.sql.dataType = Schema.Field.SqlDataType.VarChar;

                            // Observed lengths are rounded up into fixed buckets. For example, 12
                            // becomes 30 and 36 becomes 40. Over 200 gives -1.
                            if (maxLength <= 5) maxLength = 10;
                            else if (maxLength <= 10) maxLength = 20;
                            else if (maxLength <= 20) maxLength = 30;
                            else if (maxLength == 36) maxLength = 40;
                            else if (maxLength <= 40) maxLength = 50;
                            else if (maxLength <= 70) maxLength = 100;
                            else if (maxLength <= 200)maxLength = 300;
                            else maxLength = -1;



                            // Name-based widening applies only to bucketed lengths. A column with
                            // a code containing "description" and an observed length of 8 gets
                            // length 100 instead of 20.
                            if (maxLength > 0) {

                                if (maxLength < 100 && (fi.code.ToLower().Contains("addr") || fi.code.ToLower().Contains("description") || fi.code.ToLower().Contains("caption") || fi.code.ToLower().Contains("label") || fi.code.ToLower().Contains("title") || fi.code.ToLower().Contains("descriptive"))) {
                                    maxLength = 100;
                                } else if (maxLength < 50 && (fi.code.ToLower().Contains("email") || fi.code.ToLower().Equals("name") || fi.code.EndsWith("Name") || fi.code.ToLower().Equals("firstname") || fi.code.ToLower().Equals("surname") || fi.code.ToLower().Equals("lastname") || fi.code.ToLower().Equals("givenname"))) {
                                    maxLength = 50;
                                } else if (maxLength < 15 && (fi.code.ToLower().Contains("phone") || fi.code.ToLower().Contains("modile") || fi.code.ToLower().Contains("fax"))) {
                                    maxLength = 15;
                                } else if (maxLength < 15 && fi.code.ToLower().Equals("code")) {
                                    maxLength = 15;
                                } else if (maxLength < 30 && fi.code.ToLower().Contains("reference")) {
                                    maxLength = 30;
                                }


                            }

                            // A length of -1 is used for the nvarchar(max) option and for values
                            // over 200.
                            if (UseVarcharMax) {
                                fi.sql.length = -1;
                            } else {
                                fi.sql.length = maxLength;
                            }
                            fi.sql.orginal.dataType = "nvarchar";

                        }
                        else if (cntNum > 0) {
                            // A column is Int only when no numeric value contained "."; otherwise
                            // it becomes float.
                            if (cntInt == cntNum) {
                                fi.dataType = Schema.Field.CalDataType.Integer;
                                fi.sql.dataType = Schema.Field.SqlDataType.Integer;
                                fi.sql.orginal.dataType = "int";
                            } else {
                                fi.dataType = Schema.Field.CalDataType.Decimal;
                                fi.sql.dataType = Schema.Field.SqlDataType.Decimal;
                                fi.sql.orginal.dataType = "float";
                            }
                        }
                        else if (cntDate > 0) {
                            if (cntDateTime == 0) {
                                fi.dataType = Schema.Field.CalDataType.Date;
                                fi.sql.dataType = Schema.Field.SqlDataType.Date;
                                fi.sql.orginal.dataType = "date";
                            } else {
                                // Date-time columns take CalDataType.DateTime, so the insert
                                // writer keeps the time part. The SQL type and the datetime or
                                // datetime2 name carry it too.
                                fi.dataType = Schema.Field.CalDataType.DateTime;
                                fi.sql.dataType = Schema.Field.SqlDataType.DateTime;
                                if (ckOptionUseDatetime2.Checked) {
                                    fi.sql.orginal.dataType = "datetime2";
                                } else {
                                    fi.sql.orginal.dataType = "datetime";
                                }
                            }
                        }
                        else {
                            // This branch is reached when no value was classified, for example
                            // when every cell is empty or null. The column becomes a String with
                            // length 0.
                            fi.sql.isNullable = true;
                            fi.dataType = Schema.Field.CalDataType.String;
                            fi.sql.dataType = Schema.Field.SqlDataType.VarChar;
                            fi.sql.length = 0;
                            fi.sql.orginal.dataType = "nvarchar";
                        }

                    }


                    // The first matching index pattern decides. A value starting with "un" marks
                    // the column unique; anything else, including a bare column name with no "=",
                    // tags a non-unique index.
                    if (uniqueHint.items.Count > 0) {
                        foreach (Schema.GeneralList.Item i in uniqueHint.items) {
                            if (global::galrarix.Library.Data.SqlLike(i.code, ci2.caption)) {
                                if (i.description.StartsWith("un")) {
                                    fi.sql.isUnique = true;
                                } else {
                                    // A non-unique index is recorded only as this tag in
                                    // fi.comment, and isUnique stays false.
                                    fi.comment += "<SQL.Index.NotUnique>";
                                }
                                break;
                            }
                        }

                    }


                }

                return true;
            } catch (Exception e) {
                txLog.Text += "\r\nERROR: DataTypeDetect: " + e.Message + "\r\n";
                return false;
            }

        }


        /// <summary>
        /// Writes a copy of the input in which rows split across physical lines are joined back
        /// together, so LoadData sees one record per line. Each line is judged only by a plain
        /// split on the first delimiter character, which does not account for quotes. Returns true
        /// when the option is off or the pass succeeds, and false on any exception.
        /// </summary>
        public bool RepairData(string inputFile, string delimiter) {


            StreamWriter sw = null;

            try {


                // Cleared on each call so a repair file from a previous input is never picked up
                // by LoadData.
                _repairFile = "";

                bool foundIssue = false;

                // With the option off, _repairFile stays empty, so LoadData parses the original
                // input.
                if (!ckOptionAutoRepairCsv.Checked) {
                    return true;
                }


                // The repaired copy sits next to the input, for example data.csv.repair, and any
                // leftover from an earlier run is replaced.
                _repairFile = inputFile + ".repair";
                if (File.Exists(_repairFile)) {
                    File.Delete(_repairFile);
                }


                int cols = 0;
                int default_cols = 0;
                // Only the first character of the delimiter is used for this count. The parser
                // later gets the full delimiter string.
                char delimiterChar = delimiter[0];
                sw = new StreamWriter(_repairFile, true);
                int lineNumber = 0;

                int logErrors = 0;


                using (var reader = File.OpenRead(inputFile)) {
                    // The repair pass reads as UTF-8 with BOM detection, independent of the
                    // encoding chosen for LoadData.
                    using (var sr = new StreamReader(reader, Encoding.UTF8, true, 4096)) {
                        string line;

                        int default_cols_count = 0;
                        string lineRepaired = "";

                        while ((line = sr.ReadLine()) != null) {

                            lineNumber++;

                            // With a comma delimiter, a,b,c splits into 3 parts, and a,"x,y" also
                            // splits into 3, because quotes are not considered here.
                            cols = line.Split(delimiterChar).Length;

                            // The header line sets the expected column count for every later line
                            // in this file.
                            if (lineNumber == 1) {
                                default_cols = cols;
                                sw.WriteLine(line);
                                default_cols_count = 0;
                                lineRepaired = "";
                                continue;
                            }


                            if (default_cols == cols) {
                                sw.WriteLine(line);
                                default_cols_count = 0;
                                lineRepaired = "";
                                continue;
                            }


                            // Lines with extra columns are kept unchanged and never joined. Only
                            // short lines are repaired.
                            if (cols > default_cols) {
                                sw.WriteLine(line);
                                default_cols_count = 0;
                                lineRepaired = "";
                                // A comma file whose line holds a quote may have quoted commas
                                // that inflate the naive split count. Such lines are passed
                                // through without logging, because the parser will read them
                                // correctly.
                                if (!line.Contains("\"") || !delimiter.Equals(",")) {
                                    logErrors++;
                                    if (logErrors < _maxErrors) {
                                        txLog.Text += "\r\nERROR: RepairData Line:" + lineNumber.ToString() + " too many columns " + default_cols.ToString() + "/" + cols.ToString() + " Data:" + line + "\r\n";
                                        Application.DoEvents();
                                    }
                                }
                                continue;
                            }


                            // One short line is enough to keep the repair copy, even when it is
                            // later joined correctly. LoadData then reads the copy instead of the
                            // original.
                            foundIssue = true;

                            // The warning is logged only for the first piece of a broken row, not
                            // for each continuation line.
                            if (lineRepaired.Length == 0) {
                                logErrors++;
                                if (logErrors < _maxErrors) {
                                    if (ckOptionShowWarnings.Checked) {
                                        txLog.Text += "\r\nWARNING: RepairData Line:" + lineNumber.ToString() + " near column " + cols.ToString() + " Data:" + line + "\r\n";
                                        Application.DoEvents();
                                    }
                                }
                            }


                            // A line with no delimiter at all is taken as the continuation of a
                            // text value that held a line break. It is glued onto the pending row
                            // with the {_CrLf} marker and adds nothing to the column tally.
                            if (cols == 1) {
                                // {_CrLf} stands in for the lost line break so the joined row
                                // stays on one physical line. LoadData turns it back into "\r\n"
                                // inside the cell.
                                lineRepaired = lineRepaired + "{_CrLf}" + line;
                                continue;
                            }

                            // Sums the split counts of the partial lines gathered so far. Each
                            // join point splits one value in two, so the sum runs high. For
                            // example, with a 5-column header, pieces of 3 and 3 columns make 6,
                            // which meets 5, and the joined row is written out.
                            default_cols_count += cols;

                            if (lineRepaired.Length == 0) {
                                lineRepaired = line;
                            } else {
                                lineRepaired = lineRepaired + "{_CrLf}" + line;
                            }

                            // The joined row is written once the gathered pieces reach the
                            // header's column count. Until then the pending text is held in
                            // lineRepaired and nothing is written.
                            if (default_cols_count >= default_cols) {
                                sw.WriteLine(lineRepaired);
                                lineRepaired = "";
                                default_cols_count = 0;
                            }


                        }

                    }

                }

                // The writer is closed before the delete below, which could not remove a file
                // still open for writing.
                sw.Close();

                // If every line matched, the copy is removed and _repairFile is cleared, so
                // LoadData reads the original file.
                if (!foundIssue) {
                    if (File.Exists(_repairFile)) {
                        File.Delete(_repairFile);
                    }
                    _repairFile = "";
                }


                return true;
            } catch (Exception e) {
                txLog.Text += "\r\nERROR: RepairData: " + e.Message + "\r\n";
                // The writer is closed on failure so the copy is not left locked. _repairFile may
                // still name the copy, but after a false return bExecute_Click skips LoadData, and
                // the next file clears the field.
                if (sw != null) {
                    try {
                        sw.Close();
                    } catch {
                        // ignore
                    }
                }
                return false;
            }

        }




        /// <summary>
        /// Parses the repair copy or the input with TextFieldParser using the chosen encoding and
        /// delimiter. The first record becomes the captions in _rs.column, and every later record
        /// becomes a row in _rs.row. Rows may have more or fewer cells than there are columns, and
        /// the later stages handle the mismatch. The method returns false only when opening or
        /// reading fails outside the per-record handling.
        /// </summary>
        public bool LoadData(string inputFile, string delimiter, Encoding encoder , string comments) {

            try {

                // When a repair copy exists it is parsed instead of the input. It is deleted after
                // loading.
                if (_repairFile.Length > 0) {
                    inputFile = _repairFile;
                }

                global::galrarix.Query.Data.RowItem ri2;

                // The {_CrLf} markers are turned back into line breaks only when auto repair is
                // on. With it off, cells are added exactly as parsed.
                bool AutoRepairCsv = ckOptionAutoRepairCsv.Checked;

                int parserErrors = 0;
                var parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(inputFile, encoder);

                using (parser) {

                    parser.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                    // SetDelimiters gets the full delimiter string, so a multi-character entry
                    // from the combo is treated as one delimiter.
                    parser.SetDelimiters(delimiter);
                    // With TrimWhiteSpace off, cells keep their leading and trailing spaces, and
                    // so do the lengths DataTypeDetect measures. Only captions are trimmed.
                    parser.TrimWhiteSpace = false;
                    // An invalid comment token is ignored and parsing goes on without comment
                    // skipping.
                    if (comments.Length > 0) {
                        try {
                            parser.CommentTokens = new string[] { comments };
                        } catch {
                            // ignore
                        }
                    }

                    int lineNumber = 0;

                    string[] fields;

                    while (!parser.EndOfData) {

                        // This counts records read rather than physical lines, so it can differ
                        // from the line number in the file when skipped lines or quoted line
                        // breaks occur.
                        lineNumber++;

                        if (_abort) {
                            break;
                        }

                        // A record the parser cannot read is counted and skipped, and the file
                        // continues. Only the first _maxErrors - 1 failures are logged.
                        try {
                            fields = parser.ReadFields();
                        } catch (Exception e) {
                            parserErrors++;
                            if (parserErrors < _maxErrors) {
                                // If the parser message already names this line, only the line
                                // number is logged, to keep the log short.
                                if (e.Message.Contains("Line " + lineNumber.ToString())) {
                                    txLog.Text += "\r\nERROR: LoadData Line:" + lineNumber.ToString("N0") + "\r\n";
                                } else {
                                    txLog.Text += "\r\nERROR: LoadData Line:" + lineNumber.ToString() + " " + e.Message + "\r\n";
                                }
                                Application.DoEvents();
                            }
                            continue;
                        }


                        // The first record parsed supplies column captions. A blank caption
                        // becomes "C" plus its position, so the third blank header becomes "C3"
                        // when two columns are already present.
                        if (lineNumber == 1) {
                            foreach (string cell in fields) {
                                global::galrarix.Query.Data.ColumnItem ci = new global::galrarix.Query.Data.ColumnItem();
                                ci.caption = cell.Trim();
                                if (ci.caption.Length == 0) {
                                    ci.caption = "C" + (_rs.column.items.Count + 1).ToString();
                                }
                                _rs.column.Add(ci);
                            }

                            // This text is appended to the log line that bExecute_Click began for
                            // this file.
                            txLog.Text += " Columns: " + _rs.column.items.Count.ToString("N0");
                            Application.DoEvents();

                        } else {

                            ri2 = new global::galrarix.Query.Data.RowItem();
                            foreach (string cell in fields) {
                                // A cell that is a single NUL character is loaded as null rather
                                // than as text.
                                if (cell.Equals(DBNull.Value) || cell == null || cell == '\0'.ToString()) {
                                    ri2.Add (null);
                                    continue;
                                } else if (AutoRepairCsv) {
                                    if (cell.Length > 0) {
                                        if (cell.Contains("{_CrLf}")) {
                                            ri2.Add(cell.Replace("{_CrLf}","\r\n"));
                                        } else {
                                            ri2.Add(cell);
                                        }
                                    } else {
                                        ri2.Add("");
                                    }
                                } else {
                                    ri2.Add (cell);
                                }
                            }
                            _rs.row.Add(ri2);

                        }

                    }

                    txLog.Text += " Rows: " + _rs.row.items.Count.ToString("N0");
                    Application.DoEvents();

                }

                // The copy is deleted only after parsing has finished and the using block has
                // disposed the parser.
                if (_repairFile.Length > 0) {
                    if (File.Exists(_repairFile)) {
                        File.Delete (_repairFile);
                    }
                }

                return true;

            } catch (Exception e) {
                txLog.Text += "\r\nERROR: LoadData: " + e.Message + "\r\n"; 
                return false;
            }

        }



        private void btAbort_Click(object sender, EventArgs e) {
            // This only sets the flag. Work stops at the next check, which is before each record
            // in LoadData and between the stages in bExecute_Click.
            _abort = true;
        }


        /// <summary>
        /// Both folder buttons set RootFolder to MyComputer before showing the dialog, which
        /// replaces the Personal root set in the designer.
        /// </summary>
        private void btCsvFolder_Click(object sender, EventArgs e) {

            folderBrowserDialog.Description = "CSV Folder";
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog.ShowNewFolderButton = true;

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK) {
                return;
            }

            txCsvFolder.Text = folderBrowserDialog.SelectedPath.Trim();

        }

        private void btOutputFolder_Click(object sender, EventArgs e) {

            folderBrowserDialog.Description = "Output Folder";
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
            folderBrowserDialog.ShowNewFolderButton = true;

            if (folderBrowserDialog.ShowDialog() != DialogResult.OK) {
                return;
            }

            txOutputFolder.Text = folderBrowserDialog.SelectedPath.Trim();
        }



        #endregion

        // ================================================
        #region _Form_Support

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            // components owns the tooltip created in InitializeComponent, so disposing it releases
            // the tooltip along with the form.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StudioCsvConvertToSqlSchema));
            this.txCsvFolder = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txLog = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btCancel = new System.Windows.Forms.Button();
            this.bExecute = new System.Windows.Forms.Button();
            this.label50 = new System.Windows.Forms.Label();
            this.cbCsvDelimiter = new System.Windows.Forms.ComboBox();
            this.ckOptionUseDatetime2 = new System.Windows.Forms.CheckBox();
            this.txOutputFolder = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.cbFileExtension = new System.Windows.Forms.ComboBox();
            this.ckOptionGenerateInsertSql = new System.Windows.Forms.CheckBox();
            this.ckOptionSingleSqlFile = new System.Windows.Forms.CheckBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.ckOptionAutoRepairCsv = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.ckOptionUseVarcharMax = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckOptionShowWarnings = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.spOptionMaxErrors = new System.Windows.Forms.NumericUpDown();
            this.txUniqueForce = new System.Windows.Forms.TextBox();
            this.txDataTypeForce = new System.Windows.Forms.TextBox();
            this.btAbort = new System.Windows.Forms.Button();
            this.btCsvFolder = new System.Windows.Forms.Button();
            this.btOutputFolder = new System.Windows.Forms.Button();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.cbFileFilter = new System.Windows.Forms.ComboBox();
            this.label83 = new System.Windows.Forms.Label();
            this.cbCsvEncoding = new System.Windows.Forms.ComboBox();
            this.txCsvComments = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spOptionMaxErrors)).BeginInit();
            this.SuspendLayout();
            // 
            // txCsvFolder
            // 
            this.txCsvFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txCsvFolder.Location = new System.Drawing.Point(12, 30);
            this.txCsvFolder.Name = "txCsvFolder";
            this.txCsvFolder.Size = new System.Drawing.Size(613, 22);
            this.txCsvFolder.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(79, 17);
            this.label1.TabIndex = 2;
            this.label1.Text = "CSV Folder";
            this.toolTip1.SetToolTip(this.label1, "The folder from where to read the CSV files");
            // 
            // txLog
            // 
            this.txLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txLog.Font = new System.Drawing.Font("Courier New", 10.2F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txLog.Location = new System.Drawing.Point(12, 372);
            this.txLog.Multiline = true;
            this.txLog.Name = "txLog";
            this.txLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txLog.Size = new System.Drawing.Size(1017, 354);
            this.txLog.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 352);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(32, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Log";
            // 
            // btCancel
            // 
            this.btCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Location = new System.Drawing.Point(916, 732);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(113, 28);
            this.btCancel.TabIndex = 8;
            this.btCancel.Text = "&Close";
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new System.EventHandler(this.btCancel_Click);
            // 
            // bExecute
            // 
            this.bExecute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bExecute.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.bExecute.Location = new System.Drawing.Point(709, 732);
            this.bExecute.Name = "bExecute";
            this.bExecute.Size = new System.Drawing.Size(164, 28);
            this.bExecute.TabIndex = 7;
            this.bExecute.Text = "&Execute";
            this.bExecute.UseVisualStyleBackColor = false;
            this.bExecute.Click += new System.EventHandler(this.bExecute_Click);
            // 
            // label50
            // 
            this.label50.AccessibleDescription = "FormatCSVDelimiter";
            this.label50.AutoSize = true;
            this.label50.Location = new System.Drawing.Point(15, 25);
            this.label50.Name = "label50";
            this.label50.Size = new System.Drawing.Size(94, 17);
            this.label50.TabIndex = 116;
            this.label50.Text = "CSV Delimiter";
            // 
            // cbCsvDelimiter
            // 
            this.cbCsvDelimiter.FormattingEnabled = true;
            this.cbCsvDelimiter.Items.AddRange(new object[] {
            "Comma",
            "Tab",
            ";",
            "|",
            "Enter Char"});
            this.cbCsvDelimiter.Location = new System.Drawing.Point(15, 45);
            this.cbCsvDelimiter.Name = "cbCsvDelimiter";
            this.cbCsvDelimiter.Size = new System.Drawing.Size(114, 24);
            this.cbCsvDelimiter.TabIndex = 117;
            this.cbCsvDelimiter.Text = "Tab";
            // 
            // ckOptionUseDatetime2
            // 
            this.ckOptionUseDatetime2.AutoSize = true;
            this.ckOptionUseDatetime2.Location = new System.Drawing.Point(760, 25);
            this.ckOptionUseDatetime2.Name = "ckOptionUseDatetime2";
            this.ckOptionUseDatetime2.Size = new System.Drawing.Size(221, 21);
            this.ckOptionUseDatetime2.TabIndex = 119;
            this.ckOptionUseDatetime2.Text = "Default to Datetime2 for Dates";
            this.toolTip1.SetToolTip(this.ckOptionUseDatetime2, "Some CSV dates cloud start from year 1 which is only handled by the data type dat" +
        "etime2\r\nwhile the default datetime only handles 1753-01-01 through 9999-12-31");
            this.ckOptionUseDatetime2.UseVisualStyleBackColor = true;
            // 
            // txOutputFolder
            // 
            this.txOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txOutputFolder.Location = new System.Drawing.Point(12, 85);
            this.txOutputFolder.Name = "txOutputFolder";
            this.txOutputFolder.Size = new System.Drawing.Size(613, 22);
            this.txOutputFolder.TabIndex = 122;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 64);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(95, 17);
            this.label3.TabIndex = 121;
            this.label3.Text = "Output Folder";
            this.toolTip1.SetToolTip(this.label3, "By default the CSV Folder is used for output files.\r\n\r\nIf you require another f" +
        "older location then set the folder here");
            // 
            // label4
            // 
            this.label4.AccessibleDescription = "FormatCSVDelimiter";
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(676, 10);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(95, 17);
            this.label4.TabIndex = 123;
            this.label4.Text = "File Extension";
            // 
            // cbFileExtension
            // 
            this.cbFileExtension.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFileExtension.FormattingEnabled = true;
            this.cbFileExtension.Items.AddRange(new object[] {
            "CSV",
            "TXT",
            "DAT"});
            this.cbFileExtension.Location = new System.Drawing.Point(676, 30);
            this.cbFileExtension.Name = "cbFileExtension";
            this.cbFileExtension.Size = new System.Drawing.Size(114, 24);
            this.cbFileExtension.TabIndex = 124;
            this.cbFileExtension.Text = "CSV";
            // 
            // ckOptionGenerateInsertSql
            // 
            this.ckOptionGenerateInsertSql.AutoSize = true;
            this.ckOptionGenerateInsertSql.Checked = true;
            this.ckOptionGenerateInsertSql.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckOptionGenerateInsertSql.Location = new System.Drawing.Point(761, 79);
            this.ckOptionGenerateInsertSql.Name = "ckOptionGenerateInsertSql";
            this.ckOptionGenerateInsertSql.Size = new System.Drawing.Size(176, 21);
            this.ckOptionGenerateInsertSql.TabIndex = 125;
            this.ckOptionGenerateInsertSql.Text = "Generate INSERT SQL\r\n";
            this.ckOptionGenerateInsertSql.UseVisualStyleBackColor = true;
            // 
            // ckOptionSingleSqlFile
            // 
            this.ckOptionSingleSqlFile.AutoSize = true;
            this.ckOptionSingleSqlFile.Location = new System.Drawing.Point(761, 106);
            this.ckOptionSingleSqlFile.Name = "ckOptionSingleSqlFile";
            this.ckOptionSingleSqlFile.Size = new System.Drawing.Size(184, 21);
            this.ckOptionSingleSqlFile.TabIndex = 126;
            this.ckOptionSingleSqlFile.Text = "Output to single SQL file";
            this.toolTip1.SetToolTip(this.ckOptionSingleSqlFile, "when enabled a single file of name database.sql is created\r\notherwise a file for " +
        "every csv file is created ###.sql");
            this.ckOptionSingleSqlFile.UseVisualStyleBackColor = true;
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 25000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // label5
            // 
            this.label5.AccessibleDescription = "";
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(156, 23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(121, 17);
            this.label5.TabIndex = 127;
            this.label5.Text = "Force Data Types";
            this.toolTip1.SetToolTip(this.label5, resources.GetString("label5.ToolTip"));
            // 
            // label6
            // 
            this.label6.AccessibleDescription = "";
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(467, 23);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(99, 17);
            this.label6.TabIndex = 129;
            this.label6.Text = "Index Columns";
            this.toolTip1.SetToolTip(this.label6, resources.GetString("label6.ToolTip"));
            // 
            // ckOptionAutoRepairCsv
            // 
            this.ckOptionAutoRepairCsv.AutoSize = true;
            this.ckOptionAutoRepairCsv.Checked = true;
            this.ckOptionAutoRepairCsv.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckOptionAutoRepairCsv.Location = new System.Drawing.Point(761, 133);
            this.ckOptionAutoRepairCsv.Name = "ckOptionAutoRepairCsv";
            this.ckOptionAutoRepairCsv.Size = new System.Drawing.Size(211, 21);
            this.ckOptionAutoRepairCsv.TabIndex = 131;
            this.ckOptionAutoRepairCsv.Text = "Auto repair broken CSV data";
            this.toolTip1.SetToolTip(this.ckOptionAutoRepairCsv, "This checks the column counts of every row to ensure they match the header\r\n\r\nIf " +
        "notes contain cr lf that should be used as the line terminator this is fixed.\r\n\r" +
        "\n\r\nRemove this check to improve speed");
            this.ckOptionAutoRepairCsv.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AccessibleDescription = "FormatCSVDelimiter";
            this.label8.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(816, 10);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(68, 17);
            this.label8.TabIndex = 131;
            this.label8.Text = "Filter files";
            this.toolTip1.SetToolTip(this.label8, "Filter the files returns using SQL Like type filters\r\n\r\nThe match is based on th" +
        "e file name without the extension or directory path\r\n\r\ne.g.\r\n\r\n%Invoince%\r\n\r\nA" +
        "ccount%\r\n\r\n%Lines\r\n");
            // 
            // ckOptionUseVarcharMax
            // 
            this.ckOptionUseVarcharMax.AutoSize = true;
            this.ckOptionUseVarcharMax.Location = new System.Drawing.Point(761, 52);
            this.ckOptionUseVarcharMax.Name = "ckOptionUseVarcharMax";
            this.ckOptionUseVarcharMax.Size = new System.Drawing.Size(192, 21);
            this.ckOptionUseVarcharMax.TabIndex = 134;
            this.ckOptionUseVarcharMax.Text = "Default to nVarchar(max) ";
            this.toolTip1.SetToolTip(this.ckOptionUseVarcharMax, "Normally the length is auto calculated on text fields.\r\n\r\nEnable this option to s" +
        "et all varchar columns to nvarchar(max)");
            this.ckOptionUseVarcharMax.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.txCsvComments);
            this.groupBox1.Controls.Add(this.label83);
            this.groupBox1.Controls.Add(this.cbCsvEncoding);
            this.groupBox1.Controls.Add(this.ckOptionShowWarnings);
            this.groupBox1.Controls.Add(this.ckOptionUseVarcharMax);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.spOptionMaxErrors);
            this.groupBox1.Controls.Add(this.ckOptionAutoRepairCsv);
            this.groupBox1.Controls.Add(this.txUniqueForce);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.txDataTypeForce);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cbCsvDelimiter);
            this.groupBox1.Controls.Add(this.ckOptionSingleSqlFile);
            this.groupBox1.Controls.Add(this.label50);
            this.groupBox1.Controls.Add(this.ckOptionGenerateInsertSql);
            this.groupBox1.Controls.Add(this.ckOptionUseDatetime2);
            this.groupBox1.Location = new System.Drawing.Point(12, 122);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(1004, 227);
            this.groupBox1.TabIndex = 127;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Options";
            // 
            // ckOptionShowWarnings
            // 
            this.ckOptionShowWarnings.AutoSize = true;
            this.ckOptionShowWarnings.Checked = true;
            this.ckOptionShowWarnings.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckOptionShowWarnings.Location = new System.Drawing.Point(760, 160);
            this.ckOptionShowWarnings.Name = "ckOptionShowWarnings";
            this.ckOptionShowWarnings.Size = new System.Drawing.Size(141, 21);
            this.ckOptionShowWarnings.TabIndex = 135;
            this.ckOptionShowWarnings.Text = "Show WARNINGs";
            this.ckOptionShowWarnings.UseVisualStyleBackColor = true;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(759, 188);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(122, 17);
            this.label7.TabIndex = 133;
            this.label7.Text = "Max errors per file";
            // 
            // spOptionMaxErrors
            // 
            this.spOptionMaxErrors.Location = new System.Drawing.Point(919, 187);
            this.spOptionMaxErrors.Name = "spOptionMaxErrors";
            this.spOptionMaxErrors.Size = new System.Drawing.Size(62, 22);
            this.spOptionMaxErrors.TabIndex = 132;
            this.spOptionMaxErrors.Value = new decimal(new int[] {
            100,
            0,
            0,
            0});
            // 
            // txUniqueForce
            // 
            this.txUniqueForce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txUniqueForce.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txUniqueForce.Location = new System.Drawing.Point(470, 45);
            this.txUniqueForce.Multiline = true;
            this.txUniqueForce.Name = "txUniqueForce";
            this.txUniqueForce.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txUniqueForce.Size = new System.Drawing.Size(263, 164);
            this.txUniqueForce.TabIndex = 130;
            // 
            // txDataTypeForce
            // 
            this.txDataTypeForce.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.txDataTypeForce.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txDataTypeForce.Location = new System.Drawing.Point(159, 45);
            this.txDataTypeForce.Multiline = true;
            this.txDataTypeForce.Name = "txDataTypeForce";
            this.txDataTypeForce.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txDataTypeForce.Size = new System.Drawing.Size(274, 164);
            this.txDataTypeForce.TabIndex = 128;
            // 
            // btAbort
            // 
            this.btAbort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btAbort.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
            this.btAbort.Location = new System.Drawing.Point(439, 732);
            this.btAbort.Name = "btAbort";
            this.btAbort.Size = new System.Drawing.Size(175, 28);
            this.btAbort.TabIndex = 128;
            this.btAbort.Text = "Abort";
            this.btAbort.UseVisualStyleBackColor = false;
            this.btAbort.Visible = false;
            this.btAbort.Click += new System.EventHandler(this.btAbort_Click);
            // 
            // btCsvFolder
            // 
            this.btCsvFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btCsvFolder.Location = new System.Drawing.Point(631, 30);
            this.btCsvFolder.Name = "btCsvFolder";
            this.btCsvFolder.Size = new System.Drawing.Size(24, 22);
            this.btCsvFolder.TabIndex = 129;
            this.btCsvFolder.Text = "..";
            this.btCsvFolder.UseVisualStyleBackColor = true;
            this.btCsvFolder.Click += new System.EventHandler(this.btCsvFolder_Click);
            // 
            // btOutputFolder
            // 
            this.btOutputFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btOutputFolder.Location = new System.Drawing.Point(631, 85);
            this.btOutputFolder.Name = "btOutputFolder";
            this.btOutputFolder.Size = new System.Drawing.Size(24, 22);
            this.btOutputFolder.TabIndex = 130;
            this.btOutputFolder.Text = "..";
            this.btOutputFolder.UseVisualStyleBackColor = true;
            this.btOutputFolder.Click += new System.EventHandler(this.btOutputFolder_Click);
            // 
            // folderBrowserDialog
            // 
            this.folderBrowserDialog.RootFolder = System.Environment.SpecialFolder.Personal;
            // 
            // cbFileFilter
            // 
            this.cbFileFilter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbFileFilter.FormattingEnabled = true;
            this.cbFileFilter.Items.AddRange(new object[] {
            "",
            "%Invoices%",
            "Accounts%",
            "%Details"});
            this.cbFileFilter.Location = new System.Drawing.Point(816, 30);
            this.cbFileFilter.Name = "cbFileFilter";
            this.cbFileFilter.Size = new System.Drawing.Size(200, 24);
            this.cbFileFilter.TabIndex = 132;
            // 
            // label83
            // 
            this.label83.AccessibleDescription = "DataEncoding";
            this.label83.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label83.AutoSize = true;
            this.label83.Location = new System.Drawing.Point(15, 83);
            this.label83.Name = "label83";
            this.label83.Size = new System.Drawing.Size(67, 17);
            this.label83.TabIndex = 139;
            this.label83.Text = "Encoding";
            this.toolTip1.SetToolTip(this.label83, resources.GetString("label83.ToolTip"));
            // 
            // cbCsvEncoding
            // 
            this.cbCsvEncoding.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.cbCsvEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCsvEncoding.FormattingEnabled = true;
            this.cbCsvEncoding.Items.AddRange(new object[] {
            "",
            "ANSI",
            "Unicode",
            "UTF7",
            "UTF8",
            "UTF16",
            "UTF32",
            "Shift-JIS",
            "BigEndianUnicode",
            "BOM",
            "Code Page No. e.g. 932",
            "iso code e.g. iso-2022-jp"});
            this.cbCsvEncoding.Location = new System.Drawing.Point(15, 103);
            this.cbCsvEncoding.Name = "cbCsvEncoding";
            this.cbCsvEncoding.Size = new System.Drawing.Size(114, 24);
            this.cbCsvEncoding.TabIndex = 140;
            // 
            // txCsvComments
            // 
            this.txCsvComments.Location = new System.Drawing.Point(18, 158);
            this.txCsvComments.Name = "txCsvComments";
            this.txCsvComments.Size = new System.Drawing.Size(106, 22);
            this.txCsvComments.TabIndex = 141;
            // 
            // label9
            // 
            this.label9.AccessibleDescription = "Comments";
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(15, 138);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(74, 17);
            this.label9.TabIndex = 142;
            this.label9.Text = "Comments";
            this.toolTip1.SetToolTip(this.label9, "Exclude comment lines from CSV\r\ne.g.\r\n\r\nSkip any lines that begin with // mark an" +
        "d parse the rest of the lines\r\n\r\n//\r\n\r\n/*");
            // 
            // StudioCsvConvertToSqlSchema
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1041, 763);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.cbFileFilter);
            this.Controls.Add(this.btOutputFolder);
            this.Controls.Add(this.btCsvFolder);
            this.Controls.Add(this.btAbort);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cbFileExtension);
            this.Controls.Add(this.txOutputFolder);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.bExecute);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txLog);
            this.Controls.Add(this.txCsvFolder);
            this.Controls.Add(this.label1);
            this.Name = "StudioCsvConvertToSqlSchema";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Convert CSV files to SQL scripts";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spOptionMaxErrors)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion




        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox txCsvFolder;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Receives all progress and error text. Each file adds one line with its size and counts,
        /// and errors are appended below that line.
        /// </summary>
        private System.Windows.Forms.TextBox txLog;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btCancel;
        private System.Windows.Forms.Button bExecute;
        private System.Windows.Forms.Label label50;
        /// <summary>
        /// Starts as Tab. Only the labels Tab and Comma are mapped to characters, and any other
        /// text is used as the delimiter as typed.
        /// </summary>
        private System.Windows.Forms.ComboBox cbCsvDelimiter;
        /// <summary>
        /// Read only when a column is typed as date-time, to choose datetime2 over datetime as the
        /// type name.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionUseDatetime2;
        private System.Windows.Forms.TextBox txOutputFolder;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Its text is joined as "*." plus the entry to form the file search pattern, so the
        /// default CSV gives *.CSV.
        /// </summary>
        private System.Windows.Forms.ComboBox cbFileExtension;
        /// <summary>
        /// Checked by default. When cleared, scripts contain only the table and foreign-key SQL.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionGenerateInsertSql;
        /// <summary>
        /// Read twice in a run: once to delete database.sql at the start, and once per table to
        /// pick the output path.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionSingleSqlFile;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Holds one pattern=type hint per line. DataTypeDetect parses it again for every file.
        /// </summary>
        private System.Windows.Forms.TextBox txDataTypeForce;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// Holds one pattern or pattern=value per line. A value starting with "un" marks the column
        /// unique.
        /// </summary>
        private System.Windows.Forms.TextBox txUniqueForce;
        private System.Windows.Forms.Label label6;
        /// <summary>
        /// Hidden in the designer and shown only while a run is in progress.
        /// </summary>
        private System.Windows.Forms.Button btAbort;
        private System.Windows.Forms.Button btCsvFolder;
        private System.Windows.Forms.Button btOutputFolder;
        public System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        /// <summary>
        /// Checked by default. RepairData reads it to decide whether to write a copy, and LoadData
        /// reads it to decide whether to decode {_CrLf}.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionAutoRepairCsv;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Defaults to 100 and is read once per run into _maxErrors.
        /// </summary>
        private System.Windows.Forms.NumericUpDown spOptionMaxErrors;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Holds a SQL LIKE pattern applied to each file name without its extension.
        /// </summary>
        private System.Windows.Forms.ComboBox cbFileFilter;
        /// <summary>
        /// When checked, every text column gets length -1, whatever its observed length or name.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionUseVarcharMax;
        /// <summary>
        /// Controls only the short-row warnings from RepairData. Errors for long rows are logged
        /// regardless.
        /// </summary>
        private System.Windows.Forms.CheckBox ckOptionShowWarnings;
        private System.Windows.Forms.Label label9;
        /// <summary>
        /// The trimmed text becomes the only comment token for the parser. An empty box means no
        /// lines are skipped as comments.
        /// </summary>
        private System.Windows.Forms.TextBox txCsvComments;
        private System.Windows.Forms.Label label83;
        /// <summary>
        /// A drop-down list, so only its listed entries can be chosen. The text goes to
        /// EncodingGet, and the result is used only by LoadData.
        /// </summary>
        private System.Windows.Forms.ComboBox cbCsvEncoding;
    }
}
