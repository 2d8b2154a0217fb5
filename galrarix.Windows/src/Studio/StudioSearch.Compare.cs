/*
 * Builds the input for a studio search and runs a side-by-side comparison of two process modules,
 * adding each difference to the shared _list as a search result item. TransferSearchValues copies
 * the form's checkbox and text state into the shared _search object, so it has to run before any
 * search reads those options. CompareProcess makes two passes over flattened node hierarchies. The
 * first pass reports nodes of module A that are missing or changed in B. The second pass reports
 * nodes of B that have no counterpart in A.
 */
using System;
using System.Collections.Generic;

namespace galrarix.Windows.Studio
{
    public partial class StudioSearch : System.Windows.Forms.Form
    {
        /// <summary>
        /// Each option, scope and property flag is a straight copy of the matching control's
        /// Checked value, so _search holds a snapshot of the form at the moment of the call.
        /// </summary>
        private void TransferSearchValues()
        {
            _search.optionMatchCase = ckOptionsMatchCase.Checked;
            _search.optionIgnorWhiteSpace = ckOptionsIgnorWhiteSpace.Checked;
            _search.optionReqularExpressions = ckOptionsRegularExpressions.Checked;
            _search.optionSqlLike = ckOptionsSqlLike.Checked;
            _search.optionExcludeDisabled = ckOptionsExcludeDisabled.Checked;
            _search.optionOnlyDisabled = ckOptionsOnlyDisabled.Checked;
            _search.optionResolveDictionary = ckOptionsResolveDictionaryRef.Checked;
            _search.optionReverseLogic = ckOptionsNot.Checked;
            _search.optionLanguage = ckLanguage.Checked;
            // The language code is trimmed, so a value typed as " de " is stored as "de".
            _search.optionLanguageCode = txSearchLanguage.Text.Trim();
            _search.optionStartsWith = ckOptionsStartsWith.Checked;
            _search.optionEndsWith = ckOptionsEndsWith.Checked;
            _search.optionIsBlank = ckOptionsIsBlank.Checked;
            _search.optionReplaceWhole = ckOptionsReplaceWhole.Checked;
            _search.optionReplaceAsPrefix = ckOptionsReplaceAsPrefix.Checked;
            _search.optionReplaceAsSuffix = ckOptionsReplaceAsSuffix.Checked;
            _search.findBuffer = _searchValue;
            if (_search.findBuffer.Equals("_removeCommentTags")) _search.findBuffer = "/*";
            if (_search.findBuffer.Equals("_Resolve_DictionaryKeyTags")) _search.findBuffer = "{_Dictionary.Code";
            if (_search.findBuffer.Equals("_removePlatformTags")) _search.findBuffer = "{_Connect.Platform}";
            // Unlike the find text, the replacement text is copied without any marker
            // substitution.
            _search.replaceWithBuffer = _replaceValue;
            _search.lookInAll = ckGroupAll.Checked;
            _search.lookInFields = ckGroupFields.Checked;
            _search.lookInJoins = ckGroupJoins.Checked;
            _search.lookInLookups = ckGroupLookups.Checked;
            _search.lookInTablesAndViews = ckGroupTablesAndViews.Checked;
            _search.lookInSqlTables = ckGroupSqlTables.Checked;
            _search.lookInSqlViews = ckGroupSqlViews.Checked;
            _search.lookInTablesWritebackExclude = ckPropertiesTablesWritebackExclude.Checked;
            _search.lookInTablesWritebackOnly = ckPropertiesTablesWritebackOnly.Checked;
            _search.lookInProcesses = ckGroupProcesses.Checked;
            _search.lookInSolutions = ckGroupSolutions.Checked;
            _search.lookInDictionary = ckGroupDictionary.Checked;
            _search.propAll = ckPropertiesAll.Checked;
            _search.propSql = ckPropertiesSql.Checked;
            _search.propGUID = ckPropertiesGUID.Checked;
            _search.propHideCondition = ckPropertiesHideCondition.Checked;
            _search.propDynamicChanges = ckPropertiesDynamicChanges.Checked;
            _search.propFieldValidation = ckPropertiesFieldValidation.Checked;
            _search.propFieldDefaults = ckPropertiesFilterDefaults.Checked;
            _search.propDescription = ckPropertiesDescriptions.Checked;
            _search.propCodes = ckPropertiesCodes.Checked;
            _search.propScripts = ckPropertiesScript.Checked;
            _search.propComments = ckPropertiesComments.Checked;
            _search.propDataType = ckPropertiesDataTypes.Checked;
            _search.propDataTypeSql = ckPropertiesDataTypeSql.Checked;
            _search.propDataTypeSqlOriginal = ckPropertiesDataTypeSqlOriginal.Checked;
            _search.propSqlOriginalTableSchema = ckPropertiesSqlOriginalTableSchema.Checked;
            _search.propSqlOriginalTableName = ckPropertiesSqlOriginalTableName.Checked;
            _search.propSqlOriginalColumn = ckPropertiesSqlOriginalColumn.Checked;
            _search.propOther = ckPropertiesOther.Checked;
        }

        /// <summary>
        /// Results go into _list with module A as the owner, "pName:code" as the label, and the A
        /// and B nodes attached when they are known; when isExtension is true, only nodes flagged
        /// as extensions on their own side are compared.
        /// </summary>
        private void CompareProcess(bool isExtension, galrarix.Schema.Process.Module pA, galrarix.Schema.Process.Module pB, string pName)
        {
            try
            {
                // Both hierarchies are flattened once, so every later lookup is a linear scan of
                // these lists.
                List<Schema.Hierarchy.Node> nAll = pA.hierarchy.GetFlatList();
                List<Schema.Hierarchy.Node> nAllB = pB.hierarchy.GetFlatList();
                //Step 1 search all nodes in A

                foreach (Schema.Hierarchy.Node n in nAll)
                {
                    // Nodes without a process have no code or script to compare and are skipped.
                    if (n.process == null) continue;
                    if (isExtension && n.isExtension == false) continue;
                    bool found = false;
                    try
                    {
                        foreach (Schema.Hierarchy.Node nB in nAllB)
                        {
                            if (nB.process == null) continue;
                            // A node is matched by ID first; a code mismatch is reported without
                            // the B node, and a script mismatch is reported with it.
                            if (n.ID.Equals(nB.ID))
                            {
                                found = true;
                                if (!n.process.item.code.Equals(nB.process.item.code))
                                {
                                    _list.Add(new Schema.Search.Item(galrarix.Schema.Search.Main.FieldID.FieldSqlName, galrarix.Schema.Search.Main.EditType.String, pA, pName + ":" + n.process.item.code, "Processes", n, null, "Process Datamodel(A)", "Process Datamodel(B) different code " + nB.process.item.code));
                                }
                                // Scripts count as equal when they match exactly or after removing
                                // "\n", "\r" and spaces, so "a = 1\r\n" equals "a=1"; tabs are not
                                // removed.
                                if (n.process.item.script.Equals(nB.process.item.script) || n.process.item.script.Replace("\n", "").Replace("\r", "").Replace(" ", "").Equals(nB.process.item.script.Replace("\n", "").Replace("\r", "").Replace(" ", "")))
                                {
                                    // Once an ID matches, scanning stops, so at most one B node is
                                    // compared by ID.
                                    break; //only one match by ID
                                }
                                else
                                {
                                    _list.Add(new Schema.Search.Item(galrarix.Schema.Search.Main.FieldID.FieldSqlName, galrarix.Schema.Search.Main.EditType.String, pA, pName + ":" + n.process.item.code, "Processes", n, nB, "Process Datamodel(A)", "Process Datamodel(B) different script length(A):" + n.process.item.script.Length.ToString() + " length(B):" + nB.process.item.script.Length.ToString()));
                                    break; //only one match by ID
                                }
                            }
                        }
                        // With no ID match, a node is matched by code instead. This loop does not
                        // break, so every B node sharing that code is compared and may add its own
                        // script-difference item.
                        if (!found)
                        {
                            // search by code
                            foreach (Schema.Hierarchy.Node nB in nAllB)
                            {
                                if (nB.process == null) continue;
                                if (n.process.item.code.Equals(nB.process.item.code))
                                {
                                    found = true; 
                                    if (!n.process.item.script.Equals(nB.process.item.script) && !n.process.item.script.Replace("\n", "").Replace("\r", "").Replace(" ", "").Equals(nB.process.item.script.Replace("\n", "").Replace("\r", "").Replace(" ", "")))
                                    {
                                        _list.Add(new Schema.Search.Item(galrarix.Schema.Search.Main.FieldID.FieldSqlName, galrarix.Schema.Search.Main.EditType.String, pA, pName + ":" + n.process.item.code, "Processes", n, nB, "Process Datamodel(A)", "Process Datamodel(B) different script length(A):" + n.process.item.script.Length.ToString() + " length(B):" + nB.process.item.script.Length.ToString()));
                                    }
                                }
                            }
                            // A node with no ID or code match in B is reported as missing, with no
                            // B node attached.
                            if (!found) _list.Add(new Schema.Search.Item(galrarix.Schema.Search.Main.FieldID.FieldSqlName, galrarix.Schema.Search.Main.EditType.String, pA, pName + ":" + n.process.item.code, "Processes", n, null, "Process Datamodel(A)", "Process Datamodel(B) missing " + n.process.item.code));
                        }
                    }
                    catch
                    {
                        // Any exception while comparing this node, for example a null code or
                        // script, is swallowed, and the loop moves on to the next node of A.
                        ;
                    }
                }
                //Step 2 search all nodes in B that are not in A
                foreach (Schema.Hierarchy.Node nB in nAllB)
                {
                    try
                    {
                        if (nB.process == null) continue;
                        if (isExtension && nB.isExtension == false) continue;
                        bool found = false;
                        foreach (Schema.Hierarchy.Node n in nAll)
                        {
                            // The ID check runs before the null-process check, so a node in A
                            // without a process still counts as a match by ID.
                            if (nB.ID.Equals(n.ID)) 
                            {
                                found = true;
                                break;
                            }
                            if (n.process == null) continue;
                            if (nB.process.item.code.Equals(n.process.item.code))
                            {
                                found = true;
                                break;
                            }
                        }
                        if (!found)
                        {
                            // Missing-in-A items carry no module and no A node, only the B node.
                            _list.Add(new Schema.Search.Item(galrarix.Schema.Search.Main.FieldID.FieldSqlName, galrarix.Schema.Search.Main.EditType.String, null, pName + ":" + nB.process.item.code, "Processes", null, nB, "Process Datamodel(B)", "Process Datamodel(A) missing " + nB.process.item.code));
                        }
                    }
                    catch
                    {
                        // A failure on one B node skips only that node.
                        ;
                    }
                }
            }
            catch
            {
                // A failure outside the per-node blocks, such as a null hierarchy, ends the
                // comparison silently, and any items already added stay in _list.
                ;
            }
        }
    }
}
