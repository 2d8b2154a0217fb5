/*
 * Builds the final SQL command text for a query and resolves the join entries behind its table
 * list. BuildSqlSectionCommand joins the clause strings held in _sql, may add a row-limit clause,
 * numbers sequence blocks and turns escaped markers into live ones. It then runs the resolver over
 * the text and, for MsSQL or Sybase, adds MDX filter hints. BuildSqlSectionFromJoinListCheck walks
 * one item's join path and reuses or appends TableItem entries in _sql.tableList. It fills their
 * join SQL and aliases from templates and sets resolver state (_tableParentCode, _tableItem) that
 * later parsing reads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using galrarix.Library;

namespace galrarix.Query.Sql
{
  public partial class Builder
  {
    #region main build
    /// <summary>
    /// Returns true on success. Any exception is stored in _queryItem.status as an error tagged
    /// with this method's full name, and false is returned. The sections are joined in SQL clause
    /// order with nothing inserted between them, so each section must carry its own spacing and
    /// line breaks.
    /// </summary>
    public bool BuildSqlSectionCommand ()
    {
      try {
        _sql.commandUnResolved =
          _sql.select +
          _sql.from +
          _sql.where +
          _sql.groupBy +
          _sql.having +
          _sql.orderBy;

        // The two branches append the limit clause the same way: the first for platform Other with
        // code "XDM", the second when connection details define a top-after-group-by syntax. A
        // line break is added before the clause only when the command does not already end with
        // one, so "...ORDER BY x" becomes "...ORDER BY x\r\n" + clause + "\r\n".
        if (!_suppressTop && _queryItem.filter.top > 0) {
          if (_platform == galrarix.Connection.Platform.Other && IsPlatformCode("XDM")) {
            string topStr = "";
            BuildSyntax (Syntax.TopAfterGroupBy, ref topStr, _queryItem.filter.top);
            // BuildSyntax may leave topStr empty, and then nothing is appended.
            if (topStr.Length > 0) {
              if (_sql.commandUnResolved.EndsWith ("\r\n"))
                _sql.commandUnResolved += topStr + "\r\n";
              else
                _sql.commandUnResolved += "\r\n" + topStr + "\r\n";
            }
          }
          else if (_queryMainDetails.connDetails !=null && _queryMainDetails.connDetails.sqlAttributes.syntexTopAfterGroupBy.Length > 0) {
            string topStr = "";
            BuildSyntax (Syntax.TopAfterGroupBy, ref topStr, _queryItem.filter.top);
            if (topStr.Length>0) {
              if (_sql.commandUnResolved.EndsWith("\r\n"))
                _sql.commandUnResolved += topStr + "\r\n";
              else
                _sql.commandUnResolved += "\r\n" + topStr + "\r\n";
            }
          }
        }

        // commandUnResolved keeps the unresolved template, while command receives every
        // substitution below.
        _sql.command = _sql.commandUnResolved;

        // Exceptions raised while numbering sequences or rewriting markers are swallowed, and
        // command keeps whatever state it had reached. ParseQueryContains still runs afterwards.
        if (_sql.command.Contains("{?SQL.")) {// parse 1st layer curly brace blocks
          try{
            if (_sql.command.Contains("{?SQL.Sequence::")){
              string blockTag_dummy;
              string blockContents;
              galrarix.Schema.GeneralList.List sequences = new galrarix.Schema.GeneralList.List() ;
              // The loop ends when FindBlock finds no further sequence block, and at most 10000
              // blocks are handled.
              for (int i = 0; i < 10000; i++){
                if (!galrarix.Library.Strings.FindBlock("{?SQL.Sequence::","}",ref _sql.command, out blockContents, out blockTag_dummy))
                  break;
                galrarix.Schema.GeneralList.Item seq = null;
                for (int x = 0; x < sequences.items.Count; x++){
                  // Codes are matched case-insensitively, so "Seq" and "SEQ" share one counter.
                  if (sequences.items[x].code.Equals(blockTag_dummy, StringComparison.OrdinalIgnoreCase)) {
                    seq = sequences.items[x];
                    break;
                  }
                }
                if (seq == null) {
                  seq = new galrarix.Schema.GeneralList.Item(blockTag_dummy,"",0);
                  sequences.Add(seq);
                }
                // seq.tag holds the last number issued for that code, so each repeat of a code
                // gets the next number. The number is written as five digits, so 7 becomes "00007"
                // appended to the code.
                int number = galrarix.Library.Data.ValInt(seq.tag) + 1;
                seq.tag = number;
                _sql.command = galrarix.Library.Strings.ReplaceFirst(_sql.command,blockContents, seq.code + string.Format ("{0:00000}", number));
              }
            }
            // Markers escaped as "!#IF(", "!#ELSE" and "!#ENDIF" become their "##" forms, so the
            // following parse treats them as conditionals.
            if (_sql.command.Contains("!#")) {
              _sql.command = _sql.command.Replace("!#IF(", "##IF(").Replace("!#ELSE", "##ELSE").Replace("!#ENDIF", "##ENDIF");
            }
          } catch {} // just ignore problems here
          _resolver.ParseQueryContains(ref _sql.command, true); // have to do here, as sql.command no longer added as an output
        }

        // "<!DELAY!>" marks text whose blocks were escaped so the first pass left them alone.
        // Removing the marker and turning "{!" / "!}" into plain braces exposes those blocks to a
        // second round of ParseQueryContains and Parse. Parse also runs unconditionally below, so
        // a delayed command is parsed twice.
        if (_sql.command.Contains("<!DELAY!>")) {
          _sql.command = _sql.command.Replace("<!DELAY!>", "");
          // should also check for ## and {! now
          if (_sql.command.Contains("!")) {
            _sql.command = _sql.command.Replace("{!", "{").Replace("!}", "}");
            if (_sql.command.Contains("!#")) {
              _sql.command = _sql.command.Replace("!#IF(", "##IF(").Replace("!#ELSE", "##ELSE").Replace("!#ENDIF", "##ENDIF");
            }
          }
          _resolver.ParseQueryContains(ref _sql.command, true); // have to do here, as sql.command no longer added as an output
          _resolver.Parse(ref _sql.command);
        }

        _resolver.Parse(ref _sql.command);

        // && binds tighter than ||, so this means MsSQL, or Other with code "Sybase". Any command
        // containing the text "MDX" goes through BuildMdxFilterHints.
        if (_platform == galrarix.Connection.Platform.MsSQL || _platform == galrarix.Connection.Platform.Other && IsPlatformCode("Sybase")) {
          if (_sql.command.Contains("MDX")) {
            _sql.command = BuildMdxFilterHints(_sql.command);
          }
        }

        return(true);
      } catch (Exception ex) {
        _queryItem.status = new galrarix.Query.Status.Item
        (galrarix.Query.Status.Category.Error, "", ex.Message, GetType ().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod ().Name);
        return (false);
      }
    }
    #endregion

    /// <summary>
    /// For each step of the join path, the method reuses the table-list entry with the same
    /// joinUniqueCode or creates one numbered from joinIndex. joinIndex is passed by ref, so
    /// numbering continues across calls. After the loop, itemDetails.sql takes the alias, alias2
    /// and code of the last (deepest) step.
    /// </summary>
    private void BuildSqlSectionFromJoinListCheck (galrarix.Query.Command.Objects.ItemDetails itemDetails, TableItem rootSqlTableItem, ref int joinIndex)
    {
      TableItem newTableItem = null;
      // The root alias and parent code are set before the empty-path check, so an item with no
      // join path stays on the root table.
      itemDetails.sql.alais = rootSqlTableItem.alais;
      _resolver._tableParentCode = rootSqlTableItem.tableItem.code;

      if (itemDetails.tableJoinPath.items.Count == 0)
        return;

      for (int x = 0; x < itemDetails.tableJoinPath.items.Count; x++) {

        bool found = false;
        // Matching starts at index 1, so entry 0 of the table list is never reused here.
        for (int y = 1; y < _sql.tableList.items.Count; y++) {
          if (_sql.tableList.items[y].joinUniqueCode.Equals(itemDetails.tableJoinPath.items[x].joinUniqueCode)) {
            newTableItem = _sql.tableList.items[y];
            found = true;
            break;
          }
        }

        if (!found) {

          newTableItem = new TableItem (joinIndex++, itemDetails.tableJoinPath.items[x].tableItem, itemDetails.tableJoinPath.items[x].fieldItem, itemDetails.tableJoinPath.items[x].joinUniqueCode);

          _sql.tableList.Add (newTableItem);

          // keep track of the parent table code that would result from next parse
          if (newTableItem.fieldItem != null && newTableItem.fieldItem.parent != null) {
            _resolver._tableItem = newTableItem.fieldItem.parent;
            // In lookup mode the parent code comes from the seed query item. If the lookup path
            // holds at least three "/" separators, the code becomes the segment two levels above
            // the last one. For example, "a/b/c/d" becomes "a/b/c", then "a/b", then "b". Any "*"
            // suffix is then cut, so "b*2" becomes "b".
            if (_resolver._lookupMode && _resolver._lookupCodePath.Length > 0) {
              if (_resolver._seedQueryItem != null)
                _resolver._tableParentCode = _resolver._seedQueryItem.tableCode;
              if (_resolver._lookupCodePath.Length - _resolver._lookupCodePath.Replace("/", "").Length >= 3) {
                string usePath = galrarix.Library.Strings.MidZ(_resolver._lookupCodePath, 0, _resolver._lookupCodePath.LastIndexOf("/"));
                usePath = galrarix.Library.Strings.MidZ(usePath, 0, usePath.LastIndexOf("/"));
                usePath = galrarix.Library.Strings.MidZ(usePath, usePath.LastIndexOf("/") + 1, 100);
                if (usePath.Contains("*"))
                  usePath = galrarix.Library.Strings.MidZ(usePath, 0, usePath.LastIndexOf("*"));
                _resolver._tableParentCode = usePath;
              }
            }
            else {
              _resolver._tableParentCode = galrarix.Query.Library.Hierarchy.GetParentTableCode (
              newTableItem.joinUniqueCode, rootSqlTableItem.tableItem.code, true);
            }
          }

                
          // A field-level join (no table item but join SQL present) first inherits an alias. The
          // first step takes the root alias. A later step takes the alias of the entry whose code
          // is this code minus its last segment, so "a/b/c" looks up "a/b". If none is found, the
          // constructed alias stays.
          if (newTableItem.tableItem == null && newTableItem.fieldItem.sql.join.Length > 0) {
            if (x == 0) {
              newTableItem.alais = rootSqlTableItem.alais;
            }
            else { // need to lookup alias from previous table in join 
              int sortOutIndex = newTableItem.joinUniqueCode.LastIndexOf("/");
              string findUniquePathPrecise = galrarix.Library.Strings.MidZ(newTableItem.joinUniqueCode, 0 , sortOutIndex);
              for (int y = 1; y < _sql.tableList.items.Count; y++) {
                if (_sql.tableList.items[y].joinUniqueCode.Equals(findUniquePathPrecise)) {
                  newTableItem.alais = _sql.tableList.items[y].alais;
                  break;
                }
              }
            }

            // When the field's SQL name has no ".Alias}" tag, the join gets a distinct alias. The
            // join text is filled with the current alias first, and only then is the alias
            // extended, so the substitution uses the unextended value.
            if (!newTableItem.fieldItem.sql.name.Contains (".Alias}")) {
              string preBlock;
              string postBlock;
              string sqlJoin = newTableItem.fieldItem.sql.join;
              if (sqlJoin.Contains ("{=")) 
                _resolver.ParseStateValueBlock (ref sqlJoin, true);
              if (galrarix.Library.Strings.FindBlock ("{_Table.Alias}", " ", ref sqlJoin, out preBlock, out postBlock)) {
                if (postBlock.Trim ().Length > 0) {
                  newTableItem.sqlJoin = sqlJoin.Replace ("{_Table.Alias}", newTableItem.alais);
                  newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Alias}", newTableItem.alais);
                  newTableItem.alais = newTableItem.alais + galrarix.Library.Strings.CodeGroomForInvalidChars (postBlock);

                } else { // have {_Table.Alias} followed with space, try and pull alias from SQL

                  // With nothing usable after the tag, the last word before "{_Table.Alias}" (or
                  // "{_Join.Alias}") is groomed and prefixed to the alias. An exception is thrown
                  // when neither tag exists or no space is found past position 0.
                  int indexA = sqlJoin.IndexOf ("{_Table.Alias}");
                  if (indexA < 0) {
                    indexA = sqlJoin.IndexOf ("{_Join.Alias}");
                    if (indexA < 0)
                      throw new Exception ("Can't auto detect a table alise for the field join\r\n" + sqlJoin);
                  }
                  postBlock = galrarix.Library.Strings.GroomWhiteSpace (galrarix.Library.Strings.MidZ (sqlJoin, 0, indexA), true);
                  indexA = postBlock.LastIndexOf (" ");
                  if (indexA <= 0)
                    throw new Exception ("Can't auto detect a table alise for the field join\r\n" + newTableItem.fieldItem.sql.join);

                  newTableItem.sqlJoin = sqlJoin.Replace ("{_Table.Alias}", newTableItem.alais);
                  newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Alias}", newTableItem.alais);
                  postBlock = galrarix.Library.Strings.CodeGroomForInvalidChars (galrarix.Library.Strings.MidZ (postBlock, indexA, 100)).Trim ();
                  newTableItem.alais = postBlock + newTableItem.alais;
                }
              }
            } else {
              // When the name already uses an alias tag, the current alias goes straight into the
              // join. The replacements are repeated after ParseStateValueBlock because parsing can
              // bring the tags back.
              newTableItem.sqlJoin = newTableItem.fieldItem.sql.join.Replace ("{_Table.Alias}", newTableItem.alais);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Alias}", newTableItem.alais);
              if (newTableItem.sqlJoin.Contains ("{")) {
                _resolver.ParseStateValueBlock (ref newTableItem.sqlJoin, true);
                newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.Alias}", newTableItem.alais);
                newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Alias}", newTableItem.alais);
              }
            }
          }

          // Any join still without text is built from the field join with "{_Join.Alias}" filled
          // in. If braces remain, IF blocks and state values are parsed, and then the alias is
          // filled in again.
          if (newTableItem.sqlJoin.Length == 0) {
            newTableItem.sqlJoin = newTableItem.fieldItem.sql.join.Replace ("{_Join.Alias}", newTableItem.alais);
            if (newTableItem.sqlJoin.Contains ("{")) {
              _resolver.ParseIfBlock (ref newTableItem.sqlJoin, true);
              _resolver.ParseStateValueBlock (ref newTableItem.sqlJoin, true);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Alias}", newTableItem.alais);
            }
          }

          // Placeholders for the joined table come from newTableItem.tableItem, and
          // "{_Table.SQL...}" placeholders come from the root table. Both spellings "Orginal" and
          // "Original" are accepted.
          if (newTableItem.tableItem != null) {
            newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Table.SQL.Name}", newTableItem.tableItem.sql.name);
            if (newTableItem.sqlJoin.Contains ("{_Join")) {
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Table.SQL.Orginal.Name}", newTableItem.tableItem.sql.orginal.name);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Table.SQL.Original.Name}", newTableItem.tableItem.sql.orginal.name);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Table.SQL.Orginal.Schema}", newTableItem.tableItem.sql.orginal.schema);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Join.Table.SQL.Original.Schema}", newTableItem.tableItem.sql.orginal.schema);
            }
            if (newTableItem.sqlJoin.Contains ("{_Table.SQL")) {
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.SQL.Name}", rootSqlTableItem.tableItem.sql.name);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.SQL.Orginal.Name}", rootSqlTableItem.tableItem.sql.orginal.name);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.SQL.Original.Name}", rootSqlTableItem.tableItem.sql.orginal.name);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.SQL.Orginal.Schema}", rootSqlTableItem.tableItem.sql.orginal.schema);
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.SQL.Original.Schema}", rootSqlTableItem.tableItem.sql.orginal.schema);
            }
          }

          // On the first step, "{_Table.Alias}" means the root alias, which is also kept as
          // alais2, the parent end of the join. Placeholders that reappear after parsing take the
          // new entry's own alias instead.
          if (x == 0) {
            if (newTableItem.tableItem != null) {
              newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.Alias}", rootSqlTableItem.alais);
              // below is the 'parent end' of the join used for a different concept - the {?SQL.Field.Alias} tag
              newTableItem.alais2 = rootSqlTableItem.alais;
              if (newTableItem.sqlJoin.Contains ("{")) {
                _resolver.ParseIfBlock (ref newTableItem.sqlJoin, true);
                _resolver.ParseStateValueBlock (ref newTableItem.sqlJoin, true);
                newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.Alias}", newTableItem.alais);
              }
            }
          } else {
            // On later steps the parent is the entry whose code is this code minus its last "/"
            // segment. Its alias fills "{_Table.Alias}" and becomes alais2.
            string findUniquePath = newTableItem.joinUniqueCode;
            int index = findUniquePath.LastIndexOf("/");
            findUniquePath = findUniquePath.Substring (0, index);
            for (int y = 1; y < _sql.tableList.items.Count; y++) {
              if (_sql.tableList.items[y].joinUniqueCode.Equals (findUniquePath)) {
                newTableItem.sqlJoin = newTableItem.sqlJoin.Replace ("{_Table.Alias}", _sql.tableList.items[y].alais);
                newTableItem.alais2 = _sql.tableList.items[y].alais;
                break;
              }
            }
          }

        }

        // update index entry to lowest point
        itemDetails.sql.alais = newTableItem.alais;
        itemDetails.sql.alais2 = newTableItem.alais2;
        itemDetails.sql.joinUniqueCode = newTableItem.joinUniqueCode;
      }

      // Inside the loop the resolver's table item points at each joined field's parent. Here it
      // returns to the main query table, but the empty-path return above leaves it unchanged.
      _resolver._tableItem = _queryMainDetails.table;
    }

  }
}
