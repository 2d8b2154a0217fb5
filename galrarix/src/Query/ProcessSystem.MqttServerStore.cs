/*
 * Reads stored MQTT messages for a service code from a JSON file and filters them by topic. Each
 * payload is spread over a fixed grid of text, number and date columns, and the grid is turned
 * into a SQL table-variable declaration plus insert statements that replace the
 * `[_sqlCreateBlock]` and `[_sqlInsertBlock]` placeholders in the query's command. The finished
 * blocks and a tab-separated field list are kept in the shared web page table cache under a hash
 * of the filter values. A live cache entry is reused without reading the file again. Both paths
 * end by passing the field list to `_SystemFieldDescriptionStateSet` and setting the query status.
 * `_MqttFileWithinFolder` gates which file may be read.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using MQTTnet;

namespace galrarix.Query
  {
  public partial class ProcessSystem
    {
    /// <summary>
    /// Returns true with status OK when the command text is filled in, either from cache or freshly
    /// built. Any exception outside the inner try blocks returns false with an `InvalidCodePath`
    /// status and an empty field list.
    /// </summary>
    public bool _SystemMqttServerStore(Guid userSessionID, Command.Item queryItem, Command.Objects.MainDetails queryMainDetails)
      {
      string cacheCode = "";
      // Upper bound on how many columns of each kind (T, N, D) go into the create block and field
      // list.
      int maxCol = 201;
      // Cache lifetime value. It is multiplied by 60 and used as seconds, so the default "10"
      // gives an entry that lives 600 seconds.
      string queryMin = "10";
      string serviceCode = "";
      string topic = "";
      string topicLike = "";
      string topicFrom = "";
      string topicTo = "";
      string createBlock = "";
      StringBuilder insertBlock = null;
      string resultFieldDefList = "";
      string topicFromT = "";
      bool addColOk = false;

      try
        {
        queryMainDetails.dataResults = new Data.Results();
        queryMainDetails.dataResults.row = new Data.RowList();
        Data.Results dataResults = new Data.Results();
        dataResults.row = new Data.RowList();

        Command.FilterItem filterItem;

        // An empty ServiceCode filter or one set to `<ALL>` leaves the service code blank, and it
        // becomes "Default" only after the cache key is built.
        if (queryItem.filter.FindCodePath("/ServiceCode", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
          serviceCode = filterItem.items[0].value.ToString().Trim();
          }

        // Expression-type topic filters and filters with no operator are ignored, so all topics
        // are returned.
        if (queryItem.filter.FindCodePath("/Topic", out filterItem) && (filterItem.type != Command.FilterType.Exp) && (filterItem.op != Command.FilterOperator.None) && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
          topic = filterItem.items[0].value.ToString().Trim();
          if (filterItem.op == Command.FilterOperator.IsLike &&
            (topic.Length > 0))
            {
            // Prefix matching is used only when the pattern ends in `%`. Every `%` is then
            // stripped, so "plant/%" matches topics starting with "plant/". A LIKE value with no
            // trailing `%` sets no topic filter at all.
            if (topic.EndsWith("%"))
              {
              topicLike = topic.Replace("%", "");
              }
            }
          else if (filterItem.op == Command.FilterOperator.Equal && (topic.Length > 0))
            {
            // Equal sets both range bounds to the same value, so the inclusive range check later
            // keeps only topics that compare equal to it.
            topicFrom = topic;
            topicTo = topic;
            }
          else if (filterItem.op == Command.FilterOperator.Between && filterItem.items.Count == 2)
            {
            topicFrom = topic;
            // The second Between bound is used untrimmed, unlike the first.
            topicTo = filterItem.items[1].value.ToString();
            }
          }

        if (queryItem.filter.FindCodePath("/CacheQueryMin", out filterItem) && filterItem.items[0].value.ToString().Trim().Length > 0 && !filterItem.items[0].value.ToString().Trim().Equals("<ALL>"))
          {
          queryMin = filterItem.items[0].value.ToString();
          }

        // Every filter value is part of the key, so different filters get separate cache entries.
        // A blank service code and an explicit "Default" hash differently although both read the
        // same file.
        cacheCode = "Mqtt_" + galrarix.Library.Data.HashMD5(serviceCode + "_" + queryMin + "_" + topic + "_" + topicLike + "_" + topicFrom + "_" + topicTo);

        try
          {
          // A hit needs a matching code, no deadWood flag, and an expiry time not earlier than
          // now. Any exception while scanning the cache is swallowed, and the result is rebuilt
          // from the file.
          foreach (Schema.Cache.Item checkItem in _core._webPageTableCache.items)
            {
            if (checkItem.code.Equals(cacheCode) && !checkItem.deadWood && checkItem.expiresAt.CompareTo(DateTime.Now) >= 0)
              {
              lock (checkItem)
                {
                checkItem.code = cacheCode;
                // On a hit, `buffer` holds the DECLARE block and `buffer2` the insert statements,
                // matching what is stored at the end of a rebuild.
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", checkItem.buffer);
                queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", checkItem.buffer2);

                if (queryItem.debug)
                  {
                  if (queryMainDetails.dataResults.debug == null)
                    {
                    queryMainDetails.dataResults.debug = new Data.Debug();
                    }
                  queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
                  }

                // `buffer3` holds tokens such as "T1_T1 / temp". The text before the first
                // underscore, prefixed with "/", is compared with output code paths, and the text
                // after it becomes the caption. Only outputs with no caption yet are changed.
                var tokens2 = checkItem.buffer3.Split('\t');
                foreach (string token in tokens2)
                  {
                  if (token.Length > 0)
                    {
                    var tokenName = galrarix.Library.Strings.MidZ(token, token.IndexOf("_") + 1, token.Length);
                    var tokenCodePath = "/" + galrarix.Library.Strings.MidZ(token, 0, token.IndexOf("_"));
                    foreach (Command.OutputItem outputItem in queryItem.output.items)
                      {
                      if (outputItem.attributes.caption.Length <= 0 && outputItem.codePath.Equals(tokenCodePath))
                        {
                        outputItem.attributes.caption = tokenName;
                        }
                      }
                    }
                  }

                _SystemFieldDescriptionStateSet("MqttSvr", userSessionID, queryItem, queryMainDetails, checkItem.buffer3);
                queryItem.status.category = Query.Status.Category.OK;
                return true;
                }
              }
            }
          }
        catch { }

        // Substituted after hashing, so it only affects which file is read and the ServiceCode
        // cell value.
        if (serviceCode.Trim().Length == 0)
          {
          serviceCode = "Default";
          }
        // For example, service code "Plant1" reads "server-Plant1.json" from the
        // `ServiceResources\MQTT` folder under application data.
        var mqttToken = "server-" + serviceCode + ".json";
        var mqttFolder = galrarix.Core.environment.directory.applicationData + "ServiceResources\\MQTT\\";
        var mqttFileName = mqttFolder + mqttToken;

        var messageList = new List<MqttApplicationMessage>();
        // A path that resolves outside the folder, or a file that does not exist, leaves the list
        // empty. The query then gets a table declaration with no inserts.
        if (_MqttFileWithinFolder(mqttFolder, mqttFileName) && File.Exists(mqttFileName))
          {
          messageList = Newtonsoft.Json.JsonConvert.DeserializeObject<List<MqttApplicationMessage>>(File.ReadAllText(mqttFileName));
          }

        Data.Results results2 = new Data.Results();
        // The five fixed columns occupy cell indices 0 to 4. The insert statements are positional,
        // so this order must match `createBlock` below.
        results2.column.Add(new Data.ColumnItem("", "Line No", Schema.Field.CalDataType.Decimal, Schema.Field.CalDataTypeBase.Number, "LineNo"));
        results2.column.Add(new Data.ColumnItem("", "Service Code", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "ServiceCode"));
        results2.column.Add(new Data.ColumnItem("", "Topic", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "Topic"));
        results2.column.Add(new Data.ColumnItem("", "Data Type", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "DataType"));
        results2.column.Add(new Data.ColumnItem("", "Data", Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "Data"));

        // `colCntD` is 10 slots per kind, while the `colCnt*` counters track slots used in the
        // current message. Text slot k lands at cell 4+k (5 to 14), number slot k at 14+k (15 to
        // 24), and date slot k at 24+k (25 to 34). This depends on the three loops below adding T,
        // N and D columns in that order.
        int colCntT = 0;
        int colCntN = 5;
        int colCntD = 10;
        int colCharOffset = colCntN - 1;
        int colCntDd = 0;
        int colNumOffset = colCharOffset + colCntD;
        int colCntDtm = 0;
        int colTime4dOffset = colNumOffset + colCntD;

        for (int counter = 1; counter <= colCntD; counter++)
          {
          results2.column.Add(new Data.ColumnItem("", "T" + counter.ToString(), Schema.Field.CalDataType.String, Schema.Field.CalDataTypeBase.String, "T" + counter.ToString()));
          }

        for (int counter = 1; counter <= colCntD; counter++)
          {
          results2.column.Add(new Data.ColumnItem("", "N" + counter.ToString(), Schema.Field.CalDataType.Decimal, Schema.Field.CalDataTypeBase.Number, "N" + counter.ToString()));
          }

        for (int counter = 1; counter <= colCntD; counter++)
          {
          results2.column.Add(new Data.ColumnItem("", "D" + counter.ToString(), Schema.Field.CalDataType.DateTime, Schema.Field.CalDataTypeBase.Date, "D" + counter.ToString()));
          }

        results2.row = new Data.RowList();
        Data.RowItem rowItem = new Data.RowItem();
        int totalRow = 0;

        foreach (MqttApplicationMessage message in messageList)
          {
          rowItem = new Data.RowItem();
          // All 35 cells start as null, so slots a message does not fill become SQL null. A row
          // built for a message that the topic filter skips is thrown away.
          for (int counterCol = 0; counterCol < results2.column.items.Count; counterCol++)
            {
            rowItem.cell.Add(new Data.CellItem(null));
            }

          // Prefix matching takes precedence over the range. The range is inclusive at both ends
          // and uses culture-sensitive string comparison.
          if (topicLike.Length > 0)
            {
            if (!message.Topic.StartsWith(topicLike))
              {
              continue;
              }
            }
          else
            if (topicFrom.Length > 0 && topicTo.Length > 0)
            {
            if (message.Topic.CompareTo(topicFrom) < 0)
              {
              continue;
              }
            if (message.Topic.CompareTo(topicTo) > 0)
              {
              continue;
              }
            }

          // Line numbers count only kept messages, starting at 1.
          totalRow++;
          rowItem.cell[0].value = totalRow;
          rowItem.cell[1].value = serviceCode;
          rowItem.cell[2].value = message.Topic;
          try
            {
            // UTF-8 decoding replaces invalid bytes instead of failing. The Base64 fallback in the
            // catch is reached mainly when a brace-wrapped payload fails to parse as a JSON
            // object.
            string payloadString = Encoding.UTF8.GetString(message.Payload);
            string payloadType = "Text";

            if (payloadString.Length > 0)
              {
              // Slot counters reset for each message, so every JSON payload fills its slots from
              // T1, N1 and D1 in property order.
              if (payloadString.StartsWith("{") && payloadString.EndsWith("}"))
                {
                payloadType = "JSON";
                colCntT = 0;
                colCntDd = 0;
                colCntDtm = 0;

                // Column captions collect property names across all messages. For example,
                // `{"temp":"x"}` followed by `{"site":"y"}` makes T1's caption "T1 / temp / site".
                // The Contains check is a substring test, so a name already inside the caption,
                // such as "1", is not added again.
                foreach (Newtonsoft.Json.Linq.JProperty jp in ((Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.JsonConvert.DeserializeObject(payloadString)).Properties())
                  {
                  if (jp.Value.Type == Newtonsoft.Json.Linq.JTokenType.String)
                    {
                    // The literal 10 matches `colCntD`. String properties beyond the tenth are
                    // dropped.
                    if (colCntT < 10)
                      {
                      colCntT++;
                      rowItem.cell[colCharOffset + colCntT].value = jp.Value;
                      if (!results2.column.items[colCharOffset + colCntT].caption.Contains(jp.Name))
                        {
                        results2.column.items[colCharOffset + colCntT].caption += " / " + jp.Name;
                        }
                      }
                    }
                  else if (jp.Value.Type == Newtonsoft.Json.Linq.JTokenType.Float || jp.Value.Type == Newtonsoft.Json.Linq.JTokenType.Integer)
                    {
                    if (colCntDd < 10)
                      {
                      colCntDd++;
                      rowItem.cell[colNumOffset + colCntDd].value = galrarix.Library.Data.ValDecimal(jp.Value);
                      if (!results2.column.items[colNumOffset + colCntDd].caption.Contains(jp.Name))
                        {
                        results2.column.items[colNumOffset + colCntDd].caption += " / " + jp.Name;
                        }
                      }
                    }
                  else if (jp.Value.Type == Newtonsoft.Json.Linq.JTokenType.Date)
                    {
                    if (colCntDtm < 10)
                      {
                      colCntDtm++;
                      rowItem.cell[colTime4dOffset + colCntDtm].value = (DateTime)jp.Value;
                      if (!results2.column.items[colTime4dOffset + colCntDtm].caption.Contains(jp.Name))
                        {
                        results2.column.items[colTime4dOffset + colCntDtm].caption += " / " + jp.Name;
                        }
                      }
                    }
                  else
                    {
                    if (colCntT < 10)
                      {
                      colCntT++;
                      rowItem.cell[colCharOffset + colCntT].value = jp.Value;
                      if (!results2.column.items[colCharOffset + colCntT].caption.Contains(jp.Name))
                        {
                        results2.column.items[colCharOffset + colCntT].caption += " / " + jp.Name;
                        }
                      }
                    }
                  }
                }
              // Marks XML-looking payloads. Those starting with an HTML doctype get the label
              // "HTLM" instead. No columns are filled for these.
              if (payloadString.StartsWith("<") && payloadString.EndsWith(">"))
                {
                payloadType = "XML";
                if (payloadString.StartsWith("<!doctype html", StringComparison.OrdinalIgnoreCase))
                  {
                  payloadType = "HTLM";
                  }
                }
              }
            // The full decoded payload is kept in the Data column even when it was also split into
            // slots.
            rowItem.cell[3].value = payloadType;
            rowItem.cell[4].value = payloadString;
            }
          catch
            {
            rowItem.cell[3].value = "Base64";
            rowItem.cell[4].value = Convert.ToBase64String(message.Payload);
            }
          results2.row.Add(rowItem);
          }

        // `createBlock` starts with the five fixed columns, and grid columns are appended in
        // `results2` column order so positions match each inserted row.
        createBlock = "[LineNo] int,[ServiceCode] nvarchar(100),[Topic] nvarchar(max),[DataType] nvarchar(20),[Data] nvarchar(max)\r\n";
        int colTotT = 0;
        int colTotD = 0;
        int colTotN = 0;
        colCntT = 0;
        int colCnt = 0;
        // The first `colCntN` (5) columns are already declared. Each kind is numbered separately,
        // so the grid yields T1–T10, N1–N10 and D1–D10.
        foreach (Data.ColumnItem columnItem in results2.column.items)
          {
          colCnt++;
          if (colCnt > colCntN)
            {
            string colCaption = columnItem.caption;
            if (columnItem.dataTypeBase == Schema.Field.CalDataTypeBase.String)
              {
              colTotT++;
              if (colTotT <= maxCol)
                {
                // The caption is written as a SQL comment. Comment markers in it are replaced with
                // "_" so a property name cannot end the comment early. The field list gets
                // "T1_caption" plus a tab.
                createBlock += ",[T" + colTotT.ToString() + "] nvarchar(max) /*" + colCaption.Replace("//", "_").Replace("/*", "_").Replace("*/", "_") + "*/\r\n";
                resultFieldDefList += "T" + colTotT.ToString() + "_" + colCaption + "\t";
                }
              }
            else if (columnItem.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
              {
              colTotD++;
              if (colTotD <= maxCol)
                {
                createBlock += ",[D" + colTotD.ToString() + "] datetime /*" + colCaption.Replace("//", "_").Replace("/*", "_").Replace("*/", "_") + "*/\r\n";
                resultFieldDefList += "D" + colTotD.ToString() + "_" + colCaption + "\t";
                }
              }
            else if (columnItem.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
              {
              colTotN++;
              if (colTotN <= maxCol)
                {
                createBlock += ",[N" + colTotN.ToString() + "] float /*" + colCaption.Replace("//", "_").Replace("/*", "_").Replace("*/", "_") + "*/\r\n";
                resultFieldDefList += "N" + colTotN.ToString() + "_" + colCaption + "\t";
                }
              }
            else
              {
              colTotT++;
              if (colTotT <= maxCol)
                {
                createBlock += ",[T" + colTotT.ToString() + "] nvarchar(max) /*T" + colTotT.ToString() + "*/\r\n";
                resultFieldDefList += "T" + colTotT.ToString() + "_" + colCaption + "\t";
                }
              }
            }
          }

        // Wraps the column list as a DECLARE of the `@twt` table variable that the insert
        // statements target.
        topicFromT = "DECLARE @twt TABLE (\r\n " + createBlock + ")\r\n";
        if (queryMainDetails.sqlStatement == null)
          {
          queryMainDetails.sqlStatement = new Query.Sql.Statement();
          }
        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlCreateBlock]", topicFromT);
        // Initial capacity is about 200 characters per row, clamped to 30,000–1,000,000. For
        // example, 50 rows give 10,000, raised to 30,000, and 10,000 rows give 2,000,000, capped
        // at 1,000,000. The builder still grows past this if needed.
        int cacheSize = results2.row.items.Count * 200;
        if (cacheSize < 30000)
          {
          cacheSize = 30000;
          }
        else if (cacheSize > 1000000)
          {
          cacheSize = 1000000;
          }
        insertBlock = new StringBuilder(cacheSize);
        StringBuilder stringBuilder = new StringBuilder(2000);

        foreach (Data.RowItem row in results2.row.items)
          {
          stringBuilder = new StringBuilder(2000);
          // Each row becomes one `insert into @twt values(...)` line with one value per column in
          // column order and no column list.
          stringBuilder.Append("insert into @twt values(");
          colCnt = -1;
          foreach (galrarix.Query.Data.ColumnItem column in results2.column.items)
            {
            colCnt++;
            if (colCnt > 0)
              {
              stringBuilder.Append(",");
              }

            // Null and DBNull cells are written as the SQL literal null whatever the column type.
            if (row.cell[colCnt].value == null || row.cell[colCnt].value is System.DBNull)
              {
              stringBuilder.Append("null");
              }
            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.String)
              {
              // Text is written as an N-prefixed Unicode literal after `QuoteProtect` with a
              // single quote.
              stringBuilder.Append("N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.FormatObject(row.cell[colCnt].value), "'"));
              }
            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Number)
              {
              // Numbers are written unquoted as formatted by `FormatObject`.
              stringBuilder.Append(galrarix.Library.Strings.FormatObject(row.cell[colCnt].value));
              }
            else if (column.dataTypeBase == Schema.Field.CalDataTypeBase.Date)
              {
              DateTime queryValueDateTime = galrarix.Library.Data.ValDateTime(row.cell[colCnt].value);
              // SQL Server's datetime type starts at 1753, so earlier dates keep month and day but
              // get the year 1900. For example, 0001-03-05 becomes '1900-03-05'. Midnight values
              // are written as a date only.
              if (queryValueDateTime.Year < 1753)
                {
                if (queryValueDateTime.Hour == 0 && queryValueDateTime.Minute == 0 && queryValueDateTime.Second == 0)
                  {
                  stringBuilder.Append("'" + String.Format("{0:1900-MM-dd}", queryValueDateTime) + "'");
                  }
                else
                  {
                  stringBuilder.Append("'" + String.Format("{0:1900-MM-dd HH:mm:ss}", queryValueDateTime) + "'");
                  }
                }
              else
                {
                if (queryValueDateTime.Hour == 0 && queryValueDateTime.Minute == 0 && queryValueDateTime.Second == 0)
                  {
                  stringBuilder.Append("'" + String.Format("{0:yyyy-MM-dd}", queryValueDateTime) + "'");
                  }
                else
                  {
                  stringBuilder.Append("'" + String.Format("{0:yyyy-MM-dd HH:mm:ss}", queryValueDateTime) + "'");
                  }
                }
              }
            else
              {
              stringBuilder.Append("N" + galrarix.Library.Data.QuoteProtect(galrarix.Library.Strings.FormatObject(row.cell[colCnt].value), "'"));
              }
            }
          stringBuilder.Append(")\r\n");
          insertBlock.Append(stringBuilder);
          }

        // If the command has no insert placeholder, the built block is not used.
        queryMainDetails.sqlStatement.command = queryMainDetails.sqlStatement.command.Replace("[_sqlInsertBlock]", insertBlock.ToString());
        if (queryItem.debug)
          {
          if (queryMainDetails.dataResults.debug == null)
            {
            queryMainDetails.dataResults.debug = new galrarix.Query.Data.Debug();
            }
          queryMainDetails.dataResults.debug.sqlCommand = queryMainDetails.sqlStatement.command;
          }

        addColOk = false;
        // The value is treated as minutes and converted to seconds. "10" gives 600 and "0.5" gives
        // 30, while a non-positive or non-numeric value keeps the 600-second default.
        double minutesBuff = 600;
        if (queryMin.Length > 0 && galrarix.Library.Data.ValDouble(queryMin) > 0)
          {
          minutesBuff = (galrarix.Library.Data.ValDouble(queryMin) * 60);
          }

        // Expired entries are purged before searching for one to reuse.
        _core._webPageTableCache.CleanExpired(false);
        // A lifetime under one second (e.g. "0.01" gives 0.6) skips caching entirely.
        if (minutesBuff >= 1)
          {
          try
            {
            foreach (galrarix.Schema.Cache.Item updItem in _core._webPageTableCache.items)
              {
              // An existing entry with the same key is overwritten and revived, even if it was
              // dead or expired, and the search stops at the first match. A swallowed exception
              // leaves `addColOk` false, so a new entry is added instead.
              if (updItem.code.Equals(cacheCode))
                {
                lock (updItem)
                  {
                  updItem.code = cacheCode;
                  updItem.buffer = topicFromT;
                  updItem.buffer2 = insertBlock.ToString();
                  updItem.buffer3 = resultFieldDefList;
                  updItem.expiresAt = DateTime.Now.AddSeconds(minutesBuff);
                  updItem.created = DateTime.Now;
                  updItem.deadWood = false;
                  }
                addColOk = true;
                break;
                }
              }
            }
          catch { }

          if (!addColOk)
            {
            // A new entry carries the same three buffers and the lifetime in seconds.
            Schema.Cache.Item newItem = new Schema.Cache.Item(cacheCode, topicFromT, insertBlock.ToString(), resultFieldDefList, minutesBuff);
            _core._webPageTableCache.CleanExpired(false);
            _core._webPageTableCache.Add(newItem);
            }
          }

        _SystemFieldDescriptionStateSet("MqttSvr", userSessionID, queryItem, queryMainDetails, resultFieldDefList);
        queryItem.status.category = Query.Status.Category.OK;
        return true;
        }
      catch (Exception caughtException)
        {
        // Updates the core query stats, clears the field description state, and records the
        // exception message and service code in the status along with this method's full name.
        _core.stats.QueryStatsSet(true, 0, 0, 1);
        _SystemFieldDescriptionStateSet("MqttSvr", userSessionID, queryItem, queryMainDetails, "");
        string exceptionMessage = caughtException.Message;
        queryItem.status = new Status.Item(Query.Status.Category.InvalidCodePath, "", exceptionMessage + "\r\n" + serviceCode, GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name);
        return false;
        }
      }

    /// <summary>
    /// Both paths are resolved to full form, so ".." segments cannot escape the folder. A trailing
    /// separator is added so a folder "MQTT" does not also match a sibling such as "MQTTx". The
    /// comparison ignores case, an empty folder means the current directory, and any path error
    /// returns false.
    /// </summary>
    private static bool _MqttFileWithinFolder(string folder, string filePath)
      {
      try
        {
        string folderFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
        if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
          {
          folderFull += Path.DirectorySeparatorChar;
          }
        return Path.GetFullPath(filePath).StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }
      catch
        {
        return false;
        }
      }
    }
  }
