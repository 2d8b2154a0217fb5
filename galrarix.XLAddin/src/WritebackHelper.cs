/*
 * Binds Excel worksheet ranges to a server table and writes their values back to it. Binding
 * definitions are stored in workbook storage as XML and checked against the server schema, then
 * the bound cells are read into records, which go to the gateway or to CSV or fixed-width files.
 * Process is the main path: Validate, then PruneRemovedMergeNewFields, then driver choice, then
 * binding resolution, option parsing, record building and the gateway call. Results go through
 * WritebackAddLogging to a logging cell or shape, or to the add-in log. Static state is the
 * cell-helper form reference, which the shared form-closing handler resets, and the
 * LogEventListener event.
 */
namespace galrarix.XLAddin
{
    using galrarix.Library;
    using galrarix.Query;
    using galrarix.Query.Command;
    using galrarix.Schema.Field;
    using galrarix.Types;
    using galrarix.Types.Process;
    using galrarix.Types.Product;
    using galrarix.Types.Table;
    using galrarix.Types.Writeback;
    using galrarix.Windows;
    using galrarix.XLAddin.Forms;
    using galrarix.XLAddin.Types;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Security.Authentication;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    

    /// <summary>
    /// Static helper shared by the writeback forms and the worksheet commands. All its methods and
    /// properties are static, and the two nested classes carry per-cell and per-error data for
    /// ClearWriteback and for the validation-error template.
    /// </summary>
    class WritebackHelper
    {
        /// <summary>
        /// The single cell-helper form, or null when none is open. ShowWriteBackCell uses it to
        /// allow one instance at a time, the Cell* properties read it, and writeback_FormClosing
        /// resets it to null.
        /// </summary>
        static WritebackCell fmCell;

        /// <summary>
        /// Opens the writeback editor for a service and product as a modeless window owned by the
        /// Excel main window, so it stays above Excel while the workbook remains usable.
        /// </summary>
        public static void ShowWriteBack(string serviceCode, string productCode)
        {
            var _productMethodForm = new WriteBack(serviceCode, productCode);
            _productMethodForm.FormClosing += new FormClosingEventHandler(writeback_FormClosing);
            _productMethodForm.Show(StaticCore.ExcelIWin32Window);
        }

        /// <summary>
        /// Same as the two-argument overload, but opens an existing writeback definition by name.
        /// Both overloads hook the shared closing handler.
        /// </summary>
        public static void ShowWriteBack(string serviceCode, string productCode, string writebackName)
        {
            var _productMethodForm = new WriteBack(serviceCode, productCode, writebackName);
            _productMethodForm.FormClosing += new FormClosingEventHandler(writeback_FormClosing);
            _productMethodForm.Show(StaticCore.ExcelIWin32Window);
        }

        /// <summary>
        /// Shared closing handler for every form opened here. It returns focus to the Excel window
        /// and clears fmCell whichever form is closing, so after any of these forms closes, the
        /// Cell* properties report no helper until ShowWriteBackCell runs again.
        /// </summary>
        static void writeback_FormClosing(object sender, FormClosingEventArgs e)
        {
            StaticCore.ExcelIWin32Window.SetActiveWindow();
            fmCell = null;
        }

        /// <summary>
        /// Name of the writeback shown in the cell helper, or an empty string when no helper is
        /// open.
        /// </summary>
        public static string CellWritebackName
        {
            get { return fmCell == null ? "" : fmCell.WritebackName; }
        }

        /// <summary>
        /// True while the cell-helper form exists, that is, between ShowWriteBackCell and the next
        /// close of a form opened here.
        /// </summary>
        public static bool CellWritebackVisible
        {
            get { return fmCell == null ? false : true; }
        }

        /// <summary>
        /// Reads the helper's preview check box and gives false when the helper is closed, so
        /// callers need no null check.
        /// </summary>
        public static bool CellWritebackPreview
        {
            get { return fmCell == null ? false : fmCell.chkPreview.Checked; }
        }

        /// <summary>
        /// Shows the cell helper for one writeback. Only one helper is allowed: if one is already
        /// open the call returns without changing it, even when WritebackName differs. The window
        /// title carries the writeback name.
        /// </summary>
        public static void ShowWriteBackCell(string WritebackName, string serviceCode, string productCode)
        {
            if (fmCell != null)
                return;
            fmCell = new WritebackCell();
            fmCell.WritebackName = WritebackName;
            fmCell.Text = "Writeback Helper : " + WritebackName;
            fmCell.FormClosing += new FormClosingEventHandler(writeback_FormClosing);
            fmCell.Show(StaticCore.ExcelIWin32Window);
        }
        /// <summary>
        /// Stores a writeback definition in workbook storage under the given name, as binary XML of
        /// the WriteBack storage type. Errors are logged to the add-in log and swallowed, so the
        /// caller gets no return value telling it the save failed. Deserialise is the matching
        /// reader.
        /// </summary>
        public static void Serialise(Storage store, string name, galrarix.XLAddin.Types.Writeback writeBackDefinition)
        {
            try
            {
                MemoryStream ms = new MemoryStream();

                ms = new MemoryStream(Serialize.XmlBinaryWrite(writeBackDefinition, true));
                // Rewinds the stream so SetBinaryData reads the serialised bytes from the start.
                ms.Position = 0;
                store.SetBinaryData(name, ms, false, galrarix.XLAddin.StorageType.WriteBack);
                ms.Close();
            }
            catch (Exception ex)
            {
                galrarix.XLAddin.Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
            }
        }
        /// <summary>
        /// Compares a definition with the one saved under writebackName by serialising both to XML
        /// text and comparing the strings, so any difference in a serialised member makes them
        /// unequal. Returns false when nothing is stored, when reading or serialising throws, or
        /// when the text differs.
        /// </summary>
        public static bool CompareWritebackAsEqual(Storage store, string writebackName, galrarix.XLAddin.Types.Writeback writeBackDefinition)
        {
            try
            {
                galrarix.XLAddin.Types.Writeback existingDefinition = WritebackHelper.Deserialise(store, writebackName);
                if (existingDefinition == null)
                    return false;

                if (Serialize.XmlStringWrite(existingDefinition) == Serialize.XmlStringWrite(writeBackDefinition))
                    return true;
            }
            catch (Exception ex)
            {
                galrarix.XLAddin.Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
            }
            return false;
        }
        /// <summary>
        /// Reads a definition saved by Serialise. Returns null when the name is absent, when the
        /// stored data is empty, or when deserialising throws; in the last case the exception is
        /// logged. Callers must handle null.
        /// </summary>
        public static galrarix.XLAddin.Types.Writeback Deserialise(Storage store, string writeBackName)
        {
            galrarix.XLAddin.Types.Writeback storeResult = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // TryGetBinaryData copies the stored bytes into ms and reports whether the
                    // name was found under the WriteBack storage type.
                    if (store.TryGetBinaryData(writeBackName, galrarix.XLAddin.StorageType.WriteBack, ms))
                    {
                        if (ms.Length > 0)
                        {
                            ms.Position = 0;
                            storeResult = (galrarix.XLAddin.Types.Writeback)Serialize.XmlBinaryRead(ms.ToArray(), typeof(galrarix.XLAddin.Types.Writeback), true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.XLAddin.Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
            }
            return storeResult;
        }

        

        /// <summary>
        /// Returns localised text when a Localization is given, and defaultValue is then ignored.
        /// Without one it returns defaultValue, or the key text itself when defaultValue is empty.
        /// For example, (null, "FileName", "Filename") gives "Filename", and (null, "FileName", "")
        /// gives "FileName".
        /// </summary>
        public static string LanguageTextDefGet(Localization localization, string text, string defaultValue)
        {
            if (localization == null)
                return defaultValue.Length == 0 ? text : defaultValue;
            else
                return localization.GetText(text);
        }

        /// <summary>
        /// Overload that passes one parameter to the localised text. Without a localization it
        /// falls back the same way and param1 is not used: (null, "DataOutputTo", "CSV", "Output to
        /// CSV") gives "Output to CSV".
        /// </summary>
        public static string LanguageTextDefGet(Localization localization, string text, string param1, string defaultValue)
        {
            if (localization == null)
                return defaultValue.Length == 0 ? text : defaultValue;
            else
                return localization.GetText(text, param1);
        }

        /// <summary>
        /// Returns the stored super field value, unless it starts with '='. In that case the value
        /// is evaluated as a formula on the sheet that holds Excel's active cell, not on a given
        /// worksheet. Validate and DeserialiseLookups evaluate against the worksheet passed to them
        /// instead.
        /// </summary>
        public static string GetEvaluatedSuperField(galrarix.XLAddin.Types.Writeback wb)
        {
            if (!wb.SuperFieldValue.StartsWith("="))
                return wb.SuperFieldValue;
            else
                return StaticCore.Excel.ActiveCell.Parent.Evaluate(wb.SuperFieldValue).ToString();
        }

        /// <summary>
        /// Same rule for the service code: a leading '=' makes it a formula evaluated on the active
        /// cell's sheet, otherwise the literal code is returned. Validate calls this first, so a
        /// cell-driven service code is resolved before any server lookup.
        /// </summary>
        public static string GetEvaluatedServiceCode(galrarix.XLAddin.Types.Writeback wb)
        {
            if (!wb.ServiceCode.StartsWith("="))
                return wb.ServiceCode;
            else
                return StaticCore.Excel.ActiveCell.Parent.Evaluate(wb.ServiceCode).ToString();
        }

        /// <summary>
        /// Checks a definition against the server and returns its parts through out parameters. On
        /// false, errorMessage says why and later outputs may still be null. Steps in order:
        /// resolve the service code, find the product, and build a detail query for the table,
        /// filtered by the super field when the product has one. Then validate the query, fetch the
        /// table and its display list, and link each binding to its display item. As a side effect
        /// it replaces wb.ProcessOptions with a rebuilt list, so a caller that later saves wb
        /// stores that list.
        /// </summary>
        public static bool Validate(galrarix.XLAddin.Types.Writeback wb, out galrarix.Types.Product.Item productTypeItem, out galrarix.Types.Table.Item table, out galrarix.Query.Command.Item query, out galrarix.Types.Writeback.DisplayList displayList, out string errorMessage, Worksheet context, Localization localization)
        {
            table = null;
            productTypeItem = null;
            errorMessage = null;
            query = null;
            displayList = null;
            string serviceCode;

            serviceCode = GetEvaluatedServiceCode(wb);

            // Only a formula-derived service code is checked against the gateway here; a literal
            // code is checked only through the product lookup that follows. The code treats a
            // result of -99 as an invalid code, and the message quotes both the evaluated code and
            // the source formula.
            if (wb.ServiceCode.StartsWith("="))
            {
                if (StaticCore.Gateway().getTargetStrict(serviceCode) == -99)
                {
                    errorMessage = "Invalid Service Code:" + serviceCode + " based on cell ref " + wb.ServiceCode;
                    return false;
                }
            }

            // GetItem fills productTypeItem; a false result stops validation with the product code
            // in the message.
            if (!StaticCore.Gateway().schema.product.GetItem(StaticCore.UserSessionID, serviceCode, wb.ProductCode, out productTypeItem))
            {
                errorMessage = "Invalid Product:" + wb.ProductCode;
                return false;
            }

            // A Localization is built from the server's languages when none is given, so
            // CreateDisplayItemForProcessOptions at the end of this method gets localised labels
            // rather than the English fallbacks.
            if (localization == null)
                localization = new galrarix.Windows.Localization(StaticCore.Gateway().server.languages.LocalizationCreate());

            // Detail-mode query on the definition's table. Every gateway call below takes this
            // query, so its service, product, table and filter decide which table and display list
            // come back.
            query = new Query.Command.Item(galrarix.Query.QueryMode.Detail, serviceCode, wb.ProductCode, wb.Table);

            //apply filter to query.
            if (productTypeItem.superField.active)
            {
                //superfield expression - evaluate
                string superFieldValue = wb.SuperFieldValue;
                // A super field value starting with '=' is evaluated on the context worksheet, so
                // the filter uses the cell's current value. For example, '=B1' with B1 holding EU
                // gives a filter of super field equal to EU.
                if (wb.SuperFieldValue.StartsWith("="))
                {
                    superFieldValue = context.Evaluate(superFieldValue).ToString();
                }

                // Equality filter on the product's super field code, so query validation, the
                // table lookup and the display list all apply to that one super field value.
                FilterItem filterItem = new FilterItem(productTypeItem.superField.field.code
                            , FilterOperator.Equal, superFieldValue);
                    
                query.filter.Add(filterItem);
            }

            // Validates to table level. The query is passed by ref and may be replaced, and on
            // failure its status message becomes errorMessage.
            if (!StaticCore.Gateway().query.Validate(StaticCore.UserSessionID, ref query
                    , galrarix.Query.ValidLevel.Table, ValidDetails.None))
            {
                errorMessage = query.status.message;
                return false;
            }

            // get table format to compose writeback
            if (!StaticCore.Gateway().schema.table.GetItem(StaticCore.UserSessionID, query, out table))
            {
                errorMessage = "Invalid Table : " + table.description;
                return false;
            }

            // The display list describes the writable fields of the table in items and extra
            // option fields in options. Both lists are matched to the definition's bindings below.
            if (!StaticCore.Gateway().writeback.GetDisplayList(StaticCore.UserSessionID, query, out displayList))
            {
                errorMessage = "Failed to get the Table writeback fields.";
                return false;
            }

            // Links column bindings to display items. A binding matches the real field's code path
            // when the item has one, and otherwise the item's own code path. For each item only
            // the first matching binding is linked, and bindings that match no field keep the
            // displayItem they already had. Items of other categories are skipped.
            foreach(DisplayItem dis in displayList.items)
            {
                if (dis.category==DisplayItem.Category.Field)
                {
                    foreach (WriteBackColumnBinding cb in wb.ColumnBindings)
                    {
                        if (dis.realFieldItem!=null && cb.fieldCode == dis.realFieldItem.codePath)
                        {
                            cb.displayItem = dis;
                            break;
                        }
                        else if (cb.fieldCode == dis.codePath)
                        {
                            cb.displayItem = dis;
                            break;
                        }
                    }
                }
            }

            // Same linking for option bindings against the display list's option items.
            foreach (DisplayItem dis in displayList.options)
            {
                if (dis.category == DisplayItem.Category.Field)
                {
                    foreach (WriteBackColumnBinding cb in wb.OptionBindings)
                    {
                        if (dis.realFieldItem != null && cb.fieldCode == dis.realFieldItem.codePath)
                        {
                            cb.displayItem = dis;
                            break;
                        }
                        else if (cb.fieldCode == dis.codePath)
                        {
                            cb.displayItem = dis;
                            break;
                        }
                    }
                }
            }

            bool isJavascriptWriteback = false;
            // Whether the product's writeback defaults to update. It only sets the default of the
            // Update Mapped Fields Only option, and a stored value for that option still takes
            // precedence.
            isJavascriptWriteback = StaticCore.Gateway().schema.product.WritebackDefaultIsUpdate(StaticCore.UserSessionID,query.serviceCode,query.productCode);

            // Rebuilds the process option list, keeping stored values for known option codes. The
            // caller's definition now holds the full option list that ExtractOptionsFromWriteback
            // expects.
            wb.ProcessOptions = CreateDisplayItemForProcessOptions(wb.ProcessOptions, localization, isJavascriptWriteback);


            return true;
        }

        /// <summary>
        /// Builds the full process-option binding list in a fixed order: four processing flags,
        /// update-mapped-fields-only, CSV output, filename and delimiter, fixed-width output and
        /// filename, logging, validation, rows-affected and success cells, then skip-zero,
        /// append-validation-errors and recalculate. Each option gets a display item with a
        /// default, and startOptions is searched for a binding with the same code whose reference
        /// text replaces that default. Stored options not in this list are dropped and new ones get
        /// defaults, so the result holds each option exactly once.
        /// </summary>
        public static List<WriteBackColumnBinding> CreateDisplayItemForProcessOptions(List<WriteBackColumnBinding> startOptions, Localization localization, bool isJavascriptWriteback = false)
        {
            List<WriteBackColumnBinding> dis = new List<WriteBackColumnBinding>();
            // A fresh Options object supplies the defaults for the three delete flags, so those
            // defaults follow the Options class rather than literals written here.
            galrarix.Types.Writeback.Options writebackOptions = new galrarix.Types.Writeback.Options();

            // A null list is treated as empty, so every option gets its default.
            if(startOptions == null)
            {
                startOptions = new List<WriteBackColumnBinding>();
            }

            // Each option becomes both a display item for the options grid and a binding whose
            // Reference holds a literal such as True or a cell formula.
            // ExtractOptionsFromWriteback reads these back by the same code strings, so a codePath
            // changed here must also change there.
            var optionItem = new DisplayItem
            {
                codePath = "wbobreakOnFirstRowError"
                ,
                description = LanguageTextDefGet(localization, "WritebackBreakOnFirstRowError", "Break On First Row Error")
                ,
                dataType = CalDataType.Boolean
                ,
                groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                ,
                defaultValue = "True"
            };
            // When a stored binding has the same code, its reference text becomes the default, so
            // a saved literal or '=cell' formula survives the rebuild. Only the first match is
            // used; the same search follows each option below.
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            // The new binding's Reference is built from the chosen default, so the returned
            // binding carries the stored value and its display item shows the same value as its
            // default.
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wbodeleteMode"
                , description = LanguageTextDefGet(localization, "WritebackDeleteMode", "Delete Mode")
                , dataType = CalDataType.Boolean
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = writebackOptions.deleteMode.ToString()
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wbodeleteBasedUniqueKeysOnly"
                , description = LanguageTextDefGet(localization, "WritebackDeleteBasedUniqueKeysOnly", "Delete Based Unique Keys Only")
                , dataType = CalDataType.Boolean
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = writebackOptions.deleteBasedUniqueKeysOnly.ToString()
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wbodeleteBasedIdentityOnly"
                , description = LanguageTextDefGet(localization, "WritebackDeleteBasedIdentiyOnly", "Delete Based Record Identity Only")
                , dataType = CalDataType.Boolean
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = writebackOptions.deleteBasedIdentityOnly.ToString()
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem});

            // Defaults to True only for products whose writeback defaults to update. When this
            // option resolves to true, Process marks every column binding with an empty reference
            // as unmapped.
            optionItem = new DisplayItem
            {
                codePath = "wboUpdate"
                , description = LanguageTextDefGet(localization, "DataUpdateMappedFieldsOnly", "Update Mapped Fields Only")
                , descriptionExt = "Unmapped fields are normally set to a default value by the engine, setting this option to True will ignore the unmapped fields and only use the mapped fields for validation and update."
                , dataType = CalDataType.Boolean
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = isJavascriptWriteback ? "True" : "False"

            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            // The file output flags default to bool.FalseString, the text False, which
            // ExtractOptionsFromWriteback parses with Boolean.TryParse.
            optionItem = new DisplayItem
            {
                codePath = "wboOutputToCSV", description = LanguageTextDefGet(localization, "DataOutputTo", "CSV", "Output to CSV")
                , dataType = CalDataType.Boolean
                , groupDescription = LanguageTextDefGet(localization, "FileOutputOptions", "File Output Options")
                , defaultValue = bool.FalseString
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboCSVFileName"
                , description = "CSV " + LanguageTextDefGet(localization, "FileName", "Filename")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "FileOutputOptions", "File Output Options")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            // Blank by default. ExtractOptionsFromWriteback turns a blank delimiter into a comma
            // and maps keywords such as Tab to their characters.
            optionItem = new DisplayItem
            {
                codePath = "wboCSVDelimiter"
                , description = LanguageTextDefGet(localization, "FormatCSVDelimiter", "CSV Delimiter")
                , descriptionExt = "Default is , if blank otherwise specify e.g. , or ~ or | or the keyword Tab"
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "FileOutputOptions", "File Output Options")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            // The label nests one lookup inside another: the localised Fixed Width text becomes
            // the parameter of the Output to text, and without a localization both fall back to
            // Output to Fixed Width.
            optionItem = new DisplayItem
            {
                codePath = "wboOutputToNDF"
                , description = LanguageTextDefGet(localization, "DataOutputTo", LanguageTextDefGet(localization, "FixedWidth", "Fixed Width"), "Output to Fixed Width")
                , dataType = CalDataType.Boolean
                , groupDescription = LanguageTextDefGet(localization, "FileOutputOptions", "File Output Options")
                , defaultValue = bool.FalseString
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboNDFFileName"
                , description = LanguageTextDefGet(localization, "FixedWidth", "Fixed Width") + " - " + LanguageTextDefGet(localization, "FileName", "Filename")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "FileOutputOptions", "File Output Options")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            // Cell options hold a reference such as '=B2' rather than a flag. Process strips the
            // first character and reads the cell, so a value here is expected to start with '='.
            optionItem = new DisplayItem
            {
                codePath = "wboLoggingCell"
                , description = LanguageTextDefGet(localization, "DataLoggingCell", "Logging Cell")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "DataLogging", "Logging")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboValidationCell"
                , description = LanguageTextDefGet(localization, "ValidationCell", "Validation Cell")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "Validation", "Validation")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboRowsAffectedCell"
                , description = LanguageTextDefGet(localization, "RowsAffectedCell", "Rows Affected Cell")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "DataLogging", "Logging")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboSuccessCell"
                , description = LanguageTextDefGet(localization, "SuccessCell", "Success Cell")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "DataLogging", "Logging")
                , defaultValue = ""
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });


            // Although this option and the two after it are flags, they are typed as String.
            // ExtractOptionsFromWriteback passes them on unparsed, and Process then accepts either
            // a literal true or false or an '=cell' reference.
            optionItem = new DisplayItem
            {
                codePath = "wboSkipZeroValues"
                , description = LanguageTextDefGet(localization, "SkipZeroValuesMatrix", "Skip Zero values for Matrix Writeback")
                , dataType = CalDataType.String
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = "False"
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboAddValidationErrorsToTemplate"
                , description = LanguageTextDefGet(localization, "AppendValidationErrors", "Append Validation Errors to Template")
                , dataType = CalDataType.String
                , groupDescription = LanguageTextDefGet(localization, "Validation", "Validation")
                , defaultValue = "False"
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });

            optionItem = new DisplayItem
            {
                codePath = "wboRecalcBeforeWriteback"
                , description = LanguageTextDefGet(localization, "RecalculateBeforeWriteback", "Recalculate before writeback")
                , dataType = CalDataType.String
                , groupDescription = " " + LanguageTextDefGet(localization, "ProcessingOptions", " Processing options")
                , defaultValue = "False"
            };
            foreach (WriteBackColumnBinding cb in startOptions)
            {
                if (cb.fieldCode == optionItem.codePath)
                {
                    optionItem.defaultValue = cb.bindingReference.ReferenceValue;
                    break;
                }
            }
            dis.Add(new WriteBackColumnBinding { fieldCode = optionItem.codePath, bindingReference = new Reference(optionItem.defaultValue), displayItem = optionItem });
            return dis;
        }

        /// <summary>
        /// Closes the cell helper. fmCell is used without a null check, so this must only be called
        /// while CellWritebackVisible is true. Closing runs writeback_FormClosing, which clears
        /// fmCell.
        /// </summary>
        internal static void CloseCellWriteback()
        {
            fmCell.Close();
        }

        /// <summary>
        /// Reads the helper's recalc check box; like CloseCellWriteback, it needs the helper to be
        /// open.
        /// </summary>
        internal static bool WritebackCellRecalcTable
        {
            get { return fmCell.chkRecalc.Checked; }
        }

        /// <summary>
        /// Copies resolved process-option values into the server Options object and the ref
        /// outputs. resolveWriteBackColumnBindings must have run on wb.ProcessOptions first: file
        /// names, delimiter and flags come from singleValue, while the cell and text options come
        /// from the raw reference text. Each remaining option must parse as a boolean. The first
        /// that does not is logged, against its cell when it is a formula, and the method returns
        /// false. Outputs for options missing from the list keep the values passed in.
        /// </summary>
        internal static bool ExtractOptionsFromWriteback(galrarix.XLAddin.Types.Writeback wb,bool validateOnly
                , galrarix.Types.Writeback.Options wbo,  Worksheet context
                , ref bool CSVMode, ref bool NDFMode
                , ref string NDFFilename
                , ref string CSVFileName
                , ref string CSVDelimiter
                , ref string LoggingCell
                , ref string ValidationCell
                , ref string RowsAffectedCell
                , ref string SuccessCell
                , ref string SkipZeroValuesForMatrix
                , ref string AddValidationErrorsToTemplate
                , ref string UpdateMode
                , ref string RecalcBeforeWriteback
                )
        {
            // Set first so that turning on CSV or fixed-width output below can override it.
            wbo.validateOnly = validateOnly;
            foreach (WriteBackColumnBinding cb in wb.ProcessOptions)
            {
                if (cb.fieldCode == "wboCSVFileName")
                {
                    // The filename comes from the resolved value, so it may be typed directly or
                    // read from a referenced cell.
                    CSVFileName = cb.singleValue.ToString();
                }
                else if (cb.fieldCode == "wboCSVDelimiter")
                {
                    // A blank delimiter becomes a comma. Otherwise the trimmed text is compared,
                    // ignoring case, with keywords: Tab gives a tab, Comma a comma, CR a carriage
                    // return, NL a line feed, CRNL and NLCR both give CR+LF, and Space a space.
                    // Any other text is used as typed, untrimmed, so ' | ' stays three characters.
                    if (string.IsNullOrEmpty(Convert.ToString(cb.singleValue)))
                    {
                        CSVDelimiter = ",";
                    }
                    else
                    {
                        CSVDelimiter = cb.singleValue.ToString();

                        if (CSVDelimiter.Trim().Equals("Tab", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = "\t";
                        else if (CSVDelimiter.Trim().Equals("Comma", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = ",";
                        else if (CSVDelimiter.Trim().Equals("CR", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = "\r";
                        else if (CSVDelimiter.Trim().Equals("NL", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = "\n";
                        else if (CSVDelimiter.Trim().Equals("CRNL", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = "\r\n";
                        else if (CSVDelimiter.Trim().Equals("NLCR", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = "\r\n";
                        else if (CSVDelimiter.Trim().Equals("Space", StringComparison.OrdinalIgnoreCase))
                            CSVDelimiter = " ";
                    }
                }
                else if (cb.fieldCode == "wboNDFFileName")
                {
                    NDFFilename = cb.singleValue.ToString();
                }
                else if (cb.fieldCode == "wboLoggingCell")
                {
                    // Cell options keep the raw reference text such as '=B2', not the resolved
                    // value, because Process locates these cells itself.
                    LoggingCell = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboValidationCell")
                {
                    ValidationCell = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboRowsAffectedCell")
                {
                    RowsAffectedCell = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboSuccessCell")
                {
                    SuccessCell = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboSkipZeroValues")
                {
                    // This and the three text options after it are also passed on as raw text;
                    // Process decides whether each is a literal boolean or a cell reference.
                    SkipZeroValuesForMatrix = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboAddValidationErrorsToTemplate")
                {
                    AddValidationErrorsToTemplate = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboUpdate")
                {
                    UpdateMode = cb.bindingReference.ReferenceValue;
                }
                else if (cb.fieldCode == "wboRecalcBeforeWriteback")
                {
                    RecalcBeforeWriteback = cb.bindingReference.ReferenceValue;
                }
                else
                {
                    // Every other option must be a boolean. Boolean.TryParse accepts only true or
                    // false in any letter case, with surrounding spaces allowed, so a value like 1
                    // or Yes fails here and stops the writeback.
                    bool isValueBool;
                    if (Boolean.TryParse(cb.singleValue.ToString(), out isValueBool) == false)
                    {
                        // A formula reference is logged against its cell so the log entry points
                        // at it; a literal is logged with no location.
                        if (cb.bindingReference.ReferenceValue.StartsWith("="))
                            galrarix.XLAddin.Logging.AddLogMessage("'"+cb.displayItem.description+"' reference invalid", cb.bindingReference.ReferenceValue.Substring(1), new RangeRefObject(context.Range(cb.bindingReference.ReferenceValue.Substring(1))));
                        else
                            galrarix.XLAddin.Logging.AddLogMessage("'" + cb.displayItem.description + "' invalid", cb.bindingReference.ReferenceValue, new NullQueryRefObject());
                        // A failed flag ends option extraction, so options later in the list are
                        // not applied.
                        return false;
                    }

                    switch (cb.fieldCode)
                    {
                        case "wbobreakOnFirstRowError":
                            wbo.breakOnFirstRowError = isValueBool;
                            break;
                        case "wbodeleteBasedUniqueKeysOnly":
                            wbo.deleteBasedUniqueKeysOnly = isValueBool;
                            break;
                        case "wbodeleteBasedIdentityOnly":
                            wbo.deleteBasedIdentityOnly = isValueBool;
                            break;
                        case "wbodeleteMode":
                            wbo.deleteMode = isValueBool;
                            break;
                        case "wboOutputToCSV":
                            // Turning on file output forces server-side validation only: the
                            // server checks the rows without writing them, and Process writes the
                            // file instead. Process checks the caller's own validateOnly again
                            // before writing any file, so a validate-only run writes nothing.
                            CSVMode = isValueBool;
                            if (CSVMode)
                            {
                                if (!validateOnly)
                                    wbo.validateOnly = true;
                            }
                            break;
                        case "wboOutputToNDF":
                            NDFMode = isValueBool;
                            if (NDFMode)
                            {
                                if (!validateOnly)
                                    wbo.validateOnly = true;
                            }
                            break;
                    }
                }
            }


            return true;

        }

        /// <summary>
        /// Loads the lookup list saved for a writeback and super field value. The storage name
        /// joins the writeback name, the evaluated super field and a suffix, so writeback Budget
        /// with super field EU is read from Budget_EU_LookupList and each super field value has its
        /// own list. Returns null when nothing is stored or reading fails.
        /// </summary>
        public static WritebackLookupitems DeserialiseLookups(Storage store, galrarix.XLAddin.Types.Writeback writeback
                , Worksheet worksheet
                , string WritebackName)
        {
            string superFieldValue = writeback.SuperFieldValue;
            // A super field written as a formula is evaluated on the given worksheet, as Validate
            // does, so the same cell value selects the same list.
            if (writeback.SuperFieldValue.StartsWith("="))
            {
                superFieldValue = worksheet.Evaluate(superFieldValue).ToString();
            }

            string lookupStoreName = WritebackName + "_" + superFieldValue + "_LookupList";
            WritebackLookupitems storeResult = null;
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    if (store.TryGetBinaryData(lookupStoreName, galrarix.XLAddin.StorageType.WritebackLookup, ms))
                    {
                        if (ms.Length > 0)
                        {
                            ms.Position = 0;
                            storeResult = Serialize.XmlBinaryRead(ms.ToArray(), typeof(WritebackLookupitems), true) as WritebackLookupitems;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                galrarix.XLAddin.Logging.AddLogMessage(ex.Message, ex.ToString(), new NullQueryRefObject());
            }
            return storeResult;
        }

        /// <summary>
        /// Clears a writeback's data-entry cells on the given sheet, and any lookup descriptions
        /// written beside them. A bound range whose first cell holds a formula is left alone. With
        /// no driver or a single-cell driver each bound range is cleared whole; with a multi-cell
        /// driver each bound column is cleared only across the driver's rows. Nothing happens when
        /// no definition is stored under the name.
        /// </summary>
        public static void ClearWriteback(string writebackName, Worksheet _worksheet, bool singleRow)
        {
            galrarix.XLAddin.Types.Writeback writeback = Deserialise(_worksheet.Parent.Storage, writebackName);

            if (writeback != null)
            {
                // The logging cell's merge area is emptied first, and any error from that is
                // ignored so clearing continues.
                WriteBackColumnBinding logCell = writeback.ProcessOptions.Where(o => o.fieldCode == "wboLoggingCell").FirstOrDefault();
                if (logCell != null)
                {
                    try
                    {
                        _worksheet.Range(logCell.bindingReference.ReferenceValue).MergeArea.ClearContents();
                    }
                    catch { }
                }

                // Only an explicit driver flag counts here; unlike Process, there is no fallback
                // to the first formula reference.
                WriteBackColumnBinding driver = writeback.ColumnBindings.Where(o => o.bindingReference.driver == true).FirstOrDefault();

                if (driver == null)
                {
                    //no primary defined.
                    //clear all cells.
                    foreach (WriteBackColumnBinding item in writeback.ColumnBindings)
                    {
                        // Cell contents always cleared - this is to allow formulas.
                        {
                            // The formula test below looks only at the first cell, so a range is
                            // kept whole when that cell holds a formula and cleared whole
                            // otherwise.
                            Range range = _worksheet.Range(item.bindingReference.ReferenceValue);
                            // do not clear if formula was used
                            if (range != null && !range.Cells().First().Formula.ToString().StartsWith("="))
                            {
                                range.MergeArea.ClearContents();
                            }
                        }
                    }
                }
                else
                {
                    // A multi-cell driver defines the rows to clear: its EntireRow covers every
                    // driver row, and each bound column is intersected with it below.
                    Range driverRange = _worksheet.Range(driver.bindingReference.ReferenceValue);
                    Range columnPrime = driverRange.EntireRow;

                    // With a one-cell driver the bound ranges are cleared whole, as in the
                    // no-driver case.
                    if (driverRange.Cells().Count() == 1)
                    {
                        foreach (WriteBackColumnBinding item in writeback.ColumnBindings)
                        {
                            // Cell contents always cleared - this is to allow formulas.
                            {
                                Range range = _worksheet.Range(item.bindingReference.ReferenceValue);
                                // do not clear if formula was used
                                if (range != null && !range.Cells().First().Formula.ToString().StartsWith("="))
                                {
                                    range.MergeArea.ClearContents();
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (WriteBackColumnBinding item in writeback.ColumnBindings)
                        {
                            // Cell contents always cleared - this is to allow formulas.
                            {
                                Range range = _worksheet.Range(item.bindingReference.ReferenceValue);
                                if (range != null)
                                {
                                    // A single non-formula cell is cleared as it is. Otherwise the
                                    // binding's column is cut to the driver's rows: for a driver
                                    // =A5:A20 and a binding in column D, D5:D20 is cleared unless
                                    // D5 holds a formula.
                                    if (range.Count == 1 && !range.Formula.ToString().StartsWith("="))
                                    {
                                        range.MergeArea.ClearContents();
                                    }
                                    else
                                    {
                                        var columnWB = StaticCore.Excel.Intersect(columnPrime, range.EntireColumn);
                                        // do not clear if formula was used
                                        if (!columnWB.Cells().First().Formula.ToString().StartsWith("="))
                                        {
                                            if (columnWB.MergeArea != null)
                                                columnWB.MergeArea.ClearContents();
                                            else
                                                columnWB.ClearContents();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //we need to evaluate the lookup list to clear any writeback descriptions.
                WritebackLookupitems writebackLookupitems = DeserialiseLookups(_worksheet.Parent.Storage, writeback, _worksheet, writebackName);

                // Coordinates come from the same bindings, limited to the active cell's row in
                // singleRow mode, so descriptions are cleared only beside those entry cells.
                // GenerateRangeCoords changes the bindings it gets, but here that is only this
                // freshly deserialised copy, which is not saved.
                LinkedList<RangeCoords> rangesWB = GenerateRangeCoords(writeback, _worksheet, singleRow);

                if (writebackLookupitems != null)
                {
                    // Field codes whose lookup description sits to the right of the entry cell.
                    // Each matching coordinate below clears the cell one column to its right.
                    List<string> _descFieldsRight = writebackLookupitems.items
                                .Where(o => o.DescriptionLocation == LookupItemDescriptionLocation.Right)
                                .Select(o => o.FieldCode).ToList();

                    List<string> _descFieldsBelow = writebackLookupitems.items
                                .Where(o => o.DescriptionLocation == LookupItemDescriptionLocation.Below)
                                .Select(o => o.FieldCode).ToList();
                    //clear responses.
                    foreach (RangeCoords rc in rangesWB.Where(o => _descFieldsRight.Contains(o.ColumnBinding.fieldCode)))
                    {
                        //responses are loaded in the cell to the right
                        _worksheet.NewRange(rc.Row, rc.Column).Offset(0, 1).MergeArea.ClearContents();
                    }

                    // For descriptions placed below, the cell one row under each matching entry
                    // cell is cleared.
                    foreach (RangeCoords rc in rangesWB.Where(o => _descFieldsBelow.Contains(o.ColumnBinding.fieldCode)))
                    {
                        _worksheet.NewRange(rc.Row, rc.Column).Offset(1, 0).MergeArea.ClearContents();
                    }
                }
            }
        }

        /// <summary>
        /// Lists the worksheet cells that a writeback's bindings cover, sorted by row and then
        /// column. Formula bindings that resolve to one cell are marked AbsoluteReference and
        /// listed once. Multi-cell formula bindings are expanded to one cell per driver row, in the
        /// first column of their range. Literal bindings give no cells, and with no flagged driver
        /// only the single cells are returned. The method changes the bindings it is given: their
        /// AbsoluteReference flags and, in SingleRow mode, the driver's reference.
        /// </summary>
        public static LinkedList<RangeCoords> GenerateRangeCoords(galrarix.XLAddin.Types.Writeback writeback, Worksheet worksheet, bool SingleRow)
        {
            foreach (WriteBackColumnBinding cb in writeback.ColumnBindings)
            {
                if (cb.bindingReference.ReferenceValue.StartsWith("="))
                {
                    Range rng = worksheet.Range(cb.bindingReference.ReferenceValue);
                    // A binding counts as absolute when its range is exactly one cell; the flag is
                    // stored on the binding object.
                    cb.AbsoluteReference = rng.Rows.Count == 1 && rng.Columns.Count == 1;
                }
            }

            List<WriteBackColumnBinding> DataEntrySingle = writeback.ColumnBindings.
                Where(o => o.AbsoluteReference == true && o.bindingReference.ReferenceValue.StartsWith("=")).ToList();
            LinkedList<RangeCoords> DataEntryCells = new LinkedList<RangeCoords>();
            foreach (WriteBackColumnBinding cb in DataEntrySingle)
            {
                var wbRange = worksheet.Range(cb.bindingReference.ReferenceValue);
                DataEntryCells.AddLast(new RangeCoords { Row = wbRange.Row, Column = wbRange.Column, ColumnBinding = cb });
            }

            List<WriteBackColumnBinding> DataEntryRange = writeback.ColumnBindings.
                        Where(o => o.AbsoluteReference == false && o.bindingReference.ReferenceValue.StartsWith("=")).ToList();

            // Only an explicitly flagged driver is used. Without one, rows cannot be counted and
            // only the single cells are returned.
            WriteBackColumnBinding DataEntryDriver = writeback.ColumnBindings.Where(o => o.bindingReference.driver == true).FirstOrDefault();

            if (DataEntryDriver == null)
                return DataEntryCells;

            // SingleRow narrows the driver to one cell in the driver's column on the active cell's
            // row. For a driver =C5:C40 and the active cell on row 12, the driver becomes the
            // row-12 cell of column C, so only row 12 is expanded. The rewritten reference stays
            // on the binding object.
            if (SingleRow)
            {
                DataEntryDriver.AbsoluteReference = true;
                var wbPrimaryColumn = worksheet.Range(DataEntryDriver.bindingReference.ReferenceValue);
                var rangeActive = StaticCore.Excel.ActiveCell;
                var resultRange = worksheet.NewRange(rangeActive.Row, wbPrimaryColumn.Column);
                DataEntryDriver.bindingReference.ReferenceValue = "=" + resultRange.Address(true, true, false);
            }

            //count based on data entry primary value.
            var driverRange = worksheet.Range(DataEntryDriver.bindingReference.ReferenceValue);
            int RowStart = driverRange.Row;

            // RowEnd is exclusive: a driver at row 5 with 10 rows gives RowStart 5 and RowEnd 15,
            // so rows 5 to 14 are expanded.
            int RowEnd = driverRange.Rows.Count + driverRange.Row;

            // RowEnd is capped at 500, so no row from 500 on is listed; a whole-column driver
            // starting at row 1 stops at row 499 rather than the sheet's last row.
            if (RowEnd > 500)
            {
                RowEnd = 500;
            }
            AddRowDataEntryCells(worksheet, DataEntryCells, DataEntryRange, RowStart, RowEnd);

            // LINQ OrderBy is a stable sort, so sorting by column and then by row leaves the cells
            // in row order, with columns ascending within each row.
            var sortedWB = DataEntryCells.OrderBy(o => o.Column).OrderBy(o => o.Row);
            DataEntryCells = new LinkedList<RangeCoords>();
            foreach (RangeCoords rc in sortedWB)
            {
                DataEntryCells.AddLast(rc);
            }

            return DataEntryCells;
        }
        

        /// <summary>
        /// Appends one coordinate per row in the half-open range from _RowStart to _RowEnd for each
        /// binding, ordered by row and then by binding. Each binding's range is parsed once and
        /// cached by field code, and its first column is used. Two bindings with the same field
        /// code share the first one's range.
        /// </summary>
        public static void AddRowDataEntryCells(Worksheet worksheet
                    , LinkedList<RangeCoords> DataEntryCells, IEnumerable<WriteBackColumnBinding> _tableFields, int _RowStart, int _RowEnd)
        {
            Dictionary<string, Range> rangeCache = new Dictionary<string, Range>();
            for (int r = _RowStart; r < _RowEnd; r++)
            {
                foreach (WriteBackColumnBinding cb in _tableFields)
                {

                    Range rangeRange;
                    rangeCache.TryGetValue(cb.fieldCode, out rangeRange);

                    if (rangeRange == null)
                    {
                        rangeRange = worksheet.Range(cb.bindingReference.ReferenceValue);
                        rangeCache.Add(cb.fieldCode, rangeRange);
                    }
                    LinkedListNode<RangeCoords> item = new LinkedListNode<RangeCoords>(new RangeCoords { Row = r, Column = rangeRange.Column, ColumnBinding = cb });
                    DataEntryCells.AddLast(item);
                }
            }
        }
        /// <summary>
        /// A worksheet cell position paired with the binding that covers it. GenerateRangeCoords
        /// produces these, and ClearWriteback uses them to find the description cells.
        /// </summary>
        public class RangeCoords
        {
            public int Row { get; set; }

            public int Column { get; set; }

            public galrarix.XLAddin.Types.WriteBackColumnBinding ColumnBinding { get; set; }


            /// <summary>
            /// Debug text such as Row:7 Column3 followed by the field code; ColumnBinding must be
            /// set.
            /// </summary>
            public override string ToString()
            {
                return string.Format("Row:{0} Column{1} {2} ", Row, Column, this.ColumnBinding.fieldCode);
            }
        }

        /// <summary>
        /// Reads current worksheet values for a list of bindings into each binding's values, a 2-D
        /// array read with indexes from 1, or into singleValue. It returns true on failure and
        /// false on success, the reverse of most methods here, after logging the reason. startRow
        /// and rowCount come from Process's driver: multi-row reads start at startRow and take
        /// rowCount rows in the binding's column. DriverOverride limits horizontal ranges to the
        /// one column under the override cell.
        /// </summary>
        public static bool resolveWriteBackColumnBindings(List<WriteBackColumnBinding> bindings
                        , WriteBackColumnBinding driver
                        , Worksheet context
                        , int startRow
                        , int rowCount 
                        , Range DriverOverride=null)
        {
            // Column offset of DriverOverride inside a horizontal range, or -1 without an
            // override. Each one-row, multi-column formula binding is laid over the driver rows
            // and intersected with the override's column, so for a range D2:H2 and an override in
            // column F the offset is 2. When several horizontal bindings match, the last one sets
            // the offset.
            int driverCellsFilter = -1;
            if (DriverOverride != null)
            {
                //find the horizontal-range in bindings.
                foreach (WriteBackColumnBinding wbcb in bindings)
                {
                    if (wbcb.bindingReference.ReferenceValue.StartsWith("="))
                    {
                        Range cellReference = context.Range(wbcb.bindingReference.ReferenceValue.Substring(1));
                        if (cellReference != null)
                        {
                            if (cellReference.Rows.Count == 1)
                            {
                                if (cellReference.Columns.Count > 1)
                                {
                                    Range cellRW = context.Range(startRow, cellReference.Column-1).Resize(rowCount, cellReference.Columns.Count);
                                    Range cellRange = StaticCore.Excel.Intersect(cellRW, DriverOverride.EntireColumn);
                                    if (cellRange != null)
                                    {
                                        driverCellsFilter = cellRange.Column - cellRW.Column;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (WriteBackColumnBinding cb in bindings)
            {
                // Both outputs are cleared first, so a skipped binding, such as one naming a
                // shape, ends with neither values nor singleValue set, and results from an earlier
                // run do not remain.
                cb.values = null;
                cb.singleValue = null;
                // Text starting with '=' is a worksheet reference; anything else is a literal
                // value.
                if (cb.bindingReference.ReferenceValue.StartsWith("="))
                {
                    // search for cell reference
                    Range cellValueReference = context.Range(cb.bindingReference.ReferenceValue.Substring(1));
                    // If the text is not a range address, it is tried as a workbook name and the
                    // name's range is used.
                    if (cellValueReference == null)
                    {
                        //search for named cell
                        Name namedReference = context.Parent.Names.Item(cb.bindingReference.ReferenceValue.Substring(1));
                        if (namedReference != null)
                        {
                            //try to get the range.
                            cellValueReference = namedReference.RefersToRange;
                        }
                        
                    }

                    // Last attempt: line feeds in the reference become CR+LF and the range lookup
                    // is retried, and on success the adjusted text is saved back to the binding.
                    // If the text names a shape instead, the binding is skipped. If it resolves to
                    // neither, the reference is logged as invalid and the whole resolve stops with
                    // true.
                    if (cellValueReference == null)
                    {
                        string adjustCellRef = cb.bindingReference.ReferenceValue.Substring(1).Replace("\n","\r\n");
                        cellValueReference = context.Range(adjustCellRef);
                        if (cellValueReference != null)
                            cb.bindingReference.ReferenceValue = "=" + adjustCellRef;

                        object anyRef = null;
                        try{
                        // Errors from the shape lookup are ignored, leaving anyRef null.
                        anyRef = context.Shapes().Where(o => o.Name == adjustCellRef).FirstOrDefault();
                        }catch{}

                        if (cellValueReference == null && anyRef == null)
                        {   
                            galrarix.XLAddin.Logging.AddLogMessage(StaticCore.LanguageTextDefGet("ReferenceInvalid", "Invalid Reference") + ":" + adjustCellRef,
                                                        cb.bindingReference.ReferenceValue.Substring(1),
                                                        new NullQueryRefObject());
                            return true;
                        }

                        //nothing to process here - may be figure, chart or object. - continue.
                        if (anyRef != null)
                            continue;
                    }

                    object cvs=null;
                    // A single cell that is not the driver is read as one value. A one-column
                    // driver goes through the column branch below even when it is one cell, so its
                    // rows follow startRow and rowCount.
                    if (cellValueReference.Count == 1 && !cb.Equals(driver))
                    {
                        cvs = cellValueReference.Value;
                    }
                    //remember to exclude the primary driver here.
                    else if (cellValueReference.Columns.Count == 1 )
                    {
                        // In Process, startRow stays -1 when the driver is a literal. Multi-row
                        // reads have no starting row then, so the driver is reported as invalid
                        // and resolution stops.
                        if (startRow == -1)
                        {
                            galrarix.XLAddin.Logging.AddLogMessage(StaticCore.LanguageTextDefGet("DriverInvalid", "Invalid Driver") + ":" + driver.displayItem.description, driver.bindingReference.ReferenceValue, new NullQueryRefObject());
                            return true;
                        }

                        // Reads rowCount rows of this binding's column, starting at the driver's
                        // first row rather than the binding's own, so every column lines up with
                        // the driver rows. For example, a binding =D10:D30 with a three-row driver
                        // starting at row 5 reads D5:D7. Value2 is used when Value returns null.
                        var CVRange = context.Range(startRow, cellValueReference.Column-1).Resize(rowCount);
                        cvs = CVRange.Value;
                        if (cvs == null)
                            cvs = CVRange.Value2;
                    }
                    //horizontal selection
                    else if (cellValueReference.Rows.Count == 1 && cellValueReference.Columns.Count>1 )
                    {
                        // One-row, multi-column reference: Process turns each of its columns into
                        // a separate record.
                        cb.HorizontalRange = true;

                        // A '$' anywhere in the text marks the range absolute: only the written
                        // row is read, shared by every driver row, and AbsoluteReference is set.
                        // Without '$', the same columns are read across all driver rows, so =D2:H2
                        // with three driver rows starting at row 5 reads D5:H7. With
                        // DriverOverride, either form is narrowed to the driverCellsFilter column
                        // of the reference as written.
                        if (cb.bindingReference.ReferenceValue.StartsWith("=")
                                    && cb.bindingReference.ReferenceValue.Contains("$"))
                        {
                            //take the entire range as being the input columns
                            cb.AbsoluteReference=true;
                            Range CVRange = cellValueReference;
                            if (DriverOverride != null)
                            {
                                CVRange = cellValueReference.Cells(null, driverCellsFilter);
                            }

                            cvs = CVRange.Value;
                        }
                        else
                        {
                            if (startRow == -1)
                            {
                                galrarix.XLAddin.Logging.AddLogMessage(StaticCore.LanguageTextDefGet("DriverInvalid", "Invalid Driver") + ":" + driver.displayItem.description , driver.bindingReference.ReferenceValue, new NullQueryRefObject());
                                return true;
                            }

                            var CVRange = context.Range(startRow, cellValueReference.Column-1).Resize(rowCount, cellValueReference.Columns.Count);
                            if (DriverOverride != null)
                            {
                                CVRange = cellValueReference.Cells(null, driverCellsFilter);
                            }

                            cvs = CVRange.Value;
                            if (cvs == null)
                                cvs = CVRange.Value2;
                        }
                    }
                    else if (cellValueReference.Rows.Count>1 && cellValueReference.Columns.Count>1)
                    {
                        //for driver column and "Table and Field" condition sets.
                        galrarix.XLAddin.Logging.AddLogMessage("Invalid Horizontal range Reference : Setup as a single row reference", 
                                    cb.bindingReference.ReferenceValue, new RangeRefObject(cellValueReference));
                        // A block of several rows and columns cannot be mapped onto driver rows,
                        // so it is logged against its range and resolution stops.
                        return true;
                    }


                    // Storage rule used by Process. Arrays go to values as read. A scalar driver
                    // value, and likewise a literal driver, is wrapped in a 2x2 array with the
                    // value at [1,1], matching index 1 of a one-cell Excel array. Any other scalar
                    // goes to singleValue, which Process uses for every record.
                    if ((cvs) is object[,])
                    {
                        cb.values = (object[,])cvs;
                    }
                    //single cell reference
                    else if (cb.Equals(driver))
                    {
                        cb.values = new object[,] { { null, null }, { null, cvs } };
                    }
                    else
                    {
                        cb.singleValue = cvs;
                    }
                }
                else if (cb.Equals(driver))
                {
                    //Single string reference - cast to 2d string [1,1]
                    cb.values = new object[,] { { null, null }, { null, cb.bindingReference.ReferenceValue } }; 
                }
                else
                {
                    // Literal values containing this marker are passed to
                    // Data.DecryptPrivate_xTDesP and its result is stored; other literals are
                    // stored as typed.
                    if (cb.bindingReference.ReferenceValue.Contains("_@xTDesP["))
                    {
                        cb.singleValue = Data.DecryptPrivate_xTDesP(cb.bindingReference.ReferenceValue);
                    }
                    else
                    {
                        cb.singleValue = cb.bindingReference.ReferenceValue;
                    }
                }
            }
            
            // False means every binding was resolved or skipped.
            return false;
        }

        /// <summary>
        /// Aligns column bindings with the table's current display items. The result holds one
        /// binding per item, in item order, so later code can index bindings and display items by
        /// the same number. Matching bindings are reused, new items get a binding holding the
        /// item's default value, and bindings whose field no longer exists are dropped.
        /// </summary>
        public static List<WriteBackColumnBinding> PruneRemovedMergeNewFields(galrarix.Types.Writeback.DisplayList displayList
                    , List<WriteBackColumnBinding> current)
        {
            List<WriteBackColumnBinding> mergedList = new List<WriteBackColumnBinding>();

            // The first binding's version decides how all bindings are matched; an empty list
            // gives 0.
            int cbVersion = current.Select(o => o.version).FirstOrDefault();

            foreach (DisplayItem _item in displayList.items)
            {
                string keyCodePath = _item.codePath;
                string newCodePath = _item.codePath;


                // A binding is renamed to the real field's code path whenever the item has one,
                // but matched by that path only when the stored version is above 0. A version 0
                // binding saved under the item's own code path is found by that path, renamed to
                // the real path and set to version 2, and the next merge finds it by the real
                // path.
                if (_item.realFieldItem !=null)  
                {
                    newCodePath = _item.realFieldItem.codePath;
                }
                
                if (_item.realFieldItem !=null && cbVersion > 0)
                {
                    keyCodePath = _item.realFieldItem.codePath;
                }
                //retain all field bindings and remove any that do not exist in the "super set"
                var mtch = current.Where(o => o.fieldCode == keyCodePath).FirstOrDefault();
                // A reused binding keeps its reference and driver flag; only its code path and
                // version change, and the object from current is modified in place.
                if (mtch != null)
                {
                    mtch.fieldCode = newCodePath;
                    mtch.version = 2;
                    mergedList.Add(mtch);
                }
                else
                {
                    // A new binding starts from the display item's default value.
                    mergedList.Add(new WriteBackColumnBinding
                    {
                        fieldCode = newCodePath
                        , bindingReference = new Reference(_item.defaultValue)
                        , displayItem = _item
                        , version = 2
                    });
                }
            }
            return mergedList;
        }

        /// <summary>
        /// Same merge for the display list's option items, giving bindings aligned with
        /// displayList.options.
        /// </summary>
        public static List<WriteBackColumnBinding> PruneRemovedMergeNewOptionsFields(galrarix.Types.Writeback.DisplayList displayList
                    , List<WriteBackColumnBinding> current)
        {
            List<WriteBackColumnBinding> mergedList = new List<WriteBackColumnBinding>();

            int cbVersion = current.Select(o => o.version).FirstOrDefault();

            foreach (DisplayItem _item in displayList.options)
            {
                string keyCodePath = _item.codePath;
                string newCodePath = _item.codePath;


                if (_item.realFieldItem != null)
                {
                    newCodePath = _item.realFieldItem.codePath;
                }

                if (_item.realFieldItem != null && cbVersion > 0)
                {
                    keyCodePath = _item.realFieldItem.codePath;
                }
                //retain all field bindings and remove any that do not exist in the "super set"
                var mtch = current.Where(o => o.fieldCode == keyCodePath).FirstOrDefault();
                if (mtch != null)
                {
                    mtch.fieldCode = newCodePath;
                    mtch.version = 2;
                    mergedList.Add(mtch);
                }
                else
                {
                    mergedList.Add(new WriteBackColumnBinding
                    {
                        fieldCode = newCodePath
                        , bindingReference = new Reference(_item.defaultValue)
                        , displayItem = _item
                        , version = 2
                    });
                }
            }
            return mergedList;
        }

        /// <summary>
        /// Shortest overload: runs a full writeback without a driver override or group mode, and
        /// discards the status list and start row.
        /// </summary>
        public static bool Process(galrarix.XLAddin.Types.Writeback wb, Worksheet context
            , bool validateOnly
            , out int skippedRecordCount
            , out galrarix.Types.Writeback.DataList dataList
            , Localization localization
            )
        {
            StatusList responseStatus;
            int _startRow = -1;
            return Process(wb, context, validateOnly, out skippedRecordCount, out dataList, localization, out responseStatus, out _startRow, false, null);
        }

        /// <summary>
        /// Overload that also returns the server status list and the driver's start row offset,
        /// still without group mode or an override.
        /// </summary>
        public static bool Process(galrarix.XLAddin.Types.Writeback wb, Worksheet context
            , bool validateOnly
            , out int skippedRecordCount
            , out galrarix.Types.Writeback.DataList dataList
            , Localization localization
            ,out galrarix.Types.Writeback.StatusList statusList
            , out int startRow
            )
        {
            return Process(wb, context, validateOnly, out skippedRecordCount, out dataList, localization, out statusList, out startRow, false, null);
        }

        /// <summary>
        /// Runs one writeback for a definition. It validates and merges the bindings, chooses the
        /// driver, reads the option and column bindings from the sheet, builds the records and
        /// sends them to the server. With GroupWriteback it returns true once dataList is filled,
        /// without sending anything. startRow is the driver's first row minus one, or -1 for a
        /// literal driver. Failures set statusList.errorMessageGeneral and return false; unexpected
        /// exceptions are caught, logged and also give false. DriverOverride limits the run to the
        /// driver cell on the override's row.
        /// </summary>
        public static bool Process(galrarix.XLAddin.Types.Writeback wb, Worksheet context
            , bool validateOnly
            , out int skippedRecordCount
            , out galrarix.Types.Writeback.DataList dataList
            , Localization localization
            , out galrarix.Types.Writeback.StatusList statusList
            , out int startRow
            , bool GroupWriteback
            , Range DriverOverride=null)
        {
            dataList = new galrarix.Types.Writeback.DataList();
            skippedRecordCount = 0;
            // Logging target, set later to a Range or Shape when the logging-cell option names
            // one; while it is null, WritebackAddLogging writes to the add-in log.
            object loggingCell = null;
            Range rowsAffectedRange = null;
            Range ValidationFlagCell = null;
            Range SuccessCell = null;
            startRow=-1;

            statusList = new galrarix.Types.Writeback.StatusList();

            try
            {
                // The add-in log is cleared first, so messages from an earlier run do not mix with
                // this one.
                galrarix.XLAddin.Logging.ClearLog();

                if (wb == null)
                {
                    statusList.errorMessageGeneral = "Writeback definition is null.";
                    galrarix.XLAddin.Logging.AddLogMessage(statusList.errorMessageGeneral, "", new NullQueryRefObject());
                    return false;
                }

                string errorMessage = "";
                DateTime startTime = DateTime.Now;

                galrarix.Types.Product.Item productTypeItem;
                galrarix.Types.Table.Item table;
                galrarix.Query.Command.Item query;
                galrarix.Types.Writeback.DisplayList _displayList;
                // Validate fills the product, table, query and display list, links the bindings to
                // display items and rebuilds wb.ProcessOptions; everything below depends on these.
                if (!Validate(wb, out productTypeItem, out table, out query, out _displayList, out errorMessage, context, localization))
                {
                    statusList.errorMessageGeneral = errorMessage;
                    galrarix.XLAddin.Logging.AddLogMessage(errorMessage, "", new NullQueryRefObject());
                    return false;
                }

                //do the mapping to old columns. - attempt to retain ordering.
                wb.ColumnBindings = PruneRemovedMergeNewFields(_displayList, wb.ColumnBindings);
                // Number of driver rows to read. It stays -1 only when driver setup fails, and the
                // method returns before using it in that case.
                int RowsFound = -1;
                // Ensure that a "driver" row is marked or has a value '=' reference 
                // if not, then auto-set driver as the first '=' reference....
                // else use the first one in the list.

                WriteBackColumnBinding driver = null;
                // Driver choice: the first binding flagged as driver, else the first formula
                // binding, else the first binding. The driver's values decide which rows become
                // records, since a row whose driver value is empty is skipped.
                foreach (WriteBackColumnBinding wbcb in wb.ColumnBindings)
                {
                    if (wbcb.bindingReference.driver)
                    {
                        driver = wbcb;
                        break;
                    }
                }

                if (driver == null)
                {
                    // ------ when all driver values are set to false -------
                    foreach (WriteBackColumnBinding wbcb in wb.ColumnBindings)
                    {
                        if (wbcb.bindingReference.ReferenceValue.StartsWith("="))
                        {
                            driver = wbcb;
                            break;
                        }
                    }
                    //if none were found then use the first in the column binding list.
                    if (driver == null)
                    {
                        driver = wb.ColumnBindings[0];
                    }
                }


                //convert range in horizontal range based on cell's intersect column and row point (excludes a partial range intersect)
                if (DriverOverride != null)
                {
                    // With an override, the driver is narrowed to the cell where its range meets
                    // the override's row, and its reference is rewritten to that cell's address.
                    // For a driver =A5:A40 and an override on row 9, the driver becomes the row-9
                    // cell of column A, so one row is processed. An override outside the driver's
                    // rows ends the run with Driver Failed.
                    Range cellValueReference = context.Range(driver.bindingReference.ReferenceValue.Substring(1));
                    Range LocalIntersect = StaticCore.Excel.Intersect(cellValueReference, DriverOverride.EntireRow);
                    if (LocalIntersect == null)
                    {
                        statusList.errorMessageGeneral = "Driver Failed";
                        return false;
                    }
                    driver.bindingReference.ReferenceValue = "=" + LocalIntersect.Address(true, true, false);
                }

                // An empty driver reference cannot give any rows, so the run stops before any
                // cells are read.
                if (string.IsNullOrEmpty(driver.bindingReference.ReferenceValue))
                {
                    statusList.errorMessageGeneral = StaticCore.LanguageTextDefGet("ReferenceInvalid", "Invalid Driver cell reference");
                    galrarix.XLAddin.Logging.AddLogMessage(statusList.errorMessageGeneral, driver.displayItem.description, new NullQueryRefObject());
                    return false;
                }

                if (driver.bindingReference.ReferenceValue.StartsWith("="))
                {
                    // Same fallback as resolveWriteBackColumnBindings: if the reference does not
                    // resolve, line feeds become CR+LF and the lookup is retried, and a working
                    // adjusted reference is saved on the binding.
                    Range cellValueReference = context.Range(driver.bindingReference.ReferenceValue.Substring(1));
                    if (cellValueReference == null)
                    {
                        //strip any cr's and retry
                        string adjustCellRef = driver.bindingReference.ReferenceValue.Substring(1).Replace("\n", "\r\n");
                        cellValueReference = context.Range(adjustCellRef);
                        if (cellValueReference != null)
                            driver.bindingReference.ReferenceValue = "=" + adjustCellRef;

                        if (cellValueReference == null)
                        {
                            statusList.errorMessageGeneral = StaticCore.LanguageTextDefGet("ReferenceInvalid", "Invalid Driver cell reference") + ":" + adjustCellRef;
                            galrarix.XLAddin.Logging.AddLogMessage(statusList.errorMessageGeneral,
                                                       driver.bindingReference.ReferenceValue.Substring(1),
                                                       new NullQueryRefObject());
                            return false;
                        }
                    }

                    // startRow is one less than the driver's first row. This offset goes to the
                    // Range(row, column) calls in resolveWriteBackColumnBindings and, added to
                    // record tags, locates sheet rows in the error reporting below.
                    startRow = cellValueReference.Row - 1;
                    // A multi-row driver longer than the used range below startRow is cut to the
                    // used range's extent. For a driver =A2:A1048576 with UsedRange starting at
                    // row 1 and 50 rows tall, startRow is 1 and RowsFound becomes 50 + 1 - 1 = 50.
                    // A one-row driver gives 1.
                    if ((cellValueReference.Rows.Count) > (context.UsedRange.Rows.Count + context.UsedRange.Row - startRow) && cellValueReference.Rows.Count != 1)
                    {
                        RowsFound = (context.UsedRange.Rows.Count + context.UsedRange.Row - startRow);
                    }
                    else
                    {
                        RowsFound = cellValueReference.Rows.Count;
                    }
                }
                else
                {
                    // A literal driver stands for one record.
                    RowsFound = 1;
                }

                // Option bindings are resolved first so their values can be copied into the
                // display list's option items. A true result means a binding failed and its
                // message is already logged.
                if (resolveWriteBackColumnBindings(wb.OptionBindings, driver, context, startRow, RowsFound, DriverOverride))
                {
                    statusList.errorMessageGeneral = "OptionBindings";
                    return false;
                }

                //Process options have a value - set on dataList.options
                foreach (DisplayItem item in _displayList.options)
                {
                    // Only the first binding with a matching code sets an item's value; items with
                    // no binding keep their value.
                    foreach (WriteBackColumnBinding cb in wb.OptionBindings)
                    {
                        if (item.codePath == cb.fieldCode)
                        {
                            item.value = cb.singleValue;
                            break;
                        }
                    }
                }

                //The recordset datatype is always defined by the DisplayItem, 
                //initially defaults to StringVariable as a base definition to start off with.
                //Then the values of data are dynamically allocated based on their type.
                dataList = new DataList(_displayList);

                // Must run before ExtractOptionsFromWriteback, which reads each option's resolved
                // singleValue and writes the server flags into dataList.options.
                if (resolveWriteBackColumnBindings(wb.ProcessOptions, driver, context, startRow, RowsFound, DriverOverride))
                {
                    statusList.errorMessageGeneral = "resolveWriteBackColumnBindings";
                    return false;
                }

                bool _outputCSVFile = false;
                bool _outputNDFile = false;
                string _NDFFilename = "";
                string _CSVFileName = "";
                // Tab is only the starting value. After Validate the delimiter option is always
                // present, so ExtractOptionsFromWriteback replaces it, and a blank option gives a
                // comma.
                string _CSVDelimiter = "\t";
                string LoggingCell = "";
                string validationCell = "";
                string rowsAffectedCell = "";
                string successCell = "";
                string skipZeroValuesForMatrix = "";
                string addValidationErrorsToTemplate = "";
                string updateMode = "";
                string recalcBeforeWriteback = "";


                if (!ExtractOptionsFromWriteback(wb, validateOnly, dataList.options, context
                                            , ref _outputCSVFile
                                            , ref _outputNDFile
                                            , ref _NDFFilename
                                            , ref _CSVFileName
                                            , ref _CSVDelimiter
                                            , ref LoggingCell
                                            , ref validationCell
                                            , ref rowsAffectedCell
                                            , ref successCell
                                            , ref skipZeroValuesForMatrix
                                            , ref addValidationErrorsToTemplate
                                            , ref updateMode
                                            , ref recalcBeforeWriteback
                                            ))
                {
                    statusList.errorMessageGeneral = "ExtractOptionsFromWriteback";
                    return false;
                }


                // Four text options are read the same way: empty leaves false, and a literal true
                // or false is parsed. Anything else is treated as an '=cell' reference whose first
                // cell is converted with Convert.ToBoolean, and a reference that does not resolve
                // or a value that does not convert leaves false. For example, '=Sheet1!B2' with B2
                // holding TRUE gives true.
                bool _skipZeroValuesForMatrix = false;
                if (skipZeroValuesForMatrix != "")
                {
                    if (!bool.TryParse(skipZeroValuesForMatrix, out _skipZeroValuesForMatrix))
                    {
                        var cellref = context.Range(skipZeroValuesForMatrix.Substring(1));
                        if (cellref != null)
                        {
                            object _value = cellref.Cells(0, null).Value;

                            try
                            {
                                _skipZeroValuesForMatrix = Convert.ToBoolean(_value.ToString());
                            }
                            catch { }
                        }
                    }                    
                }

                bool _addValidationErrorsToTemplate = false;
                if (addValidationErrorsToTemplate != "")
                {
                    if (!bool.TryParse(addValidationErrorsToTemplate, out _addValidationErrorsToTemplate))
                    {
                        var cellref = context.Range(addValidationErrorsToTemplate.Substring(1));
                        if (cellref != null)
                        {
                            object _value = cellref.Cells(0, null).Value;

                            try
                            {
                                _addValidationErrorsToTemplate = Convert.ToBoolean(_value.ToString());
                            }
                            catch { }
                        }
                    }                    
                }

                bool _recalcBeforeWriteback = false;
                if (recalcBeforeWriteback != "")
                {
                    if (!bool.TryParse(recalcBeforeWriteback, out _recalcBeforeWriteback))
                    {
                        var cellref = context.Range(recalcBeforeWriteback.Substring(1));
                        if (cellref != null)
                        {
                            object _value = cellref.Cells(0, null).Value;

                            try
                            {
                                _recalcBeforeWriteback = Convert.ToBoolean(_value.ToString());
                            }
                            catch { }
                        }
                    }
                }

                // Recalculation runs before the column bindings are read, so formula cells feed
                // their recalculated values into the records.
                if (_recalcBeforeWriteback)
                {
                    Menus.mdRecalcWorksheet(context);
                }

                // Column bindings are read last; each binding's values or singleValue then holds
                // the data the record loop uses.
                if (resolveWriteBackColumnBindings(wb.ColumnBindings, driver, context, startRow, RowsFound, DriverOverride))
                {
                    statusList.errorMessageGeneral = "ColumnBindings";
                    return false;
                }

                bool _updateMode = false;
                if (updateMode != "")
                {
                    if (!bool.TryParse(updateMode, out _updateMode))
                    {
                        var cellref = context.Range(updateMode.Substring(1));
                        if (cellref != null)
                        {
                            object _value = cellref.Cells(0, null).Value;

                            try
                            {
                                _updateMode = Convert.ToBoolean(_value.ToString());
                            }
                            catch { }
                        }
                    }
                }

                // Update-mapped-fields mode: a binding with an empty reference marks the display
                // item at the same index as unmapped. This relies on PruneRemovedMergeNewFields
                // having produced one binding per display item, in display-item order.
                if (_updateMode)
                {
                    for (int hh = 0; hh < wb.ColumnBindings.Count; hh++)
                    {
                        if (wb.ColumnBindings[hh].bindingReference.ReferenceValue == "") //empty indicates no-bind!.
                        {
                            //disable validation tests
                            _displayList[hh].isUnmapped = true;
                        }
                    }
                }

                // Number of columns each horizontal range spans. Every horizontal binding must
                // span the same number, taken from the upper bound of the array's second index,
                // which equals the column count for Excel's 1-based arrays. With no horizontal
                // binding, or with DriverOverride, it becomes 1, so each row gives one record.
                int _defaultWriteBackHorizontalRange = -1;
                foreach (WriteBackColumnBinding cwb in wb.ColumnBindings)
                {
                    if (cwb.HorizontalRange && DriverOverride==null)
                    {
                        if (_defaultWriteBackHorizontalRange == -1)
                        {
                            _defaultWriteBackHorizontalRange = cwb.values.GetUpperBound(1);
                        }
                        else
                        {
                            if (cwb.values.GetUpperBound(1) != _defaultWriteBackHorizontalRange)
                            {
                                statusList.errorMessageGeneral = StaticCore.LanguageTextDefGet("WritebackHorizontalRangeSameNoCol", "Horizontal Range references must have the same number of columns.");
                                galrarix.XLAddin.Logging.AddLogMessage(statusList.errorMessageGeneral, "", new RangeRefObject(context.Range(cwb.bindingReference.ReferenceValue.Substring(1))));
                                return false;
                            }
                        }
                    }
                }
                if (_defaultWriteBackHorizontalRange == -1)
                    _defaultWriteBackHorizontalRange = 1;

                //for each row load datarecords into the recordset (items here are aligned with columns
                //as the recordset is "generic" set of field codepaths to process.

                for (int index = 0; index < RowsFound; index++)
                {
                    // Each driver row yields one record per horizontal column, so three driver
                    // rows and horizontal ranges of 12 columns give up to 36 records.
                    for (int _column = 1; _column <= _defaultWriteBackHorizontalRange; _column++)
                    {
                        DataRecordItem dataRecord = new DataRecordItem();
                        // tag is the row offset from the driver's first row, and records from the
                        // same row share it; error reporting adds startRow to it to find the sheet
                        // row.
                        dataRecord.tag = index;

                        // A row whose driver value is null or empty makes no record and is not
                        // counted as skipped.
                        if (driver.values[index + 1, 1] != null
                            && driver.values[index + 1, 1].ToString() != string.Empty)
                        {
                            bool skipAsNull = false;
                            //ColumnBindings - the mapping between columns and datasource.
                            foreach (WriteBackColumnBinding cb in wb.ColumnBindings)
                            {
                                try
                                {
                                    object _value;
                                    // Value source per binding: singleValue when set, the same for
                                    // every record. An absolute binding reads its first row,
                                    // taking the current column for horizontal ranges. Other
                                    // bindings read the row at index + 1, the +1 because Excel
                                    // arrays start at 1.
                                    if (cb.singleValue != null)
                                    {
                                        //This was introduced to force a single cell value, even for a 3 x ragged set of rows.
                                      _value = cb.singleValue;
                                    }
                                    //forces a single row [1][1]
                                    else if (cb.AbsoluteReference)
                                    {
                                        if (cb.HorizontalRange)
                                            _value = cb.values[1, _column];
                                        else
                                            _value = cb.values[1, 1];
                                    }
                                    else
                                        if (cb.HorizontalRange)
                                            _value = cb.values[index + 1, _column];
                                        else
                                            _value = cb.values[index + 1, 1];

                                    if (_skipZeroValuesForMatrix && cb.HorizontalRange)
                                    {
                                        try
                                        {
                                            if (_value == null)
                                            {
                                                skipAsNull = true;
                                            }
                                            else if (_value.ToString() == string.Empty)
                                            {
                                                skipAsNull = true;
                                            }
                                            else if (Convert.ToDouble(_value) == 0)
                                            {
                                                skipAsNull = true;
                                            }

                                            if (skipAsNull)
                                            {
                                                skippedRecordCount++;
                                                break;
                                            }
                                        }
                                        catch { }//probably <not> Number, ignore and let it pass.
                                    }
                                    else if (!cb.displayItem.isNullable  // should be the driver only.
                                        && cb.HorizontalRange)
                                    {
                                        // Without skip-zero, only a non-nullable horizontal
                                        // binding with a null or empty value drops the record; a
                                        // zero is kept.
                                        if (_value == null)
                                        {
                                            skipAsNull = true;
                                        }
                                        else if (_value.ToString() == string.Empty)
                                        {
                                            skipAsNull = true;
                                        }

                                        if (skipAsNull)
                                        {
                                            skippedRecordCount++;
                                            break;
                                        }
                                    }

                                    // Values are added in binding order, which matches display
                                    // item order, so position n of a record holds field n.
                                    dataRecord.Add(_value);
                                }
                                catch (Exception ex)
                                {
                                    throw ex;
                                }
                            }

                            // A skipped record is left out; the binding loop stopped at the value
                            // that caused the skip.
                            if (!skipAsNull)
                            { dataList.Add(dataRecord); }
                        }
                    }
                }

                // The logging option may name a range or a shape. A range's first cell is
                // overwritten with the current time and a line break, so messages later appended
                // by WritebackAddLogging follow that timestamp; a shape's text is replaced the
                // same way. If neither resolves, loggingCell stays null and messages go to the
                // add-in log.
                if (LoggingCell != "")
                {
                    loggingCell = context.Range(LoggingCell.Substring(1));
                    if (loggingCell != null)
                    {
                        if (loggingCell is Range)
                        {
                            (loggingCell as Range).Cells(0, null).Value = string.Format("{0}\r\n", DateTime.Now);
                        }
                    }
                    else
                    {
                        //Loggingcell can be a shape
                        try
                        {
                            loggingCell = context.Shapes().Where(o => o.Name == LoggingCell.Substring(1)).FirstOrDefault();
                            if (loggingCell != null)
                            {
                                (loggingCell as Shape).Text = string.Format("{0}\r\n", DateTime.Now);
                            }
                        }
                        catch { }
                    }
                }

                // The success and rows-affected cells are only located here; they are written
                // after the server responds.
                if (successCell != "")
                {
                    SuccessCell = context.Range(successCell.Substring(1));
                }
                if (rowsAffectedCell != "")
                {
                    rowsAffectedRange = context.Range(rowsAffectedCell.Substring(1));
                }
                // When a validation cell is set, its first cell must convert to true or the run
                // stops before anything is sent. An empty or unconvertible value leaves the flag
                // true, so only a value that converts to false blocks the writeback.
                if (validationCell != "")
                {
                    ValidationFlagCell = context.Range(validationCell.Substring(1));

                    //there is a problem where by if text entry style condition is to equal to "True" 
                    //the copy and paste of values should not invalidate.
                    if (ValidationFlagCell != null)
                    {
                        object _value = ValidationFlagCell.Cells(0, null).Value;

                        bool _validationSelectionFlag = true;
                        try
                        {
                            _validationSelectionFlag = Convert.ToBoolean(_value.ToString());
                        }
                        catch { }

                        if (!_validationSelectionFlag)
                        {
                            statusList.errorMessageGeneral = "If a validation cell is selected it must equal TRUE for the writeback to be process.";
                            WritebackAddLogging(loggingCell, "Validation Cell", statusList.errorMessageGeneral
                                    , new RangeRefObject(ValidationFlagCell));
                            return false;
                        }
                    }
                }

                // Messages about the read are tied to the override range when there is one, so
                // they point at the processed row.
                ReferenceableObject warningContext = new NullQueryRefObject();
                
                if (DriverOverride != null)
                {
                    warningContext = new RangeRefObject(DriverOverride);
                }

                // Logs the number of records read and the read time; the record count is also the
                // localisation parameter.
                WritebackAddLogging(loggingCell, StaticCore.LanguageTextDefGet("ExcelWorksheetRowsRead", dataList.records.Count.ToString(), dataList.records.Count.ToString() + " rows read from the Worksheet."),
                                string.Format(StaticCore.LanguageTextDefGet("TimeRead", "Read Time") +" : {0:F2} " + StaticCore.LanguageTextDefGet("TimeIntervalSeconds", "sec"), (DateTime.Now - startTime).TotalSeconds), warningContext);

                if (skippedRecordCount > 0)
                {
                    WritebackAddLogging(loggingCell, StaticCore.LanguageTextDefGet("WritebackRowsSkippedDueToNulls", skippedRecordCount.ToString(), skippedRecordCount.ToString() + " rows skipped due to null values or zero values."),
                                "", new NullQueryRefObject());
                }

                // Group mode ends here and returns true with dataList filled. Nothing is sent, and
                // no status, file, success-cell or rows-affected output is written.
                if (GroupWriteback)
                {
                    return true;
                }


                // Execute sends all records at once and replaces statusList. Its items describe
                // errors by row and column indexes into dataList, and the code treats -1 as no
                // specific row or column.
                bool result = StaticCore.Gateway().writeback.Execute(StaticCore.UserSessionID, dataList, out statusList);
                string recordword = StaticCore.LanguageTextDefGet("DataRecord", "Record");
                List<WritebackValitationErrorValue> _wbValErrList = new List<WritebackValitationErrorValue>();

                if (statusList.items.Count > 0)
                {
                    // Any status item counts as failure for the success cell, which is set to 0.
                    if (SuccessCell != null)
                    {
                        SuccessCell.Cells(0, 0).Formula = 0;
                    }

                    foreach (StatusItem item in statusList.items)
                    {
                        // Error location: the column index picks the display item's description,
                        // and the row index gives a record number counted from 1. When both are
                        // set, the record's tag plus startRow gives the sheet row. The binding's
                        // column, or the named range when the reference is a name, gives the cell,
                        // so the log entry can point at the failing value.
                        string refDetails = dataList.displayList.description;
                        if (item.colIndex >= 0)
                        {
                            refDetails = dataList.displayList.items[item.colIndex].description;
                        }

                        string refRecord = "";
                        if (item.rowIndex >= 0)
                            refRecord = recordword + " " + (item.rowIndex + 1);

                        ReferenceableObject refObject = new NullQueryRefObject();

                        if (!(item.colIndex == -1) & !(item.rowIndex == -1))
                        {                            
                            if(item.rowIndex<dataList.records.Count)
                                refObject = new RangeRefObject(context.Range((int)dataList.records[item.rowIndex].tag + startRow, 1));

                            if (wb.ColumnBindings[item.colIndex].bindingReference.ReferenceValue.StartsWith("="))
                            {
                                string refValue = wb.ColumnBindings[item.colIndex].bindingReference.ReferenceValue.Substring(1);
                                if (item.rowIndex < dataList.records.Count)
                                {
                                    var cellValueReference = context.Range(refValue);
                                    if (cellValueReference!=null)
                                        refObject = new RangeRefObject(context.Range((int)dataList.records[item.rowIndex].tag + startRow, cellValueReference.Column - 1));
                                    else
                                    {
                                        Name nameReference = context.Parent.Names.Item(refValue);
                                        if (nameReference==null)
                                            refObject=new NullQueryRefObject();
                                        else
                                            refObject=new RangeRefObject(nameReference.RefersToRange);
                                    }
                                }
                            }
                        }                        
                        WritebackAddLogging(loggingCell, refDetails + " : \r\n" + item.description, refRecord, refObject);

                        //collect validation errors for the template.
                        if (item.colIndex >= 0 && refObject is RangeRefObject
                            && wb.ColumnBindings[item.colIndex].bindingReference.ReferenceValue.StartsWith("="))
                        {
                            // Errors on formula-bound columns that were located on the sheet are
                            // collected with their value cell for the validation-error template;
                            // any failure while building one is ignored.
                            string refValue = wb.ColumnBindings[item.colIndex].bindingReference.ReferenceValue.Substring(1);

                            try
                            {
                                WritebackValitationErrorValue v = new WritebackValitationErrorValue();
                                v.DisplayItem = dataList.displayList.items[item.colIndex];
                                v.ValueRange = context.Range((int)dataList.records[item.rowIndex].tag + startRow, context.Range(refValue).Column - 1);
                                _wbValErrList.Add(v);
                            }
                            catch { }
                        }
                    }
                }
                else
                {
                    // With no status items, the server's general message, if any, is logged, and
                    // the rows-affected and success cells are filled. The success cell gets 1 when
                    // any record was affected and 0 otherwise.
                    if (!string.IsNullOrEmpty(statusList.message))
                    {
                        WritebackAddLogging(loggingCell, statusList.message, dataList.displayList.description, new NullQueryRefObject());                        
                    }

                    double _rowsPerSec = 0;
                    if (rowsAffectedRange != null)
                    {
                        rowsAffectedRange.Cells(0, 0).Formula = statusList.recordsAffected;
                    }

                    if (SuccessCell != null)
                    {
                        SuccessCell.Cells(0, 0).Formula = (statusList.recordsAffected == 0 ? 0 : 1);
                    }

                    try
                    {
                        // Rows per second for the summary log line, computed from the total
                        // elapsed time including the server call.
                        _rowsPerSec = statusList.recordsAffected / (DateTime.Now - startTime).TotalSeconds;
                    }
                    catch { }

                    WritebackAddLogging(loggingCell, StaticCore.LanguageTextDefGet("WritebackRecordsWereAffected", statusList.recordsAffected.ToString(), statusList.recordsAffected.ToString() + " records were affected")
                            , dataList.displayList.description + string.Format("\r\nTotal time : {0:F2} sec.", (DateTime.Now - startTime).TotalSeconds)
                            + string.Format("\r\n{0:F2} rows per sec.", _rowsPerSec), new NullQueryRefObject());
                }

                // Validation errors are copied into matching template sheets whenever this option
                // is on, whether or not the server reported errors.
                if (_addValidationErrorsToTemplate)
                {
                    CreateTemplateSheetsForValidationErrors(_wbValErrList, context, wb.ServiceCode, wb.ProductCode, wb.SuperFieldValue);
                }

                // Fixed-width output runs only when the server returned no status items and the
                // caller's validateOnly is false. File system errors are reported by kind and end
                // the run with false.
                if (statusList.items.Count == 0)
                {
                    //do the alternatives, writing to file

                    if (_outputNDFile && !validateOnly)
                    {
                        try
                        {
                            WriteNDFFile(dataList, _NDFFilename);
                            WritebackAddLogging(loggingCell, StaticCore.LanguageTextDefGet("WritebackRecordsWereProcessed", dataList.records.Count.ToString(), dataList.records.Count.ToString() + " records were written to file " + _NDFFilename),
                                        _NDFFilename, new NullQueryRefObject());
                        }
                        catch (DirectoryNotFoundException)
                        {
                            statusList.errorMessageGeneral = "Directory not found";
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (DriveNotFoundException)
                        {
                            statusList.errorMessageGeneral = "Drive not found";
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            statusList.errorMessageGeneral = "Access denied to path " + _NDFFilename;
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (IOException ioException)
                        {
                            statusList.errorMessageGeneral = "IO error: " + ioException.Message;
                            WritebackAddLogging(loggingCell, ioException.Message, "", new NullQueryRefObject());
                            return false;
                        }
                    }
                }



                if (statusList.items.Count == 0)
                {
                    //do the alternatives, writing to file

                    if (_outputCSVFile && !validateOnly)
                    {
                        try
                        {
                            // One line for the header and one per record; the array starts with
                            // null entries, and += on null concatenates as if it were empty. The
                            // header joins display item descriptions with the delimiter, so with a
                            // comma and fields Code and Amount it reads Code,Amount. String, date
                            // and datetime values go through Data.QuoteProtect, other values are
                            // formatted with Strings.FormatObject and wrapped in double quotes,
                            // and nulls become two quotes.
                            string[] fileOut = new string[dataList.records.Count + 1];
                            int fileOutIndex = 0;
                            //add header - equivalent to worksheet data entry format.
                            for (int _outCol = 0; _outCol < dataList.displayList.items.Count; _outCol++)
                            {

                                fileOut[fileOutIndex] += dataList.displayList.items[_outCol].description;

                                if (_outCol < dataList.displayList.items.Count - 1)
                                {
                                    fileOut[fileOutIndex] += _CSVDelimiter;
                                }
                            }

                            foreach (DataRecordItem dri in dataList.records)
                            {
                                fileOutIndex++;
                                for (int _outCol = 0; _outCol < dataList.displayList.items.Count; _outCol++)
                                {
                                    CalDataType calDataType = dataList.displayList.items[_outCol].dataType;

                                    if (calDataType == CalDataType.String
                                            || calDataType == CalDataType.Date
                                            || calDataType == CalDataType.DateTime)
                                    {
                                        if (dri[_outCol].value == null)
                                        {
                                            fileOut[fileOutIndex] += "\"\"";
                                        }
                                        else
                                        {
                                            fileOut[fileOutIndex] += Data.QuoteProtect(dri[_outCol].value.ToString(), '"'.ToString(), true);
                                        }
                                    }
                                    else
                                    {
                                        if (dri[_outCol].value == null)
                                        {
                                            fileOut[fileOutIndex] += "\"\"";
                                        }
                                        else
                                        {
                                            fileOut[fileOutIndex] += "\"" + Strings.FormatObject(dri[_outCol].value) + "\"";
                                        }
                                    }

                                    if (_outCol < dataList.displayList.items.Count - 1)
                                    {
                                        fileOut[fileOutIndex] += _CSVDelimiter;
                                    }
                                }
                            }
                            // File.WriteAllLines overwrites any existing file and ends each line
                            // with the system newline.
                            File.WriteAllLines(_CSVFileName, fileOut);
                            WritebackAddLogging(loggingCell, StaticCore.LanguageTextDefGet("WritebackRecordsWereProcessed", dataList.records.Count.ToString(), dataList.records.Count.ToString() + " records were written to file " + _CSVFileName),
                                        _CSVFileName, new NullQueryRefObject());
                        }
                        catch (DirectoryNotFoundException)
                        {
                            statusList.errorMessageGeneral = "Directory not found";
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (DriveNotFoundException)
                        {
                            statusList.errorMessageGeneral = "Drive not found";
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (UnauthorizedAccessException)
                        {
                            statusList.errorMessageGeneral = "Access denied to path " + _CSVFileName;
                            WritebackAddLogging(loggingCell, statusList.errorMessageGeneral, "", new NullQueryRefObject());
                            return false;
                        }
                        catch (IOException ioException)
                        {
                            statusList.errorMessageGeneral = "IO error: " + ioException.Message;
                            WritebackAddLogging(loggingCell, ioException.Message, "", new NullQueryRefObject());
                            return false;
                        }
                    }
                }

                System.GC.Collect();

                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above ends here: its message goes to
                // errorMessageGeneral and to the logging target, and the method returns false.
                statusList.errorMessageGeneral = " Runtime error: " + ex.Message;
                WritebackAddLogging(loggingCell, ex.Message, ex.ToString(), new NullQueryRefObject());
            }
            return false;

        }

        /// <summary>
        /// Writes a fixed-width text file with one line per record and no header, padding each
        /// field to its display item length according to its SQL type. Character and other types
        /// pad right with spaces, while numbers, dates and times pad with zeros. Values longer than
        /// the length are written whole, so a line can exceed the sum of the lengths.
        /// </summary>
        private static void WriteNDFFile(DataList dataList, string NDFFilename)
        {
            string[] fileOut = new string[dataList.records.Count];

            // Starts at -1 because it is incremented before each record's line is filled.
            int fileOutIndex = -1;

            foreach (DataRecordItem dri in dataList.records)
            {
                fileOutIndex++;
                for (int _outCol = 0; _outCol < dataList.displayList.items.Count; _outCol++)
                {
                    int fieldLength = dataList.displayList.items[_outCol].length;
                    int fieldScale = dataList.displayList.items[_outCol].scale;
                    SqlDataType sqlDataType = dataList.displayList.items[_outCol].sqlDataType;
                    switch (sqlDataType)
                    {
                        // Character fields: null becomes spaces of the field length, and text is
                        // padded right with spaces.
                        case SqlDataType.Char: // String
                            if (dri[_outCol].value == null)
                            {
                                fileOut[fileOutIndex] += new string(' ', fieldLength);
                            }
                            else
                            {
                                fileOut[fileOutIndex] += dri[_outCol].value.ToString().PadRight(fieldLength);
                            }
                            break;
                        // Decimal, Time and Date share one rule set. Null becomes zeros of the
                        // field length. Strings that begin with digits/digits or digits-digits
                        // keep their first four characters plus those after the fifth, so 1234/56
                        // gives 123456 and 1234-567 gives 1234567. Other strings are padded right
                        // with '0'.
                        case SqlDataType.Decimal: // Number
                        case SqlDataType.Time:
                        case SqlDataType.Date:

                            if (dri[_outCol].value == null)
                            {
                                fileOut[fileOutIndex] += new string('0', fieldLength);
                            }
                            else
                            {
                                if (dri[_outCol].value is string)
                                {
                                    var instr = dri[_outCol].value as string;

                                    var reFraction = @"^\d+/\d+";
                                    var reRange = @"^\d+-\d+";

                                    if (Regex.IsMatch(instr, reFraction) || Regex.IsMatch(instr, reRange))
                                    {
                                        if (instr.Length == 7)
                                            fileOut[fileOutIndex] += instr.Substring(0, 4) + instr.Substring(5, 2);
                                        else
                                            fileOut[fileOutIndex] += instr.Substring(0, 4) + instr.Substring(5, 3);
                                    }
                                    else
                                        fileOut[fileOutIndex] += (instr).PadRight(fieldLength, '0');

                                }
                                else if (dri[_outCol].value is DateTime)
                                {
                                    // DateTime values are written as yyyyMMdd, eight characters,
                                    // whatever the field length.
                                    fileOut[fileOutIndex] += Convert.ToDateTime(dri[_outCol].value).ToString("yyyyMMdd");
                                }
                                else
                                {
                                    // Other values are parsed as decimal, 0 when parsing fails.
                                    // The sign is dropped and the number is multiplied by 10 once
                                    // per scale digit, then written with no decimals and
                                    // left-padded with zeros. For 12.34 with scale 2 and length 8
                                    // the field is 00001234.
                                    decimal result = 0;
                                    if (!Decimal.TryParse(dri[_outCol].value.ToString(), out result))
                                    {
                                        result = 0;
                                    }

                                    result = Math.Abs(result);
                                    for (int qq = 0; qq < fieldScale; qq++)
                                    {
                                        result = result * 10;
                                    }

                                    fileOut[fileOutIndex] += result.ToString("0").PadLeft(fieldLength, '0');
                                }
                            }
                            break;

                        // Any other SQL type is written like a character field.
                        default:
                            if (dri[_outCol].value == null)
                            {
                                fileOut[fileOutIndex] += new string(' ', fieldLength);
                            }
                            else
                            {
                                fileOut[fileOutIndex] += dri[_outCol].value.ToString().PadRight(fieldLength);
                            }
                            break;

                    }
                }
            }
            // Overwrites the target file. File system exceptions propagate to Process, which
            // reports them by kind.
            File.WriteAllLines(NDFFilename, fileOut);
        }

        /// <summary>
        /// One validation error bound for a template sheet. Process fills DisplayItem and
        /// ValueRange; CreateTemplateSheetsForValidationErrors fills the table and field codes,
        /// sheet, list object and column address.
        /// </summary>
        private class WritebackValitationErrorValue
        {
            public string TableCode { get; set; }
            public string FieldCode { get; set; }
            public ListObject ExcelTable { get; set; }
            public Worksheet Worksheet { get; set; }
            public string ColumnRangeAddress { get; set; }
            public galrarix.Types.Writeback.DisplayItem DisplayItem { get; set; }
            public Range ValueRange { get; set; }
        }

        /// <summary>
        /// Copies values that failed validation into extract-template sheets. A sheet qualifies
        /// when it has the mdTableExtract custom property and the writeback stored under its first
        /// table's name matches the product, service and super field value. Its table must also
        /// have errors, and only the first qualifying sheet per table is used. Each error's field
        /// gives a column from the template binding, and a value not yet in that column is written
        /// to its last cell before a list row is added.
        /// </summary>
        private static void CreateTemplateSheetsForValidationErrors(List<WritebackValitationErrorValue> wbValErrList
                                    , Worksheet Context
                                    , string servicecode
                                    , string ProductUniqueCode
                                    , string superFieldValue
                                    )
        {
            List<Worksheet> worksheetsForTemplate = new List<Worksheet>();
            Dictionary<string, Worksheet> worksheetsForTemplate2 = new Dictionary<string, Worksheet>();
            #region separate mdTableExtract custom data into 3 strings. tblCode/Field/Value

            foreach (WritebackValitationErrorValue val in wbValErrList)
            {
                //split the code path to table / field
                string[] aryFieldPaths = val.DisplayItem.codePath.Split(new char[] { '/' });

                // Only code paths of three parts are used: a path like /TABLE/FIELD splits into an
                // empty first part, the table and the field. Paths of any other shape leave
                // TableCode null, and those errors are ignored.
                if (aryFieldPaths.Count() == 3)
                {
                    val.TableCode = aryFieldPaths[1];
                    val.FieldCode = aryFieldPaths[2];
                }
            }
            #endregion

            //isolate the incoming/unique table names from validation rules we need to process.
            var tableNames = wbValErrList.Where(o => o.TableCode != null).Select(o => o.TableCode).Distinct();

            #region mdTableExtract = isolate the sheets that have table extracts

            //see if we can get a matching worksheet to the incoming table name on open sheets. (we need to do this for each table name.)
            foreach (Worksheet ws in Context.Parent.Worksheets)
            {
                // The property value names the table the sheet's extract is for; sheets without it
                // are not templates.
                var extractVal = ws.GetCustomProperty("mdTableExtract");

                if (extractVal != null)
                {
                    ListObject extractTable = ws.ListObjects.Item(0);
                    galrarix.XLAddin.Types.Writeback extractWriteback = Deserialise(ws.Parent.Storage, extractTable.Name);

                    // Besides matching product, service and super field value, the property must
                    // name a table that has errors, and a table already assigned to an earlier
                    // sheet is not assigned again.
                    if (extractWriteback.ProductCode == ProductUniqueCode
                        && extractWriteback.ServiceCode == servicecode
                        && extractWriteback.SuperFieldValue == superFieldValue  // different scopes must not share the same template extract.
                        && tableNames.Contains(extractVal.ToString())
                        && !worksheetsForTemplate2.ContainsKey(extractVal.ToString()))
                    {
                        worksheetsForTemplate2.Add(extractVal.ToString(), ws);
                    }
                }
            }
            #endregion

            // Nothing to do when no open sheet is a matching template.
            if (worksheetsForTemplate2.Count == 0)
                return;


            #region for each table setup matching ValueRange and matching ColumnRange address and table/Worksheet
            //we need to align the value tables to the extraction template and update the ValueRange

            foreach (KeyValuePair<string, Worksheet> wsFTpair in worksheetsForTemplate2)
            {
                //retrieve the table of the template sheet.
                ListObject ExcelTable = wsFTpair.Value.ListObjects.Item(0);
                //find the template writeback and table code, used to align all error values with a matching TableCode
                galrarix.XLAddin.Types.Writeback WritebackSheetTemplate = Deserialise(wsFTpair.Value.Parent.Storage, ExcelTable.Name);
                // Each error of this table that has no sheet yet takes this sheet and its list
                // object. The template's binding for '/' plus the field code gives the column
                // address, which is used only when it is a formula reference.
                string SheetExtractTable = wsFTpair.Value.GetCustomProperty("mdTableExtract").ToString();

                // Assign the table and worksheet attributes to the error values of this table where worksheet is not yet set.
                foreach (WritebackValitationErrorValue val in wbValErrList.Where(o => o.TableCode == SheetExtractTable && o.Worksheet == null))
                {
                    val.Worksheet = wsFTpair.Value;
                    val.ExcelTable = ExcelTable;

                    //find the column reference from the writeback to align the cell with when placing the code
                    Reference refFound = WritebackSheetTemplate.ColumnBindings.Where(o => o.fieldCode == "/" + val.FieldCode).FirstOrDefault().bindingReference;
                    if (refFound.ReferenceValue.StartsWith("="))
                    {
                        val.ColumnRangeAddress = refFound.ReferenceValue.Substring(1);
                    }
                }
            }

            #endregion

            #region final appending to named tables with Writeback validation outputs.
            // Errors are applied grouped by table. The column's current values are flattened from
            // whatever Value returns: a 1-D array, a 2-D array walked row by row, or one value.
            foreach (WritebackValitationErrorValue _wb in wbValErrList.OrderBy(o => o.TableCode))
            {
                if (_wb.ExcelTable != null && _wb.Worksheet != null)
                {
                    {
                        List<object> cells;
                        object ary = _wb.Worksheet.Range(_wb.ColumnRangeAddress).Value;

                        if (ary is object[])
                        {
                            //using object[]
                            cells = (ary as object[]).ToList();
                        }
                        else if (ary is object[,])
                        {
                            //using object[,]
                            cells = new List<object>();
                            object[,] values = ary as object[,];

                            int x = values.GetUpperBound(0),
                                y = values.GetUpperBound(1);
                            for (int i = values.GetLowerBound(0); i <= x; i++)
                            {
                                for (int j = values.GetLowerBound(1); j <= y; j++)
                                {
                                    object element = values[i, j];
                                    cells.Add(element);
                                }
                            }
                        }
                        else
                        {
                            cells = new List<object> { ary };
                        }

                        // A value already present in the column is not added again, so repeated
                        // errors with the same value add it once. Otherwise it is written to the
                        // last cell of the column range, and a row is then added to the list
                        // object.
                        if (!(cells.Contains(_wb.ValueRange.Value)))
                        {
                            _wb.Worksheet.Range(_wb.ColumnRangeAddress).Cells().Last().Value = _wb.ValueRange.Value;
                            _wb.ExcelTable.ListRowsAdd(null, true);
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Raised for every message that WritebackAddLogging handles, with a null sender because
        /// the class is static.
        /// </summary>
        public static event EventHandler<LogMessage> LogEventListener;
        protected static void OnLogMessage(LogMessage e)
        {
            // Copying the delegate before the null test means a handler removed in between cannot
            // cause a call through null.
            var handler = LogEventListener;
            if (null != handler) handler(null, e);
        }

        /// <summary>
        /// Raises LogEventListener, then writes the message to the logging cell or shape when one is
        /// set. Otherwise it goes to the add-in log. Cell and shape text is appended with one line
        /// per message.
        /// </summary>
        public static void WritebackAddLogging(object _loggingCell, string message, string details, ReferenceableObject RefObject)
        {
            OnLogMessage(new LogMessage(message,details, RefObject));

            if (_loggingCell == null)
            {
                galrarix.XLAddin.Logging.AddLogMessage(message, details, RefObject);
            }
            else if (_loggingCell is Range)
            {
                // Only the first cell of the logging range gets text. Value?.ToString() turns an
                // empty cell into an empty prefix, and each entry has the form message - details -
                // reference.
                Range cell = (_loggingCell as Range).Cells(0,null);
                cell.Value = cell.Value?.ToString() +
                        string.Format("{0} - {1} - {2}\r\n", message, details, RefObject.ToString());
            }
            else if (_loggingCell is Shape)
            {
                (_loggingCell as Shape).Text +=
                        string.Format("{0} - {1} - {2}\r\n", message, details, RefObject.ToString());
            }
        }

        /// <summary>
        /// Converts a 1-based column number to letters in base 26 with no zero digit: subtracting
        /// one before the modulo maps 1..26 to A..Z. For 28, modulo 1 gives B and the number
        /// becomes 1, then modulo 0 gives A, so the result is AB. For 26 the result is Z, and zero
        /// or a negative number gives an empty string.
        /// </summary>
        public static string GetStandardExcelColumnName(int columnNumberOneBased)
        {
            string ret = "";
            while (columnNumberOneBased > 0)
            {
                int modulo = (columnNumberOneBased - 1) % 26;
                ret = Convert.ToChar('A' + modulo) + ret;
                columnNumberOneBased = ((columnNumberOneBased - modulo) / 26);
            }
            return ret;
        }
    }
}
