/*
 * Replaces `{_Writeback.…}` placeholders in a SQL string with values taken from the display list,
 * the data list and instance fields, writing the result back through the by-ref `sql` argument.
 * Each placeholder group is handled only when `sql` contains its prefix, and the method returns at
 * once when no `{_Writeback.` prefix is present. The Delete and StageRowID groups let instance
 * fields take precedence over list settings. A short `Commit` overload forwards to the fuller
 * `Commit` with its three flags set to false.
 */
using System;

namespace galrarix.WriteBack
{
  public partial class Generic
  {
    public void WritebackOptionsResolve(galrarix.Types.Writeback.DataList dataList, galrarix.Types.Writeback.DisplayList displayList, ref string sql) {

      // Returning here skips every lookup, so a string without any token comes back unchanged.
      if (!sql.Contains("{_Writeback.")) {
        return;
      }

      if (sql.Contains("{_Writeback.Allow")) {

        // Any value other than true gives "0".
        sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.AllowDelete}", (displayList.allowDelete == true ? "1" : "0"));
        sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.AllowUpdate}", (displayList.allowUpdate == true ? "1" : "0"));
        sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.AllowInsert}", (displayList.allowInsert == true ? "1" : "0"));

      }

      if (sql.Contains("{_Writeback.Delete")) {
        // When both instance delete modes are set, unique-keys mode wins because it is tested
        // first; either mode overrides the data list options.
        if (_deleteUniqueKeysOnlyMode == true) {

          sql = sql.Replace("{_Writeback.DeleteBasedOnKeys}", "1");
          sql = sql.Replace("{_Writeback.DeleteBasedOnIdentity}", "0");
          sql = sql.Replace("{_Writeback.DeleteMode}", "1");

        }
        else if (_deleteIdentityOnlyMode == true) {

          sql = sql.Replace("{_Writeback.DeleteBasedOnKeys}", "0");
          sql = sql.Replace("{_Writeback.DeleteBasedOnIdentity}", "1");
          sql = sql.Replace("{_Writeback.DeleteMode}", "1");

        }
        else {
          // With no data list, all three delete tokens fall back to "0".
          if (dataList != null) {

            sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.DeleteMode}", (dataList.options.deleteMode == true ? "1" : "0"));
            sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.DeleteBasedOnKeys}", (dataList.options.deleteBasedUniqueKeysOnly == true ? "1" : "0"));
            sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.DeleteBasedOnIndentity}", (dataList.options.deleteBasedIdentityOnly == true ? "1" : "0"));
            sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.DeleteBasedOnIdentity}", (dataList.options.deleteBasedIdentityOnly == true ? "1" : "0"));

          }
          else {
            sql = sql.Replace("{_Writeback.DeleteBasedOnIdentity}", "0");
            sql = sql.Replace("{_Writeback.DeleteBasedOnKeys}", "0");
            sql = sql.Replace("{_Writeback.DeleteMode}", "0");
          }
        }

      }

      if (sql.Contains("{_Writeback.StageRowID}")) {

        // A nonzero instance value wins; for example `_stageRowID` 0 with a settings stageRowID of
        // 42 writes "42".
        if (_stageRowID != 0) {
          sql = sql.Replace("{_Writeback.StageRowID}", _stageRowID.ToString());
        }
        else {
          sql = sql.Replace("{_Writeback.StageRowID}", displayList.settings.stageRowID.ToString());
        }

      }

      // Only the suffix is tested here, but the replacement below targets the full
      // `{_Writeback.UpdateMappedOnly}` token.
      if (sql.Contains("UpdateMappedOnly}")) {

        bool hasExcludeFromUpdateOrUnmapped = false;

        // Although it sounds like an edge case, if there is nothing to update (if there is a configuration error for instance)
        //We do not want to update every single column even if ExcludeFromUpdate is checked 
        foreach (galrarix.Types.Writeback.DisplayItem column in displayList.items) {
          // One excluded or unmapped column is enough to yield "1"; an empty item list yields "0".
          if (column.isExcludeFromUpdate || column.isUnmapped) {
            hasExcludeFromUpdateOrUnmapped = true;
            break;
          }
        }

        sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.UpdateMappedOnly}", (hasExcludeFromUpdateOrUnmapped == true ? "1" : "0"));

      }

      if (sql.Contains("{_Writeback.Option.")) {

        foreach (galrarix.Types.Writeback.DisplayItem option in displayList.options) {
          // An option whose codePath is "/Mode" and whose value is empty makes the token
          // `{_Writeback.Option./Mode}` resolve to "1".
          if (option.codePath.Equals("/Mode") && string.IsNullOrEmpty(option.sqlValue)) {
            sql = sql.Replace("{_Writeback.Option." + option.codePath + "}", "1");
          }
          else {
            // Other option values go through QuoteProtect with a single quote before insertion.
            sql = sql.Replace("{_Writeback.Option." + option.codePath + "}", galrarix.Library.Data.QuoteProtect(option.sqlValue, "'", false));
          }
        }
      }

      // Without a data list, these two tokens are left in the string unresolved.
      if (sql.Contains("{_Writeback.") && dataList != null) {
        if (sql.Contains("{_Writeback.BreakOnFirstRowError}")) {

          sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.BreakOnFirstRowError}", (dataList.options.breakOnFirstRowError == true ? "1" : "0"));
        }
        if (sql.Contains("{_Writeback.ValidateOnly}")) {
          sql = galrarix.Library.Strings.RegExReplaceText(sql, @"{_Writeback.ValidateOnly}", (dataList.options.validateOnly == true ? "1" : "0"));

        }
      }

    }

    /// <summary>
    /// Forwards to the fuller overload with all three boolean flags set to false.
    /// </summary>
    public bool Commit(Guid userSessionID, galrarix.Types.Writeback.DataList dataList, galrarix.Library.Resolver resolver, ref galrarix.Types.Writeback.StatusList statusList) {
      return Commit(userSessionID, false, false, false, dataList, resolver, ref statusList);
    }

  }
}
