/*
 * Keeps report row definitions in the "mdReportRows" table: one header row with Category 90001 per
 * report code, plus line rows with Category 90000. _ListGet reads headers and, on request, each
 * header's lines; ListGet and Find wrap it. Update deletes both categories and inserts them again;
 * Delete removes both. Every database call opens its own connection through _GetConnection and
 * closes it in a finally block. Header rows reuse line columns: LineCategory holds the author,
 * LineName the owner lock, FilterCriteriaA the comments, FutureDate1 the last-modified time,
 * FutureChar2 the version and FutureNum2 the line interval.
 */
using galrarix.Library;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace galrarix.Query.Library
{
   using Data = global::galrarix.Library.Data;
   public static class ReportRows
   {
      //************************************************************************
      public static string GetPropertyKey(string code)
      {
         // Returns "Report.Rows." followed by the code, so "PL" gives "Report.Rows.PL". The hidden
         // form below swaps the first dot for "!".
         return "Report.Rows." + code;
      }
      //************************************************************************
      public static string GetPropertyHiddenKey(string code)
      {
         return "Report!Rows." + code;
      }
      //************************************************************************
      private static galrarix.Connection.ItemInstance _GetConnection(Core core)
      {
         // Uses the primary connection of the system product's connection template. The instance
         // is returned open, and the caller must close it with Access.ConnectionClose, as every
         // caller here does in finally.
         galrarix.Connection.ItemDetails connectionDetails = new galrarix.Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
         galrarix.Connection.ItemInstance connection = connectionDetails.CreateInstance();
         galrarix.Access.Open(connection);
         return connection;
      }
      //************************************************************************
      private static void _SystemProductInitialize(Core core)
      {
         // Any failure here is swallowed, so listing goes on even if the startup event throws.
         try
         {
            galrarix.Schema.Product.Item product = core.product.GetSystem();
            // Uses double-checked locking on the onStartUp object. The outer test skips the lock
            // once the flag is true. The inner test stops a thread that waited on the lock from
            // running the event if the flag became true in the meantime. This method reads the
            // flag but does not set it.
            if (product.processEvents.onStartUp.initializeDone == false)
            {
               lock (product.processEvents.onStartUp)
               {
                  if (product.processEvents.onStartUp.initializeDone == false)
                  {
                     // The event runs with a reference-mode query item for
                     // "System"/"ReportRowHeader" and a resolver whose product and query fields
                     // are assigned directly.
                     Query.Command.Item queryItem = new galrarix.Query.Command.Item(Query.QueryMode.Reference, "System", "ReportRowHeader");
                     galrarix.Library.Resolver resolver = new galrarix.Library.Resolver(queryItem);
                     resolver._productItem = product;
                     resolver._queryItem = queryItem;
                     product.ProcessEventExecute(galrarix.Schema.Process.Module.ModCategory.SystemOnStartup, product.processEvents.onStartUp, queryItem, resolver);
                  }
               }
            }
         }
         catch
         { }
      }
      //************************************************************************
      private static bool _ListGet(Core core, string code, bool getLineDetails, out galrarix.Query.ReportRows.List list, out string errorMessage)
      {
         // The prefix names the code when one is given, so a failure reads "Query Report Rows Find
         // PL error: " followed by the exception and the SQL.
         if (code.Length == 0)
         { errorMessage = "Query Report Rows ListGet error: "; }
         else
         { errorMessage = "Query Report Rows Find " + code + " error: "; }
         list = new galrarix.Query.ReportRows.List();
         galrarix.Connection.ItemInstance connection = null;
         System.Data.IDataReader rdr = null;
         string commandTrace = "";
         try
         {
            _SystemProductInitialize(core);
            connection = _GetConnection(core);
            // On servers other than PostgreSQL, string literals get an N prefix, as in N'PL', so
            // they are sent as Unicode text. PostgreSQL takes plain quotes.
            string ndm = connection.IsPostgreSQL ? "" : "N";

            // RR lists every report code that has a header or any line row, and the left join adds
            // its header if there is one. Codes with lines but no header still appear, with '' and
            // 0 from isnull and null date and version. Category is set to 90001 in the derived
            // table, so the outer WHERE keeps every such row.
            commandTrace = "SELECT J1.\"Code\",J1.\"Description\",J1.\"Author\",J1.\"Comments\",J1.\"LastModified\",J1.\"Version\",J1.\"OwnerLocked\",J1.\"LineInterval\"\r\n"
               + "FROM\r\n"
               + "( select distinct\r\n"
               + "RR.\"ReportCode\" as \"Code\",90001 as \"Category\"\r\n"
               + ",isnull(RH.\"Description\",'') as \"Description\"\r\n"
               + ",isnull(RH.\"LineCategory\",'') as \"Author\"\r\n"
               + ",isnull(RH.\"LineName\",'') as \"OwnerLocked\"\r\n"
               + ",isnull(RH.\"FilterCriteriaA\",'') as \"Comments\"\r\n"
               + ",RH.\"FutureDate1\" as \"LastModified\"\r\n"
               + ",RH.\"FutureChar2\" as \"Version\"\r\n"
               + ",isnull(RH.\"FutureNum2\",0) as \"LineInterval\"\r\n"
               + "from\r\n"
               + "( select distinct \"ReportCode\" from \"mdReportRows\" where \"Category\" in (90000,90001) ) RR\r\n"
               + "left outer join \"mdReportRows\" RH ON RH.\"ReportCode\"=RR.\"ReportCode\" and RH.\"Category\"=90001\r\n"
               + ") J1\r\n"
               + "WHERE J1.\"Category\"=90001\r\n";
            if (connection.IsPostgreSQL)
            {
               // PostgreSQL has no isnull, so each call is rewritten to coalesce, which takes the
               // same two arguments here.
               commandTrace = commandTrace.Replace("isnull(", "coalesce(");
            }
            // An empty code lists all reports. Otherwise the code is quoted through QuoteProtect
            // and compared with the derived Code column, and ORDER BY 1 sorts by code.
            if (code.Length > 0)
            { commandTrace = commandTrace + "AND \"Code\" = " + ndm + Data.QuoteProtect(code, "'", true) + "\r\n"; }

            commandTrace = commandTrace + "ORDER BY 1\r\n";
            rdr = galrarix.Access.DataReaderOpen(connection, commandTrace);
            while (rdr.Read())
            {
               galrarix.Query.ReportRows.HeaderItem item = new galrarix.Query.ReportRows.HeaderItem();
               // If reading any column fails, the description is replaced by "!Broken Database
               // Record" and the message. The item is still added, keeping the fields read before
               // the failure.
               try
               {
                  item.code = Strings.FormatObject(rdr.GetValue(0));
                  item.description = Strings.FormatObject(rdr.GetValue(1));
                  item.author = Strings.FormatObject(rdr.GetValue(2));
                  item.comments = Strings.FormatObject(rdr.GetValue(3));
                  // lastModified is set on the default version first. When column 5 holds
                  // non-empty text, a new Version replaces that object, so lastModified has to be
                  // assigned again. A version that fails to parse is ignored, keeping the default
                  // version with its date.
                  item.version.lastModified = Data.ValDateTime(rdr.GetValue(4));
                  if (rdr.GetValue(5) != null)
                  {
                     if (!(rdr.GetValue(5) is System.DBNull))
                     {
                        try
                        {
                           string version = Strings.FormatObject(rdr.GetValue(5));
                           if (version.Length > 0)
                           {
                              item.version = new galrarix.Schema.Version(version);
                              item.version.lastModified = galrarix.Library.Data.ValDateTime(rdr.GetValue(4));
                           }
                        }
                        catch
                        { }
                     }
                  }
                  item.ownerLocked = Strings.FormatObject(rdr.GetValue(6));
                  item.lineInterval = Data.ValInt(rdr.GetValue(7));
               }
               catch (Exception e)
               { item.description = "!Broken Database Record " + e.Message; }
               list.Add(item);
            }
            // The reader is closed before the line queries because each of them opens a new reader
            // on the same connection.
            galrarix.Access.DataReaderClose(connection, rdr);

            // Without line details the headers are returned as they are, and the finally block
            // still closes the connection.
            if (!getLineDetails)
            { return true; }

            foreach (galrarix.Query.ReportRows.HeaderItem headerItem in list.items)
            {
               // Lines for one header are read in LineNo order, then Description. The CASE
               // expressions turn ReverseSign and Disable into 'Yes'/'No' text, which Data.IsYes
               // turns back into booleans. FutureChar1 holds the extended filter criteria.
               commandTrace = "SELECT\r\n"
               + "J1.\"ID\",J1.\"LineNo\",J1.\"Description\"\r\n"
               + ",J1.\"LineCategory\",J1.\"LineName\"\r\n"
               + ",J1.\"LineFormula\",J1.\"FilterCriteriaA\",J1.\"FilterCriteriaB\",J1.\"FilterCriteriaC\",J1.\"FutureChar1\"\r\n"
               + ",case J1.\"ReverseSign\" when 1 then N'Yes' when 0 then N'No' else cast(J1.\"ReverseSign\" as char) end\r\n"
               + ",J1.\"StyleDescription\",J1.\"StyleAmounts\"\r\n"
               + ",case J1.\"Disable\" when 1 then N'Yes' when 0 then N'No' else cast(J1.\"Disable\" as char) end\r\n"
               + ",J1.\"Other\"\r\n"
               + "FROM \"mdReportRows\" J1\r\n"
               + "WHERE J1.\"Category\"=90000 AND J1.\"ReportCode\"= " + ndm + Data.QuoteProtect(headerItem.code, "'", true) + "\r\n"
               + "ORDER BY 2,3\r\n";
               rdr = galrarix.Access.DataReaderOpen(connection, commandTrace);
               while (rdr.Read())
               {
                  galrarix.Query.ReportRows.RowItem item = new galrarix.Query.ReportRows.RowItem();
                  try
                  {
                     // The running index must follow the SELECT column order exactly, so adding or
                     // moving a column means changing both lists together.
                     int i = 0;
                     item.idRec = Data.ValInt(rdr.GetValue(i++));
                     item.lineNo = Data.ValInt(rdr.GetValue(i++));
                     item.description = Strings.FormatObject(rdr.GetValue(i++));
                     item.lineCategory = Strings.FormatObject(rdr.GetValue(i++));
                     item.lineName = Strings.FormatObject(rdr.GetValue(i++));
                     item.lineFormula = Strings.FormatObject(rdr.GetValue(i++));
                     item.filterCriteriaA = Strings.FormatObject(rdr.GetValue(i++));
                     item.filterCriteriaB = Strings.FormatObject(rdr.GetValue(i++));
                     item.filterCriteriaC = Strings.FormatObject(rdr.GetValue(i++));
                     item.FilterCrieriaExtlSet(Strings.FormatObject(rdr.GetValue(i++)));
                     item.reverseSign = Data.IsYes(rdr.GetValue(i++));
                     item.styleDescription = Strings.FormatObject(rdr.GetValue(i++));
                     item.styleAmounts = Strings.FormatObject(rdr.GetValue(i++));
                     item.disable = Data.IsYes(rdr.GetValue(i++));
                     item.other = Strings.FormatObject(rdr.GetValue(i++));
                  }
                  catch (Exception e) 
                  { item.description = "!Broken Database Record " + e.Message;}
                  headerItem.rows.Add(item);
               }
               galrarix.Access.DataReaderClose(connection, rdr);
            }
            
            return true;
         }
         catch (Exception e)
         {
            // The message includes the most recently built SQL text to help trace the failing
            // query.
            errorMessage = errorMessage + e.Message + "\n\r" + commandTrace;
            return false;
         }
         finally
         {
            // Runs on every exit, including the early return when line details are not wanted.
            galrarix.Access.DataReaderClose(connection, rdr);
            galrarix.Access.ConnectionClose(connection);
         }
      }
      //************************************************************************
      public static bool ListGet(Core core, bool getLineDetails, out galrarix.Query.ReportRows.List list, out string errorMessage)
      {
         errorMessage = "";
         list = new galrarix.Query.ReportRows.List();
         try
         {
            // An empty code lists every report, and getLineDetails decides whether each header
            // also gets its lines.
            return _ListGet(core, "", getLineDetails, out list, out errorMessage);
         }
         catch (Exception e)
         {
            errorMessage = errorMessage + e.Message;
            return false;
         }
      }
      //************************************************************************
      public static bool Find(Core core, string code, out galrarix.Query.ReportRows.HeaderItem headerItem, out string errorMessage)
      {
         errorMessage = "";
         headerItem = new galrarix.Query.ReportRows.HeaderItem();
         try
         {
            errorMessage = "";
            galrarix.Query.ReportRows.List list = new galrarix.Query.ReportRows.List();
            try
            {
               // Find always asks for line details. When no header matches, false is returned and
               // errorMessage holds just the prefix from _ListGet, e.g. "Query Report Rows Find PL
               // error: ".
               if (!_ListGet(core, code, true, out list, out errorMessage) || list == null || list.items.Count == 0)
               { return false; }
               // Only the first matching header is returned.
               headerItem = list.items[0];
            }
            catch (Exception e)
            {
               errorMessage = errorMessage + e.Message;
               return false;
            }
            return true;
         }
         catch (Exception e)
         {
            errorMessage = "Report Rows Find " + code + " Error" + errorMessage + "\r\n" + e.Message;
            return false;
         }
      }
      //************************************************************************
      public static bool Update(Core core, galrarix.Query.ReportRows.HeaderItem headerItem, bool syncMode, out string errorMessage)
      {
         errorMessage = "Query Report Rows Update error: ";
         string commandTrace = "";
         galrarix.Connection.ItemInstance connection = null;
         try
         {
            StringBuilder commands = new StringBuilder(10000);
            if (headerItem.code.Trim().Length == 0)
            { errorMessage = errorMessage + "code is blank"; return false; }
            connection = _GetConnection(core);
            string ndm = connection.IsPostgreSQL ? "" : "N";
            // The delete for both categories is always the first statement, so the report is
            // rewritten from scratch rather than merged. On PostgreSQL each statement ends with a
            // semicolon because several are sent in one command.
            commandTrace = "delete from \"mdReportRows\" where \"Category\" in (90000,90001) and \"ReportCode\" = " + ndm + Data.QuoteProtect(headerItem.code, "'", true) + (connection.IsPostgreSQL ? ";" : "") + "\r\n";

            // In sync mode, an author containing "[delete]" (any case) runs only the delete and
            // returns, leaving the report absent.
            if (syncMode == true && headerItem.author.Length > 0 && headerItem.author.ToLower().Contains("[delete]"))
            {
               galrarix.Access.ExecuteCommand(connection, commandTrace);
               return true;
            }

            commands.Append(commandTrace);

            // The header row gets its values from the header item through {/...} placeholders
            // filled by Replace. Fixed values fill the columns only line rows use, with LineNo 0.
            string insertHeader = "insert into \"mdReportRows\"\r\n"
               + " ( \"Category\",\"ReportCode\",\"LineNo\",\"Description\",\"LineCategory\",\"LineName\",\"LineFormula\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"FilterCriteriaC\",\"ReverseSign\",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\",\"FutureChar1\",\"FutureChar2\",\"FutureDate1\",\"FutureDate2\",\"FutureNum1\",\"FutureNum2\" )\r\n"
               + " values ( 90001,{/ReportCode},0,{/Description},{/Author},{/OwnerLocked},'',{/Comments},'','',0\r\n"
               + " ,'','',0,''\r\n"
               + " ,NuLL,{/FutureChar2},{/LastModified},NuLL,NuLL,{/LineInterval})" + (connection.IsPostgreSQL ? ";" : "") + "\r\n";
            insertHeader = insertHeader.Replace("{/ReportCode}", ndm + Data.QuoteProtect(headerItem.code, "'", true));
            insertHeader = insertHeader.Replace("{/Description}", ndm + Data.QuoteProtect(headerItem.description, "'", true));
            insertHeader = insertHeader.Replace("{/Author}", ndm + Data.QuoteProtect(headerItem.author, "'", true));
            insertHeader = insertHeader.Replace("{/OwnerLocked}", ndm + Data.QuoteProtect(headerItem.ownerLocked, "'", true));
            insertHeader = insertHeader.Replace("{/Comments}", ndm + Data.QuoteProtect(headerItem.comments, "'", true));
            // The date is written as quoted text in yyyyMMdd HH:mm:ss form, without QuoteProtect.
            // The version text goes into FutureChar2, matching what _ListGet reads back.
            insertHeader = insertHeader.Replace("{/LastModified}", "'" + string.Format("{0:yyyyMMdd HH:mm:ss}",headerItem.version.lastModified) + "'");
            insertHeader = insertHeader.Replace("{/FutureChar2}", ndm + Data.QuoteProtect(headerItem.version.ToString(false), "'", true));
            insertHeader = insertHeader.Replace("{/LineInterval}", headerItem.lineInterval.ToString());
            commands.Append(insertHeader);

            // Each line becomes one insert with Category 90000 and the header's code. Its extended
            // filter criteria go into FutureChar1, and the other future columns are written as
            // null.
            foreach (galrarix.Query.ReportRows.RowItem lineItem in headerItem.rows)
            {
               commandTrace = "insert into \"mdReportRows\"\r\n"
               + "( \"Category\",\"ReportCode\",\"LineNo\",\"Description\",\"LineCategory\",\"LineName\",\"LineFormula\",\"FilterCriteriaA\",\"FilterCriteriaB\",\"FilterCriteriaC\",\"ReverseSign\",\"StyleDescription\",\"StyleAmounts\",\"Disable\",\"Other\",\"FutureChar1\",\"FutureChar2\",\"FutureDate1\",\"FutureDate2\",\"FutureNum1\",\"FutureNum2\" )\r\n"
               + "values ( 90000,{/ReportCode},{/LineNo},{/Description},{/LineCategory},{/LineName},{/LineFormula},{/FilterCritA},{/FilterCritB},{/FilterCritC},{/ReverseSign}\r\n"
               + ",{/StyleDesc},{/StyleAmounts},{/Disable},{/Other},{/FilterCritExt}\r\n"
               + ",NuLL,NuLL,NuLL,NuLL,NuLL\r\n"
               + ")" + (connection.IsPostgreSQL ? ";" : "") + "\r\n";
               commandTrace = commandTrace.Replace("{/ReportCode}", ndm + Data.QuoteProtect(headerItem.code, "'", true));
               commandTrace = commandTrace.Replace("{/LineNo}", lineItem.lineNo.ToString());
               commandTrace = commandTrace.Replace("{/Description}", ndm + Data.QuoteProtect(lineItem.description, "'", true));
               commandTrace = commandTrace.Replace("{/LineCategory}", ndm + Data.QuoteProtect(lineItem.lineCategory, "'", true));
               commandTrace = commandTrace.Replace("{/LineName}", ndm + Data.QuoteProtect(lineItem.lineName, "'", true));
               commandTrace = commandTrace.Replace("{/LineFormula}", ndm + Data.QuoteProtect(lineItem.lineFormula, "'", true));
               commandTrace = commandTrace.Replace("{/FilterCritA}", ndm + Data.QuoteProtect(lineItem.filterCriteriaA, "'", true));
               commandTrace = commandTrace.Replace("{/FilterCritB}", ndm + Data.QuoteProtect(lineItem.filterCriteriaB, "'", true));
               commandTrace = commandTrace.Replace("{/FilterCritC}", ndm + Data.QuoteProtect(lineItem.filterCriteriaC, "'", true));
               commandTrace = commandTrace.Replace("{/FilterCritExt}", ndm + Data.QuoteProtect(lineItem.FilterCrieriaExtGet(), "'", true));
               // Booleans are written as 1 or 0, the values the read query maps to 'Yes' and 'No'.
               string reverseSign = "0";
               if (lineItem.reverseSign)
               { reverseSign = "1"; }
               commandTrace = commandTrace.Replace("{/ReverseSign}", reverseSign);
               commandTrace = commandTrace.Replace("{/StyleDesc}", ndm + Data.QuoteProtect(lineItem.styleDescription, "'", true));
               commandTrace = commandTrace.Replace("{/StyleAmounts}", ndm + Data.QuoteProtect(lineItem.styleAmounts, "'", true));
               string disable = "0";
               if (lineItem.disable)
               { disable = "1"; }
               commandTrace = commandTrace.Replace("{/Disable}", disable);
               commandTrace = commandTrace.Replace("{/Other}", ndm + Data.QuoteProtect(lineItem.other, "'", true));
               commands.Append(commandTrace);
               // Statements are sent in batches: once the buffer passes 10000 characters it is
               // executed and replaced. The first batch therefore always holds the delete and
               // header before any line. With inserts of about 500 characters, a batch runs
               // roughly every 20 lines.
               if (commands.Length > 10000)
               {
                  commandTrace = commands.ToString();
                  galrarix.Access.ExecuteCommand(connection, commandTrace);
                  commands = new StringBuilder(10000);
               }
            }
            // The last partial batch is sent here. For a report with few lines, this one command
            // holds the delete, the header and every line.
            if (commands.Length > 0)
            {
               commandTrace = commands.ToString();
               galrarix.Access.ExecuteCommand(connection, commandTrace);
            }
            errorMessage = "";
            return true;
         }
         catch (Exception e)
         {
            // Only the first 1000 characters of the last SQL text go into the message, and that
            // text may be a whole batch.
            errorMessage = errorMessage + e.Message + "\r\n" + Strings.MidZ(commandTrace, 0, 1000);
            return false;
         }
         finally
         {
            galrarix.Access.ConnectionClose(connection);
         }
      }
      //************************************************************************
      public static bool Delete(galrarix.Core core, string code, out string errorMessage)
      {
         galrarix.Connection.ItemInstance connection = null;
         errorMessage = "Query Report Rows Delete " + code + " error: ";
         try
         {
            if (code.Trim().Length == 0)
            { errorMessage = errorMessage + "code is blank"; return false; }
            connection = _GetConnection(core);
            string ndm = connection.IsPostgreSQL ? "" : "N";
            // Removes the header and lines together for the code. It sends a single statement, so
            // no trailing semicolon is added.
            string commandTrace = "delete from \"mdReportRows\" WHERE \"Category\" In (90000,90001) and \"ReportCode\"=" + ndm + Data.QuoteProtect(code, "'", true);
            galrarix.Access.ExecuteCommand(connection, commandTrace);
            errorMessage = "";
            return true;
         }
         catch (Exception e)
         {
            errorMessage = errorMessage + e.Message;
            return false;
         }
         finally
         {
            galrarix.Access.ConnectionClose(connection);
         }
      }
      //************************************************************************
   }//END class
   //***************************************************************************

}//END namespace
