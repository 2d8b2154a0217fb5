// The workbook's objects, filled in by KendoExcelLib.ProcessWebPage: _wb (name, title, options, sheets), the common
// formats, colours and messages, and _sheetsObj (each sheet's rows and cells).
/*_wbMetaObj*/
/*_sheetsObj*/

// The workbook's named ranges, as the pre-calculation script defines them.
var _sd = { names: {}, defineName: function (name, range) { this.names[name] = range; } };
/*_preCalcJavaScript*/
/*_calcPostJavaScript*/
