// The published workbook's view: each visible sheet of _sheetsObj as a plain HTML table of its cells' values, at their
// row and column places. The include section declares the objects (_wb, the common formats, _sheetsObj).
var _urlBase = "/*_urlBase*/";

/*_includeSection*/

(function () {
	var hidden = {};
	_wb.sheets.forEach(function (sheet) { hidden[sheet.name] = sheet.isHidden; });
	document.title = _wb.title || _wb.fileName;
	document.getElementById("title").textContent = document.title;
	var host = document.getElementById("sheets");
	_sheetsObj.forEach(function (sheet) {
		if (hidden[sheet.name]) return;
		var heading = document.createElement("h2");
		heading.textContent = sheet.name;
		host.appendChild(heading);
		var rows = sheet.rows || [], columns = 0;
		rows.forEach(function (row) { (row.cells || []).forEach(function (cell) { columns = Math.max(columns, cell.index + 1); }); });
		var table = document.createElement("table"), next = 0;
		rows.forEach(function (row) {
			for (; next <= row.index; next++) {
				var tr = table.insertRow();
				for (var c = 0; c < columns; c++) tr.insertCell();
			}
			(row.cells || []).forEach(function (cell) {
				if (cell.value === undefined || cell.value === null) return;
				var td = table.rows[row.index].cells[cell.index];
				td.textContent = typeof cell.value === "boolean" ? String(cell.value).toUpperCase() : String(cell.value);
				if (typeof cell.value === "number") td.className = "number";
			});
		});
		host.appendChild(table);
	});
})();
