/*
 * Reads the current record of an open data reader into a row item, one cell per output item in
 * order, converting each raw value to the form its declared data type expects. Expression,
 * subquery and drill-link items get a zero placeholder, unless the expression has an SQL override,
 * and are filled afterwards by _ReadRowsExpression, _ReadRowsSubQuery and _ReadRowsDrillLink. On
 * the first row it works out which expressions feed subquery filters and caches the result on the
 * shared output details. It then runs options, applies the row-skip-except-for-totals rule, and
 * writes report-row amount formatting into the row's cat string.
 */
using System;
using System.Data.SqlClient;

namespace galrarix.Query
{
  public partial class Process
  {
    /// <summary>
    /// Preconditions: queryMainDetails.sqlStatement.dr must be positioned on the row to read, and
    /// queryItem.output.details must be a Command.Objects.OutputListDetails because it is cast
    /// without a check further down. Cells are appended, so rowItem's cell order follows
    /// queryItem.output.items. rowList is used only when handed on to _ReadRowsOptions.
    /// </summary>
    public void _ReadRow(Command.Item queryItem, Data.RowList rowList, Data.RowItem rowItem, Command.Objects.MainDetails queryMainDetails)
    {
      // reference: Command.OutputListDetailItem Output//List/Items/Item (Excel Add In only processed "rows" of type "" or "subtotal")

      //optimized - limiting memory fragmentation by avoid allocating a new object each time rather keep re-using "currentField"
      object currentField = null;

      // These per-row flags are cleared before anything else. The expression pass called later may
      // set them again, and the except-for-totals block at the end reads _rowSkipExceptForTotals
      // and may set _rowSkip.
      _evalSharedObjects._rowSkip = false;// supports the rowSkip expression
      _evalSharedObjects._rowSkipExceptForTotals = 0;// supports the rowSkip expression
      _evalSharedObjects._rowSkipWhereSubTotalsOverOneRow = 0;// supports the rowSkip expression

      // Read and assign individual terms to row item list (eg. number, date or string)
      Int32 termIndex = -1;
      // termIndex is the item's position in output.items and is also used as the reader ordinal in
      // GetValue. Reader columns and output items therefore have to line up by position,
      // placeholder items included, because positions are never compacted.
      foreach (Command.OutputItem itemQueryOutputItem in queryItem.output.items)
      {
        termIndex = termIndex + 1;
        switch (itemQueryOutputItem.function)
        {
          case Command.OutputFunction.Expression:
            // An expression that carries an SQL override takes its value from the reader like a
            // plain column, so control jumps to the default branch instead of adding a
            // placeholder.
            if ((!(queryItem.output.items[termIndex].expression == null)) && queryItem.output.items[termIndex].expression.ContainsSqlOverride())
            {
              goto default;
            }

            // add placeholder, populated at later point by expression (FYI: varname SEE ReadRowsExpression)
            rowItem.Add(0);
            break;
          case Command.OutputFunction.SubQuery:
            // add placeholder, populated at later point by subquery
            rowItem.Add(0);
            break;
          case Command.OutputFunction.DrillLink:
            // add placeholder, populated at later point by options
            rowItem.Add(0);
            break;
          default:
            try
            {
              // If the read throws, for example on an ordinal with no matching column, the cell
              // becomes null and the loop moves to the next item instead of abandoning the row.
              currentField = queryMainDetails.sqlStatement.dr.GetValue(termIndex); // get value here
            }
            catch
            {
              rowItem.Add(null);
              break;
            }

            // With the nulls attribute off, a null or DBNull value is swapped for a type-specific
            // default. With it on, the null is kept and is normalised to plain null further down.
            if (!itemQueryOutputItem.attributes.nulls) // nulls determined by an expression ('nulls' in the XML class Command.Objects.OutputAttributes :: Null = "on")
            {
              // replace null or DBNull.Value with a 'default null' based on what we are expecting
              if ((currentField == null) || (currentField == System.DBNull.Value))
              {
                try
                {
                  // Decimal fields whose filter validates as BooleanYesNo get an empty string
                  // instead of a numeric default. The details cast throws when details is some
                  // other type, and the catch below then falls back to the ordinary type default.
                  if ((itemQueryOutputItem.dataType == Schema.Field.CalDataType.Decimal) && (itemQueryOutputItem.details != null && ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.behaviour.filter.validationMethod == Schema.Field.FilterValidationMethod.BooleanYesNo))
                  {
                    currentField = ""; // used for binary bit fields
                  }
                  else
                  {
                    currentField = galrarix.Library.Types.GetNullDefaultValue(itemQueryOutputItem.dataType);
                  }
                }
                catch
                {
                  currentField = galrarix.Library.Types.GetNullDefaultValue(itemQueryOutputItem.dataType);
                }
              }
            }

            // From here on a missing value is always plain null, never DBNull, so the type
            // branches only need to test for null.
            if (currentField is System.DBNull)
            {
              currentField = null;
            }

            switch (itemQueryOutputItem.dataType)
            {
              // Only non-string values are touched here. Byte arrays become "0x" followed by hex,
              // and DateTime values are formatted as text. Any other type, such as an Int32, is
              // left as it is at this point.
              case Schema.Field.CalDataType.String: // 1

                if (currentField != null && !(currentField is String))
                {
                  if (currentField is byte[])
                  {
                    // create a hex string from the bytes
                    byte[] bytes = currentField as byte[];
                    // Arrays longer than 100000 bytes stay as byte[], so a String cell can still
                    // hold raw bytes.
                    if (bytes.Length <= 100000) // don't waste cpu or memory attempting to convert large byte arrays that mostly end up as binary attachments/objects
                    {
                      currentField = "0x" + galrarix.Library.Data.ArrayToHex(bytes);
                    }
                  }
                  else if (currentField is DateTime)
                  {
                    currentField = galrarix.Library.Strings.FormatObject(currentField);
                  }
                }
                break;
              case Schema.Field.CalDataType.Integer: // 2

                // Values already of one of the listed numeric types pass through unchanged, so an
                // Integer cell may hold a decimal or a double.
                if (currentField != null && !(currentField is Int32 || currentField is Int64 || currentField is Int16 || currentField is decimal || currentField is double || currentField is byte)) // add decimal
                {
                  if (currentField is byte[])
                  {
                    byte[] doubleBytes = currentField as byte[];
                    if (doubleBytes.Length == 8)
                    {
                      // Byte arrays are read most-significant byte first. They are reversed before
                      // BitConverter, which follows the host's byte order. For example,
                      // {0x00,0x00,0x01,0x00} reverses to {0x00,0x01,0x00,0x00}, which gives 256
                      // on a little-endian host. Lengths 8 and 6 give Int64, lengths 4, 2 and 1
                      // give Int32, and any other length leaves the byte[] unchanged.
                      currentField = BitConverter.ToInt64(new byte[] { doubleBytes[7], doubleBytes[6], doubleBytes[5], doubleBytes[4], doubleBytes[3], doubleBytes[2], doubleBytes[1], doubleBytes[0] }, 0);
                    }
                    else if (doubleBytes.Length == 6)
                    {
                      // Six bytes are padded with two zero high-order bytes to fill an Int64, so
                      // the result is always non-negative.
                      currentField = BitConverter.ToInt64(new byte[] { doubleBytes[5], doubleBytes[4], doubleBytes[3], doubleBytes[2], doubleBytes[1], doubleBytes[0], 0, 0 }, 0);
                    }
                    else if (doubleBytes.Length == 4)
                    {
                      currentField = BitConverter.ToInt32(new byte[] { doubleBytes[3], doubleBytes[2], doubleBytes[1], doubleBytes[0] }, 0);
                    }
                    else if (doubleBytes.Length == 2)
                    {
                      // For example, {0x01,0x02} becomes {0x02,0x01,0,0}, which is 258 on a
                      // little-endian host.
                      currentField = BitConverter.ToInt32(new byte[] { doubleBytes[1], doubleBytes[0], 0, 0 }, 0);
                    }
                    else if (doubleBytes.Length == 1)
                    {
                      currentField = BitConverter.ToInt32(new byte[] { doubleBytes[0], 0, 0, 0 }, 0);
                    }
                  }
                  else
                  {
                    try
                    {
                      // "Yes", "No" and values whose text is empty are kept as they are,
                      // presumably for yes/no fields. Anything else is turned into a decimal
                      // rather than an integer, and a failed conversion leaves the original value
                      // in place.
                      if (!currentField.Equals("Yes") && !currentField.Equals("No") && currentField.ToString().Length != 0)
                      {
                        currentField = System.Convert.ToDecimal(currentField);
                      }
                    }
                    catch
                    {
                    }
                  }
                }
                break;
              case Schema.Field.CalDataType.Decimal: // 3
              case Schema.Field.CalDataType.Currency:// 4

                // Anything other than decimal or double is forced to decimal. For example, Int32 5
                // becomes 5m, while text that does not parse as a number stays as text because the
                // exception is swallowed.
                if (!(currentField is Decimal || currentField is Double) && currentField != null)
                {
                  try
                  {
                    currentField = System.Convert.ToDecimal(currentField); // force number to a decimal
                  }
                  catch
                  {
                  }
                }

                break;
              case Schema.Field.CalDataType.Date: // 7
                if (currentField != null)
                {
                  // ValDate converts the value. For SQL DateTime or Date columns it is then
                  // shifted to local time and the time of day is cut off, so the cell holds a
                  // midnight date.
                  currentField = galrarix.Library.Data.ValDate(currentField);

                  // really should reduce casting if possible - would need a deep code review
                  if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                  {
                    if ((((currentField != null) && (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime))) || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                    {
                      // ToLocalTime leaves a Local-kind DateTime as it is and treats an
                      // Unspecified one as UTC, so the shift depends on the kind that ValDate
                      // returns.
                      currentField = ((DateTime)(currentField)).ToLocalTime();
                      if (((DateTime)(currentField)).TimeOfDay.TotalSeconds != 0)
                      {
                        // TotalSeconds includes fractions of a second. For example, 14:30:15.250
                        // subtracts 52215.25 seconds and lands on midnight of the same day.
                        currentField = ((DateTime)(currentField)).AddSeconds(-(((DateTime)(currentField)).TimeOfDay.TotalSeconds));
                      }
                    }
                  }
                }
                break;
              case Schema.Field.CalDataType.DateTime: // 8
                if (currentField != null)
                {
                  // Unlike the Date branch, the time of day is kept. Only SQL DateTime or Date
                  // columns are shifted to local time.
                  currentField = galrarix.Library.Data.ValDateTime(currentField); // keep full precision so date/time comparisons work

                  // really should reduce casting if possible - would need a deep code review
                  if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                  {
                    if ((((currentField != null) && (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime))) || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                    {
                      currentField = ((DateTime)(currentField)).ToLocalTime();
                    }
                  }
                }
                break;
              case Schema.Field.CalDataType.DateTimeUtc: // 21

                if (currentField != null)
                {
                  // Only SQL DateTimeUTC columns are converted with ToUniversalTime, which treats
                  // an Unspecified-kind value as local time. Values from other columns are kept as
                  // ValDateTime returned them.
                  currentField = galrarix.Library.Data.ValDateTime(currentField); // keep full precision so date/time comparisons work

                  // really should reduce casting if possible - would need a deep code review
                  if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                  {
                    if ((((currentField != null) && (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTimeUTC))) || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTimeUTC)
                    {
                      currentField = ((DateTime)(currentField)).ToUniversalTime();
                    }
                  }
                }
                break;
              // Time cells end up as "HH:mm" text for DateTime, DateTimeOffset and parsed
              // bracketed strings, but a TimeSpan stays a TimeSpan. In every case a local-time
              // shift is applied only when the SQL type is DateTime or Date.
              case Schema.Field.CalDataType.Time: // 9
                if (currentField != null)
                {
                  if (currentField is DateTime)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        currentField = ((DateTime)(currentField)).ToLocalTime();
                      }
                    }
                    // For example, 13:05:42 is formatted as "13:05". Seconds are dropped, not
                    // rounded.
                    currentField = string.Format("{0:HH:mm}", currentField);
                  }
                  else if (currentField is DateTimeOffset)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        currentField = ((DateTimeOffset)(currentField)).ToLocalTime();
                      }
                    }
                    currentField = string.Format("{0:HH:mm}", currentField);
                  }
                  else if (currentField is string)
                  {
                    // A string is left unchanged when details is not an ItemDetails, and also when
                    // it is neither in bracketed form nor from a DateTime or Date SQL column.
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      // For the bracketed form, MidZ starts at index 1 and takes IndexOf(",") - 1
                      // characters. For example, "(ab,cd)" has its comma at 3, so 2 characters
                      // give "ab".
                      if (currentField.ToString().StartsWith("(") && currentField.ToString().EndsWith(")") && currentField.ToString().Contains(","))
                      {
                        // Extract the value inside the brackets up to the first comma
                        string extractedValue = galrarix.Library.Strings.MidZ(currentField.ToString(), 1, (currentField.ToString().IndexOf(",") - 1));

                        // Check for and handle the '+HH' UTC offset
                        if (extractedValue.Contains("+"))
                        {
                          // A '+' in the extracted text is taken as an offset marker, and the
                          // parsed value is shifted to local time. Without a '+', the parsed value
                          // is formatted as it stands.
                          currentField = galrarix.Library.Data.ValDateTime(extractedValue);
                          DateTime utcDateTime = ((DateTime)(currentField));
                          currentField = utcDateTime.ToLocalTime();
                        }
                        else
                        {
                          currentField = galrarix.Library.Data.ValDateTime(extractedValue);
                        }

                        // Format the DateTime
                        currentField = string.Format("{0:HH:mm}", currentField);
                      }
                      else if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        // The cast assumes ValDateTime returns a DateTime. The result is then
                        // localised and formatted like the DateTime case.
                        currentField = galrarix.Library.Data.ValDateTime(currentField);
                        currentField = ((DateTime)(currentField)).ToLocalTime();
                        currentField = string.Format("{0:HH:mm}", currentField);
                      }
                    }
                  }
                  else if (currentField is TimeSpan)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        // The TimeSpan goes through its string form to get a DateTime, which is
                        // then localised. It is rebuilt as a TimeSpan of hours, minutes, seconds
                        // and milliseconds, so any day component is lost.
                        DateTime date = galrarix.Library.Data.ValDateTime(currentField.ToString());
                        DateTime tz = date.ToLocalTime();
                        currentField = new TimeSpan(0, tz.Hour, tz.Minute, tz.Second, tz.Millisecond);
                      }
                    }
                  }
                }
                break;
              // This mirrors the Time branch step for step; the only difference is the "HH:mm:ss"
              // format. A change to one branch usually needs the same change in the other.
              case Schema.Field.CalDataType.TimeSec: // 10
                if (currentField != null)
                {
                  if (currentField is DateTime)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        currentField = ((DateTime)(currentField)).ToLocalTime();
                      }
                    }
                    // For example, 13:05:42 stays "13:05:42" here, whereas the Time branch gives
                    // "13:05".
                    currentField = string.Format("{0:HH:mm:ss}", currentField);
                  }
                  else if (currentField is DateTimeOffset)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        currentField = ((DateTimeOffset)(currentField)).ToLocalTime();
                      }
                    }
                    currentField = string.Format("{0:HH:mm:ss}", currentField);
                  }
                  else if (currentField is string)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (currentField.ToString().StartsWith("(") && currentField.ToString().EndsWith(")") && currentField.ToString().Contains(","))
                      {
                        // Extract the value inside the brackets up to the first comma
                        string extractedValue = galrarix.Library.Strings.MidZ(currentField.ToString(), 1, (currentField.ToString().IndexOf(",") - 1));

                        // Check for and handle the '+HH' UTC offset
                        if (extractedValue.Contains("+"))
                        {
                          currentField = galrarix.Library.Data.ValDateTime(extractedValue);
                          DateTime utcDateTime = ((DateTime)(currentField));
                          currentField = utcDateTime.ToLocalTime();
                        }
                        else
                        {
                          currentField = galrarix.Library.Data.ValDateTime(extractedValue);
                        }

                        // Format the DateTime
                        currentField = string.Format("{0:HH:mm:ss}", currentField);
                      }
                      else if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        currentField = galrarix.Library.Data.ValDateTime(currentField);
                        currentField = ((DateTime)(currentField)).ToLocalTime();
                        currentField = string.Format("{0:HH:mm:ss}", currentField);
                      }
                    }
                  }
                  else if (currentField is TimeSpan)
                  {
                    if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                    {
                      if (((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.DateTime || ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.dataType == Schema.Field.SqlDataType.Date)
                      {
                        DateTime date = galrarix.Library.Data.ValDateTime(currentField.ToString());
                        DateTime tz = date.ToLocalTime();
                        currentField = new TimeSpan(0, tz.Hour, tz.Minute, tz.Second, tz.Millisecond);
                      }
                    }
                  }
                }
                break;
              // Period values are turned into slash-separated text built from fixed character
              // positions. The field's SQL length, which defaults to 7 when details is not an
              // ItemDetails, and the field comment choose the layout.
              case Schema.Field.CalDataType.Period: // 11
                if (currentField != null)
                {
                  int itemLength = 7;
                  string itemComment = "";

                  // this really should be cached as its a schema lookup per dataitem and row!
                  if ((itemQueryOutputItem.details is Command.Objects.ItemDetails))
                  {
                    itemLength = ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.sql.length;
                    itemComment = ((Command.Objects.ItemDetails)itemQueryOutputItem.details).field.comment;
                  }

                  // Zero or empty periods get a zeroed placeholder. For a length of 6 it is
                  // "0000/00", and for any other length it is "0000/000".
                  if (currentField.Equals("0") || currentField.ToString().Length == 0)
                  {
                    if (itemLength == 6)
                    {
                      currentField = "0000/00";
                    }
                    else
                    {
                      currentField = "0000/000";
                    }
                  }
                  else
                  {

                    if (currentField.ToString().Length == 6)
                    {
                      if (string.IsNullOrEmpty(itemQueryOutputItem.attributes.format))
                      {
                        // With no format, a six-character value is split 4+2 and the break leaves
                        // the type switch at once. For example, "123456" becomes "1234/56" and
                        // skips the rest of the period handling.
                        currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "/" + galrarix.Library.Strings.MidZ(currentField.ToString(), 4, 2);
                        break;
                      }
                      else
                      {
                        // With a format, a zero is inserted after the fourth character so the
                        // value reaches seven characters. For example, "123456" becomes "1234056",
                        // and the seven-character rules below then apply.
                        currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "0" + galrarix.Library.Strings.MidZ(currentField.ToString(), 4, 2);
                      }
                    }
                    else
                    {
                      // A numeric value is zero-padded to seven digits, so 12345 becomes
                      // "0012345". A string value is not IFormattable, so it passes through
                      // unchanged.
                      currentField = string.Format("{0:0000000}", currentField);
                    }

                    // The "prd" format is parsed on every row. The text between "prdF=" and the
                    // first "|" becomes the format. The two characters after "prdS=", with "|"
                    // removed, become yearStart. For example, "prdF=abc|prdS=4|" gives format
                    // "abc" and yearStart 4. The format slice assumes the string begins with
                    // "prdF=".
                    if ((itemQueryOutputItem.attributes.format != null) && itemQueryOutputItem.attributes.format.StartsWith("prd"))
                    {

                      // lazy instancation
                      if (_fPeriod == null)
                      {
                        // _fPeriod is created once and reused for later rows and items. Its
                        // culture is set only here, from the session culture code, or from the
                        // language code when that is empty. Format and yearStart are overwritten
                        // each time because they vary per item.
                        _fPeriod = new Command.OutputFormatPeriod();
                        _fPeriod.culture = queryMainDetails.userSession.cultureCode;

                        if (_fPeriod.culture.Length == 0)
                          _fPeriod.culture = queryMainDetails.userSession.language.code;

                      }

                      _fPeriod.format = galrarix.Library.Strings.MidZ(itemQueryOutputItem.attributes.format, "prdF=".Length, (itemQueryOutputItem.attributes.format.IndexOf(Convert.ToString("|")) - "prdF=".Length));
                      _fPeriod.yearStart = galrarix.Library.Data.ValInt(galrarix.Library.Strings.MidZ(itemQueryOutputItem.attributes.format, (itemQueryOutputItem.attributes.format.IndexOf("prdS=") + "prdS=".Length), 2).Replace("|", ""));
                      currentField = _fPeriod.GetText(galrarix.Library.Data.ValInt(currentField));
                    }
                    else if (itemLength == 6)
                    {
                      // For a length of 6, the result is the first four characters, "/", then two
                      // characters from index 4.
                      currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "/" + galrarix.Library.Strings.MidZ(currentField.ToString(), 4, 2);
                    }
                    else if (itemLength == 8)
                    {
                      // For a length of 8, index 4 is skipped. For example, "12345678" becomes
                      // "1234/678".
                      currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "/" + galrarix.Library.Strings.MidZ(currentField.ToString(), 5, 3);
                    }
                    else if (itemLength == 7 && itemComment.Length == 1) // MOMYYYY
                    {
                      // For a length of 7 with a one-character field comment, index 4 is skipped
                      // and two characters from index 5 are taken. For example, "1234567" becomes
                      // "1234/67".
                      currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "/" + galrarix.Library.Strings.MidZ(currentField.ToString(), 5, 2);
                    }
                    else
                    {
                      // In every other case, three characters from index 4 are taken. For example,
                      // "1234567" becomes "1234/567".
                      currentField = galrarix.Library.Strings.MidZ(currentField.ToString(), 0, 4) + "/" + galrarix.Library.Strings.MidZ(currentField.ToString(), 4, 3);
                    }
                  }
                }
                break;
              case Schema.Field.CalDataType.Binary: // 12
              case Schema.Field.CalDataType.BinaryPicture: // 13
              case Schema.Field.CalDataType.BinaryDocument: // 14
              case Schema.Field.CalDataType.BinarySound: // 15
              case Schema.Field.CalDataType.BinaryVideo: // 16
                if ((!(currentField == null)))
                {
                  // In writeback mode with the _Writeback hint, the raw bytes are kept so they can
                  // be written back unchanged.
                  if (writebackMode && queryItem.OptionsActive() && queryItem.options.hints.Contains("<UniqueCode>_Writeback</UniqueCode>"))
                  {
                    // write back keeps the raw value
                  }
                  else // data categories currently means binary objects
                  {
                    // Only the Service application, and only when not acting as a data provider,
                    // turns byte arrays into Base64 text. For example, {1,2,3} becomes "AQID".
                    // Everywhere else, binary cells keep their raw value.
                    if ((galrarix.App.ID == galrarix.App.AppID.Service) && _isDataProvider == false) // core suite construction
                    {
                      // Convert to String Field Switch
                      if (currentField is Byte[])
                      {
                        try
                        {
                          currentField = System.Convert.ToBase64String((byte[])currentField);
                        }
                        catch
                        {
                        }
                      }
                    }
                  }
                }
                break;
              default:
                // for undocumented and non-category types- currently means binary objects
                break;
            }

            // With charRtrim on, a non-null String cell is always stored as a string. A non-string
            // value is stored as its ToString() text, and trailing spaces are trimmed only when
            // the last character is a space. Without charRtrim, and for other types, the converted
            // value is stored as is.
            if (queryMainDetails.sqlStatement.conn.sqlAttributes.charRtrim)
            {
              if (itemQueryOutputItem.dataType == Schema.Field.CalDataType.String)
              {
                // After the earlier normalisation currentField is never DBNull here, so in
                // practice this stores a null cell.
                if ((currentField == null) || (currentField == System.DBNull.Value))
                {
                  rowItem.Add(currentField);
                }
                else
                {
                  string strValue;
                  if (currentField is string)
                  {
                    strValue = currentField as string;
                  }
                  else
                  {
                    strValue = currentField.ToString();
                  }
                  if (strValue.Length == 0)
                  {
                    rowItem.Add(strValue);// optimization
                  }
                  else if (strValue[strValue.Length - 1] == ' ')
                  {
                    rowItem.Add(strValue.TrimEnd()); // enhanced detection, for example Foxpro adds a trailing space.
                  }
                  else
                  {
                    rowItem.Add(strValue);
                  }
                }
              }
              else
              {
                rowItem.Add(currentField);
              }
            }
            else
            {
              rowItem.Add(currentField);
            }
            break;
        }
      }

      // Data Extensions Include: SubQuery, Options and Drilllinks

      // SubQuery
      Command.Objects.OutputListDetails subQdetails = (Command.Objects.OutputListDetails)queryItem.output.details;

      // evelExpressionFeedsSubQuery is a cached state on the shared output details. It is 0 before
      // analysis, 1 when analysed with no expression feeding a subquery filter, and 2 when at
      // least one does. Setting it to 1 straight away limits the analysis to the first row.
      if (subQdetails.subQueryPresent)
      {
        if (subQdetails.evalExpressionPresent)
        {
          try
          {
            if (subQdetails.evelExpressionFeedsSubQuery == 0)
            {
              subQdetails.evelExpressionFeedsSubQuery = 1;

              // Each expression item contributes two reference forms. For example, an item named
              // Total adds "{%Total}" and "{%Previous:Total}".
              System.Collections.ArrayList arrExpVarnames = new System.Collections.ArrayList();
              string expFeedssqlVars = "";
              string expSqls = "";
              foreach (Command.OutputItem itemOutputItem in queryItem.output.items)
              {
                if (itemOutputItem.function == Command.OutputFunction.Expression)
                {
                  arrExpVarnames.Add("{%" + itemOutputItem.name + "}");
                  arrExpVarnames.Add("{%Previous:" + itemOutputItem.name + "}");
                }
              }

              foreach (Command.OutputItem itemOutputItem in queryItem.output.items)
              {
                if (itemOutputItem.function == Command.OutputFunction.SubQuery)
                {
                  // expSqls is later split on '{' to get the fragments that reference subquery
                  // results. For example, a subquery named Lines adds "{%Lines.{%Lines}", which
                  // splits into "", "%Lines." and "%Lines}".
                  expSqls = expSqls + "{%" + itemOutputItem.name + ".{%" + itemOutputItem.name + "}";
                  string subQueryfilter = ((object)itemOutputItem.attributes.subQuery.queryItem.filter).ToString();

                  for (int ii = 0; ii <= arrExpVarnames.Count - 1; ii++)
                  {
                    // A subquery filter that contains an expression reference moves the state to 2
                    // and records that reference in expFeedssqlVars. A reference found in more
                    // than one filter is appended once per match.
                    if (subQueryfilter.Contains(arrExpVarnames[ii].ToString()))
                    {
                      subQdetails.evelExpressionFeedsSubQuery = 2;
                      expFeedssqlVars = expFeedssqlVars + arrExpVarnames[ii].ToString();
                    }
                  }
                }
              }

              if (subQdetails.evelExpressionFeedsSubQuery == 2)
              {
                // The exclude list is rebuilt from empty, first with every subquery referenced by
                // any expression in the {%name}, {%name., {%Previous:name} or {%Previous:name.
                // forms. Each subquery name is stored once as "{%name}".
                subQdetails.evelExpressionFeedsSubQueryExclude = "";

                // create a performance artificail group - we need completely atomica computational expression for parent (feeding child) sub queries
                foreach (Command.OutputItem itemOutputItemFeeding in queryItem.output.items)
                {
                  if (itemOutputItemFeeding.function == Command.OutputFunction.Expression)
                  {
                    foreach (Command.OutputItem itemOutputItemFed in queryItem.output.items)
                    {
                      if (itemOutputItemFed.function == Command.OutputFunction.SubQuery)
                      {
                        if (itemOutputItemFeeding.expression.buffer.Contains("{%" + itemOutputItemFed.name + "}")
                          || itemOutputItemFeeding.expression.buffer.Contains("{%" + itemOutputItemFed.name + ".")
                          || itemOutputItemFeeding.expression.buffer.Contains("{%Previous:" + itemOutputItemFed.name + "}")
                          || itemOutputItemFeeding.expression.buffer.Contains("{%Previous:" + itemOutputItemFed.name + ".")
                          )
                        {
                          if (!subQdetails.evelExpressionFeedsSubQueryExclude.Contains("{%" + itemOutputItemFed.name + "}"))
                          {
                            subQdetails.evelExpressionFeedsSubQueryExclude = subQdetails.evelExpressionFeedsSubQueryExclude + "{%" + itemOutputItemFed.name + "}";
                          }
                        }
                      }
                    }
                  }
                }

                foreach (Command.OutputItem itemOutputItem in queryItem.output.items)
                {
                  if (itemOutputItem.function == Command.OutputFunction.Expression)
                  {
                    bool blnAdd = false;
                    bool blnFeedsFed = false;

                    for (int ii2 = 0; ii2 <= arrExpVarnames.Count - 1; ii2++)
                    {
                      // blnFeedsFed becomes true when an expression references another expression
                      // variable but contains none of the subquery fragments. The fragment test
                      // does not depend on which variable matched.
                      if (itemOutputItem.expression.buffer.Contains(arrExpVarnames[ii2].ToString()))
                      {
                        bool blnOk = false;
                        string[] strParts = expSqls.Split('{');
                        for (int ii3 = 0; ii3 <= strParts.Length - 1; ii3++)
                        {
                          if (strParts[ii3].Length > 0)
                          {
                            if (itemOutputItem.expression.buffer.Contains("{" + strParts[ii3]))
                            {
                              blnOk = true;
                              break;
                            }
                          }
                        }
                        if (!blnOk)
                        {
                          blnFeedsFed = true;
                        }
                      }
                    }

                    // An expression that is not fed by another expression and is not itself
                    // referenced by a subquery filter is marked to be excluded.
                    if (!blnFeedsFed)
                    {
                      if (!expFeedssqlVars.Contains("{%" + itemOutputItem.name + "}"))
                      {
                        blnAdd = true;
                      }
                    }

                    if (!blnAdd)
                    {
                      // Expressions not yet marked are still excluded when they contain any of
                      // these phrases, which covers row skipping, formatting, previous-row
                      // references, messaging, file and row-manipulation functions.
                      if (itemOutputItem.expression.ContainsPhrase("rowskip") ||
                        itemOutputItem.expression.ContainsPhrase("systempropertyset") ||
                        itemOutputItem.expression.ContainsPhrase("systempropertydelete") ||
                        itemOutputItem.expression.ContainsPhrase("_format:") ||
                        itemOutputItem.expression.ContainsPhrase("annotations") ||
                        itemOutputItem.expression.ContainsPhrase("email(") ||
                        itemOutputItem.expression.ContainsPhrase("emailinternetsend(") ||
                        itemOutputItem.expression.ContainsPhrase("messagequeue") ||
                        itemOutputItem.expression.ContainsPhrase("mqtt") ||
                        itemOutputItem.expression.ContainsPhrase("msteamscreatemessage") ||
                        itemOutputItem.expression.ContainsPhrase("sqloverridesort") ||
                        itemOutputItem.expression.ContainsPhrase("eventlog") ||
                        itemOutputItem.expression.ContainsPhrase("financialdataspot") ||
                        itemOutputItem.expression.ContainsPhrase("urlcontentget") ||
                        itemOutputItem.expression.ContainsPhrase("logstatistics") ||
                        itemOutputItem.expression.ContainsPhrase("transposedata") ||
                        itemOutputItem.expression.ContainsPhrase("fileexists") ||
                        itemOutputItem.expression.ContainsPhrase("filesize") ||
                        itemOutputItem.expression.ContainsPhrase("filefoldercount") ||
                        itemOutputItem.expression.ContainsPhrase("filelastaccesstime") ||
                        itemOutputItem.expression.ContainsPhrase("filelastwritetime") ||
                        itemOutputItem.expression.ContainsPhrase("filecreationtime") ||
                        itemOutputItem.expression.ContainsPhrase("filefolderlist") ||
                        itemOutputItem.expression.ContainsPhrase("filepdfpropertiesget") ||
                        itemOutputItem.expression.ContainsPhrase("filezipcommentsget") ||
                        itemOutputItem.expression.ContainsPhrase("rowheader") ||
                        itemOutputItem.expression.ContainsPhrase("rowadd") ||
                        itemOutputItem.expression.ContainsPhrase("tablecsvget") ||
                        itemOutputItem.expression.ContainsPhrase("%previous:")
                        )
                      {
                        blnAdd = true;
                      }
                    }

                    if (blnAdd)
                    {
                      // An expression referenced by a subquery filter is never added, so it stays
                      // in the pre-subquery pass. The Contains check keeps names from being
                      // duplicated.
                      if (!expFeedssqlVars.Contains("{%" + itemOutputItem.name + "}") && !subQdetails.evelExpressionFeedsSubQueryExclude.Contains("{%" + itemOutputItem.name + "}"))
                      {
                        subQdetails.evelExpressionFeedsSubQueryExclude = subQdetails.evelExpressionFeedsSubQueryExclude + "{%" + itemOutputItem.name + "}";
                      }
                    }
                  }
                }
              }
            }

            if (subQdetails.evelExpressionFeedsSubQuery == 2)
            {
              // With state 2, an early expression pass (last argument true) runs before the
              // subqueries, so the values that feed their filters are already in the cells when
              // _ReadRowsSubQuery reads them.
              _ReadRowsExpression(queryItem, queryMainDetails, rowItem, false, true);
            }
          }
          catch
          {
            // Any exception, including one from the early expression pass, is swallowed and the
            // subqueries still run. A state still at 0 becomes 1, so the analysis is not retried,
            // and any other value is kept.
            if (subQdetails.evelExpressionFeedsSubQuery == 0)
            {
              subQdetails.evelExpressionFeedsSubQuery = 1;
            }
          }
        }

        _ReadRowsSubQuery(queryItem, queryMainDetails, rowItem);
      }

      if (subQdetails.evalExpressionPresent)
      {
        // The full expression pass runs after the subqueries so that expressions can use subquery
        // results. Moving it earlier would leave those cells at their placeholder zero.
        _ReadRowsExpression(queryItem, queryMainDetails, rowItem, false, false);
      }

      if (subQdetails.drillLinkPresent)
      {
        // Drill links are filled last among the extensions, after expression and subquery values
        // exist.
        _ReadRowsDrillLink(queryItem, queryMainDetails, rowItem);
      }

      // Options
      if (queryMainDetails.optionsActive || (_reportRows != null && _reportRows.active))
      {
        // Options are skipped only when an expression sort and sort grouping are both present. If
        // either one is absent, options run.
        if (!_hasExpressionSort || !_hasSortGroupingPresent)
        {
          _ReadRowsOptions(queryItem, queryMainDetails, rowList, rowItem);
        }
      }

      // row skip except for totals - keeps only the total rows of the requested level
      if (_evalSharedObjects._rowSkipExceptForTotals > 0)
      {
        // Modes 1 to 4 name the cat prefixes to keep: 1 keeps "{S:" and "{T:", 2 keeps "{S:", 3
        // keeps "{S2:" to "{S4:", and 4 keeps "{S3:" and "{S4:". Every other row, and any mode
        // above 4, is marked skipped. For example, in mode 2 a "{T:" row is skipped. rowItem.cat
        // must not be null.
        if (_evalSharedObjects._rowSkipExceptForTotals == 1 && (rowItem.cat.StartsWith("{S:") || rowItem.cat.StartsWith("{T:"))) // skip all unless totals level category, NOTE: TotalsLevel=3 
        {
        }
        else if (_evalSharedObjects._rowSkipExceptForTotals == 2 && rowItem.cat.StartsWith("{S:")) // skip all unless subtotals only, NOTE: will also skip overall totals
        {
        }
        else if (_evalSharedObjects._rowSkipExceptForTotals == 3 && (rowItem.cat.StartsWith("{S2:") || rowItem.cat.StartsWith("{S3:") || rowItem.cat.StartsWith("{S4:"))) // skip all unless subtotals only, NOTE: will also skip overall totals
        {
        }
        else if (_evalSharedObjects._rowSkipExceptForTotals == 4 && (rowItem.cat.StartsWith("{S3:") || rowItem.cat.StartsWith("{S4:"))) // skip all unless subtotals only, NOTE: will also skip overall totals
        {
        }
        else
        {
          _evalSharedObjects._rowSkip = true;// not to be confused /viewed as -> reset
        }
      }

      // new reporting rows logic cell
      if (_reportRows != null && _reportRows.active && _reportRows.logicCell.Contains("AFMT_"))
      {
        string amountFormat = "";
        Int32 numberIndexAdjusted = 0;

        string stoperation;

        // FindBlock extracts the text between "AFMT_" and the following "_" into amountFormat.
        // logicCell is passed by reference, so FindBlock may change it. The extracted text is hex
        // and is decoded before use.
        if (galrarix.Library.Strings.FindBlock("AFMT_", "_", ref _reportRows.logicCell, out stoperation, out amountFormat))
        {
          amountFormat = galrarix.Library.Data.HexToString(amountFormat);

          if (amountFormat.Length > 0)
          {
            // Cells before amountIndexStart are never formatted. Hidden columns are skipped, but
            // only when ix is within the column list.
            for (int ix = _reportRows.amountIndexStart; ix < rowItem.cell.Count; ix++)
            {
              if (ix < queryMainDetails.dataResults.column.items.Count && queryMainDetails.dataResults.column.items[ix].hidden == true) { continue; };

              numberIndexAdjusted = 0;

              // The adjusted index places the cell among the visible report columns, and it is
              // this index, not ix, that appears in the coordinates.
              numberIndexAdjusted = galrarix.Query.Library.Output.GetHiddenAdjustedIndexReportingRows(queryItem.output, ix);

              try
              {
                string cellText = "";
                bool alignRight = false;

                // Null, string and DateTime cells are emitted as text, with null giving empty
                // text. Every other value is formatted as a decimal with amountFormat under the
                // current culture. For example, "#,##0.00" turns 1234.5 into "1,234.50", and the
                // cell is then aligned right.
                if (rowItem.cell[ix].value == null || rowItem.cell[ix].value is string || rowItem.cell[ix].value is System.DateTime)
                {
                  if (rowItem.cell[ix].value != null)
                  {
                    cellText = galrarix.Library.Strings.FormatObject(rowItem.cell[ix].value);
                  }
                }
                else
                {
                  alignRight = true;
                  cellText = galrarix.Library.Data.ValDecimal(rowItem.cell[ix].value).ToString(amountFormat);
                }

                // The directive has the form "coltext[n,n]=text". For example, adjusted index 3
                // gives "coltext[3,3]=1,234.50".
                string cellreset = "coltext[" + numberIndexAdjusted.ToString() + "," + (numberIndexAdjusted).ToString() + "]=" + cellText;

                try
                {
                  // Alignment is added only for active attributes that have a format. An "halign"
                  // in that format wins over the right alignment used for numbers. An exception
                  // here, such as ix beyond the item list, leaves a text-only directive.
                  if (queryItem.output.items[ix].attributes.Active() && queryItem.output.items[ix].attributes.format != null)
                  {
                    if (queryItem.output.items[ix].attributes.format.Contains("halign"))
                    {
                      cellreset = cellreset + "|colalign[" + numberIndexAdjusted.ToString() + "," + (numberIndexAdjusted).ToString() + "]=" + queryItem.output.items[ix].attributes.GetFormatColumnHeaderAlign();
                    }
                    else if (alignRight == true)
                    {
                      cellreset = cellreset + "|colalign[" + numberIndexAdjusted.ToString() + "," + (numberIndexAdjusted).ToString() + "]=right";
                    }
                  }
                }
                catch
                { }

                // An empty cat starts a new "_format:" string. Otherwise the directive is appended
                // with "|" unless cat already holds a clear or coltext entry for the same
                // coordinates, in which case the existing entry is kept.
                if (rowItem.cat.Length == 0)
                {
                  rowItem.cat = "_format:" + cellreset;
                }
                else
                {
                  string cordinates = "[" + numberIndexAdjusted.ToString() + "," + (numberIndexAdjusted).ToString() + "]";

                  if (rowItem.cat.Contains("clear" + cordinates) == false && rowItem.cat.Contains("coltext" + cordinates) == false)
                  {
                    // No "_format:" prefix is added on this path, so the directive follows
                    // whatever content cat already has. Exceptions on a single cell are swallowed
                    // so the remaining cells are still formatted.
                    rowItem.cat = rowItem.cat + "|" + cellreset;
                  }
                }
              }
              catch
              { }
            }
          }
        }
      }
    }
  }
}
