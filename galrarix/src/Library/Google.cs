/*
 * Wraps several web services behind static helpers: a ClientLogin token fetch with a one-entry,
 * 60-second cache, spreadsheet feed and visualization-query fetchers, and two translators. Each
 * fetcher only builds a URL and returns the raw response text, or an empty string when the request
 * fails. A matching Convert method then scans that text with plain string searches, with no XML or
 * JSON parser, and builds a Query.Data.Results of columns and rows. A token from
 * AuthorizationTokenGet can be passed as the token argument of the feed fetchers, which send it in
 * a GoogleLogin auth header. The converters swallow exceptions and return whatever rows were built
 * up to that point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;

using galrarix.Library;
using galrarix.Schema;
using Field = galrarix.Schema.Field;


/* More Info on GData Google Data APIs
 *     http://code.google.com/apis/gdata/samples/spreadsheet_sample.html
 *     http://code.google.com/apis/kml/documentation/extendeddata.html#gx
 */
namespace galrarix.Library
{
  // ---------------------------------------------------------------------------------
  // Attributes and functions for google data using GoogleLogin authentication
  //       http://code.google.com/apis/accounts/AuthForInstalledApps.html
  // ---------------------------------------------------------------------------------
  public class Google
  {
    // In-memory cache of the last validated google client login
    //    Google caches too, so the limit is the local in-memory storage 
    static private string _lastAuthenTokenHash = "";
    /// <summary>
    /// Token returned for the credentials in _lastAuthenTokenHash; it is reused only while it is
    /// non-empty and less than 60 seconds old.
    /// </summary>
    static private string _lastAuthenTokenValue = "";
    /// <summary>
    /// Time the cached token was stored. It starts at class load, but the empty token value keeps
    /// the cache from matching before the first successful login.
    /// </summary>
    static private DateTime _lastAuthenTokenTime = DateTime.Now;

    // ---------------------------------------------------------------------------------
    // Callup the Google Data API and get authentication for the Email and Password
    // ---------------------------------------------------------------------------------
    public static string AuthorizationTokenGet(string email, string password) {
    // Uses the "wise" service name, the same name the three-argument overload gives to an empty
    // name and to "spreadsheets".
    return AuthorizationTokenGet(email, password, "wise");
  }
    public static string AuthorizationTokenGet(string email, string password, string app) {
      try {
        // Both credentials arrive in protected form and are decoded first, so the cache key and
        // the posted form both use the decoded values.
        email = Misc.ProtectedContentDecode(email);
        password = Misc.ProtectedContentDecode(password);
        // Service aliases: an empty name or "spreadsheets" becomes "wise", and "gmail" becomes
        // "mail"; any other name is sent as given.
        if (app.Length == 0) app = "wise";
        if (app.Equals("spreadsheets")) app = "wise";
        if (app.Equals("gmail")) app = "mail";

        // The cache key joins the decoded email, password and service with dashes, so a change in
        // any of them misses the cache and forces a new login.
        string hash = email + "-" + password + "-" + app;
        // A cache hit needs the same key, a non-empty token and a stored time under 60 seconds
        // ago. For example, a token stored at 10:00:00 is reused at 10:00:59 but not at 10:01:00.
        lock(_lastAuthenTokenHash)
          if (_lastAuthenTokenHash.Equals(hash) &&
                  _lastAuthenTokenValue.Length > 0 &&
                  _lastAuthenTokenTime.AddSeconds(60) > DateTime.Now)
            return _lastAuthenTokenValue;

        string buffer;
        // Posts the credentials as a url-encoded form; the WebClient is disposed after the single
        // upload.
        using (System.Net.WebClient wc = new System.Net.WebClient()) {
          wc.Headers[System.Net.HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
          buffer = wc.UploadString("https://www.google.com/accounts/ClientLogin", "source=JalraNex&service=" + Strings.UrlEncode(app) + "&accountType=HOSTED_OR_GOOGLE&Email=" + Strings.UrlEncode(email) + "&Passwd=" + Strings.UrlEncode(password));
        }

        // The token is everything from "Auth=" to the end of the response, with the marker and
        // newlines removed. If the marker is missing, IndexOf gives -1, Substring throws, and the
        // catch returns an empty string.
        int i = buffer.IndexOf("Auth=");
        buffer = buffer.Substring(i, buffer.Length - (i)).Replace("Auth=", "").Replace("\n", "");

        // Only a non-empty token is cached, so an empty login result never replaces a good cached
        // entry.
        if (buffer.Length > 0)
          lock(_lastAuthenTokenHash) {
            _lastAuthenTokenHash = hash;
            _lastAuthenTokenValue = buffer;
            _lastAuthenTokenTime = DateTime.Now;
          }
        return buffer;
      }
      catch {
        // Any network or parsing failure yields an empty string instead of an exception, so
        // callers must test the length.
        return "";
      }
    }

    // ---------------------------------------------------------------------------------
    //   http://code.google.com/apis/spreadsheets/data/1.0/developers_guide.html
    //     Get the anon/private key details
    // ---------------------------------------------------------------------------------
    public static bool SpreadBookDetailsGet(bool useHttps, string key, string token, out string lastUpdated, out string title, out string errorMessage) {
      // The out values start empty so they are defined even when the request throws and false is
      // returned.
      lastUpdated = "";
      title = "";
      errorMessage = "";
      try {
        string url = "";
        if (useHttps) url = "https://"; else url = "http://";
        // The key is url-encoded into the private/full spreadsheet feed path, and useHttps picks
        // the scheme.
        url = url + "spreadsheets.google.com/feeds/spreadsheets/private/full/" + Strings.UrlEncode(key);
        string auth = "";
        // An empty token sends no authorization value, so the request is anonymous.
        if (token.Length > 0) auth = "GoogleLogin auth=" + token;
        string buffer = Misc.WebPageGet(url, auth);

        string a, b;
        // The first <updated> element's text becomes lastUpdated, kept as a raw string.
        Strings.FindBlock("<updated>", "</updated>", ref buffer, out a, out lastUpdated);

        // The title tag carries a type attribute, so the block found begins inside the opening
        // tag. Cutting through the first '>' leaves only the text; if '>' is at index 0 or absent,
        // the title is kept as found.
        Strings.FindBlock("<title type=", "</title>", ref buffer, out a, out title);
        int i = title.IndexOf(">");
        if (i > 0) title = Strings.MidZ(title, i + 1, title.Length);
        // Returns true whenever nothing throws, even when neither element was found and both
        // values stay empty.
        return true;
      }
      catch (Exception err) {
        errorMessage = err.Message;
        return false;
      }
    }

    // ---------------------------------------------------------------------------------
    //   http://code.google.com/apis/spreadsheets/data/1.0/developers_guide.html#SpreadshetFetch
    //     Get the ListRow Feed Query
    // ---------------------------------------------------------------------------------
    public static string SpreadListQueryFeedGet(bool useHttps, string token, string selectQuery) {
      string url = "";
      if (useHttps) url = "https://"; else url = "http://";
      // Lists the spreadsheets visible to the token; the raw feed text is meant for
      // SpreadListQueryFeedConvertToSLDataSet.
      url += "spreadsheets.google.com/feeds/spreadsheets/private/full";
      url += "?source=JalraNex";

      string auth = "";
      if (token.Length > 0) auth = "GoogleLogin auth=" + token;
      // A blank query adds no tq parameter; otherwise the trimmed text is url-encoded.
      if (selectQuery.Trim().Length > 0) 
        url += "&tq=" + Strings.UrlEncode(selectQuery.Trim());
      try {
        return Misc.WebPageGet(url, auth);
      }
      catch {
        // A failed request returns an empty string, which the converter turns into a result with
        // no rows.
        return "";
      }
    }
    // ---------------------------------------------------------------------------------
    //   Convert the returned response from SpreadsheetList to a SL DataSet
    // ---------------------------------------------------------------------------------
    public static Query.Data.Results SpreadListQueryFeedConvertToSLDataSet(string buffer) {
      // The results object is created before the try so the catch can still return the rows
      // gathered so far.
      Query.Data.Results results = new Query.Data.Results();
      results.row = new Query.Data.RowList();

      try {
        int iB, iE;
        ArrayList attributeLen = new ArrayList();
        int iC = 0;
        string data;
        string a, b;
        string dataX = "";
        DateTime dt = DateTime.Now;

        Query.Data.RowItem row = new Query.Data.RowItem();
        // Walks the feed one <entry>...</entry> block at a time, for at most 100001 entries. Each
        // search starts after the previous closing tag through iC, and the loop stops when either
        // tag is missing.
        for (int i = 0; i <= 100000; i++) {
          row = new Query.Data.RowItem();
          iB = buffer.IndexOf("<entry>", iC + 1);
          if (iB < 0) break;
          iE = buffer.IndexOf("</entry>", iB + 3);
          if (iE < 0) break;
          iC = iE;
          // The entry body runs from nine characters past the start of <entry> up to </entry>. It
          // is decoded only when it contains a backslash or an ampersand.
          dataX = Strings.MidZ(buffer, iB + 9, iE - (iB + 9));
          if (dataX.Contains("\\") || dataX.Contains("&"))
            dataX = Strings.JavaScriptDecode(dataX);

          string title = "";
          // Entries with no title are skipped. When the title tag has attributes, only the text
          // after its first '>' is used.
          if (Strings.FindBlock("<title type=", "</title>", ref dataX, out a, out b)) {
            title = b;
            if(b.Contains(">"))
              title = Strings.MidZ(b, b.IndexOf(">") + 1, b.Length);
            // Removing the matched title block from dataX keeps later searches from matching it
            // again.
            dataX = dataX.Replace(a, "");
          }
          if (title.Length == 0) continue;

          string urlLink = "";
          // A copy of the entry has single quotes turned into '^', so one pattern can match the
          // single-quoted alternate link. The '^' left by the closing quote is then cut off, and
          // entries without such a link are skipped.
          string dataFix = dataX.Replace("'", "^");
          if (Strings.FindBlock("<link rel=^alternate^ type=^text/html^ href=^", "/>", ref dataFix, out a, out b)) {
            urlLink = b.Trim();
            if (b.EndsWith("^"))
              urlLink = Strings.MidZ(b, 0, urlLink.Length - 1);
          }
          if (urlLink.Length == 0) continue;


          // Key
          string key = "";
          // The key comes from the link. It is everything after "key=", or, for a link like
          // ".../d/ABC/edit", the part between the last "/d/" and the last "/edit", giving "ABC".
          // A link matching neither form gets a fixed marker text as its key, so the row is still
          // kept.
          if (urlLink.Contains("key="))
            key = Strings.MidZ(urlLink, urlLink.IndexOf("key=") + "key=".Length, urlLink.Length);
          else if (urlLink.EndsWith("/edit") && urlLink.Contains("/d/")) {
            key = Strings.MidZ(urlLink, urlLink.LastIndexOf("/d/") + 3, 1000);
            key = Strings.MidZ(key, 0, key.LastIndexOf("/edit"));
          }
          else
            key = "??Cant find??";
          if (key.Length == 0) continue;

          // Author
          string author = "";
          // Author, email and updated are each optional. A missing one keeps its default, and each
          // block found is removed from dataX after it is read.
          if (Strings.FindBlock("<name>", "</name>", ref dataX, out a, out b)) {
            author = b.Trim();
            dataX = dataX.Replace(a, "");
          }

          // Email/Username
          string email = "";
          if (Strings.FindBlock("<email>", "</email>", ref dataX, out a, out b)) {
            email = b.Trim();
            dataX = dataX.Replace(a, "");
          }

          // Updated
          DateTime updated = new DateTime(1900, 1, 1);
          // Updated defaults to 1 Jan 1900 when absent, so the date cell never holds null.
          if (Strings.FindBlock("<updated>", "</updated>", ref dataX, out a, out b)) {
            updated = Data.ValDateTime(b.Trim());
            dataX = dataX.Replace(a, "");
          }

          // The cell order here must match the column order added after the loop: Key, Title,
          // Link, Author, Email, LastUpdated.
          row.Add(key);
          row.Add(title);
          row.Add(urlLink);
          row.Add(author);
          row.Add(email);
          row.Add(updated);

          results.row.Add(row);
        }

        // Column Collections
        results.column.Add(new Query.Data.ColumnItem("Key", "Key"));
        results.column.Add(new Query.Data.ColumnItem("Title", "Title"));
        results.column.Add(new Query.Data.ColumnItem("Link", "Link"));
        results.column.Add(new Query.Data.ColumnItem("Author", "Author"));
        results.column.Add(new Query.Data.ColumnItem("Email", "Email"));
        results.column.Add(new Query.Data.ColumnItem("", "LastUpdated", Field.CalDataType.DateTime, Field.CalDataTypeBase.Date, "LastUpdated"));

        // Rebuild the datatype and attribute and headers
        for (int j = 0; j < results.column.items.Count; j++) attributeLen.Add(0);
        for (int i = 0; i < results.row.items.Count; i++) {
          for (int j = 0; j < results.column.items.Count; j++) {
            if (results.row.items[i].cell[j].value is string && results.row.items[i].cell[j].value.ToString().Length > (int) attributeLen[j]) attributeLen[j] = results.row.items[i].cell[j].value.ToString().Length;
          }
        }
        for (int j = 0; j < results.column.items.Count; j++) {
          if ((int) attributeLen[j] < 0)
            results.column.items[j].attr = "0";
          else
            results.column.items[j].attr = attributeLen[j].ToString();
        }



        return results;
      }
      catch {
        // On any exception the partly filled results are returned instead of thrown.
        return results;
      }


    }
    // ---------------------------------------------------------------------------------
    //   http://code.google.com/apis/spreadsheets/data/1.0/developers_guide.html
    //     Get the CellsFeed Query
    // ---------------------------------------------------------------------------------
    public static string SpreadSheetQueryFeedGet(bool useHttps, string key, string token, string sheetName, string selectQuery) {
      string url = "";
      if (useHttps) url = "https://"; else url = "http://";
      // Reads the cells feed under the fixed od6 worksheet path segment; sheetName is only added
      // as a sheet query parameter.
      url = url + "spreadsheets.google.com/feeds/cells/" + Strings.UrlEncode(key);

      url += "/od6/private/values";
      url += "?source=JalraNex";
      if (sheetName.Length > 0)
        url = url + "&sheet=" + Strings.UrlEncode(sheetName);

      string auth = "";
      // An empty token leaves the request unauthenticated.
      if (token.Length > 0) auth = "GoogleLogin auth=" + token;

      if (selectQuery.Trim().Length > 0) 
        url += "&tq=" + Strings.UrlEncode(selectQuery.Trim());
      try {
        return Misc.WebPageGet(url, auth);
      }
      catch {
        // Any request failure yields an empty string.
        return "";
      }
    }
    // ---------------------------------------------------------------------------------
    //   Convert the returned response from SpreadsheetFeed to a SL DataSet
    // ---------------------------------------------------------------------------------
    public static Query.Data.Results SpreadSheetQueryFeedConvertToSLDataSet(string buffer) {
      Query.Data.Results results = new Query.Data.Results();
      results.row = new Query.Data.RowList();

      // row and col are the current cell's position as read from the feed. lastRow and lastCol
      // track the previous cell so that gaps and row changes can be detected.
      int row = 0, col = 0, lastRow = -1, lastCol = -1;
      try {
        int iB, iE;
        ArrayList attributeLen = new ArrayList();
        int iC = 0;
        string data;
        bool break1 = false;
        decimal d;
        string dataX = "", numV = "";
        DateTime dt = DateTime.Now;

        Query.Data.RowItem r = new Query.Data.RowItem();
        // Scans each <gs:cell ...>...</gs:cell> element in document order, for at most 100001
        // cells, each search continuing after the previous closing tag.
        for (int i = 0; i <= 100000; i++) {
          if (break1) break;
          iB = buffer.IndexOf("<gs:cell row=", iC + 1);
          if (iB < 0) break;
          iE = buffer.IndexOf("</gs:cell>", iB + 4);
          if (iE < 0) break;
          iC = iE;
          // Skipping nine characters drops "<gs:cell ", so dataX starts at the row attribute and
          // ends before the closing tag.
          dataX = Strings.MidZ(buffer, iB + 9, iE - (iB + 9));
          if (dataX.Contains("\\") || dataX.Contains("&"))
            dataX = Strings.JavaScriptDecode(dataX);
          //  <gs:cell row="1' col='1' numericValue='1' inputValue='1'>1</gs:cell>

          iB = dataX.IndexOf(">"); data = Strings.MidZ(dataX, iB + 1, dataX.Length);
          // data, set just above, is the cell's displayed text after the first '>'. Row and column
          // are read from after "row=" or "col=" and its opening quote, up to the next single
          // quote, so row='12' col='3' gives 12 and 3.
          iB = dataX.IndexOf("row=") + 3; row = Data.ValInt(Strings.MidZ(dataX, iB + 2, dataX.IndexOf("'", iB + 2) - (iB + 2)));
          iB = dataX.IndexOf("col=") + 3; col = Data.ValInt(Strings.MidZ(dataX, iB + 2, dataX.IndexOf("'", iB + 2) - (iB + 2)));
          numV = "";
          // numericValue is read the same way, after the attribute name and its opening quote up
          // to the next single quote; cells without it stay text.
          iB = dataX.IndexOf("numericValue=");
          if (iB > 0) {
            iE = "numericValue=".Length;
            numV = Strings.MidZ(dataX, iB + iE + 1, dataX.IndexOf("'", iB + iE + 1) - (iB + iE + 1));
          }

          // A new row number flushes the row being built. lastCol is reset to 0 so that filler
          // cells are added before the first cell of the new row when it is not in column A.
          if (lastRow != row) {
            // The very first cell has nothing to flush, since lastRow starts at -1.
            if (lastRow != -1)
              results.row.Add(r);
            r = new Query.Data.RowItem();
            lastCol = 0;
            lastRow = row;
          }

          // Skipped columns are filled with null cells so each value lands at its column's index.
          // For example, lastCol 1 and col 4 add nulls for columns 2 and 3.
          if (col > (lastCol + 1)) {
            for (int j = lastCol + 1; j < col; j++) r.cell.Add(new Query.Data.CellItem(null)); // Add
          }
          // A numeric cell whose displayed text contains '/' or ':' is turned into a date by
          // adding its value as days to 1 Jan 1900, then taking off two days once the year passes
          // 1900. For example, 40000 gives 2009-07-06, while 0.5 stays at 1900-01-01 12:00 and is
          // later typed as a time.
          if (numV.Length > 0) {
            d = Data.ValDecimal(numV);
            if (data.Contains("/") || data.Contains(":")) {
              dt = new DateTime(1900, 1, 1).AddDays((double) d);
              if (dt.Year > 1900)
                dt = dt.AddDays(-2);
              r.cell.Add(new Query.Data.CellItem(dt));
            }
            else r.cell.Add(new Query.Data.CellItem(d));
          }
 
          else r.cell.Add(new Query.Data.CellItem(data));
          lastCol = col;
          lastRow = row;
        }
        // The last row is added only after the loop, because rows are flushed only when the next
        // row number appears.
        if (r.cell.Count > 0)  results.row.Add(r);


        // With no cells at all, the results return with no rows and no columns.
        if (results.row.items.Count < 1) return results;



        int maxCol = 0;
        // The column count is the widest of the first twelve rows (indices 0 to 11); wider later
        // rows are cut to this width below.
        for (int i = 0; i < results.row.items.Count; i++) { if (results.row.items[i].cell.Count > maxCol) maxCol = results.row.items[i].cell.Count; if (i > 10) break; }
        if (maxCol == 0) return results;

        // Column Collections
        for (int i = 0; i < maxCol; i++) {
          // Captions default to Col1, Col2 and so on. uniqueCode follows spreadsheet letters: A to
          // Z for the first 26 columns, then "A" plus a letter, so index 26 is AA and 27 is AB.
          Query.Data.ColumnItem c = new Query.Data.ColumnItem("Col" + (i + 1).ToString(), "Col" + (i + 1).ToString());
          // Test to see if SpreadsheetFeed Unique column Code is between A-Z, or AA-ZZ
          if (i > 25)
            c.uniqueCode = "A" + Convert.ToChar(65 + (i - 26)).ToString();
          else
            c.uniqueCode = Convert.ToChar(65 + i).ToString();

          // Test to see if the header contains a string object
          if (i < results.row.items[0].cell.Count && results.row.items[0].cell[i].value != null) {
            // The first row is the header; its non-empty trimmed text replaces the default
            // caption.
            string h = results.row.items[0].cell[i].value.ToString().Trim();
            if (h.Length > 0) c.caption = h;
          }
          results.column.Add(c);
        }

        // Check that all the rows have the same number of cells
        for (int i = 0; i < results.row.items.Count; i++) {
          // Short rows get trailing null cells up to maxCol and long rows lose their rightmost
          // cells, so every row has exactly one cell per column.
          if (results.row.items[i].cell.Count != maxCol) {
            r = results.row.items[i];
            if (r.cell.Count < maxCol) { 
              for (int j = r.cell.Count + 1; j <= maxCol; j++) 
                r.cell.Add(new Query.Data.CellItem(null));
            }
            else if (r.cell.Count > maxCol)  { 
              for (int j = r.cell.Count; j > maxCol; j--) 
                r.cell.RemoveAt(j - 1); // Remove excess right cells
            }
          }
        }
        // The header row is removed only after the captions were read and the row widths fixed, so
        // it still counted toward maxCol.
        results.row.items.RemoveAt(0); // remove the first row, as it's the header data
                

        // Rebuild the datatype and attribute and headers
        int emptyRows = 0;
        // attributeLen holds each column's longest string length. It becomes -1 when the first
        // typed value is a decimal or a date outside 1900, and -2 when that value is a DateTime in
        // 1900, which marks a time column.
        for (int j = 0; j < results.column.items.Count; j++) attributeLen.Add(0);
        for (int i = 0; i < results.row.items.Count; i++) {
          emptyRows = 0;
          for (int j = 0; j < results.column.items.Count; j++) {
            if (results.row.items[i].cell[j].value == null)
              emptyRows++;
            else if (results.row.items[i].cell[j].value is string) {
              if (results.row.items[i].cell[j].value.ToString().Length > (int) attributeLen[j]) {
                      attributeLen[j] = results.row.items[i].cell[j].value.ToString().Length;
                      if ((int) attributeLen[j] == 0) emptyRows++;
              }
            }
            else if (results.row.items[i].cell[j].value is decimal && (int) attributeLen[j] == 0){ attributeLen[j] = -1; results.column.items[j].dataType = Field.CalDataType.Decimal; results.column.items[j].dataTypeBase = Field.CalDataTypeBase.Number; }
            else if (results.row.items[i].cell[j].value is DateTime || results.row.items[i].cell[j].value is DateTimeOffset) {
              if ((int)attributeLen[j] == 0) {
                dt = (DateTime)results.row.items[i].cell[j].value;
                if (dt.Year == 1900)
                  { attributeLen[j] = -2; results.column.items[j].dataType = Field.CalDataType.Time; results.column.items[j].dataTypeBase = Field.CalDataTypeBase.String; }
                else
                  { attributeLen[j] = -1; results.column.items[j].dataType = Field.CalDataType.DateTime; results.column.items[j].dataTypeBase = Field.CalDataTypeBase.Date; }
              }
              else if ((int)attributeLen[j] == -2) {
                dt = Data.ValDateTime(results.row.items[i].cell[j].value);
                if (dt.Year != 1900) { attributeLen[j] = -1; results.column.items[j].dataType = Field.CalDataType.DateTime; results.column.items[j].dataTypeBase = Field.CalDataTypeBase.Date; }
              }
            }
          }
        }
        // Negative markers become attr "0"; string columns get their longest length.
        for (int j = 0; j < results.column.items.Count; j++) {
          if ((int) attributeLen[j] < 0)
            results.column.items[j].attr = "0";
          else
            results.column.items[j].attr = attributeLen[j].ToString();


          // If len == 4/TRUE or len == 5FALSE, then check to see if all or empty cells||wordTrue||FALSE
          if ((int) attributeLen[j] == "TRUE".Length || (int) attributeLen[j] == "FALSE".Length) {
            // A column whose longest string has 4 or 5 characters becomes Boolean only if every
            // non-null string cell is TRUE or FALSE in any case. One other string ends the check
            // with no change.
            bool match = false;
            for (int i = 0; i < results.row.items.Count; i++) {
              if (results.row.items[i].cell[j].value != null && results.row.items[i].cell[j].value is string) {
                dataX = results.row.items[i].cell[j].value.ToString();
                if (dataX.Equals("TRUE", StringComparison.OrdinalIgnoreCase) || dataX.Equals("FALSE", StringComparison.OrdinalIgnoreCase))
                  match = true;
                else { match = false; break;  }
              }
            }
            if (match) {
              results.column.items[j].dataType = Field.CalDataType.Boolean;
              results.column.items[j].dataTypeBase = Field.CalDataTypeBase.String;
            }
          }
        }

        return results;
      }
      catch {
        // Exceptions return whatever rows and columns were built so far.
        return results;
      }


    }
    // ---------------------------------------------------------------------------------
    //   http://code.google.com/apis/visualization/documentation/queries.html
    //     Get the Google TQ Query in JSON format
    // ---------------------------------------------------------------------------------
    public static string SpreadSheetQueryTQGet(bool useHttps, string key, string sheetName, string selectQuery, string outputFormat) {
      string url = "";
      if (useHttps) url = "https://"; else url = "http://";
      // Uses the visualization query endpoint with the key and pub=1; no authorization value is
      // sent.
      url = url + "spreadsheets.google.com/tq?key=" + Strings.UrlEncode(key);

      url += "&pub=1";
      url += "&source=JalraNex";

      if (sheetName.Length > 0)
        url = url + "&sheet=" + Strings.UrlEncode(sheetName);

      // A non-empty outputFormat is lowercased and sent as tqx=out:...; an empty one adds no tqx
      // parameter.
      if (outputFormat.Length > 0) {
        url = url + "&tqx=out:" + outputFormat.ToLower();
      }

      if (selectQuery.Trim().Length > 0) 
        url += "&tq=" + Strings.UrlEncode(selectQuery.Trim());
      try {
        return Misc.WebPageGet(url);
      }
      catch {
        // Failures return an empty string.
        return "";
      }
    }
    // ---------------------------------------------------------------------------------
    //   Convert the returned response in Json from SpreadsheetTQ to a SL DataSet
    // ---------------------------------------------------------------------------------
    public static Query.Data.Results SpreadSheetQueryTQConvertJsonToSLDataSet(string buffer) {
      Query.Data.Results results = new Query.Data.Results();
      results.row = new Query.Data.RowList();

      try {
        int iB;
        string data, data2, data3;
        string background = "";

        ArrayList attributeLen = new ArrayList();

        string dataX = "";

        // 	      google.visualization.Query.setResponse
        //               ({version:'0.6',reqId:'0',status:'ok',
        //                         sig:'661485748',
        //                         table:{cols:[{id:'A',label:'Status',type:'number',pattern:'General'},
        //                                      {id:'B',label:'Test 3',type:'number',pattern:'General'},
        //                                      {id:'C',label:'New 1',type:'number',pattern:'General'}],
        //		          rows:[ {c:[{v:1.0,f:'1'},{v:2.0,f:'2'  }       ]},]}});
        int iRowsAt = buffer.IndexOf("],\"rows\":[");
        if (iRowsAt == -1) iRowsAt = buffer.IndexOf("],rows:[");
        // The rows marker is searched in quoted-key and unquoted-key form. The text before it
        // holds the signature and the column list and is parsed on its own.
        dataX = Strings.MidZ(buffer, 0, iRowsAt);

        // The sig value is looked up in three quoting forms and later copied into every column's
        // header.
        if (!Strings.FindBlock(",\"sig\":\"", "\"", ref dataX, out data, out background))
          if (!Strings.FindBlock(",\"sig\":'", "'", ref dataX, out data, out background))
            Strings.FindBlock(",sig:'", "'", ref dataX, out data, out background);

        // =================================
        // column collection
        // =================================
        for (int x = 0; x < 200; x++) {
          // Each pass takes the first remaining column object, from an id key to the next '}',
          // then deletes it from dataX so the next pass finds the following column. At most 200
          // columns are read.
          if (!Strings.FindBlock("{\"id\":", "}", ref dataX, out data, out data2))
            if (!Strings.FindBlock("{id:", "}", ref dataX, out data, out data2))
              break;
          dataX = dataX.Replace(data, "");

          Query.Data.ColumnItem colN = new Query.Data.ColumnItem();
          colN.header = background;

          // data2 begins with the quote before the id, so the text up to the next quote is the id.
          // For 'A',label:'Status',... the uniqueCode is A.
          iB = data2.IndexOf("\"", 1); if (iB == -1) iB = data2.IndexOf("'", 1);
          colN.uniqueCode = Strings.MidZ(data2, 1, iB - 1);
          data2 = Strings.MidZ(data2, iB, data2.Length);

          // The label is the text between the label and type keys with its enclosing quotes cut
          // off; an empty label falls back to the id.
          if (!Strings.FindBlock(",\"label\":", ",\"type\":", ref data2, out data3, out data))
            Strings.FindBlock(",label:", ",type:", ref data2, out data3, out data);
          colN.caption = Strings.MidZ(data, 1, data.Length - 2).Trim();
          if (colN.caption.Length == 0) colN.caption = colN.uniqueCode;

          if (!Strings.FindBlock(",\"type\":", ",", ref data2, out data3, out data))
            Strings.FindBlock(",type:", ",", ref data2, out data3, out data);
          // The type name is unquoted and matched case-insensitively, and unknown names become
          // String. Every column thus gets a String, Number or Date base, which decides how its
          // cells are parsed.
          data = data.Replace("'", "").Replace("\"", "");
          if (data.Equals("string", StringComparison.OrdinalIgnoreCase)) {
            colN.dataType = Field.CalDataType.String;
            colN.dataTypeBase = Field.CalDataTypeBase.String;
          }
          else if (data.Equals("number", StringComparison.OrdinalIgnoreCase)){
            colN.dataType = Field.CalDataType.Decimal;
            colN.dataTypeBase = Field.CalDataTypeBase.Number;
          }
          else if (data.Equals("date", StringComparison.OrdinalIgnoreCase)) {
            colN.dataType = Field.CalDataType.Date;
            colN.dataTypeBase = Field.CalDataTypeBase.Date;
          }
          else if (data.Equals("datetime", StringComparison.OrdinalIgnoreCase)) {
            colN.dataType = Field.CalDataType.DateTime;
            colN.dataTypeBase = Field.CalDataTypeBase.Date;
          }
          else if (data.Equals("boolean", StringComparison.OrdinalIgnoreCase)){
            colN.dataType = Field.CalDataType.Boolean;
            colN.dataTypeBase = Field.CalDataTypeBase.String;
          }
          else if (data.Equals("timeofday", StringComparison.OrdinalIgnoreCase)) {
            colN.dataType = Field.CalDataType.Time;
            colN.dataTypeBase = Field.CalDataTypeBase.String;
          }
          else {
            colN.dataType = Field.CalDataType.String;
            colN.dataTypeBase = Field.CalDataTypeBase.String;
          }
          results.column.items.Add(colN);
          // attributeLen is kept parallel to the columns and later becomes attr.
          attributeLen.Add(0);
        }


        // ===================================================
        // Row collection
        // ===================================================
        int searchLen = 7;
        // The first row opens with [{"c":[ (7 characters) or [{c:[ (5). Later rows open with a
        // comma instead of the bracket, the same length, so one searchLen skips every row prefix.
        // Searching from two characters before the rows marker finds that first opening.
        int iCX = buffer.IndexOf("[{\"c\":[", iRowsAt - 2);
        if (iCX == -1) {
          iCX = buffer.IndexOf("[{c:[", iRowsAt - 2);
          searchLen = 5;
        }

        bool break1 = false;
        string columX = "";
        int iLastX = 0;

        for (int c = 0; c <= 100000; c++) {
          if (break1) break;
          // Each row's text runs from its own prefix to the next row's prefix. The last row, found
          // when no further prefix exists, is sliced to end a few characters before the buffer
          // end, dropping the closing characters.
          iB = buffer.IndexOf(",{\"c\":[", iCX + 1);
          if (iB == -1) iB = buffer.IndexOf(",{c:[", iCX + 1);
          if (iB < 0) { break1 = true; iB = 100000; }

          if (break1) {
            columX = Strings.MidZ(buffer, iCX + searchLen, buffer.Length - (iCX + 12));
          }
          else {
            columX = Strings.MidZ(buffer, iCX + searchLen, iB - iCX - 7);
          }
          iCX = iB;


          // Unquoted responses can leave empty cells as bare commas, and each run is filled with
          // null cell objects: two commas get one null, three get two. For example, {v:1},,{v:3}
          // becomes {v:1},{"v":null},{v:3}; longer runs are reached by widening the search one
          // comma per pass.
          if (columX.Contains(",,")) {
            string srch = ",,";
            string repl = ",{\"v\":null},";
            for (int i = 1; i < 200; i++) {
              columX = columX.Replace("}" + srch + "{", "}" + repl + "{");
              if (!columX.Contains(",,")) break;
              srch += ","; repl += "{\"v\":null},";
            }
          }
          Query.Data.RowItem r = new Query.Data.RowItem();
          int emptyCells = 0;

          // One cell is read per column in order. If no further cell object is found, the row gets
          // no value for that column.
          for (int i = 0; i < results.column.items.Count; i++) {
            bool valid = true;
            //==========================
            // Get the data  
            //     {\"v\":\"hello\"},
            //     {\"v\":\"hello\"}]
            //     {v:null}}
            //==========================
            if (!Strings.FindBlock("{\"v\":", "}", ref columX, out data, out data2))
              if (!Strings.FindBlock("{v:", "}", ref columX, out data, out data2))
              valid = false;
            if (valid) {
              //======================================
              // Remove the used up string
              //======================================
              iB = columX.IndexOf("{\"v\":");
              if (iB == -1) iB = columX.IndexOf("{v:");
              string s = Strings.MidZ(columX, iB + data.Length, 2);
              if (s.Equals(",,"))
                columX = "{v:null}," + Strings.MidZ(columX, data.Length + 2, columX.Length);
              else if (s.Equals(",{"))
                columX = columX.Remove(iB, data.Length + 1);
              else
                columX = columX.Remove(iB, data.Length);


              // A null value counts as empty and adds null.
              if (data.StartsWith("{\"v\":null}") || data.StartsWith("{v:null}")) {
                emptyCells++;
                r.Add(null);

              }
              else if (data.StartsWith("{\"v\":\"\"}") || data.StartsWith("{\"v\":''}") || data.StartsWith("{v:''}")) {
                // An empty string value also counts as empty. It becomes "" for String columns, 0
                // for Number columns and null for Date columns.
                emptyCells++;
                if (results.column.items[i].dataTypeBase == Field.CalDataTypeBase.String)
                  r.Add("");
                else if (results.column.items[i].dataTypeBase == Field.CalDataTypeBase.Number)
                  r.Add(0);
                else
                  r.Add(null);
              }
              else {
                // Other values are unescaped when they contain backslashes, then parsed by the
                // column's base type.
                if (data2.Contains("\\")) data2 = Strings.JavaScriptDecode(data2);
                switch (results.column.items[i].dataTypeBase) {
                  case Field.CalDataTypeBase.String:
                    // iB marks any properties part (p) after the value; that part is left out of
                    // the kept text.
                    iB = data2.IndexOf(",\"p\":{"); if (iB == -1) iB = data2.IndexOf(",p:{");
                    if (results.column.items[i].dataType == Field.CalDataType.Boolean) {
                      // A Boolean cell is true only when its value text begins with "true" in any
                      // case; anything else is false.
                      if (data2.StartsWith("true", StringComparison.OrdinalIgnoreCase))
                        r.Add(true);
                      else
                        r.Add(false);
                    }
                    else {
                      // A time of day arrives as an array such as [12,30,0,0]. The brackets are
                      // stripped, commas become colons and the last part is dropped, giving
                      // 12:30:0 for Data.ValTime.
                      if (results.column.items[i].dataType == Field.CalDataType.Time) {
                        if (iB > 0) data2 = Strings.MidZ(data2, 1, iB - 2);
                        else data2 = Strings.MidZ(data2, 1, data2.Length - 2);
                        iB = data2.IndexOf("]");
                        if(iB > 0) data2 = Strings.MidZ(data2, 0, iB);
                        data2 = data2.Replace(",", ":");
                        iB = data2.LastIndexOf(":");
                        if (iB > 0) data2 = Strings.MidZ(data2, 0, iB);
                        data2 = Data.ValTime(data2, true);

                        r.Add(data2);
                        if (data2.Length > (int) attributeLen[i]) attributeLen[i] = data2.Length;
                      }
                      else {
                        // Plain strings drop their first and last characters, the enclosing
                        // quotes. The longest kept text sets the column's length.
                        if (iB > 0) data2 = Strings.MidZ(data2, 1, iB - 2);
                        else data2 = Strings.MidZ(data2, 1, data2.Length - 2);

                        r.Add(data2);
                        if (data2.Length > (int) attributeLen[i]) attributeLen[i] = data2.Length;
                      }
                    }
         
                    break;
                  case Field.CalDataTypeBase.Number:
                    // Only the text before the first comma is the value, so 1.0,f:'1' yields 1.0.
                    iB = data2.IndexOf(",");
                    if (iB > 0) 
                      r.Add(Data.ValDecimal(data2.Substring(0, iB)));
                    else
                      r.Add(Data.ValDecimal(data2));
                    break;
                  case Field.CalDataTypeBase.Date:
                    // Dates arrive as Date(y,m,d,...) with a zero-based month, so the month is
                    // raised by one. Date(2012,0,31,4,51,41,651) becomes 2012,1,31,4,51,41,651 and
                    // is first parsed with dashes.
                    iB = data2.IndexOf("Date(");
                    if (iB > 0) {
                      data = Strings.MidZ(data2, iB + 5, data2.IndexOf(")") - (iB + 5));
                      //              Date(2012,00,31,04,51,41,651)'
                      string[] dates = data.Split(',');
                      data = "";
                      for (int x = 0; x < dates.Length; x++) {
                        if (data.Length > 0) data += ",";
                        if (x == 1)
                          data += (Data.ValInt(dates[x]) + 1).ToString();
                        else
                          data += dates[x];
                      }
                      DateTime dt = Data.ValDateTime(data.Replace(",", "-"));
                      // A result of 1 Jan 1900 is treated as not parsed. The first six parts are
                      // then rebuilt as 2012-1-31 4:51:41 and parsed again.
                      if (dt.Year == 1900 && dt.Month == 1 && dt.Day == 1) {
                        dates = data.Split(',');
                        data = "";
                        for (int x = 0; x < dates.Length; x++) {
                          string xx = dates[x];
                          data += xx;
                          if (x == 5) break;
                          if (x < 2) data += "-";
                          else if (x >= 3) data += ":";
                          else data += " ";
                        }
                        dt = Data.ValDateTime(data);
                      }

                      // If that still gives 1 Jan 1900, the formatted f value within the 60
                      // characters after Date( is parsed instead.
                      if (dt.Year == 1900 && dt.Month == 1 && dt.Day == 1) {
                        // Try the f: field
                        data = Strings.MidZ(data2, iB + 5, 60);
                        iB = data.IndexOf(",\"f\":\""); if (iB == -1) iB = data.IndexOf(",\"f\":'"); if (iB == -1) iB = data.IndexOf(",f:'");
                        if (iB > 0) {
                          data = Strings.MidZ(data, iB + 4, 100);
                          iB = data.IndexOf("'");
                          if (iB > 0) data = Strings.MidZ(data, 0, iB);
                          dt = Data.ValDateTime(data);
                        }
                      }
                      // Years before 1900 are clamped to 1 Jan 1900. Values without Date( are kept
                      // as text with their enclosing quotes removed.
                      if(dt.Year < 1900) dt = new DateTime(1900, 1, 1);
                      r.Add(dt);
                    }
                    else
                      r.Add(Strings.MidZ(data2, 1, data2.Length - 2));
                    break;
                  default:
                    // Any other base keeps the text without its quotes and properties part and
                    // updates the column's length.
                    iB = data2.IndexOf(",\"p\":{");  if (iB == -1) iB = data2.IndexOf(",p:{");
                    if (iB > 0) {
                      data2 = Strings.MidZ(data2, 1, iB - 2);
                    }
                    else {
                      data2 = Strings.MidZ(data2, 1, data2.Length - 2);
                    }
                    r.Add(data2);
                    if (data2.Length > (int) attributeLen[i]) attributeLen[i] = data2.Length;
                    break;
                }
              }
            }
          }
          // A row with every column empty is dropped. Once more than two passes go by since the
          // last kept row, reading stops; with the last kept row at pass 5, empty passes 6 and 7
          // continue and pass 8 stops.
          if (emptyCells >= results.column.items.Count)  { 
            // If the last row was empty, break as all junk beyond this point
            if(c-iLastX > 2)
              break;
          }
          else {
            // Set the counter of the valid rows
            iLastX = c;
            results.row.Add(r);
          }
        }

        // attr is the longest string or time text per column, or 0 where none was seen.
        for (int c = 0; c < results.column.items.Count; c++) {
          results.column.items[c].attr = attributeLen[c].ToString();
        }
        
        return results;
      }
      catch {
        // Exceptions return the columns and rows read so far.
        return results;
      }

    }


    /// <summary>
    /// Language pairs already rejected by the Google service, stored as [to,from] entries and
    /// shared by all calls in the process so they are not requested again.
    /// </summary>
    private static string langInvalidPairList = "";
    // ---------------------------------------------------------------------------------
    //   Check the output of the Microsoft API for a TranslateLanguage(...)
    // ---------------------------------------------------------------------------------
    public static bool TranslateError(string text) {
      // Any of these markers in a translation result means the Microsoft call failed or returned
      // an error text instead of a translation.
      if (text.Contains("is over the quota") ||
         text.Contains("TranslateApiException") ||
         text.Contains("api.microsofttranslator.com") ||
         text.Contains("Json_Translate") ||
         text.Contains("Unable to connect to the remote server") ||
         (text.Contains("Argument") && text.Contains("Exception:")))
        return true;
      return false;
    }
    // ---------------------------------------------------------------------------------
    //   Callup the Microsoft Translate API 
    //        to convert an input text/language into a different language
    //           http://code.google.com/p/mstranslatorservice/wiki/MSTranslateAPIJavaScript
    //           http://code.google.com/p/mstranslatorservice/wiki/MSTranslateAPI
    //           http://code.google.com/p/mstranslatorservice/wiki/MSTranslateAjax
    //  TranslateLanguage(String fromLanguage, String toLanguage, String textToTranslate);
    // ---------------------------------------------------------------------------------
    public static string TranslateLanguage(string fromLang, string toLang, string buffer, string apiKey) {
      // Blank input returns an empty string without a request; missing languages default to en and
      // ja.
      if (buffer.Trim().Length == 0) return "";
      if (fromLang.Length == 0) fromLang = "en";
      if (toLang.Length == 0) toLang = "ja";
      // With no key given, a fixed appId text is sent.
      if (apiKey.Trim().Length == 0) 
          apiKey = "YOUR_TRANSLATOR_APP_ID";
      // The service answers as a JavaScript callback named mycallback; the languages are
      // lowercased and the text url-encoded.
      string buffer2 = Misc.WebPageGet("https://api.microsofttranslator.com/V2/Ajax.svc/Translate?oncomplete=mycallback&appId=" + Strings.UrlEncode(apiKey) + 
                     "&from=" + fromLang.ToLower() + 
                     "&to=" + toLang.ToLower() + 
                     "&text=" + Strings.UrlEncode(buffer));
      // An empty response returns the source text unchanged. A response without the callback is
      // returned as is, and TranslateError can recognise it.
      if (buffer2.Length == 0)            return buffer; // No response from site
      if (!buffer2.Contains("mycallback("))  return buffer2; // Not a valid response from API

      // Stripping the callback wrapper leaves the translated text, still with its JSON escapes; a
      // byte order mark character is removed too.
      buffer2 = buffer2.Replace("mycallback(\"", "").Replace("\");", "");  // result is \"translate result goes here\\
      buffer2 = buffer2.Replace('\ufeff'.ToString(), ""); // fix BOM

      // Fix %%#
      if (buffer.Contains("%%") || buffer.Contains("% %")) {
        // When the source holds %% placeholders, the service's variants (% %, %value%, %%d, %%s)
        // are renumbered into %%1, %%2 and %%3. Each ReplaceFirst takes the next occurrence, so "a
        // % % b % %" becomes "a %%1 b %%2".
        buffer2 = Strings.ReplaceFirst(buffer2, "% %", "%%1");
        buffer2 = Strings.ReplaceFirst(buffer2, "% %", "%%2");
        buffer2 = Strings.ReplaceFirst(buffer2, "% %", "%%3");
        buffer2 = buffer2.Replace("%% ", "%%");
        buffer2 = Strings.ReplaceFirst(buffer2, "%value%", "%%1"); // Microsoft API is really poor
        buffer2 = Strings.ReplaceFirst(buffer2, "%value%", "%%2");
        buffer2 = Strings.ReplaceFirst(buffer2, "%value%", "%%3");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%d", "%%1");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%d", "%%2");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%d", "%%3");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%s", "%%1");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%s", "%%2");
        buffer2 = Strings.ReplaceFirst(buffer2, "%%s", "%%3");
        // A lone % with no %% left anywhere becomes %%1, and doubled digits or a spaced "% 1" are
        // collapsed back to one placeholder.
        if (buffer2.Contains("%") && !buffer2.Contains("%%")) buffer2 = Strings.ReplaceFirst(buffer2, "%", "%%1"); // Microsoft API failure
        buffer2 = Strings.ReplaceFirst(buffer2, "%%1 1", "%%1"); // Microsoft API failure
        buffer2 = Strings.ReplaceFirst(buffer2, "%%2 2", "%%2"); // Microsoft API failure
        buffer2 = Strings.ReplaceFirst(buffer2, "% 1", "%%1"); // Microsoft API failure
      }


      // Fix backslash problem
      if (buffer.Contains("\\") && !buffer.Contains("\\\\") && buffer2.Contains("\\\\")) 
        buffer2 = Strings.ReplaceFirst(buffer2, "\\\\", "\\");
      // Escaped forward slashes are unescaped unless the source itself contained \/. Just above,
      // one doubled backslash is reduced when the source had only single ones.
      if (!buffer.Contains("\\/") && buffer2.Contains("\\/")) 
        buffer2 = buffer2.Replace("\\/", "/");

      // Fix the unicode return chr(32)
      if (buffer2.Contains("\\u000")) {
        // Escaped line feeds and carriage returns become real ones only if the source had line
        // breaks; otherwise they become spaces.
        if (buffer.Contains("\n") || buffer.Contains("\r")) {
          buffer2 = buffer2.Replace("\\u000a", "\n");
          buffer2 = buffer2.Replace("\\u000d", "\r");
        }
        else {
          buffer2 = buffer2.Replace("\\u000a", " ");
          buffer2 = buffer2.Replace("\\u000d", " ");
        }
      }

      // Fix C# format CRLF
      if (buffer2.Contains("\\r\\n")) buffer2 = buffer2.Replace("\\r\\n", "\r\n");

      // Returns the repaired translation text.
      return buffer2;
    }
    // ---------------------------------------------------------------------------------
    //   Callup the Google API and convert an input text/language into a different language
    //           http://code.google.com/apis/language/translate/v2/using_rest.html
    // ---------------------------------------------------------------------------------
    public static string TranslateLanguageGoogle(string fromLang, string toLang, string buffer) {
      if (buffer.Trim().Length == 0) return "";
      if (fromLang.Length == 0) fromLang = "en";
      if (toLang.Length == 0) toLang = "ja";
      // A pair already recorded as invalid returns the source text without a request.
      if (langInvalidPairList.Length > 0) 
        if (langInvalidPairList.Contains("[" + toLang + "," + fromLang + "]")) return buffer;
      string url = "https://ajax.googleapis.com/ajax/services/language/translate?v=1.0" +
                     "&langpair=" + fromLang.ToLower() + "|" + toLang.ToLower() + "&q=" + Strings.UrlEncode(buffer);
                   
      // An empty response returns the source unchanged.
      string buffer2 = Misc.WebPageGet(url);
      if (buffer2.Length == 0) return buffer;
      string a, b;
      if (buffer2.Contains("\"invalid translation language pair")) {
        // On an invalid-pair reply, a regional target such as zh-TW is retried as its base
        // language zh. If that is still rejected, the original pair is recorded and the source
        // returned.
        if (toLang.Contains("-")) {
          string toLang2 = Strings.MidZ(toLang, 0, toLang.IndexOf("-")).Trim();
          url = "https://ajax.googleapis.com/ajax/services/language/translate?v=1.0" +
                         "&langpair=" + fromLang.ToLower() + "|" + toLang2.ToLower() + "&q=" + Strings.UrlEncode(buffer);
          buffer2 = Misc.WebPageGet(url);
        }

        if (buffer2.Contains("\"invalid translation language pair")) {
          langInvalidPairList = langInvalidPairList + "[" + toLang + "," + fromLang + "]";
          return buffer;
        }
      }

      // A terms-of-service refusal is reported as a fixed message instead of a translation.
      if (buffer2.ToLower().Contains("Suspected Terms of Service Abuse".ToLower()))
        return "The Host Service refused this IP address, please use another IP";
      // A reply with null responseData is returned raw.
      if (buffer2.Contains("\"responseData\": null")) return buffer2;

      // The translation is the text between translatedText":" and "}, unescaped with
      // JavaScriptDecode.
      if (Strings.FindBlock("translatedText\":\"", "\"},", ref buffer2, out a, out b)) 
          return Strings.JavaScriptDecode(b);
      // A 404 status retries the same URL, then a request after swapping http for https. Each
      // attempt returns the source text if its response is empty.
      if (buffer2.Contains("responseStatus\": 404")) {
        buffer2 = Misc.WebPageGet(url);
        if (buffer2.Length == 0) return buffer;
        if (Strings.FindBlock("translatedText\":\"", "\"},", ref buffer2, out a, out b))
          return Strings.JavaScriptDecode(b);

        url = url.Replace("http://", "https://");
        buffer2 = Misc.WebPageGet(url);
        if (buffer2.Length == 0) return buffer;
        if (Strings.FindBlock("translatedText\":\"", "\"},", ref buffer2, out a, out b))
          return Strings.JavaScriptDecode(b);
      }

      // A last attempt goes over http; if it also yields no translatedText, the source text is
      // returned.
      url = url.Replace("https://", "http://");
      buffer2 = Misc.WebPageGet(url);
      if (buffer2.Length == 0) return buffer;
      if (Strings.FindBlock("translatedText\":\"", "\"},", ref buffer2, out a, out b))
        return Strings.JavaScriptDecode(b);

      return buffer;
    }
  }
}
