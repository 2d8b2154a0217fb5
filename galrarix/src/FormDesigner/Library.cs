/*
 * Turns form-designer forms into data-model tables and stores them in the form tables. Commit
 * writes a form's header, its fields and its expanded array fields, can restore or re-key
 * submission data, and then calls DatamodelTableSync to rebuild the matching model table with
 * columns, joins, a schedule table and generated submit and delete SQL. Captions, value lists and
 * similar text pass through ResolveReferences, which substitutes table, field, global-setting and
 * record tags, and through ValueListConvert, which turns line, pipe or comma lists into XML items
 * with SQL where clauses. A static, time-windowed check (DatamodelSyncCheck) compares a shared
 * last-modified setting with the value it last saw and re-syncs every form when the two differ;
 * Delete and Commit bump that setting. The SQL builders emit SQL Server or PostgreSQL dialect
 * depending on the connection or product flag, and the CRUD methods open a primary connection and
 * close it in a finally block.
 */
using System;
using System.Data;
using galrarix.Library;
using galrarix.Schema.Field;
using galrarix.Schema.Table;
using galrarix.Types;
using Newtonsoft.Json;

namespace galrarix.FormDesigner
{
  public static class Library
  {
    #region System Sync Functions
    /// <summary>
    /// Reads the shared last-modified setting for form designer changes. When the setting is unset
    /// it returns a fixed early default, so DatamodelSyncCheck always gets a stable value to
    /// compare with the one it saw last.
    /// </summary>
    public static DateTime SystemLastModifiedGet(Core core)
    {
     
      return core.server.settings.Find("System.Settings.LastModified.FormDesigner", new DateTime(1901, 01, 01));

    }
    /// <summary>
    /// Records a new modification time for the sync checks of every process. The local window is
    /// moved forward first, so this process skips its own check for another _syncWindowsSeconds.
    /// _syncLastModifiedUtc is left unchanged, so the first check after the window sees a changed
    /// setting and re-syncs.
    /// </summary>
    public static void SystemLastModifiedSet(Core core)
    {
      _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds);
      core.server.settings.Update("System.Settings.LastModified.FormDesigner", DateTime.UtcNow);
    }

    /// <summary>
    /// Builds the pipe-separated 'output:code=description' string that is stored as a field's
    /// SqlConvertValue. The list comes from the field's data type when that gives one. Otherwise it
    /// comes from the lookup value list, but only for String, Text, Code, Integer or Color based
    /// types. The text is resolved, normalised to XML by ValueListConvert and reloaded with a
    /// ValueList.List. If the load fails, the method returns an empty string.
    /// </summary>
    public static string ValueListConvertSql(Core core, FormItem formItem, FieldItem field)
    {
      string vl = field.DataTypeToValueList();
      if (field.lookup.valueList.Length == 0 && vl.Length == 0) return "";
      if (vl.Length == 0 && field.lookup.valueList.Length > 0)
      {
        if (!field.dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase)
          && !field.dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase)
          && !field.dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase)
          && !field.dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase)
          && !field.dataType.StartsWith("Color", StringComparison.OrdinalIgnoreCase)
          ) return "";
        vl = field.lookup.valueList;
      }
      // For Integer-based types, ValueListConvert numbers items by position when no explicit value
      // is given. addALL is off here, so no '<ALL>' entry reaches the stored conversion string.
      string vli = ValueListConvert(ResolveReferences(vl, core, formItem, field).Trim(), field.dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase), false);

      Schema.Field.ValueList.List l = new Schema.Field.ValueList.List();
      galrarix.Library.Resolver r = new galrarix.Library.Resolver();
      r._productItem = core.product.GetSystem();

      // The load message em is discarded; any load failure just yields an empty conversion string.
      if (!l.Load(vli, r, false, out string em))
      {
        return "";
      }
      string t = "";
      for (int i = 0; i < l.items.Count; i++)
      {
        Schema.Field.ValueList.Item ti = l.items[i];
        // An item without an output value uses its code, so every segment has three parts.
        // Example: code 'Y', no output value and description 'Yes' give 'Y:Y=Yes'. A second item
        // follows after a '|'.
        if (ti.outputValue == null || ti.outputValue.Length == 0) ti.outputValue = ti.code;

        if (t.Length > 0) t += "|";
        t += ti.outputValue + ":" + ti.code + "=" + ti.description;

      }


      return t;
    }

    /// <summary>
    /// Parses a free-text value list into the &lt;item&gt; XML used as a filter validation buffer.
    /// Each non-empty line is 'code', 'code=description' or 'code:value=description'. A buffer
    /// without line breaks is split on pipes, or, if it has none, on commas. Each item gets a where
    /// clause against '{_Field.SQL.Name}', quoted for text and unquoted for integer lists. The
    /// result is an empty string when no line survives, even with addALL set.
    /// </summary>
    public static string ValueListConvert(string buffer, bool baseTypeIsInteger, bool addALL)
    {
      // A null or whitespace-only input counts as empty and produces no XML.
      if (buffer == null || Strings.GroomWhiteSpace(buffer).Length == 0) return "";
      // Tabs become spaces, every line-ending style becomes \n, and doubled blank lines and
      // doubled spaces are collapsed, so the splits and trims below see uniform separators. Longer
      // runs of newlines can still leave empty lines after the two passes; the loop skips those.
      buffer = buffer.Replace("\t", " ").Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n\n", "\n").Replace("\n\n", "\n").Replace("  ", " ");
      // Pipes count as separators only when there is no newline, so a multi-line list may keep
      // pipes inside item text.
      if (buffer.Contains("|") && !buffer.Contains("\n"))
      {
        buffer = buffer.Replace("|", "\n");
      }
      // Commas also split only single-line input. In a multi-line list a comma stays inside the
      // value and later becomes an IN filter. Example: 'A,B,C' becomes three items, while a line
      // 'X:1,2=Low' in a multi-line list keeps '1,2' as its value.
      if (buffer.Contains(",") && !buffer.Contains("\n"))
      {
        buffer = buffer.Replace(",", "\n");
      }
      string[] lines = buffer.Split('\n');
      System.Text.StringBuilder sb = new System.Text.StringBuilder(2000);
      // The '<ALL>' item comes first, has a dictionary description and no where clause, and is not
      // counted in ix.
      if (addALL)
      {
        sb.AppendLine("<item>");
        sb.AppendLine("  <code><ALL></code>");
        sb.AppendLine("  <description>{_Dictionary.Code.FilterValuesAll}</description>");
        sb.AppendLine("</item>");
      }

      // ix counts only non-empty lines. It starts at -1 so the first real item gets index 0, and
      // that index is also the default value for integer lists.
      int ix = -1;
      foreach (string itemRow in lines)
      {
        string line = itemRow.Trim();
        if (line.Length == 0) continue;
        ix++;
        string code = "";
        string value = "";
        string description = "";
        // The code is the text before the first '='; a line without '=' is all code.
        if (line.Contains("="))
        {
          code = Strings.MidZ(line, 0, line.IndexOf("="));
        }
        else
        {
          code = line.Trim();
        }
        // A ':' splits the code part into code and value. Example: 'Y:1=Yes' gives code 'Y', value
        // '1' and description 'Yes'. The code is cut again from the whole line, which gives the
        // same text because a colon inside the code part lies before any '='.
        if (code.Contains(":"))
        {
          value = Strings.MidZ(code, code.IndexOf(":") + 1, code.Length).Trim();
          code = Strings.MidZ(line, 0, line.IndexOf(":")).Trim();
        }
        // Without an explicit value, integer lists use the item's position and other lists reuse
        // the code. Example: the integer list 'Low|High' gets values 0 and 1, while the same text
        // as a string list gets 'Low' and 'High'.
        if (value.Length == 0)
        {
          if (baseTypeIsInteger)
          {
            value = ix.ToString();
          }
          else
          {
            value = code;
          }
        }

        if (line.Contains("="))
        {
          description = Strings.MidZ(line, line.IndexOf("=") + 1, line.Length).Trim();
        }
        // A missing description falls back to the code, so every item shows some text.
        if (description.Length == 0)
        {
          description = code;
        }

        sb.AppendLine("<item>");
        sb.AppendLine("  <code>" + code + "</code>");
        sb.AppendLine("  <description>" + description + "</description>");
        // A value holding commas becomes an IN filter instead of an equality. For integers the
        // spaces are removed. For text, single quotes and spaces are stripped and each element is
        // quoted, so '1, 2' gives IN ('1','2'). The value is then cleared, which leaves out the
        // <value> element for that item.
        if (value.Contains(","))
        {
          if (baseTypeIsInteger)
          {
            sb.AppendLine("  <where>{_Field.SQL.Name} IN (" + value.Replace(" ", "") + ")</where>");
          }
          else
          {
            string toList = "'" + value.Replace("'", "").Replace(" ", "") + "'";
            toList = toList.Replace(",", "','");
            sb.AppendLine("  <where>{_Field.SQL.Name} IN (" + toList + ")</where>");
          }
          value = "";
        }
        else if (baseTypeIsInteger)
        {
          // Integer values go into the where clause unquoted, and text values are wrapped in
          // single quotes below.
          sb.AppendLine("  <where>{_Field.SQL.Name} =" + value + "</where>");
        }
        else
        {
          sb.AppendLine("  <where>{_Field.SQL.Name} ='" + value + "'</where>");
        }
        if (value.Length > 0) sb.AppendLine("  <value>" + value + "</value>");
        sb.AppendLine("</item>");



      }
      // Any real item makes the XML usable. A list with only blank lines returns empty rather than
      // a lone '<ALL>' item.
      if (ix >= 0) return sb.ToString();
      return "";
    }
    /// <summary>
    /// Decides whether to re-sync every form's model table. Under _datamodelSyncCheckLock, a caller
    /// returns at once while another check is flagged active. With forceSync it records the current
    /// setting, moves the next window two window lengths ahead and syncs. Otherwise it returns
    /// while the window is still open. Once the window has closed, it compares the shared
    /// last-modified setting with _syncLastModifiedUtc: an equal value only opens a new window, and
    /// a changed value is remembered and triggers DatamodelSync. With the default 30 seconds, a
    /// forced sync keeps unforced checks away for 60 seconds.
    /// </summary>
    public static void DatamodelSyncCheck(Core core, bool forceSync)
    {
      try
      {
        lock (_datamodelSyncCheckLock)
        {
          if (_syncCheckActive) return;
          _syncCheckActive = true;

          if (forceSync)
          {
            _datamodelSyncCheckLock = DateTime.Now;
            _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds * 2);
            _syncLastModifiedUtc = SystemLastModifiedGet(core);
          }
          else
          {
            if (_syncNextWindowCheckIs >= DateTime.UtcNow) return;
            DateTime dLastMod = SystemLastModifiedGet(core);
            if (dLastMod.Equals(_syncLastModifiedUtc))
            {
              _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds);
              return;
            }
            _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds);
            _syncLastModifiedUtc = dLastMod;
          }

          DatamodelSync(core, out string m);
        }
      }
      catch (Exception ex)
      {
        // A failure backs off for ten windows (300 seconds by default), so a failing setting store
        // or database is not retried on every call.
        _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds * 10);
        Debug.Log.Error("DatamodelSyncCheck", ex.Message);
      }
      finally
      {
        // The active flag is cleared on every exit path, including the early returns inside the
        // lock.
        _syncCheckActive = false;
      }
    }

    /// <summary>
    /// The initial values lie one second in the past, so the first unforced check passes the window
    /// test at once. Unless the setting happens to match exactly, that first check triggers a sync.
    /// </summary>
    private static DateTime _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(-1);
    private static DateTime _syncLastModifiedUtc = DateTime.UtcNow.AddSeconds(-1);
    /// <summary>
    /// Base window length in seconds. The sync methods use multiples of it (2x, 5x, 10x) as
    /// back-off periods.
    /// </summary>
    private static int _syncWindowsSeconds = 30;
    /// <summary>
    /// Set while a check runs, so overlapping callers return instead of starting a second sync.
    /// </summary>
    private static bool _syncCheckActive = false;
    /// <summary>
    /// Boxed DateTime values serve as the lock objects for the check and for the sync itself.
    /// </summary>
    private static object _datamodelSyncCheckLock = DateTime.Now;
    private static object _datamodelSyncLock = DateTime.Now;

    /// <summary>
    /// Rebuilds the model table of every stored form. It loads all forms with their array fields
    /// but without stats or data, sorts them, and calls DatamodelTableSync for each one while
    /// holding _datamodelSyncLock. An empty list counts as success. When the loop finishes the
    /// method returns true, and errorMessage holds whatever the last DatamodelTableSync call left
    /// in it.
    /// </summary>
    public static bool DatamodelSync(Core core, out string errorMessage)
    {
      errorMessage = "";
      List list;
      try
      {
        lock (_datamodelSyncLock)
        {
          _datamodelSyncLock = DateTime.Now;
          if (!ListGet(core, "", true, false, false, out list, out errorMessage))
          {
            // If the form list cannot be read, the next check is pushed two windows ahead.
            _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds * 2);
            return false;
          }
          if (list == null || list.items.Count == 0)
          {
            return true;
          }
          // Sorting uses FormItem's own comparison, so tables are rebuilt in a repeatable order.
          list.items.Sort();
          for (int i = 0; i < list.items.Count; i++)
          {
            FormItem formItem = list.items[i];
            // The window is extended before each form, so periodic checks do not start another
            // sync while a long run is still going.
            _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds);

            DatamodelTableSync(core, formItem, out errorMessage);
          }
        }
        return true;
      }
      catch (Exception ex)
      {
        // An unexpected failure backs off five windows, is logged and ends in a false return.
        _syncNextWindowCheckIs = DateTime.UtcNow.AddSeconds(_syncWindowsSeconds * 5);
        errorMessage = "DatamodelSync:" + ex.Message;
        Debug.Log.Error("DatamodelSync", errorMessage);
      }
      return false;

    }
    /// <summary>
    /// Used to resolve any designer tags that are added to this function for value replacements.
    /// </summary>
    /// <param name="buf"></param>
    /// <param name="tag"></param>
    /// <param name="value"></param>
    public static void ResolveReferenceReplace(ref String buf, String tag, String value)
    {
      if (buf == null || buf.Length == 0) return;
      if (buf.Contains(tag) == false) return;
      // A null value erases every occurrence of the tag. A buffer that is empty or lacks the tag
      // is returned untouched before this point.
      if (value == null) value = "";
      if (value.Contains(tag)) return;//we are not going to let a reference resolve into a reference because it will cause recursion.
      buf = buf.Replace(tag, value);
    }
    /// <summary>
    /// Expands one date tag and its suffixed variants. The tag comes without its closing brace (for
    /// example '{*Form.Table.LastModified'), and each variant, such as tag + '}', tag + '.Year}' or
    /// tag + '.Time}', is replaced with value formatted by the format string next to it. The tag
    /// check at the start skips all work for buffers that never mention the tag.
    /// </summary>
    public static void ResolveReferenceReplaceDate(ref String buf, String tag, System.DateTime value)
    {
      if (buf == null || buf.Length == 0) return;
      if (buf.Contains(tag) == false) return;
      buf = buf.Replace(tag + "}", value.ToString());
      buf = buf.Replace(tag + ".Stamp}", value.ToString("yyyy-mm-dd hh:MM:ss"));
      buf = buf.Replace(tag + ".Year}", value.ToString("yyyy"));
      buf = buf.Replace(tag + ".Month}", value.ToString("m"));
      buf = buf.Replace(tag + ".MonthPad}", value.ToString("mm"));
      buf = buf.Replace(tag + ".MonthName}", value.ToString("MMM"));
      buf = buf.Replace(tag + ".MonthName2}", value.ToString("MMMM"));
      buf = buf.Replace(tag + ".Day}", value.ToString("d"));
      buf = buf.Replace(tag + ".DayPad}", value.ToString("dd"));
      // Second presence check: if the plain and date-part replacements used up every occurrence of
      // the tag, the weekday and time replacements are skipped.
      if (buf.Contains(tag) == false) return;
      buf = buf.Replace(tag + ".Weekday}", value.DayOfWeek.ToString());
      buf = buf.Replace(tag + ".WeekdayName}", value.ToString("ddd"));
      buf = buf.Replace(tag + ".WeekdayName2}", value.ToString("dddd"));
      buf = buf.Replace(tag + ".Time}", value.ToString("hh:MM"));
      buf = buf.Replace(tag + ".TimeSec}", value.ToString("hh:MM:ss"));
      buf = buf.Replace(tag + ".Hour}", value.ToString("hh"));
      buf = buf.Replace(tag + ".Minutes}", value.ToString("MM"));
      buf = buf.Replace(tag + ".Seconds}", value.ToString("ss"));
    }
    /// <summary>
    /// Runs the resolvers in a fixed order and runs earlier ones again on their output: first table
    /// and field tags, then global settings followed by another table/field pass, then record
    /// lookups followed by further table/field and settings passes. This lets a setting value or a
    /// looked-up record value contain tags of the earlier kinds. Settings and record tags that
    /// cannot be resolved become '!!'-prefixed markers rather than staying as tags.
    /// </summary>
    public static string ResolveReferences(string buf, Core core, FormItem formItem, FieldItem field)
    {
      //resolves substitution references of this format.  For standard key. substituion in buf is available immediate.  Extended substituion examples are available after another pass of query.
      // {*Form.Table.ID}
      // {*Form.Table.Group}
      // {*Form.Table.Category}
      // {*Form.Table.Title}
      // {*Form.Table.Description}
      // {*Form.Table.Comments}
      // {*Form.Table.Author}
      // {*Form.Table.Version}
      // {*Form.Table.ExpiresOn}
      // {*Form.Table.StartsOn}
      // {*Form.Table.LastModified}
      // {*Form.Table.CreatedDate}
      //
      // {*Form.Field.Code}
      // {*Form.Field.Caption}
      // {*Form.Field.Description}
      // {*Form.Field.Comments}
      // {*Form.Field.DataType}
      // {*Form.Field.Length}
      // {*Form.Field.Mandatory}
      // {*Form.Field.TabCaption}
      // {*Form.Field.FrameCaption}
      // {*Form.Field.Array.List}
      // {*Form.Field.Array.Code}
      // {*Form.Field.Array.Description}
      // {*Form.Field.Lookup.ValueList}
      // {*System.Prop.settingName}  - this is a global setting that can be changed with out rebuild impact.
      // {_SysProp:settingName}  - this is a global setting that can be changed with out rebuild impact extended.
      // {*Form.Record.group:form_code:value}   there needs to be a unique code field or an error is written into the result
      // {*Form.Record.group:form.field_code:value} 

      if (buf == null) return "";
      // '<blank>' markers are removed before anything else, so an intentionally empty value
      // resolves to an empty string.
      if (buf.Contains("<blank>")) buf = buf.Replace("<blank>", "");
      // A buffer without '{' holds no tags and skips every resolver.
      if (buf.Length == 0 || !buf.Contains("{")) return buf;
      // An exception from any resolver is swallowed, and the buffer is returned as far as it got
      // resolved.
      try
      {
        if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
        {
          buf = ResolveReferencesGeneral(buf, core, formItem, field);
        }
        if (buf.Contains("{*System.Prop.") || buf.Contains("{_SysProp:"))
        {
          buf = ResolveReferencesSysProp(buf, core);
          if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
          {
            buf = ResolveReferencesGeneral(buf, core, formItem, field);
          }
        }
        if (buf.Contains("{*Form.Record."))
        {
          buf = ResolveReferencesFormRecord(buf, core, formItem, field);
          if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
          {
            buf = ResolveReferencesGeneral(buf, core, formItem, field);
          }
          if (buf.Contains("{*System.Prop.") || buf.Contains("{_SysProp:"))
          {
            buf = ResolveReferencesSysProp(buf, core);
            if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
            {
              buf = ResolveReferencesGeneral(buf, core, formItem, field);
            }
          }
        }
      }
      catch
      {
      }
      return buf;
    }
    /// <summary>
    /// Replaces '{*System.Prop.name}' and '{_SysProp:name}' tags with global setting values looked
    /// up by name, each form in its own loop of at most 100 tags. A missing setting becomes
    /// '!!System.Prop:name!!' or '!!SysProp:name!!'. Because the marker drops the opening prefix,
    /// FindBlock cannot find it again and the loop moves on. Found values are formatted as text
    /// with trailing whitespace trimmed.
    /// </summary>
    public static string ResolveReferencesSysProp(string buf, Core core)
    {
      if (buf == null) return "";
      int guard;
      if (buf.Contains("{*System.Prop."))
      {
        string match;
        string findMatch;
        object value;

        // The guard caps the work at 100 tags. It also ends the loop if a setting value brings
        // back a tag of the same form.
        for (guard = 0; guard < 100; guard++)
        {
          if (!Strings.FindBlock("{*System.Prop.", "}", ref buf, out findMatch, out match)) break;

          match = Strings.GroomWhiteSpace(match);
          // '!!!' is the not-found default, and the returned object is compared with it below.
          value = core.server.settings.GlobalValueFind(match, "!!!");
          if (value.Equals("!!!"))
          {
            buf = buf.Replace(findMatch, "!!System.Prop:" + match + "!!");
          }
          else
          {
            //ok got the referenced setting so replace it
            buf = buf.Replace(findMatch, Strings.FormatObject(value).TrimEnd());
          }
        }
      }

      if (buf.Contains("{_SysProp:"))
      {
        string match;
        string findMatch;
        object value;

        for (guard = 0; guard < 100; guard++)
        {
          if (!Strings.FindBlock("{_SysProp:", "}", ref buf, out findMatch, out match)) break;

          match = Strings.GroomWhiteSpace(match);
          value = core.server.settings.GlobalValueFind(match, "!!!");
          if (value.Equals("!!!"))
          {
            buf = buf.Replace(findMatch, "!!SysProp:" + match + "!!");
          }
          else
          {
            //ok got the referenced setting so replace it
            buf = buf.Replace(findMatch, Strings.FormatObject(value).TrimEnd());
          }
        }
      }
      return buf;
      
    }
    /// <summary>
    /// Substitutes '{*Form.Table.x}' tags from formItem and '{*Form.Field.x}' tags from field,
    /// scanning each group only when its prefix appears. Date tags go through
    /// ResolveReferenceReplaceDate, and the length and the boolean flags become lower-case text. A
    /// null field is replaced by a new FieldItem, so field tags then resolve to that object's
    /// default values.
    /// </summary>
    public static string ResolveReferencesGeneral(string buf, Core core, FormItem formItem, FieldItem field)
    {
      //resolves substitution references of this format.  For standard key. substituion in buf is available immediate.  Extended substituion examples are available after another pass of query.
      // {*Form.Table.ID}
      // {*Form.Table.Group}
      // {*Form.Table.Category}
      // {*Form.Table.Title}
      // {*Form.Table.Description}
      // {*Form.Table.Comments}
      // {*Form.Table.Author}
      // {*Form.Table.Version}
      // {*Form.Table.ExpiresOn}
      // {*Form.Table.StartsOn}
      // {*Form.Table.LastModified}
      // {*Form.Table.CreatedDate}
      //
      // {*Form.Field.Code}
      // {*Form.Field.Caption}
      // {*Form.Field.Description}
      // {*Form.Field.Comments}
      // {*Form.Field.DataType}
      // {*Form.Field.Length}
      // {*Form.Field.Mandatory}
      // {*Form.Field.TabCaption}
      // {*Form.Field.FrameCaption}
      // {*Form.Field.Array.List}
      // {*Form.Field.Array.Code}
      // {*Form.Field.Array.Description}
      // {*Form.Field.Lookup.ValueList}

      if (buf == null) return "";
      if (buf.Contains("<blank>")) buf = buf.Replace("<blank>", "");
      if (buf.Length == 0 || !buf.Contains("{")) return buf;
      if (buf.Contains("{*Form.Table."))
      {
        ResolveReferenceReplace(ref buf, "{*Form.Table.RowID}", formItem.row_ID.ToString());
        ResolveReferenceReplace(ref buf, "{*Form.Table.ID}", formItem.id);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Code}", formItem.code);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Group}", formItem.group);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Category}", formItem.category);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Title}", formItem.title);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Description}", formItem.description);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Comments}", formItem.comments);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Author}", formItem.author);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Reference1}", formItem.reference1);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Reference2}", formItem.reference2);
        ResolveReferenceReplace(ref buf, "{*Form.Table.Version}", formItem.version.ToString());
        // Date tags are passed without their closing brace, so the date helper can add its variant
        // suffixes.
        ResolveReferenceReplaceDate(ref buf, "{*Form.Table.LastModified", formItem.version.lastModified);
        ResolveReferenceReplaceDate(ref buf, "{*Form.Table.CreatedDate", formItem.security.createdDate);
        ResolveReferenceReplace(ref buf, "{*Form.Table.History}", formItem.history);
        ResolveReferenceReplace(ref buf, "{*Form.Table.UrlRedirect}", formItem.attr.urlRedirect);
        ResolveReferenceReplace(ref buf, "{*Form.Table.UrlLink}", formItem.attr.urlLink);
        ResolveReferenceReplace(ref buf, "{*Form.Table.UrlLinkCaption}", formItem.attr.urlLinkCaption);
        ResolveReferenceReplaceDate(ref buf, "{*Form.Table.ExpiresOn", formItem.schedule.expiresOn);
        ResolveReferenceReplaceDate(ref buf, "{*Form.Table.StartsOn", formItem.schedule.startsOn);

      }
      if (buf.Contains("{*Form.Field."))
      {
        if (field == null) field = new FieldItem();

        ResolveReferenceReplace(ref buf, "{*Form.Field.RowID}", field.row_ID.ToString());
        ResolveReferenceReplace(ref buf, "{*Form.Field.ID}", field.id);
        ResolveReferenceReplace(ref buf, "{*Form.Field.ParendID}", field.parentId);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Code}", field.code);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Collection}", field.collection);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Caption}", field.caption);
        // The WritebackCaption tag resolves to the field description, the same value as the
        // Description tag.
        ResolveReferenceReplace(ref buf, "{*Form.Field.WritebackCaption}", field.description);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Description}", field.description);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Header}", field.header);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Comments}", field.comments);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Reference1}", field.reference1);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Reference2}", field.reference2);
        ResolveReferenceReplace(ref buf, "{*Form.Field.DataType}", field.dataType);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Length}", field.attr.maxLength.ToString().ToLower());
        ResolveReferenceReplace(ref buf, "{*Form.Field.Unique}", field.attr.isUnique.ToString().ToLower());
        ResolveReferenceReplace(ref buf, "{*Form.Field.Mandatory}", field.attr.isMandatory.ToString().ToLower());
        ResolveReferenceReplace(ref buf, "{*Form.Field.Nullable}", field.attr.isNullable.ToString().ToLower());
        ResolveReferenceReplace(ref buf, "{*Form.Field.Format}", field.attr.format);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Placeholder}", field.attr.placeholder);
        ResolveReferenceReplace(ref buf, "{*Form.Field.FormTab}", field.attr.groupTab);
        ResolveReferenceReplace(ref buf, "{*Form.Field.FormFrame}", field.attr.groupFrame);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Array.List}", field.array.list);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Array.Code}", field.array.itemCode);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Array.WritebackCaption}", field.array.itemDescription);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Array.Description}", field.array.itemDescription);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Array.Value}", field.array.itemValue);
        ResolveReferenceReplace(ref buf, "{*Form.Field.Lookup.ValueList}", field.lookup.valueList);
      }



      return buf;
    }
    /// <summary>
    /// Replaces '{*Form.Record.…}' tags with a value queried from another form's stored data. The
    /// inner text is split at its first two colons into a form part, a field part and a lookup
    /// value. A form part containing '.' is split again into a group before the dot and a form code
    /// after it. Example: '{*Form.Record.HR.Leave:Days:E01}' gives group 'HR', form 'Leave', field
    /// 'Days' and value 'E01'. A failure turns the tag into a '!!Form.Record…' marker with the
    /// reason in angle brackets.
    /// </summary>
    public static string ResolveReferencesFormRecord(string buf, Core core, FormItem formItem, FieldItem field)
    {
      if (buf == null) return "";
      if (!buf.Contains("{*Form.Record")) return buf;

      try
      {
        Schema.Product.Item productItem = core.product.GetSystem();
        Query.Process proc = new Query.Process(core);
        Query.Data.Results rr;

        // The query needs a session. The loop stops at the first session with admin rights; if
        // there is none, session keeps the last one visited. A new session is created only when
        // the session list is empty.
        galrarix.Server.UserSession.Item session = null;
        try
        {
          for (int i = 0; i < core.server.userSession.items.Count; i++)
          {
            session = core.server.userSession.items[i];
            if (session.user.adminRights) break;
          }
          if (session == null)
          {
            try
            {
              // The generated session id comes from encrypting a fixed key with a hash of the
              // current UTC time to the hour, so calls within the same hour build the same id.
              string sessionId = "__SL" + Data.StringToHex(Data.EncryptTripleDES("SESSION_KEY_PLACEHOLDER", Data.HashSHA1(string.Format("{0:yyyyMMddHH}", DateTime.UtcNow), false))) + "__";
              Types.User.Details se;

              // A failure to create a session is swallowed. The query further down then throws,
              // and the outer catch keeps the buffer as resolved so far.
              if (core.server.user.SessionCreate(sessionId, null, "", "", 60, App.AppID.WebApp, "", "", "", out se))
              {
                session = new galrarix.Server.UserSession.Item();
                session.ID = se.userSessionID;
              }

            }
            catch { }

          }
        }
        catch { }

        string from;
        string token;

        int guard;
        for (guard = 0; guard < 100; guard++)
        {
          // Each pass takes the first remaining tag. Every branch below replaces it, either with a
          // value or with a marker that no longer starts with '{*', so the next FindBlock call
          // moves on to the next tag. The guard stops after 100 tags.
          if (!Strings.FindBlock("{*Form.Record.", "}", ref buf, out token, out from)) break;
          from = from.Trim();

          string t_form = Strings.MidZ(from, 0, from.IndexOf(":"));
          from = Strings.ReplaceFirst(from, t_form + ":", "");
          string t_table = "";
          if (t_form.Contains("."))
          {
            t_table = Strings.MidZ(t_form, 0, t_form.IndexOf("."));
            t_form = Strings.ReplaceFirst(t_form, t_table + ".", "");
          }
          t_form = t_form.Trim();
          t_table = t_table.Trim();

          string t_field = Strings.MidZ(from, 0, from.IndexOf(":"));
          from = Strings.ReplaceFirst(from, t_field + ":", "");
          t_field = t_field.Trim();
          string t_uniqueValue = from.Trim();

          Schema.Table.Item tix = null;
          // The table is looked up by the form code as given, then with the 'FM' prefix, and then
          // by scanning 'FM' tables whose comment carries matching FormCode and FormGroup tags.
          // DatamodelTableSync writes those tags into each form table's comment.
          if (!productItem.table.FindCode(t_form, out tix) && !productItem.table.FindCode("FM" + t_form, out tix))
          {
            //not found so we try the search by group and code
            tix = null;
            foreach (Schema.Table.Item it in productItem.table.items)
            {
              if (it.code.StartsWith("FM") && it.comment.Contains("<FormCode:" + t_form + "/>") && it.comment.Contains("<FormGroup:" + t_table + "/>"))
              {
                tix = it;
                break;
              }
            }
            if (tix == null)
            {
              buf = buf.Replace(token, token.Replace("{*", "!!") + "<Table not found>");
              continue;
            }
          }

          Schema.Field.Item fix = null;
          // Field codes are tried with the 'Q' prefix first and then as given, before the field
          // comments are scanned for a FormCode tag.
          if (!tix.field.FindCode("Q" + t_field, out fix) && !tix.field.FindCode(t_field, out fix))
          {
            //if search by field failed then search for the field comment having our code to avoid further file renaming codes
            fix = null;
            foreach (Schema.Field.Item fi in tix.field.items)
            {
              if (fi.category == Schema.Field.Category.Field && fi.comment.Contains("<FormCode:" + t_form + "/>"))
              {
                fix = fi;
                break;
              }
            }
            if (fix == null)
            {
              buf = buf.Replace(token, token.Replace("{*", "!!") + "<Field not found>");
              continue;
            }
          }

          // A detail query against the system product returns only the requested column and is
          // limited to one row.
          Query.Command.Item s = new Query.Command.Item(Query.QueryMode.Detail, "System", tix.code);
          s.output.Add(new Query.Command.OutputItem("/" + fix.code));
          s.filter.top = 1;
          // With a lookup value, the filter goes on the first Q-prefixed unique field, or else on
          // the first Q-prefixed String field whose SQL length is 50. If neither exists, the tag
          // is marked as unresolvable. With an empty lookup value no filter is added, and the
          // first row returned is used.
          if (t_uniqueValue.Length > 0)
          {
            bool goodFilter = false;
            foreach (Schema.Field.Item fi in tix.field.items)
            {
              if (fi.category == Schema.Field.Category.Field && fi.code.StartsWith("Q") && fi.isUnique)
              {
                goodFilter = true;
                s.filter.Add(new Query.Command.FilterItem("/" + fi.code, Query.Command.FilterOperator.Equal, t_uniqueValue));
                break;
              }
            }
            if (!goodFilter)
            {
              //search harder until we found something
              foreach (Schema.Field.Item fi in tix.field.items)
              {
                if (fi.category == Schema.Field.Category.Field && fi.code.StartsWith("Q") && fi.dataType == Schema.Field.CalDataType.String && fi.sql.length == 50)
                {
                  goodFilter = true;
                  s.filter.Add(new Query.Command.FilterItem("/" + fi.code, Query.Command.FilterOperator.Equal, t_uniqueValue));
                  break;
                }
              }
              if (!goodFilter)
              {
                buf = buf.Replace(token, token.Replace("{*", "!!") + "<No unique Fields present in table to search for unique code>");
                continue;
              }
            }

          }
          s.debug = true;

          // A failed query or an empty result replaces the tag with a marker. Otherwise the first
          // cell of the first row, formatted as text, replaces it.
          if (!proc.Execute(session.ID, s, true, out rr))
          {
            buf = buf.Replace(token, token.Replace("{*", "!!") + "<Invalid Query " + s.status.message + ">");
            continue;
          }
          else if (rr.row == null || rr.row.items.Count == 0)
          {
            buf = buf.Replace(token, token.Replace("{*", "!!") + "<Unique Code not found or no data>");
            continue;
          }
          else
          {
            buf = buf.Replace(token, Strings.FormatObject(rr.row.items[0].cell[0].value));
          }

        }


      }
      catch
      {

      }
      // Record values can contain table, field or setting tags themselves, so those resolvers run
      // again on the result.
      if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
      {
        buf = ResolveReferencesGeneral(buf, core, formItem, field);
      }
      if (buf.Contains("{*System.Prop.") || buf.Contains("{_SysProp:"))
      {
        buf = ResolveReferencesSysProp(buf, core);
        if (buf.Contains("{*Form.Table") || buf.Contains("{*Form.Field"))
        {
          buf = ResolveReferencesGeneral(buf, core, formItem, field);
        }
      }

      return buf;
    }
    #endregion
    #region Sync details Header
    /// <summary>
    /// Appends the fixed submission columns that every form table starts with: row id, code,
    /// created date and user, status, category, scheduled date and two references. Each reads a
    /// column of the submission row under '{_Table.Alias}'. IDs are seeded from each column code,
    /// so they stay the same across rebuilds. A join to the FormSubmission table comes last, and
    /// only when the product defines that table. ordinal is advanced before each column;
    /// DatamodelTableSync starts it at -1, so SubID gets ordinal 0.
    /// </summary>
    public static void DatamodelTableFieldCoreAdd(Schema.Product.Item pi, Schema.Table.Item ti, FormItem formItem, ref short ordinal)
    {
      ordinal++;
      Schema.Field.Item fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubID", "{_Dictionary.Code.SubmissionID}", "{_Table.Alias}.\"Row_ID\"", Schema.Field.CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = true;
      fi.sql.isIdentity = true;
      fi.sql.isUnique = true;
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubCode", "{_Dictionary.Code.SubmissionCode}", "{_Table.Alias}.\"Code\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      fi.sql.isUnique = true;
      fi.behaviour.allowWriteBack = true;
      fi.sql.length = 45;
      // SubCode is unique, writable and 45 characters long, and it is tagged as a writeback filter
      // prompt. That length matches the varchar(45) code variable in the generated delete SQL.
      fi.comment += "<WritebackFilterPrompt>";
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubCreatedDate", "{_Dictionary.Code.SubmissionDate}", "{_Table.Alias}.\"CreatedDate\"", Schema.Field.CalDataType.DateTime, Schema.Field.SqlDataType.DateTime, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.comment += "<WritebackFilterPrompt>";
      // The filter defaults span the DATE expressions '-10y' and '1d'. The created date is
      // nullable and can be written back.
      fi.behaviour.filter.defaultValue1 = "DATE -10y";
      fi.behaviour.filter.defaultValue2 = "DATE 1d";
      fi.sql.isNullable = true;
      fi.behaviour.allowWriteBack = true;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubCreatedUser", "{_Dictionary.Code.SubmissionUser}", "{_Table.Alias}.\"CreatedBy\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      fi.behaviour.allowWriteBack = false;
      // Creator, status, category and the two references are read-only here and hidden in
      // Writeback mode. Status, category and references are written through Submit_ fields in the
      // generated submit SQL instead.
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.sql.length = 100;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubStatus", "{_Dictionary.Code.SubmissionStatus}", "{_Table.Alias}.\"Status\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.sql.length = 10;
      fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
      // The status filter validates against the Submit_Status value list with a leading '<ALL>'
      // item. Passing true numbers values that have no explicit ':value' by position and compares
      // them unquoted.
      fi.behaviour.filter.validationBuffer = ValueListConvert(new FieldItem("Submit_Status").DataTypeToValueList(), true, true);
      fi.comment += "<WritebackDropdownList><WritebackFilterPrompt>";
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubCategory", "{_Dictionary.Code.SubmissionCategory}", "{_Table.Alias}.\"Category\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.sql.length = 10;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubScheduledDate", "{_Dictionary.Code.ScheduledDate}", "{_Table.Alias}.\"ScheduledDate\"", Schema.Field.CalDataType.Date, Schema.Field.SqlDataType.Date, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = true;
      fi.sql.isNullable = true;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubReference1", "{_Dictionary.Code.SubmissionReference} 1", "{_Table.Alias}.\"Reference1\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.sql.length = 200;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "SubReference2", "{_Dictionary.Code.SubmissionReference} 2", "{_Table.Alias}.\"Reference2\"", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.sql.length = 200;
      ti.field.Add(fi);

      //false join
      ordinal++;
      // The join links the FormSubmission table to this table on Row_ID, so its columns can appear
      // next to the form's. Its ID is seeded from the FormSubmission code and linked to that
      // table's ID.
      fi = new Schema.Field.Item(Schema.Field.Category.Join, "", "{_Join.Table.Description}", "", Schema.Field.CalDataType.String, Schema.Field.SqlDataType.VarChar, ordinal);
      fi.sql.join = "LEFT OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.\"Row_ID\" = {_Table.Alias}.\"Row_ID\"";
      if (pi.table.FindCode("FormSubmission", out Schema.Table.Item tie))
      {
        fi.ID = Data.GuidBasedOnSeedText(tie.code);
        fi.linkID = tie.ID;
        ti.field.Add(fi);
      }


    }
    /// <summary>
    /// Appends three read-only statistic columns, computed by database functions from the form and
    /// submission row: the form's field count and two per-submission check counts that differ in
    /// their last argument. They have no lookup and are hidden in Writeback mode.
    /// </summary>
    public static void DatamodelTableFieldStatsAdd(Schema.Product.Item pi, Schema.Table.Item ti, FormItem formItem, ref short ordinal)
    {
      ordinal++;
      Schema.Field.Item fi = new Schema.Field.Item(Schema.Field.Category.Field, "StatsFieldCount", "{_Dictionary.Code.FieldCount}", "{=SqlDbo}.\"mdFormFieldCount\"({_Table.Alias}.\"Form_ID\")", Schema.Field.CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "StatsFieldCheckComplete", "{_Dictionary.Code.Complete}", "{=SqlDbo}.\"mdFormFieldCheckCount\"({_Table.Alias}.\"Form_ID\",null,{_Table.Alias}.\"Row_ID\",'I')", Schema.Field.CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      ti.field.Add(fi);

      ordinal++;
      fi = new Schema.Field.Item(Schema.Field.Category.Field, "StatsFieldCheckFlagged", "{_Dictionary.Code.Flagged}", "{=SqlDbo}.\"mdFormFieldCheckCount\"({_Table.Alias}.\"Form_ID\",null,{_Table.Alias}.\"Row_ID\",'F')", Schema.Field.CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
      fi.ID = Data.GuidBasedOnSeedText(fi.code);
      fi.behaviour.allowWriteBack = false;
      fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      fi.lookup.category = Schema.Field.ItemLookupCategory.None;
      ti.field.Add(fi);


    }
    /// <summary>
    /// Turns a join-type form field into a join column that links this form table to another model
    /// table. A disabled field or an invalid join adds nothing and returns true. A missing target
    /// table returns false, unless its code starts with 'FM', which marks it as another form's
    /// submission data. For each mapped column pair it joins the source field's data table and
    /// compares it with the target, collecting SQL in sourceJoins and joinCondition, and for
    /// validation in checkJoins or checkWhere. Any exception returns false without adding the
    /// column.
    /// </summary>
    public static bool DatamodelTableJoinAdd(Core core,Schema.Product.Item pi, Schema.Table.Item ti, FormItem formItem, FieldItem field, ref short ordinal)
    {
      try
      {
        if (field.enabled == false) return true;

        if (field.join == null) field.join = new FieldItemJoin();
        if (field.join.IsValid() == false) return true;
        string name = field.DatamodelFieldCode(false);
        string caption = ResolveReferences(field.caption, core, formItem, field);  //for join this is the alias override
        string description = ResolveReferences(field.description, core, formItem, field); //This is used to replace the table name.  If the form is a table on the BI model the descriptio  will be inherited
        bool inheritDescription = false;
        // The caption falls back to the description, then the code, then the id.
        // inheritDescription is set only when both caption and description were empty, so the join
        // can take the target table's description instead.
        if (caption.Length == 0)
        {
          if (description.Length > 0)
          {
            caption = description;
          }
          else
          {
            if (field.code.Length > 0)
            {
              caption = field.code;
            }
            else
            {
              caption = field.id;
            }
            inheritDescription = true;
          }
        }

        ordinal++;

        Schema.Field.Item fi = new Schema.Field.Item(Schema.Field.Category.Join, name, caption, "", Schema.Field.CalDataType.None, Schema.Field.SqlDataType.None, ordinal);
        // The ID seed is 'name|tableCode' in lower case, or '|tableCode' when there is no name, so
        // the same join keeps its ID across rebuilds. Example: name 'Q5' and table 'FMLeave' give
        // the seed 'q5|fmleave'.
        string seed = "|" + field.join.tableCode;
        if (name.Length > 0) seed = name + "|" + field.join.tableCode;
        seed = seed.ToLower();
        fi.ID = Data.GuidBasedOnSeedText(seed);
        fi.descriptionExt.xntext = ResolveReferences(field.comments, core, formItem, field);   //as we are replacing the join table name we use the comment field as our override description

        bool isIncluded = field.join.tableCode.StartsWith("FM");//this is what identifies this as the ID. 
        if (pi.table.FindCode(field.join.tableCode, true, out Schema.Table.Item tix) == false)
        {
          if (isIncluded)
          {
            // An FM target not yet in the model gets a new table object with description '!'. That
            // marker later allows unknown target columns to be created as needed.
            tix = new Schema.Table.Item(field.join.tableCode, "!", Schema.Table.Category.Table,pi.table);
            tix.ID = field.join.tableID;
          }
          else
          {
            return false;
          }
        }
        else
        {
          if (inheritDescription)
          {
            fi.description.xntext = tix.description.xntext; //change the join table name to match the table name.  This is specifically for table based joins where a table directly joins a table.
          }
        }
        string joinCondition = "";
        string sourceJoins = "";
        string driverFieldCode = "";
        string targetField = "";
        string sourceValue = "";
        string firstSubmissionColumn = "";
        string submissionCondition = "";
        string checkJoins = "";
        string checkWhere = "";
        string sqlJoinType = field.join.sqlJoinType;
        // An empty join type defaults to 'INNER JOIN '. A given type gets a trailing space, so it
        // can be put directly before the table text.
        if (sqlJoinType.Length == 0) sqlJoinType = "INNER JOIN ";
        else sqlJoinType = sqlJoinType + " ";
        bool isPostgreSQL = pi.IsPostgreSQL;


        foreach (FieldItemJoinColumnItem c in field.join.columns)
        {
          // Only column pairs with both codes and both IDs set are used; the rest are ignored.
          if (c.source.code.Length > 0 && c.target.code.Length > 0 && c.source.ID.Equals(System.Guid.Empty) == false && c.target.ID.Equals(System.Guid.Empty) == false)
          {

            // The source must be a field of this form; otherwise the pair is skipped.
            FieldItem fiSrc = formItem.FindDatamodelCode(c.source.code);
            if (fiSrc != null)
            {
              if (!tix.field.FindCode(c.target.code, out Schema.Field.Item fiTix) && !tix.field.FindID(c.target.ID, out fiTix))
              {
                //the table may not know about the field because it is a special table with no schema - if so make a temporary field
                if (isIncluded && tix.description.xntext.Equals("!"))
                {
                  fiTix = new Schema.Field.Item(Schema.Field.Category.Field, c.target.code, "", "", CalDataType.None, SqlDataType.None, 0);
                  tix.field.Add(fiTix);
                }
                else
                {
                  continue;
                }
              }
              // Aliases combine the column code with the join field's position in the form, so two
              // joins using the same source column get different aliases. Example: source 'Q12' on
              // the field at index 4 gives '{_Table.Alias}Q12_JS4'.
              string sourceAlias = "{_Table.Alias}" + c.source.code + "_JS" + formItem.fields.IndexOf(field).ToString();
              sourceValue = sourceAlias + ".[Value]";
              // Binary source fields are compared through their Meta column instead of Value.
              if (fiSrc.DataTypeTableGet().Contains("Binary")) sourceValue = sourceAlias + ".[Meta]";
              driverFieldCode = c.source.code;
              string targetAlias = "{_Join.Alias}";
              // FM targets read each column from the target form's data table under its own alias.
              // submissionCondition ties every such alias to one submission row through
              // FormSubmission_ID.
              if (isIncluded)
              {
                targetAlias = "{_Join.Alias}" + c.target.code + "_JT" + formItem.fields.IndexOf(field).ToString();
              }
              string targetColumn = "";
              if (fiTix != null)
              {
                targetColumn = fiTix.sql.name;
              }
              if (isIncluded)
              {
                if (submissionCondition.Length > 0) submissionCondition += " and ";
                if (isPostgreSQL)
                {
                  targetColumn = "\"Value\"";
                  submissionCondition += "{_Join.Alias}.\"Row_ID\" = " + targetAlias + ".\"FormSubmission_ID\"";
                }
                else
                {
                  targetColumn = "[Value]";
                  submissionCondition += "{_Join.Alias}.[Row_ID] = " + targetAlias + ".[FormSubmission_ID]";
                }
              }
              targetField = targetAlias + "." + targetColumn;
              if (c.op.Length == 0) c.op = "=";
              // checkWhere collects one '{/code}' placeholder condition per target column for the
              // validation query of non-FM targets. The Contains test keeps a column from being
              // added twice.
              if (checkWhere.Contains(targetAlias + "." + targetColumn) == false) checkWhere += " and " + targetAlias + "." + targetColumn + " " + c.op + " {/" + c.source.code + "} \r\n";

              string joinClause = "";
              // joinSql compares the target column with the source value. Repeated pairs add the
              // same condition only once.
              string joinSql = targetAlias + "." + targetColumn + " " + c.op + " " + sourceValue;
              if (joinCondition.Contains(joinSql) == false)
              {
                if (joinCondition.Length > 0) joinCondition += " and ";
                joinCondition += joinSql;
              }

              // The source field's value table is joined by form row id, field row id and the
              // current submission row.
              if (isPostgreSQL)
              {
                joinClause = sqlJoinType + "\"public\".\"" + fiSrc.DataTypeTableGet() + "\" " + sourceAlias + " ON " + sourceAlias + ".\"Form_ID\" = " + formItem.row_ID.ToString() + " AND " + sourceAlias + ".\"FormField_ID\" = " + fiSrc.row_ID.ToString() + " AND " + sourceAlias + ".\"FormSubmission_ID\" =  {_Table.Alias}.\"Row_ID\"\r\n";
              }
              else
              {
                joinClause = sqlJoinType + "[dbo].[" + fiSrc.DataTypeTableGet() + "] " + sourceAlias + " ON " + sourceAlias + ".[Form_ID] = " + formItem.row_ID.ToString() + " AND " + sourceAlias + ".[FormField_ID] = " + fiSrc.row_ID.ToString() + " AND " + sourceAlias + ".[FormSubmission_ID] =  {_Table.Alias}.[Row_ID]\r\n";
              }
              // Each new source join is headed by an SQL comment naming the target column and its
              // description.
              if (sourceJoins.Contains(joinClause) == false) sourceJoins += "/*" + c.target.code + " - " + c.target.description + "*/\n" + joinClause;

              if (isIncluded)
              {
                if (isPostgreSQL)
                {
                  // For FM targets two clauses are built. One goes into checkJoins and finds the
                  // target field through the submission alias SBM. The other, for the main join,
                  // finds the target form and field by their IDs with the 'FM' and 'Q' prefixes
                  // removed.
                  joinClause = sqlJoinType + "\"public\"." + c.target.sqlTable + " " + targetAlias + " ON " + targetAlias + ".\"Form_ID\"= SBM.\"Form_ID\" and " + targetAlias + ".\"FormField_ID\" = (select FLD.\"Row_ID\" from \"public\".\"mdFormField\" FLD where FLD.\"DataCat\" = 30000 and FLD.\"Form_ID\" = SBM.\"Form_ID\" and FLD.\"ID\"=" + Data.SqlChar(c.target.code.Replace("Q", "")) + ")\r\n";
                  if (checkJoins.Contains(joinClause) == false) checkJoins += joinClause;

                  joinClause = sqlJoinType + "\"public\"." + c.target.sqlTable + " " + targetAlias + " ON " + targetAlias + ".\"Form_ID\" = (select \"Row_ID\" from \"public\".\"mdFormList\" where \"DataCat\" = 30000 and \"ID\"=" + Data.SqlChar(tix.code.Replace("FM", "")) + ") AND " + targetAlias + ".\"FormField_ID\" = (select \"Row_ID\" from \"public\".\"mdFormField\" where \"DataCat\" = 30000 and \"Form_ID\" = (select \"Row_ID\" from \"public\".\"mdFormList\" where \"DataCat\" = 30000 and \"ID\"=" + Data.SqlChar(tix.code.Replace("FM", "")) + ") and \"ID\"=" + Data.SqlChar(c.target.code.Replace("Q", "")) + ")\r\n and " + joinSql + "\r\n";
                }
                else
                {
                  joinClause = sqlJoinType + "[dbo]." + c.target.sqlTable + " " + targetAlias + " ON " + targetAlias + ".[Form_ID]= SBM.[Form_ID] and " + targetAlias + ".[FormField_ID] = (select FLD.[Row_ID] from [dbo].[mdFormField] FLD WITH (NOLOCK) where FLD.[DataCat] = 30000 and FLD.[Form_ID] = SBM.[Form_ID] and FLD.[ID]=" + Data.SqlNChar(c.target.code.Replace("Q", "")) + ")\r\n";
                  if (checkJoins.Contains(joinClause) == false) checkJoins += joinClause;

                  joinClause = sqlJoinType + "[dbo]." + c.target.sqlTable + " " + targetAlias + " ON " + targetAlias + ".[Form_ID] = (select [Row_ID] from [dbo].[mdFormList] WITH (NOLOCK) where [DataCat] = 30000 and [ID]=" + Data.SqlNChar(tix.code.Replace("FM", "")) + ") AND " + targetAlias + ".[FormField_ID] = (select [Row_ID] from [dbo].[mdFormField] WITH (NOLOCK) where [DataCat] = 30000 and [Form_ID] = (select [Row_ID] from [dbo].[mdFormList] WITH (NOLOCK) where [DataCat] = 30000 and [ID]=" + Data.SqlNChar(tix.code.Replace("FM", "")) + ") and [ID]=" + Data.SqlNChar(c.target.code.Replace("Q", "")) + ")\r\n and " + joinSql + "\r\n";
                }
                // When the target alias already appears in sourceJoins, only the comparison is
                // appended. Otherwise the clause is added, and every target alias after the first
                // is also bound to the first alias's FormSubmission_ID, so all target values come
                // from the same submission.
                if (sourceJoins.Contains(joinClause) == false)
                {
                  if (sourceJoins.Contains(targetAlias))
                  {
                    sourceJoins = sourceJoins + " and " + joinSql + "\r\n";
                  }
                  else
                  {
                    if (firstSubmissionColumn.Length > 0)
                    {
                      if (isPostgreSQL)
                        joinClause = joinClause + " and " + targetAlias + ".\"FormSubmission_ID\" = " + firstSubmissionColumn + "\r\n";
                      else
                        joinClause = joinClause + " and " + targetAlias + ".[FormSubmission_ID] = " + firstSubmissionColumn + "\r\n";
                    }
                    sourceJoins += joinClause;
                  }
                }
                if (firstSubmissionColumn.Length == 0)
                {
                  if (isPostgreSQL)
                    firstSubmissionColumn = targetAlias + ".\"FormSubmission_ID\" ";
                  else
                    firstSubmissionColumn = targetAlias + ".[FormSubmission_ID] ";
                }
              }

            }
          }
        }
        // With no usable column pair no join column is added, but the call still counts as
        // successful.
        if (joinCondition.Length == 0) return true;

        string fullJoin = "";
        string checkQuery = "";
        fullJoin = sourceJoins;
        // FM targets end with a join to the submission table, filtered to the target form and to
        // submissionCondition. Other targets join the target table directly on joinCondition.
        // checkQuery is a standalone query, using alias SBM or JCHK and a '{_fieldValue}'
        // placeholder, that selects the target value matching an entered value.
        if (isIncluded)
        {
          if (isPostgreSQL)
          {
            checkQuery = "select " + targetField + "\r\nfrom \"public\".\"mdFormSubmission\" {_Join.Alias} \r\n" + checkJoins + "\r\nwhere \r\n {_Join.Alias}.\"DataCat\" = 30000 AND {_Join.Alias}.\"Form_ID\" = (select \"Row_ID\" from \"public\".\"mdFormList\" where \"DataCat\" = 30000 and \"ID\"=" + Data.SqlChar(tix.code.Replace("FM", "")) + ")\r\nand (" + submissionCondition + ")\r\n and " + targetField + " = {_fieldValue} \r\n";
            checkQuery = checkQuery.Replace("{_Join.Alias}", "SBM");
            fullJoin += sqlJoinType + "\"public\".\"mdFormSubmission\" {_Join.Alias} ON {_Join.Alias}.\"DataCat\" = 30000 AND {_Join.Alias}.\"Form_ID\" = (select \"Row_ID\" from \"public\".\"mdFormList\" where \"DataCat\" = 30000 and \"ID\"=" + Data.SqlChar(tix.code.Replace("FM", "")) + ") \r\nand (" + submissionCondition + ")\r\n";
          }
          else
          {
            checkQuery = "select " + targetField + "\r\nfrom [dbo].[mdFormSubmission] {_Join.Alias} WITH (NOLOCK) \r\n" + checkJoins + "\r\nwhere \r\n {_Join.Alias}.[DataCat] = 30000 AND {_Join.Alias}.[Form_ID] = (select [Row_ID] from [dbo].[mdFormList] WITH (NOLOCK) where [DataCat] = 30000 and [ID]=" + Data.SqlNChar(tix.code.Replace("FM", "")) + ")\r\nand (" + submissionCondition + ")\r\n and " + targetField + " = {_fieldValue} \r\n";
            checkQuery = checkQuery.Replace("{_Join.Alias}", "SBM");
            fullJoin += sqlJoinType + "[dbo].[mdFormSubmission] {_Join.Alias} ON {_Join.Alias}.[DataCat] = 30000 AND {_Join.Alias}.[Form_ID] = (select [Row_ID] from [dbo].[mdFormList] WITH (NOLOCK) where [DataCat] = 30000 and [ID]=" + Data.SqlNChar(tix.code.Replace("FM", "")) + ") \r\nand (" + submissionCondition + ")\r\n";
          }
        }
        else
        {
          checkQuery = "select " + targetField + "\r\nfrom " + tix.sql.name + " {_Join.Alias}\r\nwhere 1=1\r\n" + checkWhere + "\r\nand " + targetField + " = {_fieldValue} \r\n";
          checkQuery = checkQuery.Replace("{_Join.Alias}", "JCHK");
          fullJoin += sqlJoinType + "{_Join.Table.SQL.Name} {_Join.Alias} ON " + joinCondition;
        }
        // The '<FDJ>' tag marks this as a designer join, which keeps it out of the Submissions
        // folder built in DatamodelTableSync. DriverField names the source column of the last
        // mapped pair.
        fi.comment = "<FDJ>" + "<[DriverField:" + driverFieldCode + "]>";
        fi.sql.join = fullJoin;
        fi.linkID = tix.ID;
        // With writeback validation on, the check query is added to the driver column's comment,
        // as long as that column is already in the table.
        if (field.join.writebackValidation && ti.field.FindCode(driverFieldCode, out Schema.Field.Item fiDrv))
        {
          fiDrv.comment += "[<WritebackFieldValidate:" + checkQuery + ">]";
        }
        fi.behaviour.allowWriteBack = false;
        ti.field.Add(fi);

        return true;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Adds the model column, or columns, for one ordinary form field. The value is read from the
    /// field's data table, joined per submission under an alias built from the column name. The
    /// data type sets the SQL type and length, and the field attributes become tags in the column
    /// comment for the writeback and report UI. Submit_ types are pointed at columns of the
    /// submission row, calculated fields take their SQL from the form, fields with ArrayActive()
    /// true are not added, and binary fields get three extra metadata columns. Every path that does
    /// not throw returns true.
    /// </summary>
    public static bool DatamodelTableFieldAdd(Core core, Schema.Product.Item pi, Schema.Table.Item ti, FormItem formItem, FieldItem field, bool isPostgreSQL,ref short ordinal)
    {

      string name = field.DatamodelFieldCode(false);
      string caption = ResolveReferences(field.caption, core, formItem, field);
      string description = ResolveReferences(field.description, core, formItem, field);
      // The caption falls back to the description, then the code, then the id.
      if (caption.Length == 0)
      {
        if (description.Length > 0)
        {
          caption = description;
        }
        else
        {
          if (field.code.Length > 0)
          {
            caption = field.code;
          }
          else
          {
            caption = field.id;
          }
        }
      }

      string fieldAlias = "{_Table.Alias}" + name;
      // valueSql carries up to 30 characters of the caption inside an SQL comment. Slashes are
      // removed so the text cannot close the comment early, and line breaks and tabs become spaces
      // to keep the comment on one line.
      string valueSql = fieldAlias + ".\"Value\" /*" + Strings.MidZ(caption.Replace("/", "").Replace("  ", " ").Replace("  ", " ").Replace("\r", " ").Replace("\n", " ").Replace("\t", " "), 0, 30) + "..*/";

      if (!field.enabled)
      {
        caption += " ({_Dictionary.Code.Disabled})";
      }
      // When the description differs from the caption, the caption becomes a conditional: the
      // caption outside Writeback mode and the description inside it.
      if (description.Length > 0 && !description.Equals(caption))
      {
        caption = "##IF({?Filter.Mode}<>\"Writeback\")" + caption + "##ELSE" + description + "##ENDIF";
      }

      CalDataType cdt = field.DataTypeGet();
      ordinal++;
      Schema.Field.Item fi = new Schema.Field.Item(Schema.Field.Category.Field, name, caption, valueSql, cdt, Schema.Field.SqlDataType.VarChar, ordinal);
      // The ID is seeded from the column name, so a rebuilt table keeps each column's ID.
      fi.ID = Data.GuidBasedOnSeedText(name);
      fi.comment = "<WritebackUseThisDescription>" + "<FormCode:" + formItem.code + "/>";
      if (field.parentId != null && field.parentId.Length >= 0)
      {
        fi.comment += "<WritebackGroup:" + field.parentId + "/>";
      }
      if (field.attr.collapseDisplay.Length > 0)
      {
        fi.comment += "<WritebackExpCol:" + field.attr.collapseDisplay + "/>";
      }
      fi.descriptionExt.xntext = ResolveReferences(field.comments, core, formItem, field);
      fi.sql.isUnique = field.attr.isUnique;

      // Maps the calculated type to SQL storage: dates stay Date, date-times become small
      // date-times, periods are shown as DateTime, currency, decimal and percentage become
      // decimals with scales 8, 5 and 2, and booleans become integers.
      switch (cdt)
      {
        case Schema.Field.CalDataType.Date:
          fi.sql.dataType = SqlDataType.Date;
          break;
        case Schema.Field.CalDataType.DateTime:
          fi.sql.dataType = SqlDataType.DateTimeSmall;
          break;
        case Schema.Field.CalDataType.Period:
          fi.dataType = CalDataType.DateTime;
          fi.sql.dataType = SqlDataType.DateTime;
          break;
        case CalDataType.Currency:
          fi.sql.dataType = SqlDataType.Decimal;
          fi.sql.scale = 8;
          break;
        case CalDataType.Integer:
          fi.sql.dataType = SqlDataType.Integer;
          break;
        case Schema.Field.CalDataType.Decimal:
          fi.sql.dataType = SqlDataType.Decimal;
          fi.sql.scale = 5;
          break;
        case Schema.Field.CalDataType.Percentage:
          fi.sql.dataType = SqlDataType.Decimal;
          fi.sql.scale = 2;
          break;
        case Schema.Field.CalDataType.Boolean:
          fi.sql.dataType = SqlDataType.Integer;
          fi.sql.length = 7;
          break;
        case Schema.Field.CalDataType.String:
          {
            // Text and Submit_Comment fields are multi-line and use maxLength, or -1 when no
            // length is set.
            if (field.dataType.Equals("Text", StringComparison.OrdinalIgnoreCase) || field.dataType.Equals("Submit_Comment", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.comment += "<WritebackMultipleLine>";
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              else
              {
                fi.sql.length = -1;
              }
            }
            else if (field.dataType.Equals("Code", StringComparison.OrdinalIgnoreCase))
            {
              // Code fields are capped at 50 characters; any length outside 1..50 becomes 50.
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (fi.sql.length <= 0 || fi.sql.length > 50)
              {
                fi.sql.length = 50;
              }
            }
            else if (field.dataType.Equals("Password", StringComparison.OrdinalIgnoreCase))
            {
              // The password variants keep maxLength within 1..200, defaulting to 200, and differ
              // only in the tag they add. The encrypt variants also wrap the column expression in
              // the dialect's mdEncrypt function, so the value is read through that function.
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              fi.comment += "<WritebackPassword>";
            }
            else if (field.dataType.Equals("PasswordSHA256", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              fi.comment += "<WritebackPasswordSHA256>";
            }
            else if (field.dataType.Equals("PasswordSHA256Optional", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              fi.comment += "<WritebackPasswordSHA256Optional>";
            }
            else if (field.dataType.Equals("PasswordEncrypt", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              if (isPostgreSQL)
                fi.sql.name = "\"public\".\"mdEncrypt\"(" + fi.sql.name + ",'D2','B64')";
              else
                fi.sql.name = "[dbo].[mdEncrypt](" + fi.sql.name + ",'D2','B64')";
              fi.comment += "<WritebackPasswordEncrypt>";
            }
            else if (field.dataType.Equals("PasswordEncryptNoCheck", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              if (isPostgreSQL)
                fi.sql.name = "\"public\".\"mdEncrypt\"(" + fi.sql.name + ",'D2','B64')";
              else
                fi.sql.name = "[dbo].[mdEncrypt](" + fi.sql.name + ",'D2','B64')";
              fi.comment += "<WritebackPasswordEncryptNoCheck>";
            }
            else if (field.dataType.Equals("PasswordEncryptOptional", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              if (isPostgreSQL)
                fi.sql.name = "\"public\".\"mdEncrypt\"(" + fi.sql.name + ",'D2','B64')";
              else
                fi.sql.name = "[dbo].[mdEncrypt](" + fi.sql.name + ",'D2','B64')";
              fi.comment += "<WritebackPasswordEncryptOptional>";
            }
            else if (field.dataType.Equals("Encrypt", StringComparison.OrdinalIgnoreCase))
            {
              // Encrypt is unlimited (-1) unless maxLength is set, and its expression is wrapped
              // in mdEncrypt like the password variants.
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = -1;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              if (isPostgreSQL)
                fi.sql.name = "\"public\".\"mdEncrypt\"(" + fi.sql.name + ",'D2','B64')";
              else
                fi.sql.name = "[dbo].[mdEncrypt](" + fi.sql.name + ",'D2','B64')";
              fi.comment += "<WritebackEncrypt>";
            }
            else if (field.dataType.Equals("Color", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              // Both colour types are stored as 20 characters and differ only in their tag.
              fi.sql.length = 20;
              fi.comment += "<WritebackColorHtml>";
            }
            else if (field.dataType.Equals("ColorBasic", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = 20;
              fi.comment += "<WritebackColorHtmlBasic>";
            }
            else if (field.dataType.Equals("XML", StringComparison.OrdinalIgnoreCase))
            {
              fi.sql.dataType = SqlDataType.Text;
              fi.sql.length = -1;
              if (field.attr.maxLength > 0)
              {//allow for too small so set to max
                fi.sql.length = field.attr.maxLength;
              }
              fi.comment += "<WritebackMultipleLine>";
            }
            else
            {
              // Any other string type is single-line and limited to 1..200 characters, defaulting
              // to 200. Example: maxLength 500 or 0 gives 200, and 80 stays 80.
              fi.sql.dataType = SqlDataType.VarChar;
              fi.sql.length = field.attr.maxLength;
              if (fi.sql.length <= 0 || fi.sql.length > 200)
              {
                fi.sql.length = 200;
              }
              fi.comment += "<WritebackSingleLine>";
            }

            break;
          }
        case CalDataType.BinaryDocument:
          {
            // Documents and pictures are stored as unlimited binary; pictures also get a thumbnail
            // tag for reports.
            fi.sql.dataType = SqlDataType.Binary;
            fi.sql.length = -1;
            fi.comment += "<WritebackFileImage>";
            break;
          }
        case CalDataType.BinaryPicture:
          {
            fi.sql.dataType = SqlDataType.Binary;
            fi.sql.length = -1;
            fi.comment += "<ReportImageThumbnail><WritebackFileImage>";
            break;
          }
      }
      // Mandatory fields are made not-null whatever isNullable says.
      fi.sql.isNullable = field.attr.isNullable;
      if (field.attr.isMandatory)
      {
        fi.comment += "<WritebackValueRequired>";
        fi.sql.isNullable = false;
      }
      // Lookup mode HIDE removes the lookup, HIDE_WRITEBACK keeps it but tags it as hidden in
      // writeback, and SHOW or an empty mode changes nothing.
      if (field.lookup.mode.Length > 0 && !field.lookup.mode.Equals("SHOW", StringComparison.OrdinalIgnoreCase))
      {
        if (field.lookup.mode.Equals("HIDE", StringComparison.OrdinalIgnoreCase))
        {
          fi.lookup.category = Schema.Field.ItemLookupCategory.None;
        }
        else if (field.lookup.mode.Equals("HIDE_WRITEBACK", StringComparison.OrdinalIgnoreCase))
        {
          fi.comment += "<WritebackHideLookup>";
        }
      }

      if (field.attr.defaultValue.Length > 0)
      {
        // The attribute default applies only in Writeback mode. A lookup filterDefaultFrom can
        // later add an ELSE branch for the other modes.
        fi.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}=\"Writeback\")" + field.attr.defaultValue + "##ENDIF";
      }
      if (field.attr.placeholder.Length > 0)
      {
        fi.comment += "<WritebackHintEnter:" + field.attr.placeholder + "/>";
      }
      if (field.attr.format.Length > 0)
      {
        fi.comment += "<WritebackDisplayFormat:" + field.attr.format + "/>";
      }
      if (field.attr.groupFrame.Length > 0)
      {
        fi.comment += "<WritebackFrame:" + field.attr.groupFrame + "/>";
      }
      if (field.attr.groupTab.Length > 0)
      {
        fi.comment += "<WritebackTab:" + field.attr.groupTab + "/>";
      }
      if (field.attr.validation.Length > 0)
      {
        string fie = ResolveReferences(field.attr.validation, core, formItem, field).Trim();
        // A validation text wrapped in angle brackets is passed on as an allowed-characters tag.
        // Any other text is treated as an expression: in Writeback mode the validation gives an
        // empty string when the expression holds and the quoted error message when it does not.
        if (fie.StartsWith("<") && fie.EndsWith(">"))
        {
          fi.comment += "<WritebackAllowChars:" + fie + "/>";
        }
        else
        {
          fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.RegularExpression;
          string errorMessage = ResolveReferences(field.attr.errorMessage, core, formItem, field);
          // Without a custom error message, the dictionary's generic invalid-data text is used.
          if (errorMessage.Length == 0) errorMessage = "{_Dictionary.Code.DataInvalid}";
          fi.behaviour.filter.validationBuffer = "##IF({?Filter.Mode}=\"Writeback\")iif(" + fie + ",\"\"," + Data.QuoteProtect(errorMessage, "\"") + ")##ENDIF";
        }
      }

      // Boolean and Yes/No style types are shown as strings over integer storage and replace any
      // validation set above. YesNoNa, YesNoU and List_ types validate against their built-in
      // value list with an '<ALL>' item.
      if (field.dataType.Equals("Boolean", StringComparison.OrdinalIgnoreCase))
      {
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.Integer;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Auto;
        fi.behaviour.filter.validationBuffer = "";
        fi.comment += "<WritebackCheckBox>";
      }
      else if (field.dataType.Equals("YesNo", StringComparison.OrdinalIgnoreCase))
      {
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.Integer;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.Auto;
        fi.behaviour.filter.validationBuffer = "";
      }
      else if (field.dataType.StartsWith("YesNoNa", StringComparison.OrdinalIgnoreCase))
      {
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.Integer;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
        fi.behaviour.filter.validationBuffer = ValueListConvert(field.DataTypeToValueList(), true, true);
        fi.comment += "<WritebackRadioList>";
      }
      else if (field.dataType.StartsWith("YesNoU", StringComparison.OrdinalIgnoreCase))
      {
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.Integer;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
        fi.behaviour.filter.validationBuffer = ValueListConvert(field.DataTypeToValueList(), true, true);
        fi.comment += "<WritebackRadioList>";
      }
      else if (field.dataType.StartsWith("List_", StringComparison.OrdinalIgnoreCase))
      {
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.Integer;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
        fi.behaviour.filter.validationBuffer = ValueListConvert(field.DataTypeToValueList(), true, true);
        fi.comment += "<WritebackRadioList>";
      }
      else if (field.dataType.Equals("Submit_Status", StringComparison.OrdinalIgnoreCase))
      {
        // Submit_ types read a column of the submission row itself. Their code comes from
        // DatamodelFieldCode(true), their join is cleared, and they are suppressed outside
        // Writeback mode. Submit_Status also validates against its value list.
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.[Status]";
        fi.sql.join = "";
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.VarChar;
        fi.sql.length = 10;
        fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
        fi.behaviour.filter.validationBuffer = ValueListConvert(field.DataTypeToValueList(), true, true);
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
        fi.comment += "<WritebackDropdownList>";
      }
      else if (field.dataType.Equals("Submit_Category", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"Category\"";
        fi.sql.join = "";
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.VarChar;
        fi.sql.length = 10;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
        fi.comment += "<WritebackDropdownList>";
      }
      else if (field.dataType.Equals("Submit_Category_Color", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"Category\"";
        fi.sql.join = "";
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.VarChar;
        fi.sql.length = 10;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
        fi.comment += "<WritebackColorHtmlBasic>";
      }
      else if (field.dataType.Equals("Submit_Comment", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"Comments\"";
        fi.sql.join = "";
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }
      else if (field.dataType.Equals("Submit_Reference1", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"Reference1\"";
        fi.sql.join = "";
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.VarChar;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }
      else if (field.dataType.Equals("Submit_Reference2", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"Reference2\"";
        fi.sql.join = "";
        fi.dataType = CalDataType.String;
        fi.sql.dataType = SqlDataType.VarChar;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }
      else if (field.dataType.Equals("Submit_NextTime", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"TimeNext\"";
        fi.sql.join = "";
        fi.sql.dataType = SqlDataType.DateTime;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }
      else if (field.dataType.Equals("Submit_DueDate", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"TimeDue\"";
        fi.sql.join = "";
        fi.sql.dataType = SqlDataType.DateTime;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }
      else if (field.dataType.Equals("Submit_ScheduledDate", StringComparison.OrdinalIgnoreCase))
      {
        fi.code = field.DatamodelFieldCode(true);
        fi.sql.name = "{_Table.Alias}.\"ScheduledDate\"";
        fi.sql.join = "";
        fi.sql.dataType = SqlDataType.Date;
        fi.behaviour.suppressCondition = "{?Filter.Mode}<>\"Writeback\"";
      }


      // Disabled fields are hidden in Writeback mode, which replaces any suppress condition set
      // above.
      if (!field.enabled)
      {
        fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
      }

      // A custom value list on a String, Text, Code, Integer or Color field becomes a value-list
      // validation with an automatic lookup.
      if (field.lookup.valueList.Length > 0)
      {
        if (field.dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase)
          || field.dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase)
          || field.dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase)
          || field.dataType.StartsWith("Integer", StringComparison.OrdinalIgnoreCase)
          || field.dataType.StartsWith("Color", StringComparison.OrdinalIgnoreCase)
          )
        {
          //this uses a base select statment from the column first and the rules provided below override the base select statement for each row check implemented by the Picker in the App.
          fi.lookup.category = Schema.Field.ItemLookupCategory.Auto;
          fi.behaviour.filter.validationMethod = Schema.Field.FilterValidationMethod.ValueList;
          string valueListFormatted = ResolveReferences(field.lookup.valueList, core, formItem, field).Trim();
          fi.behaviour.filter.validationBuffer = ValueListConvert(valueListFormatted, fi.dataType == Schema.Field.CalDataType.Integer, true);

          // Counts the '<item>' occurrences by removing one character from each; the length
          // difference is the count. Example: three items plus the '<ALL>' item give 4, which
          // picks a radio list, while six or more pick a dropdown.
          int cnt = fi.behaviour.filter.validationBuffer.Length - fi.behaviour.filter.validationBuffer.Replace("<item>", "<item").Length;
          if (cnt <= 5)
          {
            fi.comment += "<WritebackRadioList>";
          }
          else
          {
            fi.comment += "<WritebackDropdownList>";
          }
          // Integer lists are shown as strings, and other types keep their calculated type but are
          // stored as VarChar.
          if (fi.dataType == Schema.Field.CalDataType.Integer)
          {
            fi.dataType = Schema.Field.CalDataType.String;
          }
          else
          {
            fi.sql.dataType = Schema.Field.SqlDataType.VarChar;
          }

        }
      }
      if (fi.behaviour.filter.validationMethod != Schema.Field.FilterValidationMethod.ValueList)
      {//skip process of this is the drop down/method is a cross select list of values handled above
        if (field.lookup.method.Equals("LIST", StringComparison.OrdinalIgnoreCase))
        {
          fi.lookup.category = Schema.Field.ItemLookupCategory.Auto;
          fi.lookup.linkList = new Schema.Field.ItemLookupLinkList();
          // The LIST link list starts with the column itself, then adds every other field of the
          // form whose id appears as '[id]' in the lookup field list. Linked IDs use the seed 'Q'
          // plus the field id.
          fi.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(fi.ID));
          //look for the referenced fields to cascade the select as needed. Note that data from the same form will only allow a cascade if the driving field is before this field in the fields list.
          foreach (FieldItem f in formItem.fields)
          {
            if (!f.id.Equals(field.id) && field.lookup.fieldList.Contains("[" + f.id + "]"))
            {//this field is part of the driving field list for the lookup
              fi.lookup.linkList.Add(new Schema.Field.ItemLookupLinkItem(Data.GuidBasedOnSeedText("Q" + f.id)));

            }
          }
        }
        else if (field.lookup.method.Equals("QUERY", StringComparison.OrdinalIgnoreCase))
        {
          // A QUERY lookup needs a table code and at least one output. The query is serialised and
          // base64-encoded into the comment.
          if (field.lookup.query != null && field.lookup.query.tableCode.Length > 0 && field.lookup.query.output.items.Count > 0)
          {
            fi.lookup.category = Schema.Field.ItemLookupCategory.Auto;
            fi.comment += "<LookupQuery:_base64:" + Data.EncryptBase64(field.lookup.query.SerializeStringWrite()) + "/>";
            if (field.lookup.writebackValidation)
            {
              fi.comment += "<LookupQueryWriteback>";
            }
          }
        }
      }
      //get rid off default referencing

      fi.comment = fi.comment.Replace("<WritebackNumSlider>", "").Replace("<WritebackNumSpinner>", "");
      // Widget tags added so far are removed, including the radio and dropdown tags chosen for
      // value lists above, so the component setting below alone decides the input widget.
      fi.comment = fi.comment.Replace("<WritebackCodeDescr>", "").Replace("<WritebackRadioList>", "").Replace("<WritebackDropdownList>", "").Replace("<WritebackDropdownListSearch>", "").Replace("<WritebackLookupDescr>", "");
      fi.comment = fi.comment.Replace("<WritebackMultiCheckbox>", "").Replace("<WritebackUseCode>", "");

      // DROPDOWN components add a dropdown tag, a searchable one when SEARCH appears, plus a
      // description tag for DESC. The tag is applied to List_ and YesNo types and to the exact
      // types Code, String, Text and Integer, which are compared case-sensitively here.
      if (field.attr.component.StartsWith("DROPDOWN", StringComparison.OrdinalIgnoreCase))
      {
        string wbc = "<WritebackDropdownList>";
        if (field.attr.component.Contains("SEARCH")) wbc = "<WritebackDropdownListSearch>";
        if (field.attr.component.Contains("DESC")) wbc += "<WritebackLookupDescr>";
        if (field.dataType.StartsWith("List_", StringComparison.OrdinalIgnoreCase) || field.dataType.StartsWith("YesNo", StringComparison.OrdinalIgnoreCase))
        {
          fi.comment += wbc;
        }
        else if (field.dataType.Equals("Code") || field.dataType.Equals("String") || field.dataType.Equals("Text") || field.dataType.Equals("Integer"))
        {
          fi.comment += wbc;
        }
      }
      else if (field.attr.component.StartsWith("CHECKBOX", StringComparison.OrdinalIgnoreCase))
      {
        // CHECKBOX applies to String, Text, Code and Color types as a multi-checkbox. The -CODE,
        // -VERTICAL and -HORIZONTAL suffixes each add their own tag.
        if (field.dataType.StartsWith("String", StringComparison.OrdinalIgnoreCase) || field.dataType.StartsWith("Text", StringComparison.OrdinalIgnoreCase) || field.dataType.StartsWith("Code", StringComparison.OrdinalIgnoreCase) || field.dataType.StartsWith("Color", StringComparison.OrdinalIgnoreCase))
        {
          fi.comment += "<WritebackMultiCheckbox>";
          if (field.attr.component.ToUpper().Contains("-CODE"))
          {
            fi.comment += "<WritebackUseCode>";
          }
          if (field.attr.component.ToUpper().Contains("-VERTICAL"))
          {
            fi.comment += "<WritebackOrientateVert>";
          }
          if (field.attr.component.ToUpper().Contains("-HORIZONTAL"))
          {
            fi.comment += "<WritebackOrientateHorz>";
          }
        }
      }
      else if (field.attr.component.StartsWith("OPTION", StringComparison.OrdinalIgnoreCase))
      {
        // OPTION always adds a radio list and can also add a vertical or horizontal orientation
        // tag.
        fi.comment += "<WritebackRadioList>";
        if (field.attr.component.ToUpper().Contains("VERTICAL"))
        {
          fi.comment += "<WritebackOrientateVert>";
        }
        if (field.attr.component.ToUpper().Contains("HORIZONTAL"))
        {
          fi.comment += "<WritebackOrientateHorz>";
        }
      }
      else if (field.attr.component.StartsWith("CODE", StringComparison.OrdinalIgnoreCase))
      {
        fi.comment += "<WritebackCodeDescr>";
      }
      else if (field.attr.component.StartsWith("NUMBER", StringComparison.OrdinalIgnoreCase))
      {
        // NUMBER components choose a slider, a spinner, or both tags when both words appear.
        if (field.attr.component.ToUpper().Contains("SLIDER"))
        {
          fi.comment += "<WritebackNumSlider>";
        }
        if (field.attr.component.ToUpper().Contains("SPINNER"))
        {
          fi.comment += "<WritebackNumSpinner>";
        }
      }



      // filterByDefault makes the column a mandatory report filter, and the tag is added only
      // once.
      if (field.lookup.filterByDefault && !fi.comment.Contains("<ReportFilter>"))
      {
        fi.comment += "<ReportFilter>";
        fi.behaviour.filter.mandatory = Schema.Field.FilterMandatory.Always;
      }
      if (field.lookup.filterIsSingle && !fi.comment.Contains("<WritebackFilterSingle>"))
      {
        //special mode for filters to SUBMIT/DRILL with value lists or for when a single selection is required to avoid large result sets
        fi.behaviour.filter.restrict = Schema.Field.FilterRestrictions.None;
        fi.comment += "<WritebackFilterSingle>";
      }
      if (field.lookup.wildCardSearch)
      {
        fi.comment += "<LookupWildCard>";
      }
      if (field.lookup.filterDefaultFrom.Length > 0)
      {
        // If the writeback default already holds an IF…ENDIF, filterDefaultFrom becomes its ELSE
        // branch; otherwise it is wrapped so it applies outside Writeback mode. Example: default
        // 'A' with filterDefaultFrom 'B' gives '##IF({?Filter.Mode}="Writeback")A##ELSEB##ENDIF'.
        if (fi.behaviour.filter.defaultValue1.Contains("##ENDIF"))
        {
          fi.behaviour.filter.defaultValue1 = fi.behaviour.filter.defaultValue1.Replace("##ENDIF", "##ELSE" + field.lookup.filterDefaultFrom + "##ENDIF");
        }
        else
        {
          fi.behaviour.filter.defaultValue1 = "##IF({?Filter.Mode}<>\"Writeback\")" + field.lookup.filterDefaultFrom + "##ENDIF";

        }
      }
      if (field.lookup.filterDefaultTo.Length > 0)
      {
        fi.behaviour.filter.defaultValue2 = field.lookup.filterDefaultTo;
      }


      if (field.header.Length > 0)
      {
        // Section header and footer text is resolved and base64-encoded, so markup survives inside
        // the comment tag.
        fi.comment += "<WritebackSecHeader:_base64:" + Data.EncryptBase64(ResolveReferences(field.header, core, formItem, field)) + "/>";
      }
      if (field.footer.Length > 0)
      {
        fi.comment += "<WritebackSecFooter:_base64:" + Data.EncryptBase64(ResolveReferences(field.footer, core, formItem, field)) + "/>";
      }

      // Except for _Sub-prefixed columns, the value comes from a left join to the field's data
      // table on form row id, field row id and submission row. The placeholder XXX is replaced
      // with the alias so the join matches valueSql.
      if (!fi.code.StartsWith("_Sub"))
      {
        fi.sql.join = "LEFT OUTER JOIN \"" + field.DataTypeTableGet() + "\" XXX ON XXX.\"Form_ID\" = " + formItem.row_ID.ToString() + " and XXX.\"FormField_ID\" = " + field.row_ID.ToString() + " and XXX.\"FormSubmission_ID\" = {_Table.Alias}.\"Row_ID\"\r\n";
        fi.sql.join = fi.sql.join.Replace("XXX", fieldAlias);
      }
      // Calculated fields take their SQL name and join from the form and are read-only and hidden
      // in Writeback mode. calculatedWriteback clears that suppression and attaches the
      // client-side calculation script.
      if (field.IsCalculated())
      {
        string calName = "";
        string calHtmlValue = "";
        string calJoin = "";
        formItem.CalculatedFieldResolve(field, out calName, out calJoin, out calHtmlValue);

        //replace writeback config for calculated fields
        fi.sql.name = calName;
        fi.sql.join = calJoin;
        fi.behaviour.allowWriteBack = false;
        fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
        if (field.attr.calculatedWriteback)
        {
          fi.behaviour.suppressCondition = "";//do not prevent update records from updating
          string js = "";
          formItem.JavaScriptCalculatedFieldResolve(field, out js, out calHtmlValue);
          fi.comment += "<WritebackCalc>";
          if (js.Length > 0) fi.comment += "<WritebackCalcCustom:_base64:" + Data.EncryptBase64(js) + "/>";
        }
      }
      if (field.attr.calculatedColor.Length > 0)
      {
        fi.comment += "<WritebackCalcColor:" + field.attr.calculatedColor + "/>";
      }
      if (field.attr.jsOnChange.Length > 0)
      {
        string js = field.attr.jsOnChange;
        string calHtmlValue = "";
        formItem.JavaScriptOnChangeFieldResolve(field, out js, out calHtmlValue);
        fi.comment += "<WritebackJsOnchange:_base64:" + Data.EncryptBase64(field.attr.jsOnChange) + "/>";
      }
      if (field.attr.conditionVisible.Length > 0)
      {
        // conditionVisible 'false' hides the column outright. Any other condition is resolved, and
        // the column is suppressed when it evaluates to false.
        if (field.attr.conditionVisible.Equals("false", StringComparison.OrdinalIgnoreCase))
        {
          fi.visible = false;
        }
        else
        {
          fi.behaviour.suppressCondition = "( " + ResolveReferences(field.attr.conditionVisible, core, formItem, null) + " ) =False";

        }
      }
      if (field.attr.conditionReadonly.Length > 0)
      {
        // conditionReadonly 'true' adds a plain read-only tag once. Any other condition is
        // resolved and stored base64-encoded.
        if (field.attr.conditionReadonly.Equals("true", StringComparison.OrdinalIgnoreCase))
        {
          if (!fi.comment.Contains("<WritebackReadOnly>")) fi.comment += "<WritebackReadOnly>";
        }
        else
        {
          fi.comment += "<WritebackReadOnlyCond:_base64:" + Data.EncryptBase64(ResolveReferences(field.attr.conditionReadonly, core, formItem, null)) + "/>";
        }
      }
      if (field.attr.columnPos > 0)
      {
        // The column position is part of the tag name itself, for example '<WritebackColPos2>'.
        fi.comment += "<WritebackColPos" + field.attr.columnPos.ToString().Trim() + ">";
      }

      // Fields whose ArrayActive() is true are not added as columns; the rest are added here.
      if (!field.ArrayActive())
      {
        ti.field.Add(fi);
        // Binary fields get three companion columns that read Meta, Type and Size from the same
        // data row and share the value column's join. All three are nullable and hidden in
        // Writeback mode.
        if (cdt == CalDataType.BinaryPicture || cdt == CalDataType.BinaryDocument)
        {
          //add in the additional metadata fields
          string join = fi.sql.join;
          ordinal++;
          fi = new Schema.Field.Item(Schema.Field.Category.Field, name + "_FileName", caption + " - {_Dictionary.Code.FileName}", valueSql.Replace("\"Value\"", "\"Meta\""), Schema.Field.CalDataType.String, SqlDataType.VarChar, ordinal);
          fi.sql.join = join;
          fi.sql.isNullable = true;
          fi.comment = "<WritebackFileName>";
          fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
          ti.field.Add(fi);

          ordinal++;
          fi = new Schema.Field.Item(Schema.Field.Category.Field, name + "_FileType", caption + " - {_Dictionary.Code.FileExtension}", valueSql.Replace("\"Value\"", "\"Type\""), Schema.Field.CalDataType.String, SqlDataType.VarChar, ordinal);
          fi.sql.join = join;
          fi.sql.isNullable = true;
          fi.comment = "<WritebackFileType>";
          fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
          ti.field.Add(fi);

          ordinal++;
          fi = new Schema.Field.Item(Schema.Field.Category.Field, name + "_FileSize", caption + " - {_Dictionary.Code.FileSize}", valueSql.Replace("\"Value\"", "\"Size\""), Schema.Field.CalDataType.Decimal, SqlDataType.Decimal, ordinal);
          fi.sql.join = join;
          fi.sql.isNullable = true;
          fi.comment = "<WritebackFileSize>";
          fi.behaviour.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
          ti.field.Add(fi);


        }

      }
      return true;
    }
    /// <summary>
    /// Sets up the companion schedule table of a form. Its rows come from the
    /// mdFormScheduleDateList table function for this form, bounded by the two filter values of
    /// ScheduleRangeNum, and each date slot is full-outer-joined to the form's submissions. Its
    /// columns give the range filter, the effective submission date, a sequence number and the
    /// scheduled date. Writeback is off, and any exception is swallowed, which leaves the table
    /// partly set up.
    /// </summary>
    public static void DatamodelTableScheduledAdd(Core core, FormItem formItem, Schema.Product.Item pi, Schema.Table.Item tiScheduled)
    {
      try
      {

        tiScheduled.behaviour.allowWriteBack = false;
        bool isPostgreSQL = pi.IsPostgreSQL;
        if (isPostgreSQL)
        {
          tiScheduled.sql.name = "\"public\".\"mdFormScheduleDateList\"(" + formItem.row_ID.ToString() + ",{?Filter[1]./ScheduleRangeNum[1]},{?Filter[1]./ScheduleRangeNum[2]},'',3653)";
          // The global where keeps rows whose joined submission (alias J002) belongs to this form
          // or is missing, and it applies only when the FormSubmission code path is part of the
          // query.
          tiScheduled.sql.whereGlobal = "##IF( {?CodePath[/FormSubmission/...]}=1 ) (J002.\"Form_ID\" = " + formItem.row_ID.ToString() + " or J002.\"Form_ID\" is null ) ##ENDIF";
        }
        else
        {
          tiScheduled.sql.name = "[dbo].[mdFormScheduleDateList](" + formItem.row_ID.ToString() + ",{?Filter[1]./ScheduleRangeNum[1]},{?Filter[1]./ScheduleRangeNum[2]},'',3653)";
          tiScheduled.sql.whereGlobal = "##IF( {?CodePath[/FormSubmission/...]}=1 ) (J002.[Form_ID] = " + formItem.row_ID.ToString() + " or J002.[Form_ID] is null ) ##ENDIF";
        }
        short ordinal = 0;
        Schema.Field.Item fix;

        fix = new Schema.Field.Item(Schema.Field.Category.Field, "ScheduleRangeNum", "{_Dictionary.Code.ScheduleRange}", "0", CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
        fix.behaviour.filter.mandatory = Schema.Field.FilterMandatory.Always;
        fix.lookup.category = Schema.Field.ItemLookupCategory.None;
        // The range filter is mandatory and defaults to -7 and 2. Its filter and output are
        // suppressed, so its values only feed the table function.
        fix.behaviour.filter.defaultValue1 = "-7";
        fix.behaviour.filter.defaultValue2 = "2";
        fix.behaviour.filter.restrict = Schema.Field.FilterRestrictions.Suppress;
        fix.behaviour.output.restrict = Schema.Field.OutputRestrictions.Suppress;//by defualt the output for computed fields cause group by.  This forces the output to be used in GROUP BY so it can be a sort order.
        tiScheduled.field.Add(fix);
        ordinal++;

        fix = new Schema.Field.Item(Schema.Field.Category.Field, "SubmissionDate", "{_Dictionary.Code.SubmissionDate}", "", CalDataType.Date, Schema.Field.SqlDataType.Date, ordinal);
        if (isPostgreSQL)
        {
          // SubmissionDate is null when the submission path is not used. Otherwise it is the
          // slot's own scheduled date, or else the submission's scheduled date, or else its
          // creation time shifted from UTC to server local time and cut to a date.
          fix.sql.name = "##IF( {?CodePath[/FormSubmission/...]}=0 )null ##ELSE case when {_Table.Alias}.\"ScheduledDate\" is null\r\nCOALESCE(J002.\"ScheduledDate\", CAST(J002.\"CreatedDate\" + INTERVAL '1 minute' * EXTRACT(EPOCH FROM (NOW() AT TIME ZONE 'UTC' - NOW())) / 60 AS DATE))\r\nelse {_Table.Alias}.\"ScheduledDate\"\r\nend\r\n##ENDIF";

        }
        else
        {
          fix.sql.name = "##IF( {?CodePath[/FormSubmission/...]}=0 )null ##ELSE case when {_Table.Alias}.[ScheduledDate] is null\r\nthen isnull(J002.[ScheduledDate],cast(DATEADD(MI, DATEDIFF(MI, GETUTCDATE(), GETDATE()), J002.[CreatedDate]) as date))\r\nelse {_Table.Alias}.[ScheduledDate]\r\nend\r\n##ENDIF";
        }
        tiScheduled.field.Add(fix);
        ordinal++;

        fix = new Schema.Field.Item(Schema.Field.Category.Field, "ScheduleSeqNum", "{_Dictionary.Code.SequenceNo}", "\"SeqNumber\"", CalDataType.Integer, Schema.Field.SqlDataType.Integer, ordinal);
        tiScheduled.field.Add(fix);
        ordinal++;

        fix = new Schema.Field.Item(Schema.Field.Category.Field, "ScheduleDate", "{_Dictionary.Code.ScheduleDate}", "\"ScheduledDate\"", CalDataType.Date, Schema.Field.SqlDataType.Date, ordinal);
        tiScheduled.field.Add(fix);
        ordinal++;

        //direct join
        fix = new Schema.Field.Item(Schema.Field.Category.Join, "", "{_Join.Table.Description}", "", CalDataType.None, Schema.Field.SqlDataType.None, ordinal);
        if (isPostgreSQL)
        {
          // A submission matches a slot when its scheduled date equals the slot date, or when it
          // has none and its creation time, converted to local time, falls on the slot date. The
          // one-day band on CreatedDate narrows the search before the conversion.
          fix.sql.join = "FULL OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.\"DataCat\" = 30000 \r\nand {_Join.Alias}.\"Form_ID\" = " + formItem.row_ID.ToString() + " and \r\n ( {_Join.Alias}.\"ScheduledDate\" = {_Table.Alias}.\"ScheduledDate\"\r\n or (\r\n      {_Join.Alias}.\"ScheduledDate\" is null \r\n      and {_Join.Alias}.\"CreatedDate\" BETWEEN {_Table.Alias}.\"ScheduledDate\" - INTERVAL '1 day' AND {_Table.Alias}.\"ScheduledDate\" + INTERVAL '1 day'  --help index \r\n      and CAST({_Join.Alias}.\"CreatedDate\" AT TIME ZONE 'UTC' AT TIME ZONE 'LOCALTIME' AS DATE) = {_Table.Alias}.\"ScheduledDate\" \r\n    )\r\n )\r\n";
        }
        else
        {
          fix.sql.join = "FULL OUTER JOIN {_Join.Table.SQL.Name} {_Join.Alias} ON {_Join.Alias}.[DataCat] = 30000 \r\nand {_Join.Alias}.[Form_ID] = " + formItem.row_ID.ToString() + " and \r\n ( {_Join.Alias}.[ScheduledDate] = {_Table.Alias}.[ScheduledDate]\r\n or (\r\n      {_Join.Alias}.[ScheduledDate] is null \r\n      and {_Join.Alias}.[CreatedDate] between dateadd(dd,-1,{_Table.Alias}.[ScheduledDate]) and dateadd(dd,1,{_Table.Alias}.[ScheduledDate]) --help index \r\n      and cast(DATEADD(MI, DATEDIFF(MI, GETUTCDATE(), GETDATE()), {_Join.Alias}.[CreatedDate]) as date) =  {_Table.Alias}.[ScheduledDate] \r\n    )\r\n )\r\n";
        }

        // The join is added only when the product defines FormSubmission.
        if (pi.table.FindCode("FormSubmission", out Schema.Table.Item tix))
        {
          fix.ID = Data.GuidBasedOnSeedText(tix.code);
          fix.linkID = tix.ID;
          tiScheduled.field.Add(fix);
        }
        // Every column is placed in the schedule table's field hierarchy.
        foreach (Schema.Field.Item f in tiScheduled.field.items) tiScheduled.field.hierarchy.Add(f, tiScheduled);
      }
      catch { }
    }
    #endregion

    #region Main Sync Function
    /// <summary>
    /// Creates or rebuilds the model table for one form. A new table is registered in the product
    /// together with a schedule table and hierarchy entries. An existing table is rebuilt only when
    /// its SyncVersion tag differs from the form version. The rebuild refreshes field row ids,
    /// replaces all columns (core, per-field, joins, stats), groups them into folders, and
    /// generates the submit and delete writeback SQL from a template file plus per-field
    /// statements. It returns false with a message when the form has no id or when anything throws.
    /// </summary>
    public static bool DatamodelTableSync(Core core, FormItem formItem, out string errorMessage)
    {
      try
      {
        errorMessage = "";
        Schema.Product.Item pi = null;
        Schema.Table.Item ti = null;
        Schema.Table.Item tiScheduled = null;
        Schema.Hierarchy.Node hModelNode = null;
        Schema.Hierarchy.Node hTableNode = null;

        if ((formItem == null) || (formItem.id.Length == 0))
        {
          errorMessage = "form details not set!";
          return false;
        }
        string syncVersion;
        string formCode;
        string code = formItem.DatamodelTableCodeGet();
        string description = ResolveReferences(formItem.title, core, formItem, null);
        if (description.Length == 0) description = code;

        pi = core.product.GetSystem();
        bool isPostgreSQL = pi.IsPostgreSQL;
        if (!pi.table.FindCode(code, out ti))
        {
          ti = new Schema.Table.Item(code, description, Schema.Table.Category.Table,pi.table);
          ti.comment = "<FormCode:" + formItem.code + "/><FormGroup:" + formItem.group + "/>";
          ti.Sync(pi.table);
          pi.table.Add(ti);
          // A new table goes to the top of the 'Forms' hierarchy node when that node exists, and
          // to the root otherwise. The schedule table is placed under 'FormSchedule' in the same
          // way.
          if (pi.table.hierarchy.FindCode("Forms", out hModelNode, out hTableNode))
          {
            hModelNode.nodes.Insert(0, new Schema.Hierarchy.Node(ti));//add it at the top by default 
          }
          else
          {
            pi.table.hierarchy.Add(ti);
          }

          tiScheduled = new Schema.Table.Item("FormSchedule_" + code, description + " - {_Dictionary.Code.Schedule}", Schema.Table.Category.Table,pi.table);
          DatamodelTableScheduledAdd(core, formItem, pi, tiScheduled);
          if (pi.table.hierarchy.FindCode("FormSchedule", out hModelNode, out hTableNode))
          {
            hModelNode.Add(new Schema.Hierarchy.Node(tiScheduled));
          }
          else
          {
            pi.table.hierarchy.Add(tiScheduled);
          }
          pi.table.Add(tiScheduled);

          pi.table.hierarchy.Sync(pi);//sync so that the new items are attached into the tree before generating 
        }
        else
        {
          // The stored SyncVersion tag is compared with the form's full version string. A match
          // means the table already reflects this version, so nothing is rebuilt.
          if (!Strings.FindBlock("<SyncVersion:", "/>", ref ti.comment, out formCode, out syncVersion) || !(formItem.version.ToString(true).Equals(syncVersion)))
          {
            ti.TagSet("<FormCode:", formItem.code, "/>", false);
            ti.TagSet("<FormGroup:", formItem.group, "/>", false);
          }
          else
          {
            //the sync version is unchanged so there is nothing to rebuild


            return true;
          }
        }

        // Field row ids are reloaded from the database before the columns are built, because only
        // fields with a row id of 0 or more get columns and those ids appear in the generated SQL.
        FormFieldIdsGet(core, formItem, out errorMessage);

        // The table object is locked while its columns and comment are replaced.
        lock (ti)
        {
          if (!formItem.enabled)
          {
            description += " ({_Dictionary.Code.Disabled})";
            ti.behaviour.allowWriteBack = false;
          }
          else
          {
            ti.behaviour.allowWriteBack = true;
          }
          ti.ID = Data.GuidBasedOnSeedText(code);
          // The SQL name is mdFormSubmission, preceded by an SQL comment with the form id and a
          // cleaned description. The where clause limits rows to this form's submissions.
          ti.sql.name = "/*" + formItem.id + " - " + description.Replace("/", "").Replace("\r", " ").Replace("\n", " ").Replace("\t", " ") + "*/\r\n\"mdFormSubmission\"";
          if (isPostgreSQL)
            ti.sql.where = "{_Table.Alias}.\"DataCat\" = 30000 and {_Table.Alias}.\"Form_ID\" = " + formItem.row_ID.ToString();
          else
            ti.sql.where = "{_Table.Alias}.[DataCat] = 30000 and {_Table.Alias}.[Form_ID] = " + formItem.row_ID.ToString();
          ti.description.xntext = description;
          ti.descriptionExt.xntext = ResolveReferences(formItem.description, core, formItem, null);
          // The comment is rebuilt from scratch, starting with the new SyncVersion, so tags from
          // the previous version do not pile up.
          ti.comment = "<SyncVersion:" + formItem.version.ToString(true) + "/>";
          ti.TagSet("<FormCode:", formItem.code, "/>", false);
          ti.TagSet("<FormGroup:", formItem.group, "/>", false);
          if (formItem.security.recReadOnly && formItem.security.recReadOnlyCond.Length > 0)
          {
            ti.TagSetBase64("<WritebackRecLock:", formItem.security.recReadOnlyCond, "/>");
          }
          string urlParams = formItem.UrlParamsGet();
          if (urlParams.Length > 0)
          {
            ti.comment += "<WritebackUrlParams:" + urlParams + "/>";
          }



          if (formItem.attr.header.Length > 0)
          {
            ti.comment += "<WritebackSecHeader:_base64:" + Data.EncryptBase64(ResolveReferences(formItem.attr.header, core, formItem, null)) + "/>";
          }
          if (formItem.attr.footer.Length > 0)
          {
            ti.comment += "<WritebackSecFooter:_base64:" + Data.EncryptBase64(ResolveReferences(formItem.attr.footer, core, formItem, null)) + "/>";
          }
          ti.TagSetBase64("<WritebackJsLibrary:", formItem.attr.jsLibrary, "/>");
          ti.TagSetBase64("<WritebackJsSetup:", formItem.attr.jsSetup, "/>");
          ti.TagSetBase64("<WritebackJsSubmit:", formItem.attr.jsValidate, "/>");
          ti.TagSetBase64("<WritebackJsSubmitComplete:", formItem.attr.jsSubmitComplete, "/>");

          // Columns and their hierarchy are cleared and rebuilt. ordinal starts at -1 so the first
          // column gets 0.
          ti.field.items.Clear();
          ti.field.hierarchy.nodes.Clear();
          short ordinal = -1;
          string joinActive = "";
          DatamodelTableFieldCoreAdd(pi, ti, formItem, ref ordinal);

          for (int i = 0; i < formItem.fields.Count; i++)
          {
            FieldItem field = formItem.fields[i];
            if(field.row_ID >= 0)
            {
              //only enabled if we have an id in the process
              if (field.IsJoin())
              {
                DatamodelTableJoinAdd(core, pi, ti, formItem, field, ref ordinal);
                try
                {
                  // When a join field has driveLookup and follows an ordinary field, that
                  // preceding field becomes the cascade driver. The column before the join column
                  // just added gets a query lookup over the join target, unless it already has a
                  // query lookup or its lookup category is not Auto.
                  if (field.join.driveLookup && i > 0 && !formItem.fields[i - 1].IsJoin())
                  {
                    joinActive = formItem.fields[i - 1].DatamodelFieldCode(true);
                    Schema.Field.Item fiDrive = ti.field.items[ti.field.items.Count - 2];
                    if (!fiDrive.comment.Contains("<LookupQuery:") && fiDrive.lookup.category == Schema.Field.ItemLookupCategory.Auto)
                    {
                      //this makes up for the "hack" of not being able to include these columns until they have been defined by force the select detauls.
                      // the below will work as it uses the filter to drive the cascade
                      Query.Command.Item q = new Query.Command.Item(Query.QueryMode.Detail, "System", field.join.tableCode);
                      for (int j = 0; j < field.join.columns.Count; j++)
                      {
                        FieldItemJoinColumnItem jc = field.join.columns[j];
                        if (!jc.source.ID.Equals(System.Guid.Empty) && !jc.target.ID.Equals(System.Guid.Empty))
                        {

                          // Each mapped column becomes an equality filter on the target, named
                          // after the target column, whose value is the '{%source}' placeholder.
                          Query.Command.FilterItem ff = new Query.Command.FilterItem("/" + jc.target.code, Query.Command.FilterOperator.Equal, "<ALL>");
                          ff.name = jc.target.code;
                          ff.items[0].value = "{%" + jc.source.code + "}";
                          q.filter.items.Add(ff);
                        }
                      }
                      // Outputs are added in reverse column order.
                      for (int j = field.join.columns.Count - 1; j >= 0; j--)
                      {
                        FieldItemJoinColumnItem jc = field.join.columns[j];
                        if (!jc.source.ID.Equals(System.Guid.Empty) && !jc.target.ID.Equals(System.Guid.Empty))
                        {
                          q.output.Add(new Query.Command.OutputItem("/" + jc.target.code));
                        }
                      }
                      if (q.filter.items.Count > 0 && q.output.items.Count > 0)
                      {
                        q.filter.items[q.filter.items.Count - 1].items[0].value = "<ALL>";//to we can seed the filter with the row value but allow all to be output
                        fiDrive.comment += "<LookupQuery:_base64:" + Data.EncryptBase64(q.SerializeStringWrite()) + "/>";
                      }
                    }

                  }
                }
                catch { }
              }
              else
              {
                //add form fields - we just add these here but we will look for ID and skip if not found
                DatamodelTableFieldAdd(core, pi, ti, formItem, field, isPostgreSQL, ref ordinal);
                // A field whose lookup refers to other fields becomes the cascade limit. The last
                // such field, or the last driving field, wins.
                if (field.lookup.HasCrossFieldReferences())
                {
                  //this works as the lookup active is pass through the cascaded card values and then the value is locked from being changed by user
                  joinActive = field.DatamodelFieldCode(true);
                }
              }
            }

          }


          //add the calculated field status

          DatamodelTableFieldStatsAdd(pi, ti, formItem, ref ordinal);
          //folder groups 
          Schema.Hierarchy.Node hSubmissions = new Schema.Hierarchy.Node(new Schema.Folder.Item(pi, "Submissions", "{_Dictionary.Code.Submissions}"));
          hSubmissions.folder.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
          Schema.Hierarchy.Node hSummary = new Schema.Hierarchy.Node(new Schema.Folder.Item(pi, "Statistics", "{_Dictionary.Code.DataStatistics}"));
          hSummary.folder.suppressCondition = "{?Filter.Mode}=\"Writeback\"";
          Schema.Hierarchy.Node hArrays = null;
          string currArrayGroup = "";

          // Columns are sorted into folders: Sub* columns and joins without '<FDJ>' go to
          // Submissions, Stats* columns to Statistics, array children to one folder per parent,
          // and everything else to the root.
          foreach (Schema.Field.Item i in ti.field.items)
          {
            if (i.code.StartsWith("Sub") || (i.category == Schema.Field.Category.Join && !i.comment.Contains("<FDJ>")))
            {
              hSubmissions.Add(new Schema.Hierarchy.Node(i, ti));
            }
            else if (i.code.StartsWith("Stats"))
            {
              hSummary.Add(new Schema.Hierarchy.Node(i, ti));
            }
            else if (i.comment.Contains("<WritebackGroup:"))
            {
              string arrayTag = i.TagGet("<WritebackGroup:", "/>", true);
              // Array folders group consecutive columns with the same parent id, so a parent whose
              // children are not next to each other gets a second folder.
              if (arrayTag.Equals(currArrayGroup))
              {
                hArrays.nodes.Add(new Schema.Hierarchy.Node(i, ti));
              }
              else
              {
                currArrayGroup = arrayTag;
                string arrayDesc = "";
                // The folder label is the parent field's caption, or its description, stripped of
                // HTML when it looks like markup. If no parent matches, the label is 'Array'.
                foreach (FieldItem ff in formItem.fields)
                {
                  if (ff.id.Equals(arrayTag))
                  {
                    arrayDesc = ff.caption;
                    if (arrayDesc.Length == 0) arrayDesc = ff.description;
                    if (arrayDesc.Contains("<") && arrayDesc.Contains(">") && arrayDesc.Contains("/"))
                    {
                      arrayDesc = Strings.HtmlTextLabelGet(arrayDesc, true);
                    }
                    break;
                  }
                }
                if (arrayDesc.Length == 0) arrayDesc = "Array";
                hArrays = new Schema.Hierarchy.Node(new Schema.Folder.Item(pi, arrayTag, arrayDesc));
                hArrays.nodes.Add(new Schema.Hierarchy.Node(i, ti));
                ti.field.hierarchy.Add(hArrays);
              }
            }
            else
            {
              ti.field.hierarchy.Add(i, ti);
            }
          }
          // Cascade tags go on every non-Sub, non-join column from the first one up to and
          // including the joinActive column, and their lookup mode is cleared. If no column
          // matches joinActive, every such column is tagged.
          if (joinActive.Length > 0)
          {
            foreach (Schema.Field.Item i in ti.field.items)
            {
              if (!i.code.StartsWith("Sub") && i.category != Schema.Field.Category.Join)
              {
                i.comment += "<FilterCascading><WritebackFilterDriver><[DriverField:" + i.code + "]><WritebackFilterTarget>";
                i.lookup.mode = Schema.Field.ItemLookupMode.None;
                if (i.code.Equals(joinActive)) break;
              }
            }
          }
          // The Submissions and Statistics folders are added after the form's own columns and
          // arrays.
          ti.field.hierarchy.Add(hSubmissions);
          ti.field.hierarchy.Add(hSummary);

          //add submission SQL to save the data if the workflow is enabled

          //WORKFLOW ELEMENTS
          string startsOn = "null";
          // Dates with year 1 or less count as unset and become SQL null.
          if (formItem.schedule.startsOn.Year > 1) startsOn = Data.SqlDateTime(formItem.schedule.startsOn, false);
          string expiresOn = "null";
          if (formItem.schedule.expiresOn.Year > 1) expiresOn = Data.SqlDateTime(formItem.schedule.expiresOn, false);
          string uniqueLogic = "";
          int uniqueCount = 0;
          foreach (FieldItem fi in formItem.fields)
          {
            // Every enabled, non-array unique field with a row id adds to the submission code:
            // numbers are cast to text, dates use a fixed sortable format, binaries a prefix of
            // their file name, and other values their raw text. Each part is null-safe, and the
            // parts are separated by '|'.
            if (fi.row_ID >= 0 && !fi.ArrayActive() && fi.attr.isUnique && fi.enabled)
            {
              uniqueCount = 1;
              if (uniqueLogic.Length > 0) uniqueLogic += isPostgreSQL ? "||'|'||" : "+'|'+";
              if (fi.DataTypeIsNumber())
              {
                if (isPostgreSQL)
                  uniqueLogic += "COALESCE( cast( {/" + fi.DatamodelFieldCode(true) + "} as varchar),'')";
                else
                  uniqueLogic += "isnull( cast( {/" + fi.DatamodelFieldCode(true) + "} as varchar),'')";
              }
              else if (fi.DataTypeTableGet().Contains("Date"))
              {
                if (isPostgreSQL)
                  uniqueLogic += "COALESCE(TO_CHAR({/" + fi.DatamodelFieldCode(true) + "} AT TIME ZONE 'UTC', 'YYYY-MM-DD HH24:MI:SS'), '')";
                else
                  uniqueLogic += "isnull( convert(varchar(19), {/" + fi.DatamodelFieldCode(true) + "} ,20),'')";
              }
              else if (fi.DataTypeTableGet().Contains("Binary"))
              {
                if (isPostgreSQL)
                  uniqueLogic += "COALESCE(SUBSTRING( {/" + fi.DatamodelFieldCode(true) + "_FileName} FROM 1 FOR 199), '')";
                else
                  uniqueLogic += "isnull(substring( {/" + fi.DatamodelFieldCode(true) + "_FileName},0,200),'')";
              }
              else
              {
                if (isPostgreSQL)
                  uniqueLogic += "COALESCE( {/" + fi.DatamodelFieldCode(true) + "} ,'')";
                else
                  uniqueLogic += "isnull( {/" + fi.DatamodelFieldCode(true) + "} ,'')";
              }
            }
          }

          // Without unique fields the code is a timestamp plus random GUID fragments. With them,
          // the joined key is passed to mdHashValue with the arguments 'X', 45 and 8.
          if (uniqueLogic.Length == 0)
          {
            if (isPostgreSQL)
              uniqueLogic = "TO_CHAR(modifiedDate, 'YYYYMMDD-HH24MISS-MS') || SUBSTRING(GEN_RANDOM_UUID()::TEXT, 1, 3) || '-' || SUBSTRING(GEN_RANDOM_UUID()::TEXT, 1, 6)";
            else
              uniqueLogic = "format(@modifiedDate,'yyyyMMdd-HHmmss-fff') + left(newid(),3) + '-' + left(newid(),6)";
          }
          else
          {
            if (isPostgreSQL)
              uniqueLogic = "\"public\".\"mdHashValue\"(" + uniqueLogic + ",'X',45,8)";
            else
              uniqueLogic = "[dbo].[mdHashValue](" + uniqueLogic + ",'X',45,8)";
          }
          System.Text.StringBuilder sbSql = new System.Text.StringBuilder(9000);


          string s = "";
          if (pi.IsPostgreSQL)
          {
            // The submit SQL starts from a dialect-specific template file. Its placeholders
            // receive the form id, row id, start and expiry dates, unique flag and logic, and
            // schedule dates. Only the first occurrence of each placeholder is replaced, except
            // ScheduleExpiresOn, which is replaced everywhere.
            s = System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\FormDesignerSubmit_PostgreSQL.sql");
          }
          else
          {
            s = System.IO.File.ReadAllText(Core.environment.directory.resources + "\\templates\\database\\FormDesignerSubmit.sql");
          }
          s = Strings.ReplaceFirst(s, "/*_Form_Id*/", formItem.id);
          s = Strings.ReplaceFirst(s, "/*_FormRow_ID*/", formItem.row_ID.ToString());
          s = Strings.ReplaceFirst(s, "/*_StartDate*/", startsOn);
          s = Strings.ReplaceFirst(s, "/*_ExpireDate*/", expiresOn);
          s = Strings.ReplaceFirst(s, "/*_UniqueActive*/", uniqueCount.ToString());
          s = Strings.ReplaceFirst(s, "/*_UniqueLogic*/", uniqueLogic);
          s = Strings.ReplaceFirst(s, "/*_ScheduleStartsOn*/", Strings.FormatObject(formItem.schedule.startsOn));
          s = s.Replace("/*_ScheduleExpiresOn*/", Strings.FormatObject(formItem.schedule.expiresOn));
          sbSql.Append(s);
          string tmpSql = "";

          //always save a value the submission table

          foreach (FieldItem fi in formItem.fields)
          {
            // Each enabled, stored, non-array, non-calculated, non-join field adds statements that
            // write its submitted '{/code}' value.
            if (fi.row_ID >= 0 && !fi.ArrayActive() && fi.enabled && !fi.IsCalculated() && !fi.IsJoin())//do not write back the values for calculated fields/joins
            {
              // Submit_Comment sets the comment on a new submission, and when editing it appends
              // the new text after a blank line to the existing comment. Empty input leaves the
              // comment unchanged.
              if (fi.dataType.StartsWith("Submit_Comment", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Comments: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataText :={/_SubComment};\r\nif length(COALESCE(mdFormDataText,''))>0 then\r\n  if formSub_IsNew = 1 then\r\n    update \"public\".\"mdFormSubmission\" set \"Comments\"= COALESCE(mdFormDataText,'') where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n  else\r\n    if length(COALESCE(formSub_Comment,''))>0 then formSub_Comment := formSub_Comment || chr(13) || chr(10) || chr(13) || chr(10) || mdFormDataText;\r\n    else formSub_Comment :=  mdFormDataText;\r\n    end if;    update \"public\".\"mdFormSubmission\" set \"Comments\"= formSub_Comment where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n end if;\r\nend if;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataText ={/_SubComment}\r\nif len(isnull(@mdFormDataText,''))>0 \r\nbegin\r\n  if @formSub_IsNew = 1\r\n  begin\r\n    update [dbo].[mdFormSubmission] set [Comments]= isnull(@mdFormDataText,'') where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n  end\r\n  else\r\n  begin\r\n    if len(isnull(@formSub_Comment,''))>0 set @formSub_Comment = @formSub_Comment + char(13) + char(10) + char(13) + char(10) + @mdFormDataText\r\n    else set @formSub_Comment =  @mdFormDataText\r\n    update [dbo].[mdFormSubmission] set [Comments]= @formSub_Comment where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n end\r\nend\r\n";
                }
              }
              else
             if (fi.dataType.StartsWith("Submit_Reference1", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Reference 1: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataString :={/_SubReference1};\r\nupdate \"public\".\"mdFormSubmission\" set \"Reference1\"= COALESCE(mdFormDataString,'') where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataString ={/_SubReference1}\r\nupdate [dbo].[mdFormSubmission] set [Reference1]= isnull(@mdFormDataString,'') where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }
              }
              else
              if (fi.dataType.StartsWith("Submit_Reference2", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Reference 2: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataString :={/_SubReference2};\r\nupdate \"public\".\"mdFormSubmission\" set \"Reference2\"= COALESCE(mdFormDataString,'') where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataString ={/_SubReference2}\r\nupdate [dbo].[mdFormSubmission] set [Reference2]= isnull(@mdFormDataString,'') where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }

              }
              else
             if (fi.dataType.StartsWith("Submit_Status", StringComparison.OrdinalIgnoreCase))
              {
                // The status falls back to 'NON' when no value is submitted.
                tmpSql = "/*Submission Status: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataString :={/_SubStatus};\r\nupdate \"public\".\"mdFormSubmission\" set \"Status\"= COALESCE(mdFormDataString,'NON') where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataString ={/_SubStatus}\r\nupdate [dbo].[mdFormSubmission] set [Status]= isnull(@mdFormDataString,'NON') where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }

              }
              else
             if (fi.dataType.StartsWith("Submit_Category", StringComparison.OrdinalIgnoreCase) || fi.dataType.StartsWith("Submit_Category_Color", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Category: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataString :={/_SubCategory};\r\nupdate \"public\".\"mdFormSubmission\" set \"Category\"= mdFormDataString where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\"  = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataString ={/_SubCategory}\r\nupdate [dbo].[mdFormSubmission] set [Category]=@mdFormDataString  where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }

              }
              else
             if (fi.dataType.StartsWith("Submit_NextTime", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Next Time: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataDate :={/_SubTimeNext};\r\nupdate \"public\".\"mdFormSubmission\" set \"TimeNext\"= mdFormDataDate where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataDate ={/_SubTimeNext}\r\nupdate [dbo].[mdFormSubmission] set [TimeNext]= @mdFormDataDate where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }
              }
              else
              if (fi.dataType.StartsWith("Submit_DueDate", StringComparison.OrdinalIgnoreCase))
              {
                tmpSql = "/*Submission Due Date: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  tmpSql += "mdFormDataDate :={/_SubTimeDue};\r\nupdate \"public\".\"mdFormSubmission\" set \"TimeDue\"= mdFormDataDate where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataDate ={/_SubTimeDue}\r\nupdate [dbo].[mdFormSubmission] set [TimeDue]= @mdFormDataDate where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }
              }
              else
             if (fi.dataType.StartsWith("Submit_ScheduledDate", StringComparison.OrdinalIgnoreCase))
              {
                // When no scheduled date is submitted, the slot date held in formSub_ScheduleDate
                // is used instead.
                tmpSql = "/*Submission Scheduled Date: " + fi.id + "*/\r\n";
                if (isPostgreSQL)
                {
                  //null out the schedule date if the driving input element is not visible - otherwise user will get cached value form the conditional 
                  tmpSql += "mdFormDataDate :={/_SubScheduledDate};\r\nif mdFormDataDate is null then mdFormDataDate := formSub_ScheduleDate; /*use slot date*/ end if; \r\nupdate \"public\".\"mdFormSubmission\" set \"ScheduledDate\"= mdFormDataDate where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\n";
                }
                else
                {
                  tmpSql += "set @mdFormDataDate ={/_SubScheduledDate}\r\nif @mdFormDataDate is null set @mdFormDataDate = @formSub_ScheduleDate /*use slot date*/ \r\nupdate [dbo].[mdFormSubmission] set [ScheduledDate]= @mdFormDataDate where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\n";
                }

              }
              else
              if (fi.dataType.Equals("Picture", StringComparison.OrdinalIgnoreCase) || fi.dataType.Equals("File", StringComparison.OrdinalIgnoreCase))
              {
                // File and picture fields write value, file name, type and size together. The
                // write is skipped when the value is 4 characters long and the size is positive,
                // and a size of 0 clears all four. Otherwise an update is tried, and a row is
                // inserted when none was updated.
                if (isPostgreSQL)
                {
                  tmpSql = "/*" + fi.id + "*/\r\nformField_ID :=" + fi.row_ID.ToString() + ";\r\nmdFormData :={/Q" + fi.id + "};\r\nmdFormDataMeta :={/Q" + fi.id + "_FileName};\r\nmdFormDataType :={/Q" + fi.id + "_FileType};\r\nmdFormDataSize :={/Q" + fi.id + "_FileSize};\r\nif mdFormDataSize is null then mdFormDataSize := 0; end if;\r\nif not (length(mdFormData) = 4 and mdFormDataSize > 0 ) then /*do nothing editing and there is not change*/\r\n  if mdFormDataSize = 0 then mdFormData := null; mdFormDataMeta := null; mdFormDataType := null; mdFormDataSize := 0; end if;\r\n  update \"public\".\"mdFormData\" set \"Value\"=mdFormData, \"Meta\"=mdFormDataMeta, \"Type\"=mdFormDataType, \"Size\"=mdFormDataSize\r\n  where \"Form_ID\" = form_ID and \"FormField_ID\" = formField_ID and \"FormSubmission_ID\" = formSub_ID;\r\n  GET DIAGNOSTICS rowcount = ROW_COUNT;\r\n  if rowcount = 0 then insert into \"public\".\"mdFormData\" values( form_ID, formField_ID, formSub_ID, mdFormData, mdFormDataMeta, mdFormDataType, mdFormDataSize ); end if;\r\nend if;\r\n\r\n";
                }
                else
                {
                  tmpSql = "/*" + fi.id + "*/\r\nset @formField_ID =" + fi.row_ID.ToString() + "\r\nset @mdFormData ={/Q" + fi.id + "}\r\nset @mdFormDataMeta ={/Q" + fi.id + "_FileName}\r\nset @mdFormDataType ={/Q" + fi.id + "_FileType}\r\nset @mdFormDataSize ={/Q" + fi.id + "_FileSize}\r\nif @mdFormDataSize is null set @mdFormDataSize = 0\r\nif not (len(@mdFormData) = 4 and @mdFormDataSize > 0 ) /*do nothing editing and there is not change*/\r\nbegin\r\n  if @mdFormDataSize = 0 begin set @mdFormData = null set @mdFormDataMeta = null set @mdFormDataType = null set @mdFormDataSize = 0 end\r\n  update [dbo].[mdFormData] set [Value]=@mdFormData, [Meta]=@mdFormDataMeta, [Type]=@mdFormDataType, [Size]=@mdFormDataSize\r\n  where [Form_ID] = @form_ID and [FormField_ID] = @formField_ID and [FormSubmission_ID] = @formSub_ID\r\n  if @@rowcount = 0 insert into [dbo].[mdFormData] values(@form_ID, @formField_ID, @formSub_ID, @mdFormData, @mdFormDataMeta, @mdFormDataType, @mdFormDataSize )\r\nend\r\n\r\n";
                }
                // Every 'mdFormData' in the statement, table and variable names alike, is replaced
                // with the field's data table name.
                tmpSql = tmpSql.Replace("mdFormData", fi.DataTypeTableGet());
              }
              else
              {
                // Other fields upsert a single Value: update first, then insert when no row was
                // affected.
                if (isPostgreSQL)
                {
                  tmpSql = "/*" + fi.id + "*/\r\nformField_ID := " + fi.row_ID.ToString() + ";\r\nmdFormData :={/Q" + fi.id + "};\r\nupdate \"public\".\"mdFormData\" set \"Value\"=mdFormData where \"Form_ID\" = form_ID and \"FormField_ID\" = formField_ID and \"FormSubmission_ID\" = formSub_ID;\r\nGET DIAGNOSTICS rowcount = ROW_COUNT;\r\nif rowcount = 0 then insert into \"public\".\"mdFormData\" values(form_ID, formField_ID, formSub_ID, mdFormData); end if;\r\n\r\n";
                }
                else
                {
                  tmpSql = "/*" + fi.id + "*/\r\nset @formField_ID = " + fi.row_ID.ToString() + "\r\nset @mdFormData ={/Q" + fi.id + "}\r\nupdate [dbo].[mdFormData] set [Value]=@mdFormData where [Form_ID] = @form_ID and [FormField_ID] = @formField_ID and [FormSubmission_ID] = @formSub_ID\r\nif @@rowcount = 0 insert into [dbo].[mdFormData] values(@form_ID, @formField_ID, @formSub_ID, @mdFormData)\r\n\r\n";
                }
                tmpSql = tmpSql.Replace("mdFormData", fi.DataTypeTableGet());
              }
              sbSql.Append(tmpSql);
            }
          }

          // deleteSql stays '!' when the form does not allow deletion.
          string deleteSql = "!";
          if (formItem.security.allowDelete)
          {
            deleteSql = "/* Form Designer: " + formItem.id + "*/\r\n";
            if (isPostgreSQL)
            {
              // The delete script finds the submission by row id or by a non-empty code, deletes
              // its values from each field's data table and then the submission, and returns
              // 'id|code|>DELETE'.
              deleteSql += "DO $$\r\ndeclare\r\nform_ID integer := " + formItem.row_ID.ToString() + ";\r\nformSub_Code varchar(45) := {/SubCode};\r\nformSub_ID integer := {/SubID};\r\nrowcount integer := 0;\r\nBEGIN\r\nselect \"Row_ID\",\"Code\" into formSub_ID, formSub_Code from \"public\".\"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\" = form_ID  and (\"Row_ID\" = formSub_ID or ( \"Code\" = formSub_Code and formSub_Code<>'')) limit 1;\r\nGET DIAGNOSTICS rowcount = ROW_COUNT;\r\nif rowcount > 0 then\r\n";
            }
            else
            {
              deleteSql += "declare @form_ID int  = " + formItem.row_ID.ToString() + "\r\ndeclare @formSub_Code varchar(45) = {/SubCode}\r\ndeclare @formSub_ID int = {/SubID}\r\nSET NOCOUNT OFF\r\nselect top 1 @formSub_ID = [Row_ID], @formSub_Code = [Code] from [dbo].[mdFormSubmission] WITH (NOLOCK) where [DataCat] = 30000 and [Form_ID] = @form_ID  and ([Row_ID] = @formSub_ID or ( [Code] = @formSub_Code and @formSub_Code<>''))\r\nif @@rowcount > 0\r\nbegin\r\n";
            }

            foreach (FieldItem fi in formItem.fields)
            {
              // Submit_ fields are skipped because their values live on the submission row itself.
              if (fi.row_ID >= 0 && !fi.dataType.StartsWith("Submit") && !fi.IsCalculated() && !fi.IsJoin())
              {
                if (isPostgreSQL)
                {
                  tmpSql = "  /*" + fi.id + "*/\r\n  delete from \"public\".\"" + fi.DataTypeTableGet() + "\" where \"Form_ID\" = form_ID and \"FormField_ID\" =" + fi.row_ID.ToString() + " and \"FormSubmission_ID\" = formSub_ID;\r\n\r\n";
                }
                else
                {
                  tmpSql = "  /*" + fi.id + "*/\r\n  SET NOCOUNT ON\r\n  delete from [dbo].[" + fi.DataTypeTableGet() + "] where [Form_ID] = @form_ID and [FormField_ID] =" + fi.row_ID.ToString() + " and [FormSubmission_ID] = @formSub_ID\r\n\r\n";
                }
                deleteSql += tmpSql;
              }
            }
            if (isPostgreSQL)
            {
              deleteSql += "  /*Submission*/\r\n  delete from \"public\".\"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\" = form_ID and \"Row_ID\" = formSub_ID;\r\nend if;\r\nPERFORM cast( formSub_ID as varchar) || '|' || formSub_Code || '|>DELETE'; /*return deleted details*/\r\n";
            }
            else
            {
              deleteSql += "  /*Submission*/\r\n  SET NOCOUNT OFF\r\n  delete from [dbo].[mdFormSubmission] where [DataCat] = 30000 and [Form_ID] = @form_ID and [Row_ID] = @formSub_ID\r\nend\r\nselect cast( @formSub_ID as varchar) + '|' + @formSub_Code + '|>DELETE' /*return deleted details*/\r\n";
            }

          }
          if (isPostgreSQL)
          {
            deleteSql += "END $$\r\n";
          }
          ti.writeback.sqlDelete = deleteSql;
          if (formItem.fields.Count > 0)
          {
            // When submission is allowed, the record SQL ends by returning 'id|code|>NEW' or
            // 'id|code|>EDIT'. Otherwise the record SQL is '!' and writeback is off. A form
            // without fields also has writeback off.
            if (formItem.workflow.allowSubmit)
            {
              if (isPostgreSQL)
              {
                ti.writeback.sqlRecord = sbSql.ToString() + "\r\nPERFORM cast( formSub_ID as varchar) || '|' || \"Code\" || '|>' || case when formSub_IsNew=1 then 'NEW' else 'EDIT' end \r\nfrom \"public\".\"mdFormSubmission\" where \"DataCat\" = 30000 and \"Row_ID\" = formSub_ID;  /*Return sumission id | unique key | mode*/\r\nEND $$;\r\n";
              }
              else
              {

                ti.writeback.sqlRecord = sbSql.ToString() + "\r\nselect cast( @formSub_ID as varchar) + '|' + [Code] + '|>' + case when @formSub_IsNew=1 then 'NEW' else 'EDIT' end \r\nfrom [dbo].[mdFormSubmission] WITH (NOLOCK) where [DataCat] = 30000 and [Row_ID] = @formSub_ID  /*Return sumission id | unique key | mode*/\r\n";
              }
              ti.behaviour.allowWriteBack = true;
            }
            else
            {
              ti.writeback.sqlRecord = "!";
              ti.behaviour.allowWriteBack = false;
            }
          }
          else
          {
            ti.behaviour.allowWriteBack = false;
          }
          if (formItem.workflow.tasksSubmit.Length > 0)
          {
            ti.comment += "[<WritebackTask:" + formItem.workflow.tasksSubmit + ">]";
          }
          if (formItem.workflow.tasksDelete.Length > 0)
          {
            ti.comment += "[<WritebackTaskDelete:" + formItem.workflow.tasksDelete + ">]";
          }
          // The restriction tag lists the allowed IDs, prefixed with '*' when admins are excluded.
          // Example: adminExclude with IDs 3 and 7 gives '*,3,7', and without adminExclude it
          // gives '3,7'.
          if (formItem.security.restrictSubmit.DisplayList().Length > 0)
          {
            string t = "";

            if (formItem.security.restrictSubmit.adminExclude)
            {
              t += "*";
            }
            foreach (SecurityRestrictItem sri in formItem.security.restrictSubmit.restrict)
            {
              if (t.Length == 0)
                t = sri.ID.ToString();
              else
                t += "," + sri.ID.ToString();
            }
            ti.comment += "[<WritebackSecurityRestrict:" + t + ">]";
          }

          ti.Sync(pi.table);
        }

        return true;
      }
      catch (Exception ex)
      {
        errorMessage = "DatamodelTableSync:" + ex.Message + "\r\n Form: " + formItem.id;
        Debug.Log.Error("DatamodelTableSync", errorMessage);
        return false;
      }
    }

    #endregion

    #region Form Item CRUD
    /// <summary>
    /// Opens a new connection from the system product's primary connection template. Callers must
    /// close it, and every caller here does so in a finally block.
    /// </summary>
    private static Connection.ItemInstance _GetConnection(Core core)
    {
      Connection.ItemDetails dets = new Connection.ItemDetails(core.product.GetSystem().connectionTemplate.GetPrimaryConnection());
      Connection.ItemInstance conn = dets.CreateInstance();
      Access.Open(conn);
      return conn;
    }
    /// <summary>
    /// this is used to update the local form information with database ids after a record is saved to the database
    /// </summary>
    /// <param name="core"></param>
    /// <param name="formItem"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static bool FormFieldIdsGet(Core core, FormItem formItem, out string errorMessage)
    {
      Connection.ItemInstance conn = null;
      IDataReader dr = null;
      errorMessage = "";
      try
      {
        conn = _GetConnection(core);
        string sql;
        if (conn.IsPostgreSQL)
        {
          sql = "select \"ID\",\"Row_ID\" from \"public\".\"mdFormField\" where \"DataCat\" = 30000 and \"Form_ID\" = " + formItem.row_ID.ToString();
        }
        else
        {
          sql = "select [ID],[Row_ID] from [dbo].[mdFormField] WITH (NOLOCK) where [DataCat] = 30000 and [Form_ID] = " + formItem.row_ID.ToString();
        }

        dr = Access.DataReaderOpen(conn, sql);
        string id;
        int rowId;
        // Each database row sets row_ID on the field with the same id, and fields with no stored
        // row keep their current value. A row that fails to read replaces errorMessage, but the
        // method still returns true.
        while (dr.Read())
        {
          try
          {
            id = dr.GetString(0);
            rowId = dr.GetInt32(1);
            foreach (FieldItem f in formItem.fields)
            {
              if (f.id.Equals(id))
              {
                f.row_ID = rowId;
                break;
              }
            }
          }
          catch (Exception e)
          {
            errorMessage = e.Message + "\r\n";
          }
        }
        Access.DataReaderClose(conn, dr);

        return true;
      }
      catch (Exception e)
      {

        errorMessage = "FormFieldIdsGet: " + e.Message + "\r\n Form:" + formItem.id;
        return false;
      }
      finally
      {
        Access.DataReaderClose(conn, dr);
        Access.ConnectionClose(conn);
      }
    }
    /// <summary>
    /// Used to get a short list of records for form design list views
    /// </summary>
    /// <param name="id"></param>
    /// <param name="getFieldArrays"></param>
    /// <param name="getStats"></param>
    /// <param name="getData"></param>
    /// <param name="list"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static bool ListGet(Core core, string id, bool getFieldArrays, bool getStats, bool getData, out List list, out string errorMessage)
    {
      errorMessage = "";
      list = new List();

      Connection.ItemInstance conn = null;
      string sql = "";
      IDataReader dr = null;
      try
      {
        conn = _GetConnection(core);

        sql = "select \"ID\",\"Group\",\"Code\",\"Title\",\"Row_ID\",\"Attributes\"\r\n";
        string prefix = conn.IsPostgreSQL ? "" : "N";
        // With stats, the query also returns the last submission time and the previous and next
        // scheduled dates, computed by database functions. The dbo schema is switched to public
        // for PostgreSQL further down.
        if (getStats)
        {
          sql += ",\"dbo\".\"mdFormSubmitLastDateUtc\"(\"Row_ID\"),\"dbo\".\"mdFormScheduleDate\"(\"Row_ID\",-1,'',0) ,\"dbo\".\"mdFormScheduleDate\"(\"Row_ID\",1,'',0)\r\n";
        }
        sql += "from \"mdFormList\" " + (conn.IsPostgreSQL ? "" : "WITH (NOLOCK)") + " where \"DataCat\" = 30000\r\n";
        if (id.Length > 0)
        {
          // A given id limits the query to that form, with an N prefix on SQL Server. Without an
          // id all forms are returned, ordered by group, code, title and id.
          sql += "and \"ID\" = " + prefix + Data.QuoteProtect(id, "'", true) + "\r\n";
        }
        else
        {
          sql += "order by 2,3,4,1\r\n";
        }
        if (conn.IsPostgreSQL)
        {//postgres uses the public schema instead of dbo
          sql = sql.Replace("\"dbo\".\"", "\"public\".\"");
        }
        // If the first query fails, a plain query without the stats functions is tried. The stats
        // reads below then fail inside their own try and leave those dates unset.
        try
        {
          dr = Access.DataReaderOpen(conn, sql);
        }
        catch
        {
          sql = "select \"ID\",\"Group\",\"Code\",\"Title\",\"Row_ID\",\"Attributes\" from \"dbo\".\"mdFormList\" " + (conn.IsPostgreSQL ? "" : "WITH (NOLOCK)") + " where \"DataCat\" = 30000\r\n";
          if (id.Length > 0)
          {
            sql += "and \"ID\" = " + prefix + Data.QuoteProtect(id, "'", true) + "\r\n";
          }
          else
          {
            sql += "order by 2,3,4,1\r\n";
          }
          if (conn.IsPostgreSQL)
          {//postgres uses the public schema instead of dbo
            sql = sql.Replace("\"dbo\".\"", "\"public\".\"");
          }
          dr = Access.DataReaderOpen(conn, sql);
        }


        while (dr.Read())
        {
          FormItem item = new FormItem();
          try
          {
            item.id = Strings.FormatObject(dr.GetValue(0));
            item.group = Strings.FormatObject(dr.GetValue(1));
            item.code = Strings.FormatObject(dr.GetValue(2));
            item.title = Strings.FormatObject(dr.GetValue(3));
            int iRowID = dr.GetInt32(4);
            try
            {
              // The Attributes column holds the serialised form, which replaces the item built
              // from the columns. An unreadable value keeps the column values, marks the title as
              // corrupt and disables the form.
              item = item.SerializeStringRead(dr.GetString(5));
              if (!getFieldArrays)
              {
                // Generated array child fields are removed unless the caller asked for them.
                ArrayFieldsRemove(item);
              }
              if (getStats)
              {
                try
                {
                  // DBNull dates become default(DateTime).
                  if ((dr.GetValue(6) is System.DBNull))
                  {
                    item.schedule.calTimeSubmitLast = default(DateTime);
                  }
                  else
                  {
                    item.schedule.calTimeSubmitLast = dr.GetDateTime(6);
                  }
                  if ((dr.GetValue(7) is System.DBNull))
                  {
                    item.schedule.calTimePrevious = default(DateTime);
                  }
                  else
                  {
                    item.schedule.calTimePrevious = dr.GetDateTime(7);
                  }
                  if ((dr.GetValue(8) is System.DBNull))
                  {
                    item.schedule.calTimeNext = default(DateTime);
                  }
                  else
                  {
                    item.schedule.calTimeNext = dr.GetDateTime(8);
                  }
                }
                catch
                {

                }
              }

            }
            catch
            {
              item.title = "(CORRUPT DATA) - " + item.title;
              item.enabled = false;
            }

            // row_ID is set after deserialisation so it is not lost when the item is replaced.
            item.row_ID = iRowID;
          }
          catch (Exception e)
          {
            // A failure on one row records its message, the item is still added, and the method
            // returns false at the end.
            errorMessage = e.Message + "\r\n";
          }
          if (getData)
          {
            // Data is loaded through DataGet using the requested id.
            if (DataGet(core, id, out Dataset d, out errorMessage))
            {
              item.data = new FormItemData(d);
            }
          }

          list.Add(item);


        }
        Access.DataReaderClose(conn, dr);

        // The method succeeds only if no error message was recorded.
        return (errorMessage.Length == 0);

      }
      catch (Exception e)
      {
        if (id.Length == 0)
        {
          errorMessage = "Form Designer Find ListGet error: " + errorMessage;
        }
        else
        {
          errorMessage = "Form Designer Find " + id + " error: " + errorMessage;
        }
        errorMessage += "\r\n" + e.Message + "\n\r" + sql;
        return false;
      }
      finally
      {
        Access.DataReaderClose(conn, dr);
        Access.ConnectionClose(conn);
      }

    }
    /// <summary>
    /// Wraps ListGet for a single id and returns the first form. It returns false when the list
    /// fails or is empty, and formItem is then the new empty FormItem.
    /// </summary>
    public static bool Find(Core core, string id, bool getFieldArrays, bool getStats, bool getData, out FormItem formItem, out string errorMessage)
    {
      errorMessage = "";
      formItem = new FormItem();
      try
      {
        errorMessage = "";
        List list = new List();
        try
        {
          if (!ListGet(core, id, getFieldArrays, getStats, getData, out list, out errorMessage) || (list == null) || (list.items.Count == 0))
          {
            return false;
          }
          formItem = list.items[0];
        }
        catch (Exception e)
        {
          errorMessage += e.Message;
          return false;
        }

        return true;

      }
      catch (Exception e)
      {
        errorMessage = "Form Designer Find " + id + " Error" + errorMessage + "r\n" + e.Message;
        return false;
      }
    }
    /// <summary>
    /// Used to delete submission records for the form.  Should be run before doing a patch commit if data is to cleared but the form id is not changing.  If the form id changes an SQL change will need to be written.
    /// </summary>
    /// <param name="core"></param>
    /// <param name="id"></param>
    /// <param name="dateStart"></param>
    /// <param name="dateEnd"></param>
    /// <param name="createdBy"></param>
    /// <param name="submissionCode"></param>
    /// <param name="other"></param>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static bool DeleteDataConditional(Core core, string id, DateTime dateStart, DateTime dateEnd, string createdBy, string submissionCode, string other, out string errorMessage)
    {
      Connection.ItemInstance conn = null;
      string sql = "";
      errorMessage = "";
      try
      {
        if (id.Trim().Length == 0)
        {
          errorMessage += "ID is blank";
          return false;
        }
        conn = _GetConnection(core);
        string prefix = "N";
        string suffix = "";
        if (conn.IsPostgreSQL)
        {
          prefix = "";
          suffix = ";";
        }
        // A form id that is not found counts as success, since there is nothing to delete.
        int form_ID = FormRowIdGet(core, conn, id);
        if (form_ID < 0)
        {
          return true;
        }
        // The full date range with no user or code filter deletes every value and submission of
        // the form. Commit passes default(DateTime) and now plus 100 years, which takes this path.
        if (dateStart.Year <= 1901 && dateEnd.Year >= 2100 && createdBy.Length == 0 && submissionCode.Length == 0)
        {
          //delete all
          string w = " where \"Form_ID\"=" + form_ID.ToString() + "\r\n";
          // PostgreSQL statements are separated by ';', while SQL Server runs the batch as it is.
          sql = "delete from \"mdFormDataInteger\"" + w + suffix
            + "delete from \"mdFormDataNumber\"" + w + suffix
            + "delete from \"mdFormDataCurrency\"" + w + suffix
            + "delete from \"mdFormDataDate\"" + w + suffix
            + "delete from \"mdFormDataTime\"" + w + suffix
            + "delete from \"mdFormDataCode\"" + w + suffix
            + "delete from \"mdFormDataString\"" + w + suffix
            + "delete from \"mdFormDataText\"" + w + suffix
            + "delete from \"mdFormDataBinary\"" + w + suffix
            + "delete from \"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\"=" + form_ID.ToString() + suffix + "\r\n";
        }
        else
        {

          // Otherwise values are deleted for submissions matching the creation-date range, a
          // case-insensitive creator and an exact code, and then those submissions are deleted.
          // The value deletes run first because their subquery has to find the submissions that
          // are still there.
          string w = " where \"FormSubmission_ID\" in (select \"Row_ID\" from \"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\"=" + form_ID.ToString()
                    + " and \"CreatedDate\" between " + SqlSetDate(dateStart) + " and " + SqlSetDate(dateEnd);
          if (createdBy.Length > 0)
          {
            w += " and lower(\"CreatedBy\")=lower(" + SqlSetChar(createdBy, prefix) + ")";
          }
          if (submissionCode.Length > 0)
          {
            w += " and \"Code\"=" + SqlSetChar(submissionCode, prefix);
          }
          w += ")\r\n";
          sql = "delete from \"mdFormDataInteger\"" + w + suffix
            + "delete from \"mdFormDataNumber\"" + w + suffix
            + "delete from \"mdFormDataCurrency\"" + w + suffix
            + "delete from \"mdFormDataDate\"" + w + suffix
            + "delete from \"mdFormDataTime\"" + w + suffix
            + "delete from \"mdFormDataCode\"" + w + suffix
            + "delete from \"mdFormDataString\"" + w + suffix
            + "delete from \"mdFormDataText\"" + w + suffix
            + "delete from \"mdFormDataBinary\"" + w + suffix
            + "delete from \"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\"=" + form_ID.ToString()
            + " \r\n and \"CreatedDate\" between " + SqlSetDate(dateStart) + " and " + SqlSetDate(dateEnd);
          if (createdBy.Length > 0)
          {
            sql += " and lower(\"CreatedBy\")=lower(" + SqlSetChar(createdBy, prefix) + ")";
          }
          if (submissionCode.Length > 0)
          {
            sql += " and \"Code\"=" + SqlSetChar(submissionCode, prefix);
          }
          sql += suffix;
        }
        Access.ExecuteCommand(conn, sql);
        errorMessage = "";
        return true;
      }
      catch (Exception e)
      {
        errorMessage = "Form Designer DeleteDataConditional " + id + " error: " + e.Message + "\r\n" + sql;
        return false;
      }
      finally
      {
        Access.ConnectionClose(conn);
      }

    }
    /// <summary>
    /// Removes a form completely: all value tables, submissions, field rows and the header row, in
    /// one batch. It then bumps the shared last-modified setting so other processes re-sync. A
    /// blank id fails, and an unknown id succeeds without doing anything.
    /// </summary>
    public static bool Delete(Core core, string id, out string errorMessage)
    {
      Connection.ItemInstance conn = null;
      string sql = "";
      errorMessage = "";
      try
      {
        if (id.Trim().Length == 0)
        {
          errorMessage += "ID is blank";
          return false;
        }
        conn = _GetConnection(core);
        int form_ID = FormRowIdGet(core, conn, id);
        if (form_ID < 0)
        {
          return true;
        }
        string suffix = conn.IsPostgreSQL ? ";" : "";
        string w = " where \"Form_ID\"=" + form_ID.ToString() + suffix + "\r\n";
        sql = "delete from \"mdFormDataInteger\"" + w
          + "delete from \"mdFormDataNumber\"" + w
          + "delete from \"mdFormDataCurrency\"" + w
          + "delete from \"mdFormDataDate\"" + w
          + "delete from \"mdFormDataTime\"" + w
          + "delete from \"mdFormDataCode\"" + w
          + "delete from \"mdFormDataString\"" + w
          + "delete from \"mdFormDataText\"" + w
          + "delete from \"mdFormDataBinary\"" + w
          + "delete from \"mdFormSubmission\" where \"DataCat\" = 30000 and \"Form_ID\"=" + form_ID.ToString() + suffix
          + "\r\ndelete from \"mdFormField\" where \"DataCat\" = 30000 and \"Form_ID\"=" + form_ID.ToString() + suffix
          + "\r\ndelete from \"mdFormList\" where \"DataCat\" = 30000 and \"Row_ID\"=" + form_ID.ToString() + suffix + "\r\n";

        Access.ExecuteCommand(conn, sql);
        SystemLastModifiedSet(core);
        errorMessage = "";
        return true;

      }
      catch (Exception e)
      {
        errorMessage = "Form Designer Delete " + id + " error: " + e.Message + "\r\n" + sql;
        return false;
      }
      finally
      {
        Access.ConnectionClose(conn);
      }
    }
    /// <summary>
    /// Reads a string column and maps DBNull to an empty string or to null, as requested.
    /// </summary>
    public static string DataStrGet(System.Data.IDataReader dr, int no, bool setNullToBlank)
    {
      if (dr.IsDBNull(no))
      {
        if (setNullToBlank) return "";
        return null;
      }
      return dr.GetString(no);
    }
    public static string DataStrGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return null;
      }
      return dr.GetString(no);
    }
    /// <summary>
    /// Turns a string into an SQL literal: null becomes the keyword null, empty becomes '', and
    /// other text is quoted, with an N prefix when isUnicode is set.
    /// </summary>
    public static string DataStrSet(string value, bool isUnicode)
    {
      if (value == null) return "null";
      if (value.Length == 0) return "''";
      if (isUnicode)
        return "N" + Data.QuoteProtect(value, "'", true);
      else
        return Data.QuoteProtect(value, "'", true);
    }
    public static object DataObjectGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return null;
      }
      return dr.GetValue(no);
    }
    /// <summary>
    /// Sentinel that stands for a null double in exported submission data; DataDoubleSet turns it
    /// back into SQL null.
    /// </summary>
    private static double _dataNullDouble = -6.1803398874989e+09;
    /// <summary>
    /// Reads with GetFloat, so the value passes through single precision before it widens to
    /// double.
    /// </summary>
    public static double DataDoubleGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return _dataNullDouble;
      }
      return dr.GetFloat(no);
    }
    /// <summary>
    /// Formats a double for SQL, replacing a comma decimal separator with a dot for cultures that
    /// use commas.
    /// </summary>
    public static string DataDoubleSet(double value)
    {
      if (value == _dataNullDouble) return "null";
      if (value == 0) return "0";
      return value.ToString().Replace(",", ".");
    }
    /// <summary>
    /// Sentinel for a null int, handled like the double sentinel by DataIntSet.
    /// </summary>
    private static int _dataNullInt = -61803398;
    /// <summary>
    /// nullsAreZero returns 0 instead of the sentinel for DBNull.
    /// </summary>
    public static int DataIntGet(System.Data.IDataReader dr, int no, bool nullsAreZero)
    {
      if (dr.IsDBNull(no))
      {
        if (nullsAreZero) return 0;
        return _dataNullInt;
      }
      return dr.GetInt32(no);
    }
    public static int DataIntGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return _dataNullInt;
      }
      return dr.GetInt32(no);
    }
    public static string DataIntSet(int value)
    {
      if (value == _dataNullInt) return "null";
      if (value == 0) return "0";
      return value.ToString();
    }
    /// <summary>
    /// Sentinel for a null long, turned back into SQL null by DataLongSet.
    /// </summary>
    private static long _dataNullLong = -6180339887;
    public static long DataLongGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return _dataNullLong;
      }
      return dr.GetInt64(no);
    }
    public static string DataLongSet(long value)
    {
      if (value == _dataNullLong) return "null";
      if (value == 0) return "0";
      return value.ToString();
    }
    /// <summary>
    /// default(DateTime) doubles as the null date, so a real default date is written back as null.
    /// </summary>
    private static DateTime _dataNullDate = default(DateTime);
    public static DateTime DataDateGet(System.Data.IDataReader dr, int no)
    {
      if (dr.IsDBNull(no))
      {
        return _dataNullDate;
      }
      return dr.GetDateTime(no);
    }
    public static string DataDateSet(DateTime value)
    {
      if (value == _dataNullDate) return "null";
      return Data.SqlDateTime(value);
    }
    /// <summary>
    /// Writes a form's exported submissions back into the database. The zipped JSON dataset in
    /// formItem.data is read, its field row ids are remapped to the current fields by id, and each
    /// submission becomes an insert into the submission table followed by one insert per field
    /// value. Statements run in batches. '[DataMerge]' skips submissions whose code already exists,
    /// and '[DataSubReset]' replaces creation and modification times with the restore time and
    /// clears the user names.
    /// </summary>
    public static bool DataRestore(Core core, FormItem formItem, bool isPostgreSQL, string options, out string errorMessage)
    {
      errorMessage = "";
      if ((formItem.data == null) || (formItem.data.recordCount <= 0))
      {
        return true;
      }
      Connection.ItemInstance conn = null;
      IDataReader dr = null;
      System.Text.StringBuilder bd = new System.Text.StringBuilder(30000);
      System.Text.StringBuilder sql = new System.Text.StringBuilder(64000);
      string sqlStatement = "";
      bool doMerge = options.Contains("[DataMerge]");
      bool doReset = options.Contains("[DataSubReset]");
      DateTime restoreUtc = DateTime.UtcNow;
      // SQL Server captures the new submission row id into @subRowID through @@IDENTITY.
      // PostgreSQL wraps each batch in a DO block and uses RETURNING … INTO subRowID.
      string starter = "declare @subRowID int =0\r\n";
      string subTable = "insert into \"dbo\".\"mdFormSubmission\"(\"DataCat\",\"Form_ID\",\"Code\",\"Status\",\"Category\",\"ReviewedDate\",\"ReviewedUser\",\"ApprovedDate1\",\"ApprovedUser1\",\"ApprovedDate2\",\"ApprovedUser2\",\"ApprovedDate3\",\"ApprovedUser3\",\"Comments\",\"Reference1\",\"Reference2\",\"TimeNext\",\"TimeDue\",\"ScheduledDate\",\"CreatedDate\",\"CreatedBy\",\"LastModified\",\"ModifiedBy\",\"Version\",\"OtherInt1\",\"OtherInt2\",\"OtherFloat1\",\"OtherFloat2\",\"OtherDate1\",\"OtherDate2\",\"OtherText1\",\"OtherText2\",\"Attributes\")\r\nvalues(30000"
        + "," + formItem.row_ID.ToString();
      string getRowId = "set @subRowID=@@IDENTITY\r\n";

      // true selects N-prefixed literals on SQL Server; PostgreSQL gets plain literals.
      bool pgUseIdPrefx = true;
      if (isPostgreSQL)
      {
        starter = "DO $$\r\nDECLARE subRowID integer :=0;\r\nBEGIN\r\n";
        subTable = subTable.Replace("\"dbo\".", "\"public\".");
        getRowId = "RETURNING \"mdFormSubmission\".\"Row_ID\" INTO subRowID;\r\n";
        pgUseIdPrefx = false;

      }
      try
      {
        Dataset ds = new Dataset().SerializeStringReadJsonZip(formItem.data.data);
        conn = _GetConnection(core);
        int subCount = 0;
        sql.Clear();
        sql.Append(starter);

        // Dataset fields take the row id of the current field with the same id, so values land on
        // the field rows Commit has just written. Fields without a match keep the row id they were
        // exported with.
        foreach (FieldItem f in formItem.fields)
        {
          foreach (DatasetField df in ds.fields)
          {
            if (f.id.Equals(df.id))
            {
              df.row_ID = f.row_ID;
              break;
            }
          }
        }

        foreach (DatasetSubmission s in ds.submissions)
        {
          if (doReset)
          {
            //use the values provided below but overwrite the local time to the restore time and reset the user details so it cannot be used for forensic tracking
            s.sub.createdDate = restoreUtc;
            s.sub.createdBy = "";
            s.sub.lastModified = restoreUtc;
            s.sub.modifiedBy = "";
          }
          bd.Clear();
          if (doMerge)
          {
            if (isPostgreSQL)
            {
              bd.Append("if not exists (select 1 from \"public\".\"mdFormSubmission\" where \"DataCat\"=30000 and \"Form_ID\"=" + formItem.row_ID.ToString()
                + " and \"Code\"=" + Data.SqlChar(s.sub.id) + ") then\r\n");
            }
            else
            {
              bd.Append("if not exists (select 1 from [dbo].[mdFormSubmission] WITH (NOLOCK) where [DataCat]=30000 and [Form_ID]=" + formItem.row_ID.ToString()
                + " and [Code]=" + Data.SqlNChar(s.sub.id) + ")\r\n");
              bd.Append("begin\r\n");
            }
          }
          bd.Append(subTable);

          bd.Append("," + DataStrSet(s.sub.id, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.status, false));
          bd.Append("," + DataStrSet(s.sub.category, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.reviewedDate));
          bd.Append("," + DataStrSet(s.sub.reviewedUser, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.approvedDate1));
          bd.Append("," + DataStrSet(s.sub.approvedUser1, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.approvedDate2));
          bd.Append("," + DataStrSet(s.sub.approvedUser2, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.approvedDate3));
          bd.Append("," + DataStrSet(s.sub.approvedUser3, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.comments, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.reference1, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.reference2, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.timeNext));
          bd.Append("," + DataDateSet(s.sub.timeDue));
          // A submission without a scheduled date gets the local date of its creation time.
          if (s.sub.scheduledDate.Year <= 1)
            bd.Append("," + DataDateSet(Data.ValDate(s.sub.createdDate.ToLocalTime())));
          else
            bd.Append("," + DataDateSet(s.sub.scheduledDate));
          bd.Append("," + DataDateSet(s.sub.createdDate));
          bd.Append("," + DataStrSet(s.sub.createdBy, pgUseIdPrefx));
          bd.Append("," + DataDateSet(s.sub.lastModified));
          bd.Append("," + DataStrSet(s.sub.modifiedBy, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.version, pgUseIdPrefx));
          bd.Append("," + DataIntSet(s.sub.otherInt1));
          bd.Append("," + DataIntSet(s.sub.otherInt2));
          bd.Append("," + DataDoubleSet(s.sub.otherFloat1));
          bd.Append("," + DataDoubleSet(s.sub.otherFloat2));
          bd.Append("," + DataDateSet(s.sub.otherDate1));
          bd.Append("," + DataDateSet(s.sub.otherDate2));
          bd.Append("," + DataStrSet(s.sub.otherText1, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.otherText2, pgUseIdPrefx));
          bd.Append("," + DataStrSet(s.sub.attributes, pgUseIdPrefx));
          bd.Append(")\r\n" + getRowId);
          foreach (DatasetField df in ds.fields)
          {
            // Data table names with characters other than letters, digits and underscores are
            // skipped, because the name is joined directly into the SQL text.
            if (df.dataTypeTable == null || !System.Text.RegularExpressions.Regex.IsMatch(df.dataTypeTable, "^[A-Za-z0-9_]+$"))
            {
              continue;
            }
            if (isPostgreSQL)
            {
              bd.Append("insert into \"public\".\"" + df.dataTypeTable + "\" values(" + formItem.row_ID.ToString() + "," + df.row_ID.ToString() + ",subRowID");
            }
            else
            {
              bd.Append("insert into [dbo].[" + df.dataTypeTable + "] values(" + formItem.row_ID.ToString() + "," + df.row_ID.ToString() + ",@subRowID");
            }
            // Values are written by field kind: numbers and dates through the Data helpers,
            // binaries as value, file name, type and size, and everything else as a quoted string
            // or null.
            if (df.isNumber)
            {
              bd.Append("," + Data.SqlNum(s.values[df.index]) + ")");
              if (isPostgreSQL)
                bd.Append(";\r\n");
              else
                bd.Append("\r\n");
            }
            else if (df.isDate)
            {
              bd.Append("," + Data.SqlDateTime(s.values[df.index]) + ")");
              if (isPostgreSQL)
                bd.Append(";\r\n");
              else
                bd.Append("\r\n");
            }
            else if (df.isBinary)
            {
              if (s.values[df.index] == null)
              {
                bd.Append(",null,null,null,0)");
                if (isPostgreSQL)
                  bd.Append(";\r\n");
                else
                  bd.Append("\r\n");
              }
              else
              {
                // Binary values are JSON objects, and only a value matching '0x' followed by hex
                // digits is written: on PostgreSQL through decode(…,'hex') without the prefix, on
                // SQL Server as a binary literal. Anything else stores nulls with size 0.
                DatasetFieldBinary fb = (DatasetFieldBinary)JsonConvert.DeserializeObject(s.values[df.index].ToString(), (new DatasetFieldBinary()).GetType());
                if (fb != null && fb.value != null && System.Text.RegularExpressions.Regex.IsMatch(fb.value, "^0x[0-9A-Fa-f]*$"))
                {
                  if (isPostgreSQL)
                  {
                    bd.Append(",decode('" + fb.value.Substring(2) + "','hex')");
                    bd.Append("," + Data.SqlChar(fb.meta));
                    bd.Append("," + Data.SqlChar(fb.type));
                    bd.Append("," + Data.SqlNum(fb.size) + ");\r\n");
                  }
                  else
                  {
                    bd.Append("," + fb.value);
                    bd.Append("," + Data.SqlNChar(fb.meta));
                    bd.Append("," + Data.SqlNChar(fb.type));
                    bd.Append("," + Data.SqlNum(fb.size) + ")\r\n");
                  }
                }
                else
                {
                  bd.Append(",null,null,null,0)");
                  if (isPostgreSQL)
                    bd.Append(";\r\n");
                  else
                    bd.Append("\r\n");
                }
              }

            }
            else
            {
              if (s.values[df.index] == null)
              {
                bd.Append(",null)");
                if (isPostgreSQL)
                  bd.Append(";\r\n");
                else
                  bd.Append("\r\n");
              }
              else
              {
                if (isPostgreSQL)
                {
                  bd.Append("," + Data.SqlChar(s.values[df.index]) + ");\r\n");
                }
                else
                {
                  bd.Append("," + Data.SqlNChar(s.values[df.index]) + ")\r\n");
                }
              }
            }
          }
          if (doMerge)
          {
            if (isPostgreSQL)
            {
              bd.Append("end if;\r\n");
            }
            else
            {
              bd.Append("end\r\n");
            }
          }
          else
          {
            bd.Append("\r\n");
          }
          sql.Append(bd);
          subCount++;
          // A batch runs once more than 40 submissions or more than 60000 characters have built
          // up, and a fresh batch then starts with the declarations. Example: 100 submissions run
          // as batches of 41, 41 and 18.
          if (subCount > 40 || sql.Length > 60000)
          {
            subCount = 0;
            if (isPostgreSQL)
            {
              sql.Append("\r\nEND $$;\r\n");
            }
            sqlStatement = sql.ToString();
            sql.Clear();
            sql.Append(starter);
            Access.ExecuteCommand(conn, sqlStatement);
          }
        }
        // The remaining partial batch runs at the end.
        if (subCount > 0)
        {
          if (isPostgreSQL)
          {
            sql.Append("\r\nEND $$;\r\n");
          }
          sqlStatement = sql.ToString();
          Access.ExecuteCommand(conn, sqlStatement);
        }
        return true;
      }
      catch (Exception e)
      {
        errorMessage = e.Message;
        return false;
      }
      finally
      {
        Access.DataReaderClose(conn, dr);
        Access.ConnectionClose(conn);
      }
    }
    /// <summary>
    /// Exports one form's submissions into a Dataset. It loads the form with its array fields,
    /// refreshes the field row ids, and runs a single query that selects the submission columns and
    /// left-joins each field's data table under alias 'J' plus the field id. Values are read back
    /// in the same column order: the fixed submission columns first, then one column per field, or
    /// four for binary fields.
    /// </summary>
    public static bool DataGet(Core core, string id, out Dataset dataset, out string errorMessage)
    {
      errorMessage = "";
      FormItem formItem = new FormItem();
      dataset = new Dataset();
      galrarix.Connection.ItemInstance conn = null;
      IDataReader dr = null;
      string sql = "";
      string sel = "";
      string tbl = "";
      string whr = "";
      try
      {
        if (!Find(core, id, true, false, false, out formItem, out errorMessage))
        {
          return false;
        }
        if (!FormFieldIdsGet(core, formItem, out errorMessage))
        {
          return false;
        }
        conn = _GetConnection(core);


        dataset = new Dataset(formItem);
        sel = "select SB.\"Row_ID\",SB.\"Code\",SB.\"Status\",SB.\"Category\",\r\n SB.\"ReviewedDate\",SB.\"ReviewedUser\",SB.\"ApprovedDate1\",SB.\"ApprovedUser1\"\r\n,SB.\"ApprovedDate2\",SB.\"ApprovedUser2\",SB.\"ApprovedDate3\",SB.\"ApprovedUser3\"\r\n,SB.\"Comments\",SB.\"Reference1\",SB.\"Reference2\"\r\n,SB.\"TimeNext\",SB.\"TimeDue\",SB.\"ScheduledDate\"\r\n,SB.\"CreatedDate\",SB.\"CreatedBy\",SB.\"LastModified\",SB.\"ModifiedBy\",SB.\"Version\"\r\n,SB.\"OtherInt1\",SB.\"OtherInt2\",SB.\"OtherFloat1\",SB.\"OtherFloat2\",SB.\"OtherDate1\",SB.\"OtherDate2\",SB.\"OtherText1\",SB.\"OtherText2\",SB.\"Attributes\"\r\n";
        if (conn.IsPostgreSQL)
        {
          tbl = "from \"public\".\"mdFormSubmission\" SB\r\n";
        }
        else
        {
          tbl = "from \"dbo\".\"mdFormSubmission\" SB WITH (NOLOCK)\r\n";
        }
        whr = "where SB.\"DataCat\" = 30000 and SB.\"Form_ID\" = " + formItem.row_ID.ToString() + "\r\n";
        foreach (DatasetField f in dataset.fields)
        {
          tbl += ("left outer join " + (conn.IsPostgreSQL ? "\"public\"" : "\"dbo\"") + ".\"" + f.dataTypeTable + "\" JFLD " + (conn.IsPostgreSQL ? "" : "WITH (NOLOCK)") + " ON JFLD.\"Form_ID\" = " + formItem.row_ID.ToString() + " and JFLD.\"FormField_ID\" = " + f.row_ID.ToString() + " and JFLD.\"FormSubmission_ID\" = SB.\"Row_ID\" \r\n").Replace("JFLD", "J" + f.id);
          if (f.isBinary)
          {
            // Binary fields select Meta, Type, Size and Value in the order the reading loop
            // expects.
            sel += ",JFLD.\"Meta\",JFLD.\"Type\",JFLD.\"Size\",JFLD.\"Value\"\r\n".Replace("JFLD", "J" + f.id);
          }
          else
          {
            sel += ",J" + f.id + ".\"Value\"\r\n";
          }
        }
        sql = sel + tbl + whr + "order by 1\r\n";
        dr = Access.DataReaderOpen(conn, sql);
        int no = 0;
        FormItemSubmission fs = null;
        DatasetSubmission ds = null;
        DatasetFieldBinary fb = null;
        while (dr.Read())
        {
          fs = new FormItemSubmission();
          ds = new DatasetSubmission(fs);
          try
          {
            no = 0;
            fs.row_ID = DataIntGet(dr, no++);
            fs.id = DataStrGet(dr, no++, true);
            fs.status = DataStrGet(dr, no++, true);
            fs.category = DataStrGet(dr, no++, true);
            fs.reviewedDate = DataDateGet(dr, no++);
            fs.reviewedUser = DataStrGet(dr, no++, true);
            fs.approvedDate1 = DataDateGet(dr, no++);
            fs.approvedUser1 = DataStrGet(dr, no++, true);
            fs.approvedDate2 = DataDateGet(dr, no++);
            fs.approvedUser2 = DataStrGet(dr, no++, true);
            fs.approvedDate3 = DataDateGet(dr, no++);
            fs.approvedUser3 = DataStrGet(dr, no++, true);
            fs.comments = DataStrGet(dr, no++, true);
            fs.reference1 = DataStrGet(dr, no++, true);
            fs.reference2 = DataStrGet(dr, no++, true);
            fs.timeNext = DataDateGet(dr, no++);
            fs.timeDue = DataDateGet(dr, no++);
            fs.scheduledDate = DataDateGet(dr, no++);
            fs.createdDate = DataDateGet(dr, no++);
            fs.createdBy = DataStrGet(dr, no++);
            fs.lastModified = DataDateGet(dr, no++);
            fs.modifiedBy = DataStrGet(dr, no++);
            fs.version = DataStrGet(dr, no++);
            fs.otherInt1 = DataIntGet(dr, no++);
            fs.otherInt2 = DataIntGet(dr, no++);
            fs.otherFloat1 = DataDoubleGet(dr, no++);
            fs.otherFloat2 = DataDoubleGet(dr, no++);
            fs.otherDate1 = DataDateGet(dr, no++);
            fs.otherDate2 = DataDateGet(dr, no++);
            fs.otherText1 = DataStrGet(dr, no++);
            fs.otherText2 = DataStrGet(dr, no++);
            fs.attributes = DataStrGet(dr, no++);
            foreach (DatasetField f in dataset.fields)
            {
              //find the values
              if (f.isBinary)
              {
                fb = new DatasetFieldBinary();
                fb.meta = DataStrGet(dr, no++);
                fb.type = DataStrGet(dr, no++);
                fb.size = DataLongGet(dr, no++);
                object val = DataObjectGet(dr, no++);
                // Binary content is stored as '0x' plus hex, the form that DataRestore accepts.
                if (val is byte[])
                {
                  fb.value = "0x" + Data.ArrayToHex((byte[])val);
                }
                else
                {
                  fb.value = null;
                }
                ds.AddBinary(fb);

              }
              else
              {
                ds.Add(DataObjectGet(dr, no++));
              }
            }
            // Only rows that read completely are added; a row that fails is dropped by the empty
            // catch below.
            dataset.submissions.Add(ds);
          }
          catch
          {

          }
        }
        Access.DataReaderClose(conn, dr);

        return (errorMessage.Length == 0);

      }
      catch (Exception e)
      {
        if (id.Length == 0)
        {
          errorMessage = "Form Designer DataGet error: " + errorMessage;
        }
        else
        {
          errorMessage = "Form Designer DataGet " + id + " error: " + errorMessage;
        }
        errorMessage += "\r\n" + e.Message + "\n\r" + sql;
        return false;
      }
      finally
      {
        Access.DataReaderClose(conn, dr);
        Access.ConnectionClose(conn);
      }

    }
    /// <summary>
    /// Function to efficiently request the row_id from the header table using the users connection optioally within a transaction imn the connection
    /// </summary>
    /// <param name="core"></param>
    /// <param name="conn"></param>
    /// <param name="id"></param>
    /// <returns></returns>
    public static int FormRowIdGet(Core core, Connection.ItemInstance conn, string id)
    {
      IDataReader dr = null;
      // The result stays -1 when no row matches or the query fails.
      int iRow = -1;
      string sql = "";
      if (conn.IsPostgreSQL)
      {
        sql = "select \"Row_ID\" from \"public\".\"mdFormList\" where \"DataCat\" = 30000 and \"ID\" = " + Data.QuoteProtect(id, "'", true) + " limit 1";
      }
      else
      {
        sql = "select top 1 \"Row_ID\" from [dbo].[mdFormList] WITH (NOLOCK) where [DataCat] = 30000 and [ID] = N" + Data.QuoteProtect(id, "'", true);
      }
      try
      {
        dr = Access.DataReaderOpen(conn, sql);
        while (dr.Read())
        {
          iRow = dr.GetInt32(0);
        }
        Access.DataReaderClose(conn, dr);
      }
      catch
      {
        Access.DataReaderClose(conn, dr);
      }
      return iRow;
    }
    /// <summary>
    /// Function to efficiently request the all the field row_ids for the form using the users connection optioally within a transaction imn the connection
    /// </summary>
    /// <param name="core"></param>
    /// <param name="conn"></param>
    /// <param name="form_ID"></param>
    /// <returns></returns>
    public static Schema.GeneralList.List FormFieldRowIdListGet(Core core, Connection.ItemInstance conn, int form_ID)
    {
      Schema.GeneralList.List lst = new Schema.GeneralList.List();
      IDataReader dr = null;
      string sql;
      if (conn.IsPostgreSQL)
      {
        sql = "select \"ID\",\"Row_ID\" from \"public\".\"mdFormField\" where \"DataCat\" = 30000 and \"Form_ID\" = " + form_ID.ToString();

      }
      else
      {
        sql = "select [ID],[Row_ID] from [dbo].[mdFormField] WITH (NOLOCK) where [DataCat] = 30000 and [Form_ID] = " + form_ID.ToString();
      }
      try
      {
        dr = Access.DataReaderOpen(conn, sql);
        while (dr.Read())
        {
          // Each item pairs the field id with its row id. A failed query returns whatever was read
          // before the failure.
          lst.Add(new Schema.GeneralList.Item(dr.GetString(0), dr.GetInt32(1), null));
        }
        Access.DataReaderClose(conn, dr);
      }
      catch
      {
        Access.DataReaderClose(conn, dr);
      }
      return lst;
    }
    /// <summary>
    /// Looks up one field's row id within a form, returning -1 when it is missing or the query
    /// fails.
    /// </summary>
    public static int FormFieldRowIdGet(Core core, Connection.ItemInstance conn, int form_ID, string id)
    {
      IDataReader dr = null;
      int iRow = -1;
      string sql;
      if (conn.IsPostgreSQL)
      {
        sql = "select \"Row_ID\" from \"public\".\"mdFormField\" where \"DataCat\" = 30000 and \"Form_ID\" = " + form_ID.ToString() + " and \"ID\" = " + Data.QuoteProtect(id, "'", true) + " limit 1";
      }
      else
      {
        sql = "select top 1 [Row_ID] from " + "[dbo].[mdFormField] WITH (NOLOCK) where [DataCat] = 30000 and [Form_ID] = " + form_ID.ToString() + " and [ID] = N" + Data.QuoteProtect(id, "'", true);

      }
      try
      {
        dr = Access.DataReaderOpen(conn, sql);
        while (dr.Read())
        {
          iRow = dr.GetInt32(0);
        }
        Access.DataReaderClose(conn, dr);
      }
      catch
      {
        Access.DataReaderClose(conn, dr);
      }
      return iRow;
    }
    /// <summary>
    /// Removes generated array child fields, recognised by a non-empty parentId. It walks backwards
    /// so a removal does not shift indexes still to be visited.
    /// </summary>
    public static bool ArrayFieldsRemove(FormItem formItem)
    {
      try
      {
        for (int i = formItem.fields.Count - 1; i >= 0; i--)
        {
          if (formItem.fields[i].parentId != null && formItem.fields[i].parentId.Length != 0)
          {
            formItem.fields.RemoveAt(i);
          }
        }
        return true;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Expands each enabled array field into one child field per entry of its value list, inserted
    /// right after the parent. Existing children are removed first, so repeated calls do not
    /// duplicate them. Each child is a clone carrying the entry's code, description and value, a
    /// parentId pointing at the parent and an id derived from a hash of the code. The first child
    /// carries the section header and collapse setting, and the last child carries the footer.
    /// </summary>
    public static bool ArrayFieldsAdd(Core core, FormItem formItem)
    {
      try
      {
        ArrayFieldsRemove(formItem);
        galrarix.Library.Resolver r = null;
        Schema.Field.ValueList.List l = null;
        for (int i = 0; i < formItem.fields.Count; i++)
        {
          if (formItem.fields[i].enabled && formItem.fields[i].ArrayActive())//resolution is only active for arrays which should only be port/drill selections where they are guranteed to be internally unique and not subject to change
          {
            if (r == null)
            {
              r = new galrarix.Library.Resolver();
            }
            r._productItem = core.product.GetSystem();
            l = new Schema.Field.ValueList.List();
            FieldItem fa = formItem.fields[i];
            // The parent's SQL conversion string is computed here as well.
            fa.lookup.sqlConvertValue = ValueListConvertSql(core, formItem, fa);
            string rs = ValueListConvert(ResolveReferences(fa.array.list, core, formItem, fa), false, false);
            if (l.Load(rs, r, false, out string em))
            {
              int ix = 0;
              for (int j = 0; j < l.items.Count; j++)
              {
                Schema.Field.ValueList.Item ai = l.items[j];
                FieldItem fc = fa.Clone();
                fc.array.list = "";
                fc.array.itemCode = ai.code;
                fc.array.itemDescription = ai.description;
                fc.array.itemValue = ai.outputValue;
                // The id suffix is the last 12 characters of a GUID seeded from the groomed,
                // upper-cased code without '_', '-' or '.', so the same code always gives the same
                // child id.
                string ud = galrarix.Library.Strings.CodeGroomForInvalidChars(ai.code).ToUpper().Replace("_", "").Replace("-", "").Replace(".", "");
                ud = galrarix.Library.Strings.Right(galrarix.Library.Data.GuidBasedOnSeedText(ud).ToString(), 12).ToUpper();

                fc.array.list = "";
                fc.parentId = fa.id;
                fc.id = fa.id + "_" + ud;//array items are hashed and used as the id for the sql unique name so the id does not exceed the column capacity.
                ix++;
                fc.array.order = ix;
                // Caption order: the array caption template; else the description when it equals
                // the value; else 'value - description'.
                if (fc.array.caption.Length > 0)
                {
                  fc.caption = ResolveReferences(fc.array.caption, core, formItem, fc);
                }
                else if (ai.outputValue.Equals(ai.description, StringComparison.OrdinalIgnoreCase))
                {
                  fc.caption = ai.description;
                }
                else
                {
                  fc.caption = ai.outputValue + " - " + ai.description;
                }
                if (fc.array.description.Length > 0)
                {
                  fc.description = ResolveReferences(fc.array.description, core, formItem, fc);
                }
                else
                {
                  fc.description = fc.caption;
                }

                if (fa.comments.Length > 0 && fa.description.Length == 0)
                {
                  fc.comments = ResolveReferences(fc.comments, core, formItem, fc);
                }

                //first item array items get a section heading for the group.  If the source has no section heading then use the caption or description of the driving field
                //last item array gets a footer added
                if (ix == 1)
                {
                  if (fa.header.Length > 0)
                  {
                    fc.header = ResolveReferences(fa.header, core, formItem, fa);
                  }
                  else
                  {
                    if (fa.description.Length == 0 && fa.caption.Length > 0)
                    {
                      fc.header = ResolveReferences(fa.caption, core, formItem, fa);
                    }
                    else if (fa.description.Length > 0)
                    {
                      fc.header = ResolveReferences(fa.description, core, formItem, fa);
                    }
                    else
                    {
                      fc.header = "";
                    }
                  }
                  fc.attr.collapseDisplay = fa.attr.collapseDisplay;

                  fc.footer = "";
                }
                else
                {
                  fc.header = "";
                  fc.footer = "";
                  fc.attr.collapseDisplay = "";
                  if (j == (l.items.Count - 1) && fa.footer.Length > 0)
                  {
                    fc.footer = ResolveReferences(fa.footer, core, formItem, fa);
                  }
                }
                try
                {
                  // After the insert, i moves past the new child, so the outer loop skips it and
                  // the next child is inserted after it.
                  formItem.fields.Insert(i + 1, fc);
                  i++;
                }
                catch
                {
                  formItem.fields.Add(fc);
                }
              }
            }
          }
        }
        return true;
      }
      catch
      {
        return false;
      }
    }
    /// <summary>
    /// Recomputes every submission code of a form. All codes are first reset to a creation
    /// timestamp plus random GUID fragments. When the form has unique fields, the codes are then
    /// set to the hashed join of those fields' values, read from each value table. A failure of
    /// this second step is reported as a uniqueness problem with a hint to add more unique fields.
    /// </summary>
    public static bool KeyRebuild(Core core, FormItem formItem, bool isPostgreSQL, out string errorMessage)
    {
      errorMessage = "";
      Connection.ItemInstance conn = null;
      string sql = "";
      try
      {
        conn = _GetConnection(core);
        string key = "";
        string join = "";

        foreach (FieldItem fi in formItem.fields)
        {
          if (fi.row_ID >= 0 && !fi.ArrayActive() && fi.attr.isUnique && fi.enabled)
          {
            // Each value table is aliased 'J' plus the field id and joined to the submission alias
            // SB.
            string t = "J" + fi.id.Trim();
            if (key.Length > 0) key += "+'|'+";
            if (fi.DataTypeIsNumber())
            {
              if (isPostgreSQL)
              {
                key += "COALESCE( cast( " + t + ".\"Value\" as varchar),'')";
              }
              else
              {
                key += "isnull( cast( " + t + ".[Value] as varchar),'')";
              }
            }
            else if (fi.DataTypeTableGet().Contains("Date"))
            {
              if (isPostgreSQL)
              {
                key += "COALESCE(TO_CHAR(" + t + ".\"Value\" AT TIME ZONE 'UTC', 'YYYY-MM-DD HH24:MI:SS'), '')";
              }
              else
              {
                key += "isnull( convert(varchar(19)," + t + ".[Value],20),'')";
              }
            }
            else if (fi.DataTypeTableGet().Contains("Binary"))
            {
              if (isPostgreSQL)
              {
                key += "COALESCE(substring(" + t + ".\"Meta\" FROM 1 FOR 199),'')";
              }
              else
              {
                key += "isnull(substring(" + t + ".[Meta],0,200),'')";
               }
            }
            else
            {
              if (isPostgreSQL)
              {
                key += "COALESCE( " + t + ".\"Value\",'')";
              }
              else
              {
                key += "isnull( " + t + ".[Value],'')";
              }
            }
            if (isPostgreSQL)
            {
              join += "left outer join \"public\".\"" + fi.DataTypeTableGet() + "\" " + t + " on " + t + ".\"Form_ID\" = SB.\"Form_ID\" and " + t + ".\"FormField_ID\" = " + fi.row_ID.ToString() + " and " + t + ".\"FormSubmission_ID\" = SB.\"Row_ID\"\r\n";
            }
            else
            {
              join += "left outer join [dbo].[" + fi.DataTypeTableGet() + "] " + t + " on " + t + ".[Form_ID] = SB.[Form_ID] and " + t + ".[FormField_ID] = " + fi.row_ID.ToString() + " and " + t + ".[FormSubmission_ID] = SB.[Row_ID]\r\n";
            }


          }
        }

        if (isPostgreSQL)
        {
          sql = "UPDATE \"public\".\"mdFormSubmission\" SET \"Code\" = TO_CHAR(\"CreatedDate\", 'YYYYMMDD-HH24MISS-') || SUBSTRING(GEN_RANDOM_UUID()::TEXT, 1, 6) || '-' || SUBSTRING(GEN_RANDOM_UUID()::TEXT, 1, 6) WHERE \"DataCat\" = 30000 AND \"Form_ID\" =  " + formItem.row_ID.ToString() + ";";
        }
        else
        {
          sql = "update [dbo].[mdFormSubmission] set [Code] = format([CreatedDate],'yyyyMMdd-HHmmss-') + left(newid(),6) + '-' + left(newid(),6) where [DataCat] = 30000 and [Form_ID] = " + formItem.row_ID.ToString();
        }
        Access.ExecuteCommand(conn, sql);

        //now give this some key data.  This can fail if the key does not provide enough uniqueness. this is a legitimate business rule
        if (key.Length > 0)
        {
          if (isPostgreSQL)
          {
            sql = "update \"public\".\"mdFormSubmission\" set \"Code\" = \"public\".\"mdHashValue\"(" + key + ",'X',45,8)" + "\r\nfrom \"public\".\"mdFormSubmission\" SB\r\n" + join + "where SB.\"DataCat\" = 30000 and SB.\"Form_ID\" = " + formItem.row_ID.ToString() + ";";
          }
          else
          {
            sql = "update [dbo].[mdFormSubmission] set [Code] = [dbo].[mdHashValue](" + key + ",'X',45,8)" + "\r\nfrom [dbo].[mdFormSubmission] SB\r\n" + join + "where SB.[DataCat] = 30000 and SB.[Form_ID] = " + formItem.row_ID.ToString();
          }
          try
          {
            Access.ExecuteCommand(conn, sql);
          }
          catch (Exception e)
          {
            errorMessage = "Unique key errors can be caused by not having enough unique fields to prevent existing data from generating a duplicate key" + "\r\nTry adding more unique fields\r\n" + e.Message;
            return false;
          }
        }
        return true;
      }
      catch (Exception e)
      {
        errorMessage += e.Message + "\r\n" + sql;
        return false;
      }
      finally
      {
        Access.ConnectionClose(conn);
      }
    }
    /// <summary>
    /// Saves a form definition and rebuilds its model table. The header row is found by idOriginal
    /// or id and inserted when missing. For an existing form, '[DataClearDown]' or '[DataReplace]'
    /// deletes all submissions first. Array fields are expanded, the header and each field are
    /// written, and stored fields no longer in the form are deleted with their values. Optional
    /// data restore ('[DataMerge]' or '[DataReplace]') and key rebuild ('[KeyRebuild]') then run
    /// before DatamodelTableSync. Errors build up in errorMessage, and the result is true only when
    /// it stays empty.
    /// </summary>
    public static bool Commit(galrarix.Core core, FormItem formItem, string options, out string errorMessage)
    {
      if (options == null) options = "";
      errorMessage = "";
      string result = "";
      string sql = "";
      Connection.ItemInstance conn = null;
      try
      {
        if (formItem.id.Trim().Length == 0)
        {
          errorMessage += "code is blank";
          return false;
        }
        conn = _GetConnection(core);//put this here so that the below logic runs after we determine that we can connect (incase we crash)

        string id = formItem.id.Trim();
        if (formItem.idOriginal.Trim().Length > 0)
        {
          id = formItem.idOriginal.Trim();//here for legacy reasons
        }
        int form_ID = FormRowIdGet(core, conn, id);
        string unicodeN = "N";
        if (conn.IsPostgreSQL)
          unicodeN = "";

        if (form_ID < 0)
        {
          //we are creating a new item
          formItem.createdDate = DateTime.UtcNow;
          // A new form gets a minimal header row, and its row id is read back by id. The full
          // header is written by the update below.
          sql = "insert into \"" + (conn.IsPostgreSQL ? "public" : "dbo") + "\".\"mdFormList\" (\"DataCat\",\"ID\",\"Code\",\"CreatedDate\") values ( 30000, " + SqlSetChar(formItem.id, unicodeN) + "," + SqlSetChar(formItem.code, unicodeN) + "," + SqlSetDate(formItem.createdDate) + ")";
          Access.ExecuteCommand(conn, sql);
          form_ID = FormRowIdGet(core, conn, formItem.id);
          formItem.row_ID = form_ID;
          if (form_ID < 0)
          {
            errorMessage += "Form Designer Update Error: Failed after insert to get header row_id " + formItem.id + "\r\n";
            return false;
          }
        }
        else
        {
          formItem.row_ID = form_ID;
          if (options.Contains("[DataClearDown]") || options.Contains("[DataReplace]"))
          {
            DeleteDataConditional(core, formItem.id, default(DateTime), DateTime.Now.AddYears(100), "", "", "", out errorMessage);
          }
        }
        // Array children are expanded before saving, so each one gets its own field row.
        ArrayFieldsAdd(core, formItem);
        // The data payload is detached while the form is serialised into Attributes, and it is
        // attached again only for data restore.
        FormItemData data = formItem.data;
        formItem.data = null;
        sql = "update \"" + (conn.IsPostgreSQL ? "public" : "dbo") + "\".\"mdFormList\" set\r\n"
        + SqlSetChar("\"ID\"", formItem.id, unicodeN)
        + SqlSetChar(",\"Code\"", formItem.code, unicodeN)
        + SqlSetChar(",\"Title\"", ResolveReferences(formItem.title, core, formItem, null), unicodeN)
        + SqlSetChar(",\"Description\"", ResolveReferences(formItem.description, core, formItem, null), unicodeN)
        + SqlSetChar(",\"Group\"", formItem.group, unicodeN)
        + SqlSetChar(",\"Category\"", formItem.category, unicodeN)
        + SqlSetChar(",\"Reference1\"", formItem.reference1, unicodeN)
        + SqlSetChar(",\"Reference2\"", formItem.reference2, unicodeN)
        + SqlSetChar(",\"Author\"", formItem.author, unicodeN)
        + SqlSetChar(",\"Email\"", formItem.email, unicodeN)
        + SqlSetChar(",\"Comments\"", ResolveReferences(formItem.comments, core, formItem, null), unicodeN)
        + SqlSetChar(",\"ScheduleMode\"", formItem.schedule.mode, unicodeN)
        + SqlSetChar(",\"ScheduleSettings\"", formItem.schedule.SettingsSave(), unicodeN)
        + SqlSetDate(",\"ScheduleTimeNext\"", formItem.schedule.timeNext)
        + SqlSetChar(",\"WorkApprovalOptions\"", formItem.workflow.approvalOptions, unicodeN)
        + SqlSetChar(",\"WorkSettings\"", formItem.workflow.DisplaySettings(ResolveReferences(formItem.schedule.dateLabels, core, formItem, null)), unicodeN)
        + SqlSetBool(",\"WorkPendEnabled\"", formItem.workflow.pending.enable)
        + SqlSetNum(",\"WorkPendDays1\"", formItem.workflow.pending.days1)
        + SqlSetNum(",\"WorkPendDays2\"", formItem.workflow.pending.days2)
        + SqlSetNum(",\"WorkPendDays3\"", formItem.workflow.pending.days3)
        + SqlSetNum(",\"WorkPendDays4\"", formItem.workflow.pending.days4)
        + SqlSetNum(",\"WorkPendDays5\"", formItem.workflow.pending.days5)
        + SqlSetChar(",\"WorkPendStatusList\"", formItem.workflow.pending.statusList, unicodeN)
        + SqlSetBool(",\"WorkFinalEnabled\"", formItem.workflow.finalise.enable)
        + SqlSetNum(",\"WorkFinalDays1\"", formItem.workflow.finalise.days1)
        + SqlSetNum(",\"WorkFinalDays2\"", formItem.workflow.finalise.days2)
        + SqlSetNum(",\"WorkFinalDays3\"", formItem.workflow.finalise.days3)
        + SqlSetNum(",\"WorkFinalDays4\"", formItem.workflow.finalise.days4)
        + SqlSetNum(",\"WorkFinalDays5\"", formItem.workflow.finalise.days5)
        + SqlSetChar(",\"WorkFinalStatusList\"", formItem.workflow.finalise.statusList, unicodeN)
        + SqlSetChar(",\"SecOwnerLocked\"", formItem.security.ownerLocked, unicodeN)
        + SqlSetDate(",\"SecExpiresOn\"", formItem.schedule.expiresOn)
        + SqlSetChar(",\"SecSettings\"", formItem.security.DisplaySettings(), unicodeN)
        + SqlSetChar(",\"SecUsersSubmission\"", formItem.security.restrictSubmit.DisplayList(), unicodeN)
        + SqlSetChar(",\"SecUsersReview\"", formItem.security.restrictReview.DisplayList(), unicodeN)
        + SqlSetChar(",\"SecUsersApproval1\"", formItem.security.restrictApprove1.DisplayList(), unicodeN)
        + SqlSetChar(",\"SecUsersApproval2\"", formItem.security.restrictApprove2.DisplayList(), unicodeN)
        + SqlSetChar(",\"SecUsersApproval3\"", formItem.security.restrictApprove3.DisplayList(), unicodeN)
        + SqlSetChar(",\"Tasks\"", formItem.workflow.DisplayTasks(), unicodeN)
        + SqlSetChar(",\"Version\"", formItem.version.ToString(), unicodeN)
        + SqlSetBool(",\"Enabled\"", formItem.enabled)
        + SqlSetDate(",\"LastModified\"", formItem.version.lastModified)
        + SqlSetChar(",\"ModifiedBy\"", formItem.modifiedBy, unicodeN)
        + SqlSetChar(",\"OtherText1\"", ResolveReferences(formItem.OtherSettingsGet(), core, formItem, null), unicodeN)
        + SqlSetChar(",\"Attributes\"", formItem.SerializeStringWrite(), unicodeN)
        + "where \"Row_ID\" = " + form_ID.ToString();
        Access.ExecuteCommand(conn, sql);

        System.Text.StringBuilder sbFields = new System.Text.StringBuilder(20000);
        System.Text.StringBuilder sbUpdate = new System.Text.StringBuilder(65000);
        int cntx = 0;
        // Existing field rows are loaded once. A field is matched by idOriginal when that is set,
        // so a renamed field keeps its row.
        Schema.GeneralList.List fieldExist = FormFieldRowIdListGet(core, conn, form_ID);
        foreach (FieldItem f in formItem.fields)
        {

          // sbFields collects the quoted ids of every field for the delete query below.
          if (sbFields.Length > 0)
          {
            sbFields.Append(",");
          }
          sbFields.Append(SqlSetChar(f.id, unicodeN));

          string oldId = f.id;
          if (f.idOriginal.Length > 0) oldId = f.idOriginal;
          int fieldRow_ID = fieldExist.FindCodeGetIndex(oldId, -1);
          // Unmatched fields get a minimal row inserted and their row id read back. If that fails,
          // the error is recorded and the field is skipped.
          if (fieldRow_ID < 0)
          {
            sql = "insert into \"" + (conn.IsPostgreSQL ? "public" : "dbo") + "\".\"mdFormField\" (\"DataCat\",\"Form_ID\",\"ID\",\"Code\") values ( 30000, " + form_ID.ToString() + "," + SqlSetChar(f.id, unicodeN) + "," + SqlSetChar(f.code, unicodeN) + ")";
            Access.ExecuteCommand(conn, sql);
            fieldRow_ID = FormFieldRowIdGet(core, conn, form_ID, f.id);
            if (fieldRow_ID < 0)
            {
              errorMessage += "Form Designer Update Error: Failed after insert to get field row_id " + f.id + " on form " + formItem.id + "\r\n";
              continue;
            }
            else
            {
              f.row_ID = fieldRow_ID;
            }
          }
          else
          {
            f.row_ID = fieldRow_ID;
          }

          // The field's SQL conversion string is recomputed before it is stored.
          f.lookup.sqlConvertValue = ValueListConvertSql(core, formItem, f);


          cntx++;
          sbUpdate.Append("update \"" + (conn.IsPostgreSQL ? "public" : "dbo") + "\".\"mdFormField\" set\r\n");
          sbUpdate.Append(SqlSetChar("\"ID\"", f.id, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"ParentID\"", f.parentId, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Code\"", f.code, unicodeN));
          sbUpdate.Append(SqlSetInt(",\"Order\"", f.order));
          sbUpdate.Append(SqlSetChar(",\"DataType\"", f.dataType, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"DataTypeTable\"", f.DataTypeTableGet(), unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Caption\"", f.caption, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Description\"", f.description, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Comments\"", f.comments, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Collection\"", f.collection, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Reference1\"", f.reference1, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Reference2\"", f.reference2, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"DefaultValue\"", f.attr.defaultValue, unicodeN));
          sbUpdate.Append(SqlSetInt(",\"MaxLength\"", f.attr.maxLength));
          sbUpdate.Append(SqlSetBool(",\"IsUnique\"", f.attr.isUnique));
          sbUpdate.Append(SqlSetBool(",\"IsMandatory\"", f.attr.isMandatory));
          sbUpdate.Append(SqlSetChar(",\"GroupTab\"", f.attr.groupTab, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"GroupFrame\"", f.attr.groupFrame, unicodeN));
          sbUpdate.Append(SqlSetBool(",\"Enabled\"", f.enabled));
          sbUpdate.Append(SqlSetBool(",\"ArrayActive\"", f.ArrayActive()));
          sbUpdate.Append(SqlSetChar(",\"ArrayCode\"", f.array.itemCode, unicodeN));
          sbUpdate.Append(SqlSetInt(",\"ArrayOrder\"", f.array.order));
          sbUpdate.Append(SqlSetChar(",\"SqlConvertValue\"", f.lookup.sqlConvertValue, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"CheckIncomplete\"", f.attr.checkIncomplete, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"CheckFlagged\"", f.attr.checkFlagged, unicodeN));
          sbUpdate.Append(SqlSetChar(",\"Attributes\"", f.SerializeStringWrite(), unicodeN));
          sbUpdate.Append("where \"Row_ID\" = " + fieldRow_ID.ToString());
          sbUpdate.Append(";\r\n");
          // Field updates run in batches of 20 statements, and the rest run after the loop.
          if (cntx >= 20)
          {
            cntx = 0;
            sql = sbUpdate.ToString();
            sbUpdate.Clear();
            Access.ExecuteCommand(conn, sql);
          }
        }
        if (sbUpdate.Length > 0)
        {
          sql = sbUpdate.ToString();
          sbUpdate.Clear();
          Access.ExecuteCommand(conn, sql);
        }

        // Field rows whose id is not among the current fields are collected, then deleted together
        // with their values in every data table.
        sql = "select \"Row_ID\" from \"" + (conn.IsPostgreSQL ? "public" : "dbo") + "\".\"mdFormField\" " + (conn.IsPostgreSQL ? "" : "WITH (NOLOCK)") + " where \"DataCat\" = 30000 and \"Form_ID\" = " + form_ID.ToString() + " and \"ID\" not in (" + sbFields?.ToString() + ")";
        IDataReader dr = null;
        string deleteFieldRows = "";
        try
        {
          dr = Access.DataReaderOpen(conn, sql);
          while (dr.Read())
          {
            int dee = dr.GetInt32(0);
            if (deleteFieldRows.Length > 0) deleteFieldRows += ",";
            deleteFieldRows += dee.ToString();
          }
          Access.DataReaderClose(conn, dr);
        }
        catch
        {
          Access.DataReaderClose(conn, dr);
        }
        if (deleteFieldRows.Length > 0)
        {
          string cd = " where \"Form_ID\" = " + form_ID.ToString() + " and \"FormField_ID\" in (" + deleteFieldRows + ")\r\n";
          // The same condition string serves both kinds of table; for the field table FormField_ID
          // is renamed to Row_ID.
          sql = "delete from \"mdFormField\"" + cd.Replace("\"FormField_ID\"", "\"Row_ID\"") + "delete from \"mdFormDataInteger\"" + cd + "delete from \"mdFormDataNumber\"" + cd + "delete from \"mdFormDataCurrency\"" + cd + "delete from \"mdFormDataDate\"" + cd + "delete from \"mdFormDataTime\"" + cd + "delete from \"mdFormDataCode\"" + cd + "delete from \"mdFormDataString\"" + cd + "delete from \"mdFormDataText\"" + cd + "delete from \"mdFormDataBinary\"" + cd;
          Access.ExecuteCommand(conn, sql);
        }

        if (options.Contains("[DataMerge]") || options.Contains("[DataReplace]"))
        {
          formItem.data = data;
          if ((formItem.data != null) && (formItem.data.recordCount > 0))
          {
            if (!DataRestore(core, formItem, conn.IsPostgreSQL, options, out result))
            {
              errorMessage += result + "\r\n";
            }
          }
        }
        if (options.Contains("[KeyRebuild]"))
        {
          // A failed key rebuild ends the commit before the model sync.
          if (!KeyRebuild(core, formItem, conn.IsPostgreSQL, out errorMessage)) return false;
        }

        if (!DatamodelTableSync(core, formItem, out result))
        {
          errorMessage += result + "\r\n";
        }
        // Generated array children are removed again, so the in-memory form is back to its design
        // shape after saving.
        ArrayFieldsRemove(formItem);
        SystemLastModifiedSet(core);

        return (errorMessage.Length == 0);

      }
      catch (Exception e)
      {
        errorMessage += e.Message + "\r\n" + sql;
        return false;
      }
      finally
      {
        Access.ConnectionClose(conn);
      }
    }
    /// <summary>
    /// Booleans become the SQL literals 0 or 1.
    /// </summary>
    public static string SqlSetBool(bool v)
    {
      if (v == false) return "0";
      return "1";
    }
    /// <summary>
    /// The col overloads produce 'col = value' plus a line break, for building SET lists.
    /// </summary>
    public static string SqlSetBool(string col, bool v)
    {
      return col + " = " + (v ? "1" : "0") + "\r\n";
    }
    public static string SqlSetInt(int v)
    {
      return v.ToString();
    }
    public static string SqlSetInt(string col, int v)
    {
      return col + " = " + v.ToString() + "\r\n";
    }
    /// <summary>
    /// A comma decimal separator is replaced with a dot so the number is valid SQL.
    /// </summary>
    public static string SqlSetNum(string col, double v)
    {
      return col + " = " + v.ToString().Replace(",", ".") + "\r\n";
    }
    /// <summary>
    /// null becomes the keyword null; other text is quoted with the given prefix, 'N' or empty.
    /// </summary>
    public static string SqlSetChar(string v, string unicodeN)
    {
      if (v == null) return "null";
      return unicodeN + Data.QuoteProtect(v, "'", true);

    }
    public static string SqlSetChar(string col, string v, string unicodeN)
    {
      if (v == null) return col + " = null\r\n";
      return col + " = " + unicodeN + Data.QuoteProtect(v, "'", true) + "\r\n";
    }
    /// <summary>
    /// Dates with year 1 or less become null; others are quoted in the yyyyMMdd HH:mm:ss form.
    /// </summary>
    public static string SqlSetDate(System.DateTime v)
    {
      if ((v.Year <= 1)) return "null";
      return "'" + string.Format("{0:yyyyMMdd HH:mm:ss}", v) + "'";
    }
    public static string SqlSetDate(string col, System.DateTime v)
    {
      if ((v.Year <= 1)) return col + " = null\r\n";
      return col + " = '" + string.Format("{0:yyyyMMdd HH:mm:ss}", v) + "'\r\n";
    }
    #endregion

  }
}
