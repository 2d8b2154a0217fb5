/*
 * Describes the write-back setup sent to the web spreadsheet: which fields of a target table take
 * their data from cells or fixed values, plus option and process settings.
 * ExcelKendoUiWritebackList.ImportExcelObject reads a Writeback definition and turns each binding
 * with a non-blank field code into a column, option or process item. IsCellRef decides whether the
 * bound text is a cell reference, stored as an ExcelKendoUiWritebackCellRef without its "=", or a
 * literal value. The finished item serializes itself through Newtonsoft.Json, optionally passed
 * through Data.EncryptBase64 with a "_Base64:" prefix. The XmlType attributes put every type in
 * the WebApp.Writeback XML namespace.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using galrarix.XLAddin.Types;
using Newtonsoft.Json;

namespace galrarix.Library
{
    [XmlType (Namespace  = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackCellRef")]
    [Serializable]
    public class ExcelKendoUiWritebackCellRef
    {

        public string cellRef = "";

        public ExcelKendoUiWritebackCellRef()
        {
        }

        public ExcelKendoUiWritebackCellRef(string cellRef)
        {
            // Removes every "=" and any trailing whitespace, so "=Sheet1!B2 " becomes "Sheet1!B2".
            // A null argument throws here.
            this.cellRef = cellRef.Replace("=", "").TrimEnd();
        }
    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackColumnItemData")]
    [Serializable]
    public class ExcelKendoUiWritebackColumnItemData
    {
        /// <summary>
        /// Both arrays start as null and are serialized as null until something assigns them.
        /// </summary>
        public object[] values;

        public string[] cellRefs;

        public ExcelKendoUiWritebackColumnItemData()
        {
        }
    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackColumnItem")]
    [Serializable]
    public class ExcelKendoUiWritebackColumnItem
    {
        public string value;
        public ExcelKendoUiWritebackCellRef cell;
        public bool isUnmapped = false;
        public bool isDriver = false;
        public bool isMatrixDriver = false;
        public bool isMatrixData = false;
        public string code = "";
        public ExcelKendoUiWritebackColumnItemData data = new ExcelKendoUiWritebackColumnItemData();

        public ExcelKendoUiWritebackColumnItem()
        {
        }

        public ExcelKendoUiWritebackColumnItem(string code, string value, ExcelKendoUiWritebackCellRef cellRef, bool isDriver)
        {
            this.code = code.Trim();
            this.value = value;
            this.cell = cellRef;
            this.isDriver = isDriver;
            // A column is unmapped when it has neither a value nor a non-empty cell reference.
            // ImportExcelObject calls this constructor with both set to null, so the flag starts
            // true there and is recomputed later.
            this.isUnmapped = string.IsNullOrEmpty(value) && ((cellRef == null) || string.IsNullOrEmpty(cellRef.cellRef));
        }

    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackOptionItem")]
    [Serializable]
    public class ExcelKendoUiWritebackOptionItem
    {
        public string value;
        public ExcelKendoUiWritebackCellRef cell;
        public string code = "";

        public ExcelKendoUiWritebackOptionItem()
        {
        }

        public ExcelKendoUiWritebackOptionItem(string code)
        {
            this.code = code.Trim();
        }
    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackProcessItem")]
    [Serializable]
    public class ExcelKendoUiWritebackProcessItem
    {
        public string value;
        public ExcelKendoUiWritebackCellRef cell;
        public string code = "";

        public ExcelKendoUiWritebackProcessItem()
        {
        }

        public ExcelKendoUiWritebackProcessItem(string code)
        {
            this.code = code.Trim();
        }
    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackItem")]
    [Serializable]
    public class ExcelKendoUiWritebackItem
    {
        public List<ExcelKendoUiWritebackColumnItem> columns;
        public List<ExcelKendoUiWritebackOptionItem> options;
        public List<ExcelKendoUiWritebackProcessItem> process;
        public string productCode = "";
        public string tableCode = "";
        public int rowCount = 0;
        public string mode = "";
        public string code = "";
        /// <summary>
        /// Stays null until ImportExcelObject sets it through OptionSet, which returns an item even
        /// for an empty super-field value.
        /// </summary>
        public ExcelKendoUiWritebackOptionItem superField = null;

        public ExcelKendoUiWritebackItem()
        {
            this.columns = new List<ExcelKendoUiWritebackColumnItem>();
            this.options = new List<ExcelKendoUiWritebackOptionItem>();
            this.process = new List<ExcelKendoUiWritebackProcessItem>();
        }


        public void Add(ExcelKendoUiWritebackColumnItem xitem)
        {
            this.columns.Add(xitem);
        }

        public void Add(ExcelKendoUiWritebackOptionItem xitem)
        {
            this.options.Add(xitem);
        }




        /// <summary>
        /// indent selects Newtonsoft's indented formatting. With base64 set, the JSON text goes
        /// through Data.EncryptBase64, and the "_Base64:" prefix marks the result as that encoded
        /// form.
        /// </summary>
        public string ToJson(bool indent, bool base64)
        {
            string jsonData = JsonConvert.SerializeObject(this, (indent)?Formatting.Indented:Formatting.None);
            if (base64)
            {
                return "_Base64:" + Data.EncryptBase64(jsonData);
            }
            else
            {
                return jsonData;
            }
        }

    }

    [XmlType(Namespace = "WebApp.Writeback", TypeName = "ExcelKendoUiWritebackList")]
    [Serializable]
    public class ExcelKendoUiWritebackList
    {
        public List<ExcelKendoUiWritebackItem> items = new List<ExcelKendoUiWritebackItem>();

        public ExcelKendoUiWritebackList()
        {
        }

        /// <summary>
        /// Returns a new item without adding it to items. rowCount, mode and code keep their
        /// defaults.
        /// </summary>
        public ExcelKendoUiWritebackItem ImportExcelObject(Writeback wbxl)
        {
            ExcelKendoUiWritebackItem wbWeb = new ExcelKendoUiWritebackItem();

            wbWeb.productCode = wbxl.ProductCode;
            wbWeb.tableCode = wbxl.Table;


            //SUPER FIELD
            wbWeb.superField = OptionSet(wbxl.SuperFieldValue);
            
            //COLUMNS
            foreach (WriteBackColumnBinding item in wbxl.ColumnBindings)
            {
                // Bindings with a blank or whitespace-only field code are skipped; a null
                // fieldCode would throw.
                if (item.fieldCode.Trim().Length > 0)
                {
                    ExcelKendoUiWritebackColumnItem option = new galrarix.Library.ExcelKendoUiWritebackColumnItem(
                        item.fieldCode,
                        null,
                        null,
                        item.bindingReference.driver
                        );

                    // A reference value such as "=B2" becomes a cell. Anything else, including
                    // "=12" or an empty string, is kept as a literal value.
                    if (this.IsCellRef(item.bindingReference.ReferenceValue))
                    {
                        option.cell = new ExcelKendoUiWritebackCellRef(item.bindingReference.ReferenceValue);
                    }
                    else
                    {
                        option.value = item.bindingReference.ReferenceValue;
                    }

                    // Recomputed here because the constructor saw a null value and a null cell, so
                    // it always set isUnmapped to true.
                    option.isUnmapped = string.IsNullOrEmpty(option.value) && ((option.cell == null) || string.IsNullOrEmpty(option.cell.cellRef));

                    wbWeb.columns.Add(option);

                }

            }

            //ADD OPTIONS
            foreach (WriteBackColumnBinding item in wbxl.OptionBindings)
            {
                // Options follow the same cell-or-value rule as columns but have no driver flag or
                // unmapped marker.
                if (item.fieldCode.Trim().Length > 0)
                {
                    ExcelKendoUiWritebackOptionItem option = new galrarix.Library.ExcelKendoUiWritebackOptionItem(
                        item.fieldCode
                        );

                    if (this.IsCellRef(item.bindingReference.ReferenceValue))
                    {
                        option.cell = new ExcelKendoUiWritebackCellRef(item.bindingReference.ReferenceValue);
                    }
                    else
                    {
                        option.value = item.bindingReference.ReferenceValue;
                    }

                    wbWeb.options.Add(option);

                }

            }

            //ADD PROCESS
            foreach (WriteBackColumnBinding item in wbxl.ProcessOptions)
            {
                // Process settings come from ProcessOptions and use the same shape and rule as
                // options.
                if (item.fieldCode.Trim().Length > 0)
                {
                    ExcelKendoUiWritebackProcessItem option = new galrarix.Library.ExcelKendoUiWritebackProcessItem(
                        item.fieldCode
                        );

                    if (this.IsCellRef(item.bindingReference.ReferenceValue))
                    {
                        option.cell = new ExcelKendoUiWritebackCellRef(item.bindingReference.ReferenceValue);
                    }
                    else
                    {
                        option.value = item.bindingReference.ReferenceValue;
                    }

                    wbWeb.process.Add(option);

                }
            }


            return wbWeb;
        }


        /// <summary>
        /// Counts as a cell reference only when the text starts with "=", is at least three
        /// characters long, and its second character is not a digit. So "=A1" is a reference, while
        /// "=12", "=A", null and empty text are not.
        /// </summary>
        public bool IsCellRef(string cellRefOrValue)
        {
            if (string.IsNullOrEmpty(cellRefOrValue))
            {
                return false;
            }
            else if (cellRefOrValue.StartsWith("=") && (cellRefOrValue.Length >= 3))
            {
                if ((cellRefOrValue[1] >= '0') && (cellRefOrValue[1] <= '9'))
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds an option with no code. A reference goes into cell with value null; anything
        /// else, null included, goes into value with cell null.
        /// </summary>
        public ExcelKendoUiWritebackOptionItem OptionSet(string cellRefOrValue)
        {
            ExcelKendoUiWritebackOptionItem xreturn = new ExcelKendoUiWritebackOptionItem();

            if (IsCellRef(cellRefOrValue))
            {
                xreturn.cell = new ExcelKendoUiWritebackCellRef(cellRefOrValue.TrimEnd());
                xreturn.value = null;
            }
            else
            {
                xreturn.cell = null;
                xreturn.value = cellRefOrValue;
            }
            return xreturn;
        }


    }
}
