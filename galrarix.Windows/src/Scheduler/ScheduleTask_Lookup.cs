/*
 * Builds the list of reference tokens, script snippets and helper signatures that the scheduler
 * task designer shows in its expression lookup dialog, then hands the user's pick back through a
 * ref string. ReferenceValueLookup reads two pieces of form state, the parameter text box and the
 * loaded task's action list, and turns them into parameter and query output tokens beside a long
 * fixed catalogue. Entries go in through LookupRefAdd, which takes a token and a label, and
 * LookupRefDataAdd, which takes one signature text. The finished list goes to ExpressionFunctions,
 * shown modally, and value changes only when that dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Reflection;

namespace galrarix.Windows.Scheduler
{
    /// <summary>
    /// Scheduler task designer
    /// </summary>
    public partial class ScheduleTask : Form
    {
        /// <summary>
        ///  Get Lookup reference value
        /// </summary>
        /// <param name="isTask">is task true/false</param>
        /// <param name="value">Reference text</param>
        /// <returns>Status true/false</returns>
        private bool ReferenceValueLookup(
            bool isTask, bool isJavaScript, ref string value)
        {
            // Builds the placeholder list and shows it in the expression lookup dialog. It returns
            // true and overwrites value only when the dialog closes with OK. On cancel or on any
            // exception it returns false and leaves value as it was.
            try
            {
                //get previous field
                string previousField = LanguageTextGet("LookupParameters");

                //create list
                galrarix.Schema.GeneralList.List list = new galrarix.Schema.GeneralList.List();

                //add list item         
                if (galrarix.Library.Strings.GroomWhiteSpace(txParameters.Text.Trim()).Length > 0)
                {
                    //get parameters
                    foreach (string p in galrarix.Library.Strings.GroomCrLfForTextBox(txParameters.Text).Replace("\r\n", "\n").Split('\n'))
                    {
                        // Blank lines and lines that start with "_Expression(" after trimming are
                        // skipped, so they never become task parameter placeholders.
                        if (p.Trim().Length > 0
                            && !p.Trim().StartsWith("_Expression("))
                        {
                            // Each remaining line is read as name=value. The search stops at the
                            // first '=', so later '=' characters belong to the value part.
                            int pos = p.IndexOf("=");
                            // A position above zero needs at least one character before '='. A
                            // line with no '=' or one starting with '=' yields no placeholder. For
                            // example "Client=CX001" becomes "{_Task.Param.Client}", and "=CX001"
                            // is dropped.
                            if (pos > 0)
                            {
                                // The name is the text before the '=' position and is inserted as
                                // it stands, untrimmed, into the placeholder.
                                string code = galrarix.Library.Strings.MidZ(p, 0, pos);
                                // The value part is read from one character past the separator,
                                // with p.Length as the third argument so the read runs to the end
                                // of the line. For "Client=CX001" the '=' is at index 6, so code
                                // is "Client" and value1 is "CX001". For "Path=a=b" the first '='
                                // is at index 4, which gives code "Path" and value1 "a=b".
                                string value1 = galrarix.Library.Strings.MidZ(p, pos + 1, p.Length);

                                // One entry is added per parameter line. Two lines with the same
                                // name add the same placeholder twice, because nothing here checks
                                // for duplicates.
                                LookupRefAdd(
                                        list
                                        , "{_Task.Param." + code + "}"
                                        , "Task Parameter " + "{_Task.Param." + code + "}");
                            }
                        }
                    }
                }

                // From here on the fixed task placeholders are added whatever isTask or
                // isJavaScript is, so both script and non-script actions see them.
                LookupRefAdd(
                        list
                        , "{_Task.Code}"
                        , "Task Code " + "{_Task.Code}");
                // For the task entries the label is a readable prefix joined to a second literal
                // copy of the token. The token is spelled out twice in each call rather than kept
                // in one variable, so renaming a token means editing both strings of that call
                // together. Otherwise the label shows a different name from the token passed
                // beside it.
                LookupRefAdd(
                        list
                        , "{_Task.Group}"
                        , "Task Group " + "{_Task.Group}");
                // {_Task.Code.Unique} and {_Task.Code} share a prefix and differ only by the
                // ".Unique" suffix. Each is its own entry, and neither is built from the other
                // here. The on-error group further down offers {_Task.On.Error.Task.Code.Unique},
                // which its label ties to the failed task's unique code as read inside the
                // error-handling task.
                LookupRefAdd(
                        list
                        , "{_Task.Code.Unique}"
                        , "Task Unique Code " + "{_Task.Code.Unique}");
                // Task-level and action-level identifiers sit under distinct prefixes, {_Task.ID}
                // here and {_Task.Action.ID} below. Only the action one is labelled as a GUID.
                // Both are plain literals, so moving entries around cannot blur them, but a search
                // in the dialog for "ID" will match both labels.
                LookupRefAdd(
                        list
                        , "{_Task.ID}"
                        , "Task ID " + "{_Task.ID}");
                // The JavaScript block below offers matching property paths,
                // lib_task.state.taskItem.comments and lib_task.state.taskItem.author. When
                // isJavaScript is true, the same list therefore holds both a brace token and a
                // script path for each of these two fields, and they appear far apart because the
                // script entries are appended near the end.
                LookupRefAdd(
                        list
                        , "{_Task.Comments}"
                        , "Task Comments " + "{_Task.Comments}");
                LookupRefAdd(
                        list
                        , "{_Task.Author}"
                        , "Task Author " + "{_Task.Author}");


                // Of the seven task entries from {_Task.Code} through this one, only this label
                // says the result is true or false. The script block mirrors it with
                // lib_task.state.manualExecute, whose label likewise speaks of true when the task
                // was executed manually, so conditions in both forms compare against a boolean.
                LookupRefAdd(
                        list
                        , "{_Task.ManualExecute}"
                        , "Task was manually executed true/false " + "{_Task.ManualExecute}");

                //action code etc.
                LookupRefAdd(
                        list
                        , "{_Task.Action.Code}"
                        , "Task Current Action Code " + "{_Task.Action.Code}");
                // The four action tokens, Code, ID, Description and Target.Code, all hang off
                // {_Task.Action.}. Their labels say "Current Action", so unlike the task-level
                // tokens above, their meaning depends on which of the task's actions is the
                // current one when the token is used.
                LookupRefAdd(
                        list
                        , "{_Task.Action.ID}"
                        , "Task Current Action GUID " + "{_Task.Action.ID}");
                LookupRefAdd(
                        list
                        , "{_Task.Action.Description}"
                        , "Task Current Action Description " + "{_Task.Action.Description}");

                // {_Task.Action.Target.Code} nests one level deeper than the other action tokens,
                // under Target, and its label calls it the current action's target code. It is the
                // last of the current-action group before the error tokens begin.
                LookupRefAdd(
                        list
                        , "{_Task.Action.Target.Code}"
                        , "Task Current Action Target Code " + "{_Task.Action.Target.Code}");

                // This entry refers to the previous action's error, while the two entries that
                // follow are for use inside the task run on error.
                LookupRefAdd(
                        list
                        , "{_Task.Action.Task.On.Error.Message}"
                        , "Task Previous Action Error Message " + "{_Task.Action.Task.On.Error.Message}");

                // The two tokens at this level share the {_Task.On.Error.} prefix, and their
                // labels limit them to the task that runs on error. The entry above places the
                // same words under {_Task.Action.Task.On.Error.} for the previous action's error.
                // Because the prefixes differ, the one list can offer both without one token being
                // a prefix of the other's full text.
                LookupRefAdd(
                        list
                        , "{_Task.On.Error.Message}"
                        , "Task On Error, used to get the error message of the failed Task inside the On Error task " + "{_Task.On.Error.Message}");

                // With the failed task's unique code here and the message in the entry above, an
                // error-handling task can name both which task failed and why using two tokens.
                // The script block carries the matching setting as
                // lib_task.state.taskItem.onErrorTaskCode, which names the error task rather than
                // the failed one.
                LookupRefAdd(
                        list
                        , "{_Task.On.Error.Task.Code.Unique}"
                        , "Task On Error, used to get the failed task's unique code inside the On Error task  " + "{_Task.On.Error.Task.Code.Unique}");


                //task default folder
                LookupRefAdd(
                        list
                        , "{_Task.Folder}"
                        , "Task Default Folder " + "{_Task.Folder}");

                // Per its description, this folder falls back to the temp folder when it is not
                // set.
                LookupRefAdd(
                        list
                        , "{_Folder.Server}"
                        , "Server Side folder that tasks have access to. Returns temp folder if not set " + "{_Folder.Server}");

                // Three folder tokens are offered, the task's default folder, a server-side folder
                // and a temp folder, plus {_File.Temp} for a single work file. When isJavaScript
                // is true, the script block adds matching calls: lib_task.FolderServerSideGet,
                // whose label also falls back to a temp folder, and lib_sys.io.path.GetTempPath.
                LookupRefAdd(
                        list
                        , "{_Folder.Temp}"
                        , "Temporary Folder used for work files " + "{_Folder.Temp}");

                // Per its description, the temporary file named by this placeholder should be
                // deleted when finished.
                LookupRefAdd(
                        list
                        , "{_File.Temp}"
                        , "Temporary file name used for work files (Delete when finished) " + "{_File.Temp}");

                //Data Writeback Triggered
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.Product}"
                        , "Writeback triggered Product Code Parameter " + "{_Task.Param.Writeback.Product}");

                // The writeback group holds 19 entries, all under {_Task.Param.Writeback.}. Every
                // label ties its entry to a writeback trigger, yet nothing in this method checks
                // how the task is started, so all 19 are listed for every task in both modes.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.SuperField}"
                        , "Writeback triggered Super Field value Parameter " + "{_Task.Param.Writeback.SuperField}");

                // Product, SuperField and Table are three separate tokens. The script block's
                // writeback calls take the same three ideas as productCode, superCode and
                // tableCode arguments, so a script can pass these token values straight into
                // lib_app.writeback.MetaDataJsonGet or Execute.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.Table}"
                        , "Writeback triggered Table Code Parameter " + "{_Task.Param.Writeback.Table}");

                // DataText and DataJSON, the next entry, are a pair. Going by their labels, the
                // first is the triggered data as user-readable text and the second the same data
                // as a JSON array, so a script wanting field values would read the JSON form and a
                // message body the text form.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.DataText}"
                        , "Writeback triggered data as user readable text Parameter " + "{_Task.Param.Writeback.DataText}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.DataJSON}"
                        , "Writeback triggered data as JSON array Parameter " + "{_Task.Param.Writeback.DataJSON}");

                // The two form-submission identifiers differ in use as their labels state. The ID
                // is described as useful for retrieving the database record. The code that follows
                // is described as the submission's unique code.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.FormSubmissionId}"
                        , "Writeback triggered data Form Designer record Submission ID (Useful to retrieve the database record) " + "{_Task.Param.Writeback.FormSubmissionId}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.FormSubmissionCode}"
                        , "Writeback triggered data Form Designer record Submission unique code " + "{_Task.Param.Writeback.FormSubmissionCode}");

                // The label lists six action values, NEW, EDIT, REV, AP1, AP2 and AP3. A condition
                // written against this token therefore compares against one of those six strings.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.FormSubmissionAction}"
                        , "Writeback triggered data Form Designer last action taken NEW,EDIT,REV,AP1,AP2,AP3 " + "{_Task.Param.Writeback.FormSubmissionAction}");

                // The [1] index in Row[1] and the field name JsonFieldCode are part of the literal
                // token text. The label calls it the first row, so the index reads as one-based.
                // Only this single form is listed, so another row or field means editing the
                // inserted text by hand.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.Row[1].JsonFieldCode}"
                        , "Writeback triggered data get first row field code from JSON Parameter " + "{_Task.Param.Writeback.Row[1].JsonFieldCode}");

                // User, UserDescription, UserEmail and UserLanguage repeat, under the writeback
                // prefix, the four fields that the {_User.} group below offers as Code,
                // Description, Email and Language. The labels here bind them to the writeback
                // trigger rather than to the user running the task.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.User}"
                        , "Writeback triggered User Code Parameter " + "{_Task.Param.Writeback.User}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.UserDescription}"
                        , "Writeback triggered User Description Parameter " + "{_Task.Param.Writeback.UserDescription}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.UserEmail}"
                        , "Writeback triggered User Email Parameter " + "{_Task.Param.Writeback.UserEmail}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.UserLanguage}"
                        , "Writeback triggered User Langage Parameter " + "{_Task.Param.Writeback.UserLanguage}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.Message}"
                        , "Writeback triggered success message Parameter " + "{_Task.Param.Writeback.Message}");

                // Message and ErrorMessage are a pair. Going by their labels, one carries the
                // writeback's success message and the other its error message, so a task can test
                // the error token for text to decide which branch to follow.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.ErrorMessage}"
                        , "Writeback triggered error message Parameter " + "{_Task.Param.Writeback.ErrorMessage}");

                // RecordsAffected and RecordCount, the next entry, are separate tokens with
                // separate labels, "records affected count" and "data writeback record count". The
                // list keeps them as two entries so a task can use either.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.RecordsAffected}"
                        , "Writeback triggered records affected count Parameter " + "{_Task.Param.Writeback.RecordsAffected}");
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.RecordCount}"
                        , "Writeback triggered data writeback record count Parameter " + "{_Task.Param.Writeback.RecordCount}");
                // RecordId and HistoryId, the next entry, both point at records. The label of
                // HistoryId adds that it applies only if audit history is enabled.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.RecordId}"
                        , "Writeback triggered record ID Parameter " + "{_Task.Param.Writeback.RecordId}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Writeback.HistoryId}"
                        , "Writeback triggered audit history record ID if enabled Parameter " + "{_Task.Param.Writeback.HistoryId}");

                //Annotations
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Action}"
                        , "Annotations triggered Action (add,edit,delete,viewed,status) " + "{_Task.Param.Annotations.Action}");
                // The annotation group holds 23 entries under the {_Task.Param.Annotation.}
                // prefix. The first entry's label names five actions, add, edit, delete, viewed
                // and status, as the values behind the action token. Like the writeback group,
                // these entries are added for every task, in both modes.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Code}"
                        , "Annotations triggered Code " + "{_Task.Param.Annotations.Code}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Criteria1}"
                        , "Annotations triggered Criteria 1 " + "{_Task.Param.Annotations.Criteria1}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Criteria2}"
                        , "Annotations triggered Criteria 2 " + "{_Task.Param.Annotations.Criteria2}");

                // Criteria1, Criteria2, Criteria3 and CriteriaX make up four criteria tokens. They
                // are listed one by one, with X as a literal letter in the token rather than a
                // number to fill in.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Criteria3}"
                        , "Annotations triggered Criteria 3 " + "{_Task.Param.Annotations.Criteria3}");
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.CriteriaX}"
                        , "Annotations triggered Criteria X " + "{_Task.Param.Annotations.CriteriaX}");

                // Author and Comment, the next entry, are the annotation's own content. The user
                // fields that follow, User through UserLanguage, are listed as separate tokens
                // from Author.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Author}"
                        , "Annotations triggered Author " + "{_Task.Param.Annotations.Author}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Comment}"
                        , "Annotations triggered Comment " + "{_Task.Param.Annotations.Comment}");
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.DataText}"
                        , "Annotations triggered Data Text " + "{_Task.Param.Annotations.DataText}");
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.DataJSON}"
                        , "Annotations triggered Data JSON " + "{_Task.Param.Annotations.DataJSON}");

                // User, UserDescription, UserEmail and UserLanguage mirror the four-field shape of
                // the writeback user tokens above. The annotation group adds a GroupEmail entry
                // between email and language that the writeback group does not have.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.User}"
                        , "Annotations triggered User " + "{_Task.Param.Annotations.User}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.UserDescription}"
                        , "Annotations triggered User Description " + "{_Task.Param.Annotations.UserDescription}");

                LookupRefAdd(
                    list
                    , "{_Task.Param.Annotation.UserEmail}"
                    , "Annotations triggered User Email " + "{_Task.Param.Annotations.UserEmail}");
                // GroupEmail is the one email entry in the annotation group whose label names a
                // group rather than a user.
                LookupRefAdd(
                    list
                    , "{_Task.Param.Annotation.GroupEmail}"
                    , "Annotations triggered Group Email " + "{_Task.Param.Annotations.GroupEmail}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.UserLanguage}"
                        , "Annotations triggered User Language " + "{_Task.Param.Annotations.UserLanguage}");

                // Status and ViewedBy match the status and viewed values that the action token's
                // label lists. A task can read the action first and then the matching detail
                // token.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.Status}"
                        , "Annotations triggered Status " + "{_Task.Param.Annotations.Status}");
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.ViewedBy}"
                        , "Annotations triggered ViewedBy " + "{_Task.Param.Annotations.ViewedBy}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.LineNo}"
                        , "Annotations triggered Line No " + "{_Task.Param.Annotations.LineNo}");

                // Created and modified times come as two pairs, a UTC token and a plain one for
                // each, four tokens in all. Created pairs come first, then modified pairs, each
                // with the UTC form listed first.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.CreatedDateUtc}"
                        , "Annotations triggered Created Date Utc " + "{_Task.Param.Annotations.CreatedDateUtc}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.CreatedDate}"
                        , "Annotations triggered Created Date " + "{_Task.Param.Annotations.CreatedDate}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.ModifiedDateUtc}"
                        , "Annotations triggered Modified Date Utc " + "{_Task.Param.Annotations.ModifiedDateUtc}");

                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.ModifiedDate}"
                        , "Annotations triggered Modified Date " + "{_Task.Param.Annotations.ModifiedDate}");

                // The URL token is the last annotation entry. The try block that follows appends
                // the query output tokens straight after it, so the {%name} entries sit between
                // the annotation group and the date group in list order.
                LookupRefAdd(
                        list
                        , "{_Task.Param.Annotation.URL}"
                        , "Annotations triggered URL link address " + "{_Task.Param.Annotations.URL}");

                //task actions
                try
                {
                    // Reading the actions is wrapped in its own try so that a failure here only
                    // loses the query output entries, while the rest of the list is still built
                    // and shown.
                    foreach (galrarix.Types.Scheduler.TaskActionItem ti in _taskItem.actions.items)
                    {
                        // Only query combination actions with a query, an output collection and at
                        // least one output item add entries. Every other action type is passed
                        // over.
                        if (ti.TypeEnum == galrarix.Types.Scheduler.TaskActionItem.Type.QueryCombinations
                            && ti.queryItem != null
                            && ti.queryItem.output != null
                            && ti.queryItem.output.items.Count > 0)
                        {
                            // Outputs of each qualifying action are visited in the order the
                            // collection holds them. The resulting tokens therefore follow action
                            // order, and within an action, output order. An output named Total
                            // gives the token {%Total} and the label "Query Combination {%Total}".
                            // The name goes in untrimmed, exactly as stored on the output item.
                            foreach (galrarix.Query.Command.OutputItem i in ti.queryItem.output.items)
                            {
                                // Hidden outputs are left out. Visible ones use the "{%name}" form
                                // rather than the "{_...}" form of the built-in placeholders.
                                if (!i.hidden)
                                {
                                    // An output name shared by two actions adds the same
                                    // placeholder twice, because the list is not deduplicated.
                                    LookupRefAdd(
                                            list
                                            , "{%" + i.name + "}"
                                            , "Query Combination " + "{%" + i.name + "}");
                                }
                            }
                        }
                    }
                }
                catch { }

                //get default date formats using local language

                //DEFAULT date format yyyy-mm-dd 
                LookupRefAdd(
                        list
                        , "{_Date}"                                 //date now yyyy-mm-dd
                        , "Date (When task was started) yyyy-mm-dd " + "{_Date}");
                // The entries in this group are described as based on when the task was started,
                // not on the moment they are resolved.
                LookupRefAdd(
                        list
                        , "{_Date.Time}"                            //date now yyyy-mm-dd hh:mm
                        , "Date Time (When task was started) yyyy-mm-dd HH:MM " + "{_Date.Time}");
                // The start-time group grows by one precision step per entry. {_Date} is 10
                // characters in yyyy-mm-dd, {_Date.Time} adds " HH:MM" for 16, and this entry adds
                // ":SS" for 19 characters, going by the formats the labels and inline comments
                // give.
                LookupRefAdd(
                        list
                        , "{_Date.Time.Sec}"                        //date now yyyy-mm-dd hh:mm:ss
                        , "Date Time Seconds yyyy-mm-dd HH:MM:SS " + "{_Date.Time.Sec}");
                // The stamp form drops separators, so a start at 14:05:09 on a given day reads as
                // that day's yyyymmdd followed by 140509.
                LookupRefAdd(
                        list
                        , "{_Date.Time.Sec.Stamp}"                  //date file stamp using seconds 
                        , "Date Time Seconds Stamp yyyymmddHHMMSS " + "{_Date.Time.Sec.Stamp}");

                //DEFAULT date format yyyy-mm-dd for Javascript and System Property Json columns
                LookupRefAdd(
                        list
                        , "{_Date.Time.UTC}"                        //date now yyyy-mm-dd hh:mm:ss
                        , "Date Time UTC yyyy-mm-dd HH:MM:SS " + "{_Date.Time.UTC}");
                // The UTC tokens repeat the shape of the start-time ones with a ".UTC" suffix.
                // This one follows the 19-character yyyy-mm-dd HH:MM:SS layout, and the stamp form
                // that follows drops all separators to 14 digits, yyyymmddHHMMSS.
                LookupRefAdd(
                        list
                        , "{_Date.Time.Sec.UTC}"                    //date now yyyy-mm-dd hh:mm:ss
                        , "Date Time Seconds UTC yyyy-mm-dd HH:MM:SS " + "{Date.Time.Sec.UTC}");
                // The stamp token keeps ".Stamp" before ".UTC" in its name, so the UTC suffix
                // always comes last across this group. That holds for {_Date.Time.UTC},
                // {_Date.Time.Sec.UTC} and this entry alike.
                LookupRefAdd(
                        list
                        , "{_Date.Time.Sec.UTC.Stamp}"              //date file stamp using seconds 
                        , "Date Time Seconds Stamp UTC yyyymmddHHMMSS " + "{Date.Time.Sec.UTC.Stamp}");

                // The JSON forms use a T between date and time and end in Z, giving the
                // 20-character yyyy-mm-ddTHH:MM:SS layout named in the label. The pair is the
                // plain token here and a ".UTC" variant next.
                LookupRefAdd(
                        list
                        , "{_Date.Time.JSON}"                        //date now yyyy-mm-ddTHH:MM:SSZ
                        , "Date Time Seconds JSON yyyy-mm-ddTHH:MM:SSZ " + "{_Date.Time.JSON}");
                LookupRefAdd(
                        list
                        , "{_Date.Time.JSON.UTC}"                    //date now yyyy-mm-ddTHH:MM:SSZ
                        , "Date Time Seconds JSON UTC yyyy-mm-ddTHH:MM:SSZ " + "{_Date.Time.JSON.UTC}");

                //local language date support
                LookupRefAdd(
                        list
                        , "{_Year}"                                 //year yyyy
                        , "Year " + "{_Year}");
                // The local-language group holds nine single-part tokens: Year, Month, Month.Name,
                // Day, WeekDay, Time, Time.Sec, Hour and Minute. The inline comments give each
                // one's shape, for example yyyy for the year and mm for the month.
                LookupRefAdd(
                        list
                        , "{_Month}"                                //month mm
                        , "Month " + "{_Month}");
                // Month.Name and WeekDay, further down, are the two text-valued members of the
                // group. Their inline comments read "month name text" and "week day text", while
                // the other seven are numeric fields or times.
                LookupRefAdd(
                        list
                        , "{_Month.Name}"                           //month name text
                        , "Month Name " + "{_Month.Name}");
                LookupRefAdd(
                        list
                        , "{_Day}"                                  //day dd
                        , "Day " + "{_Day}");
                LookupRefAdd(
                        list
                        , "{_WeekDay}"                              //week day text
                        , "WeekDay " + "{_WeekDay}");
                // Time and Time.Sec give only the clock part, HH:MM at 5 characters and HH:MM:SS
                // at 8, without any date. Hour and Minute, the next entries, split the same clock
                // into single two-digit fields.
                LookupRefAdd(
                        list
                        , "{_Time}"                                 //time hh:mm
                        , "Time HH:MM " + "{_Time}");
                LookupRefAdd(
                        list
                        , "{_Time.Sec}"                             //time hh:mm:ss
                        , "Time HH:MM:SS " + "{_Time.Sec}");
                LookupRefAdd(
                        list
                        , "{_Hour}"                                 //hours  hh
                        , "Hour " + "{_Hour}");
                LookupRefAdd(
                        list
                        , "{_Minute}"                               //minutes mm
                        , "Minute " + "{_Minute}");

                // The "Now" entries are described as the time of reference, unlike the "_Date"
                // entries above, which are described as the task start time.
                LookupRefAdd(
                        list
                        , "{_Date.Now}"                //date now yyyy-mm-dd HH:MM
                        , "Date Time as of now yyyy-mm-dd HH:MM " + "{_Date.Now}");
                // The "Now" group has six entries: a minute and a seconds form, their UTC twins,
                // and two JSON forms. The ".Sec" and ".UTC" suffixes follow the same order as in
                // the start-time group above.
                LookupRefAdd(
                        list
                        , "{_Date.Now.Sec}"            //date now yyyy-mm-dd HH:MM:SS
                        , "Date Time as of now in Seconds yyyy-mm-dd HH:MM:SS " + "{_Date.Now.Sec}");


                // The UTC "Now" tokens keep the local layouts. {_Date.Now.UTC} is the 16-character
                // minute form, and {_Date.Now.Sec.UTC} in the next entry is the 19-character
                // seconds form.
                LookupRefAdd(
                        list
                        , "{_Date.Now.UTC}"             //date now yyyy-mm-dd HH:MM
                        , "Date Time as of now  UTC yyyy-mm-dd HH:MM " + "{_Date.Now.UTC}");
                LookupRefAdd(
                        list
                        , "{_Date.Now.Sec.UTC}"         //date now yyyy-mm-dd HH:MM:SS
                        , "Date Time as of now  Seconds UTC yyyy-mm-dd HH:MM:SS " + "{_Date.Now.Sec.UTC}");

                // The two JSON "Now" entries close the date tokens. Their token names mirror
                // {_Date.Time.JSON} and {_Date.Time.JSON.UTC}, with Now in place of Time.
                LookupRefAdd(
                        list
                        , "{_Date.Now.JSON}"               //date now yyyy-mm-ddTHH:MM:SSZ
                        , "Date Time Seconds JSON yyyy-mm-ddTHH:MM:SSZ " + "{_Date.Now.JSON}");
                LookupRefAdd(
                        list
                        , "{_Date.Now.JSON.UTC}"           //date now yyyy-mm-ddTHH:MM:SSZ
                        , "Date Time Seconds JSON UTC yyyy-mm-ddTHH:MM:SSZ " + "{_Date.Now.JSON.UTC}");


                //clever way to get a unique date time guid for folders, files etc
                LookupRefAdd(
                        list
                        , "{_Guid.Session}"
                        , "Unique GUID created at start of this Task " + "{_Guid.Session}");
                // Per its description, "_Guid.New" gives a fresh value each time it is referenced,
                // while "_Guid.Session" stays the same for one task run.
                LookupRefAdd(
                        list
                        , "{_Guid.New}"
                        , "Unique GUID created each time this is referenced " + "{_Guid.New}");

                //current user
                LookupRefAdd(
                        list
                        , "{_User.Code}"
                        , "User Code " + "{_User.Code}");

                // The {_User.} group has five entries: Code, Description, Email, Language and
                // Is.Admin. The script block offers matching getters, UserCodeGet,
                // UserDescriptionGet, UserEmailGet, UserLanguageCodeGet and UserIsAdminGet, in the
                // same order.
                LookupRefAdd(
                        list
                        , "{_User.Description}"
                        , "User Description " + "{_User.Description}");
                LookupRefAdd(
                        list
                        , "{_User.Email}"
                        , "User Email " + "{_User.Email}");
                LookupRefAdd(
                        list
                        , "{_User.Language}"
                        , "User Language " + "{_User.Language}");
                // {_User.Is.Admin} is the only entry in this group that is named as a yes/no test.
                // Its script counterpart is lib_task.UserIsAdminGet().
                LookupRefAdd(
                        list
                        , "{_User.Is.Admin}"
                        , "User Is Admin " + "{_User.Is.Admin}");

                // These percent-delimited tokens are a separate placeholder form from the brace
                // tokens above.
                LookupRefAdd(
                        list
                        , "%temp%"
                        , "Windows Temp Directory " + "%temp%");
                // The Windows tokens are lowercase names wrapped in percent signs. Seven are
                // offered: temp, mydocs, windir, programfiles, programfiles(x86), appdata and
                // userprofile.
                LookupRefAdd(
                        list
                        , "%mydocs%"
                        , "Windows My Documents Directory " + "%mydocs%");
                LookupRefAdd(
                        list
                        , "%windir%"
                        , "Windows Directory " + "%windir%");

                LookupRefAdd(
                        list
                        , "%programfiles%"
                        , "Windows Program Files " + "%programfiles%");


                // The 32-bit program files token keeps the parentheses inside the percent signs,
                // so its full text is %programfiles(x86)%. It sits as its own entry next to
                // %programfiles%.
                LookupRefAdd(
                        list
                        , "%programfiles(x86)%"
                        , "Windows Program Files 32bit " + "%programfiles(x86)%");

                LookupRefAdd(
                        list
                        , "%appdata%"
                        , "Windows Application Data Directory " + "%appdata%");


                LookupRefAdd(
                        list
                        , "%userprofile%"
                        , "Windows Current User Profile " + "%userprofile%");

                // The seven %sl_…% tokens share an sl_ prefix that keeps them apart from the
                // Windows names above. Per their labels they name the web channel publish,
                // resources and images directories, then the application, metadata, metadata temp
                // and client settings directories.
                LookupRefAdd(
                        list
                        , "%sl_publish%"
                        , "Jalranex Web Channel Publish Directory " + "%sl_publish%");

                LookupRefAdd(
                        list
                        , "%sl_resources%"
                        , "Jalranex Web Channel Resources Directory " + "%sl_resources%");

                LookupRefAdd(
                        list
                        , "%sl_images%"
                        , "Jalranex Web Channel Images Directory " + "%sl_images%");

                LookupRefAdd(
                        list
                        , "%sl_appdir%"
                        , "Jalranex Application Directory " + "%sl_appdir%");

                // %sl_meta% and %sl_metatemp% differ only by the "temp" suffix. Because each is a
                // whole token enclosed in percent signs, one is not a prefix of the other's full
                // text.
                LookupRefAdd(
                        list
                        , "%sl_meta%"
                        , "Jalranex Metadata Directory " + "%sl_meta%");

                LookupRefAdd(
                        list
                        , "%sl_metatemp%"
                        , "Jalranex Metadata Temp Directory " + "%sl_metatemp%");

                LookupRefAdd(
                        list
                        , "%sl_clientsettings%"
                        , "Jalranex Client Settings Directory " + "%sl_clientsettings%");


                //JAVASCRIPT CONTEXT (Task) and Libraries 
                if ( isJavaScript )
                {
                    //Task Parameters
                    LookupRefAdd(
                            list
                            , "lib_task.ParamGet('FilePath');"                                                              //param get
                            , "JavaScript Task Parameters - Get Task Parameter by name / lib_task.ParamGet('FilePath')");

                    // This entry and everything up to the end of the function signature block are
                    // added only when isJavaScript is true.
                    LookupRefAdd(
                            list
                            , "lib_task.ParamGet('FilePath','c:\\temp\\');"                                                 //param get with default
                            , "JavaScript Task Parameters - Get Task Parameter by name with default / lib_task.ParamGet('FilePath','c:\\temp\\')");

                    // The three parameter snippets form a ladder: ParamGet with a name, ParamGet
                    // with a name and a default, and ParamSet with a name and a value. They work
                    // on the same names that this method reads from the parameter text box to
                    // build {_Task.Param.} tokens, so 'FilePath' is read here by name rather than
                    // by token.
                    LookupRefAdd(
                            list
                            , "lib_task.ParamSet('FilePath','c:\\temp\\');"                                  //param set
                            , "JavaScript Task Parameters - Set Task Parameter by name / lib_task.ParamSet('FilePath','c:\\temp\\')");

                    //server side folder and temp folder
                    LookupRefAdd(
                            list
                            , "lib_task.FolderServerSideGet();"                                                             //trusted server side folder 
                            , "JavaScript Get the server side trusted work folder and if not set a temp folder / lib_task.FolderServerSideGet()");

                    //Task Resources
                    LookupRefAdd(
                            list
                            , "lib_task.ResourceGet('Code');"                                                               //resource get
                            , "JavaScript Task Resource - Get Task Resource by code / lib_task.ResourceGet('Code')");
                    // ResourceGet with a second argument returns that default when the code is not
                    // found, per the label. ResourceByteArrayGet, in the next entry, returns the
                    // resource as a byte array rather than text. All three resource entries take
                    // the resource code as their first argument.
                    LookupRefAdd(
                            list
                            , "lib_task.ResourceGet('Code','DefaultValueIfNotFound');"                                      //resource get with default
                            , "JavaScript Task Resource - Get Task Resource by code with default / lib_task.ResourceGet('Code','DefaultValueIfNotFound')");

                    LookupRefAdd(
                            list
                            , "lib_task.ResourceByteArrayGet('Code');"                                                      //resource get as byte array
                            , "JavaScript Task Resource - Get Task Resource by code as byte array / lib_task.ResourceByteArrayGet('Code')");

                    //Error message in JavaScript so is SQL connection errors or any exceptions jalranex will handle
                    LookupRefAdd(
                            list
                            , "lib_task.errorMessage='My error message';"
                            , "JavaScript Task Status - Set Task error message (will terminate task if not blank) / lib_task.errorMessage='My error message'");

                    //Set Query Combination Action status messages
                    LookupRefAdd(
                            list
                            , "lib_task.StatusSet('<EXIT>');"                                                              //status exit 
                            , "JavaScript Task Status - Set Task Action Status - Exit task / lib_task.StatusSet('<EXIT>')");

                    // The four status values map to exit task, abort the combination loop,
                    // continue to the next item, and completed OK.
                    LookupRefAdd(
                            list
                            , "lib_task.StatusSet('<ABORT>');"                                                              //status abort 
                            , "JavaScript Task Status - Set Task Action Status - Abort query combination loop / lib_task.StatusSet('<ABORT>')");

                    // The status snippets pass one of four bracketed strings: <EXIT>, <ABORT>,
                    // <CONTINUE> and <NONE>. Each entry inserts a complete StatusSet call with the
                    // angle brackets included, so the string is ready to use as typed.
                    LookupRefAdd(
                            list
                            , "lib_task.StatusSet('<CONTINUE>');"                                                           //status continue 
                            , "JavaScript Task Status - Set Task Action Status - Continue to next query combination item / lib_task.StatusSet('<CONTINUE>')");

                    // <NONE> is the status the label describes as no issues, completed OK. It is
                    // listed last of the four.
                    LookupRefAdd(
                            list
                            , "lib_task.StatusSet('<NONE>');"                                                               //status none 
                            , "JavaScript Task Status - Set Task Action Status - No issues completed OK / lib_task.StatusSet('<NONE>')");

                    //system properties
                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Get('TaskResult123');"                                  //get system property return value
                        , "JavaScript Get System Property / lib_app.systemProperty.Get('TaskResult123')");

                    // The system property group has six entries: Get, Get with a default, Set, Set
                    // with encryption, Exists and Delete. Every sample uses the same name,
                    // 'TaskResult123', except the encrypted Set, which uses 'Task123Pwd'.
                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Get('TaskResult123','NotFound');"                       //get system property return the default if not found
                        , "JavaScript Get System Property with default / lib_app.systemProperty.Get('TaskResult123','NotFound')");

                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Set('TaskResult123','OK');"                             //set system property
                        , "JavaScript System Set System Property / lib_app.systemProperty.Set('TaskResult123','OK')");

                    // Encryption is asked for by a third argument, true. The two-argument Set in
                    // the entry above stores the value without that flag.
                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Set('Task123Pwd','password',true);"                     //set system property to encrypted 
                        , "JavaScript Set System Property with encryption / lib_app.systemProperty.Set('Task123Pwd','password',true)");

                    // Exists and Delete, the next entry, take only the property name. Together
                    // with Get and Set they cover reading, writing, testing and removing one
                    // property by name.
                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Exists('TaskResult123');"                               //see if system property exists
                        , "JavaScript Exists System Property / lib_app.systemProperty.Exists('TaskResult123')");

                    LookupRefAdd(
                        list
                        , "lib_app.systemProperty.Delete('TaskResult123');"                               //delete system property
                        , "JavaScript Delete System Property / lib_app.systemProperty.Delete('TaskResult123')");

                    //SQL For product using schema context
                    //lib_app.sql.Execute = function (userSessionId, connectionCodeOrStringAndProductCode, sqlCommand, batchOnSeparatorOptional)
                    //lib_app.sql.Execute = function (userSessionId, connectionCodeOrStringAndServiceCode, connectionCodeOrStringAndProductCode, sqlCommand, batchOnSeparatorOptional)
                    LookupRefAdd(
                            list
                            , "lib_app.sql.Execute(lib_task.UserSessionIdGet(),'ProductCode','Select 1 as test');"
                            , "JavaScript Product SQL - Execute / lib_app.sql.Execute(userSessionId,'productCode','select statement')");

                    // The fourth argument is the batch separator that the SQL text is split on.
                    LookupRefAdd(
                            list
                            , "lib_app.sql.Execute(lib_task.UserSessionIdGet(),'ProductCode','Select 1 as test','GO');"
                            , "JavaScript Product SQL - Batch Execute / lib_app.sql.Execute(userSessionId,'productCode','select statement','GO')");
                    // The five-argument form places a service code between the session ID and the
                    // product code, then the SQL text and the 'GO' batch separator. Each of these
                    // samples fetches the session ID inline with lib_task.UserSessionIdGet() as
                    // the first argument.
                    LookupRefAdd(
                            list
                            , "lib_app.sql.Execute(lib_task.UserSessionIdGet(),'serviceCode','ProductCode','Select 1 as test','GO');"
                            , "JavaScript Product SQL - Batch Execute with Service Code / lib_app.sql.Execute(userSessionId,'serviceCode,'productCode','select statement','GO')");

                    //lib_app.sql.ExecuteQueryToArray = function (userSessionId, connectionCodeOrStringAndProductCode, sqlQuery) 
                    //lib_app.sql.ExecuteQueryToArray = function (userSessionId, connectionCodeOrStringAndServiceCode, connectionCodeOrStringAndProductCode, sqlQuery) 
                    LookupRefAdd(
                            list
                            , "var ds = lib_app.sql.ExecuteQueryToArray(lib_task.UserSessionIdGet() ,'System','select * from [dbo].[CRMTest]');"
                            , "JavaScript Product SQL - Execute Query / lib_app.sql.ExecuteQueryToArray(userSessionId,'serviceCode','productCode','select statement'");
                    // ExecuteQueryToArray comes in two shapes. The three-argument one takes the
                    // session ID, a product code and the query. The four-argument one puts a
                    // service code before the product code, the same pattern Execute uses above.
                    LookupRefAdd(
                            list
                            , "var ds = lib_app.sql.ExecuteQueryToArray(lib_task.UserSessionIdGet() ,'ServiceCode','System','select * from [dbo].[CRMTest]');"
                            , "JavaScript Product SQL - Execute Query with Service Code / lib_app.sql.ExecuteQueryToArray(userSessionId,'productCode','select statement'");

                    //webhooks
                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.Get('uniqueID');"
                            , "JavaScript Webhook Get return object / lib_app.webhook.Get('GUID')");

                    // The six webhook entries are Get, FindId, FindUrl, FindUrlPartMatch,
                    // FindHeader and FindCategory. Every inserted call takes one string argument,
                    // and every label says the call returns an object.
                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.FindId('uniqueID');"
                            , "JavaScript Webhook Find Unique ID return object / lib_app.webhook.FindId('GUID')");

                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.FindUrl('url');"
                            , "JavaScript Webhook Find badsed on URL return object / lib_app.webhook.FindUrl('url')");

                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.FindUrlPartMatch('urlPart');"
                            , "JavaScript Webhook Find URL part match return object / lib_app.webhook.FindUrlPartMatch('urlPart')");

                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.FindHeader('headerPart');"
                            , "JavaScript Webhook Find header part return object / lib_app.webhook.FindHeader('headerPart')");

                    LookupRefAdd(
                            list
                            , "lib_app.webhooks.FindCategory('category');"
                            , "JavaScript Webhook Find header part return object / lib_app.webhook.FindCategory('category')");

                    //Query Combination Row Output field by name for the current row 
                    LookupRefAdd(
                            list
                            , "lib_task.QueryCombinationValueGet('Code');"                                                             //get query value
                            , "JavaScript Query Combinations - Get Task Query Combinations row output value by name / lib_task.QueryCombinationValueGet('Code');");

                    // QueryCombinationValueGet and QueryCombinationValueSet both address a query
                    // combination output by name for the current row. They are the script-side
                    // route to the same outputs that the {%name} tokens name elsewhere in this
                    // list.
                    LookupRefAdd(
                            list
                            , "lib_task.QueryCombinationValueSet('Code','NewValue');"                                                  //set query value
                            , "JavaScript Query Combinations -  Set Task Query Combinations row output value by name / lib_task.QueryCombinationValueSet('Code','NewValue');");

                    //Create/Clear Task History Item
                    LookupRefAdd(
                            list
                            , "lib_task.LogMessage('Completed Job');"                                                       //just add message and current is info
                            , "JavaScript History - Create Task History Log record appears as INFO / lib_task.LogMessage('Completed Job')");

                    // LogMessage comes in three shapes, with one, two or three arguments. With one
                    // argument the label says the record appears as INFO. The two-argument form
                    // names the type first, and the three-argument form adds details after the
                    // message.
                    LookupRefAdd(
                            list
                            , "lib_task.LogMessage('INFO','Completed Job');"                                                //add type message and current is info
                            , "JavaScript History - Create Task History Log record / lib_task.LogMessage('INFO','Completed Job')");

                    LookupRefAdd(
                            list
                            , "lib_task.LogMessage('INFO','Completed Job','details');"                                       //add type message and current is details but default is null
                            , "JavaScript History - Create Task History Log record with details / lib_task.LogMessage('INFO','Completed Job','details')");

                    // LogMessageClear takes no arguments and, per its label, clears the task
                    // history log.
                    LookupRefAdd(
                            list
                            , "lib_task.LogMessageClear();"                                                                 //clear log
                            , "JavaScript History - Clear the Task History Log / lib_task.LogMessageClear()");


                    //Web Channel or Edge Service URL to the Service (Useful for localhost execution)
                    LookupRefAdd(
                            list
                            , "lib_task.UrlServiceGet();"                                                             //get URL of the service
                            , "JavaScript Get Service URL / lib_task.UrlServiceGet()");

                    //Web Channel or Edge Service URL to the Service Root (Useful for localhost execution)
                    LookupRefAdd(
                            list
                            , "lib_task.UrlServiceRootGet();"                                                 //get URL of the service root 
                            , "JavaScript Get Service URL Root / lib_task.UrlServiceRootGet()");

                    // The URL content group offers Get with four argument counts and Post with
                    // five. Each step adds one trailing argument: authorization, then header, then
                    // a timeout in milliseconds for Get.
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Get(url);"                                                    //url get
                            , "JavaScript Get URL Content / lib_sys.urlContent.Get(url)");
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Get(url,authorization);"                                      //url get with authorization
                            , "JavaScript Get URL Content with authorization / lib_sys.urlContent.Get(url,authorization)");
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Get(url,authorization,headerTextOrJsonPair);"                 //optional header as json or text pair url get with authorization
                            , "JavaScript Get URL Content,authorization,header / lib_sys.urlContent.Get(url,authorization,headerTextOrJsonPair)");

                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Get(url,authorization,headerTextOrJsonPair,timeoutMilSec);"                 //timeout in milisec for speficic url get with authorization
                            , "JavaScript Get URL Content,authorization,header / lib_sys.urlContent.Get(url,authorization,headerTextOrJsonPair,timeoutMilSec)");

                    // The Post ladder starts with a URL and a body. Its label says UTF8 with
                    // application/json as the content type. The following entries add, in order,
                    // an explicit content type, authorization, a header and finally an encoding
                    // name.
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Post(url,'json or data');"                                                //url post UTF8
                            , "JavaScript Post URL Content UTF8, content type application/json / lib_sys.urlContent.Post(url,'json or data')");
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Post(url,'json or data','application/json');"                            //url post UTF8 content type
                            , "JavaScript Post URL Content UTF8 with content type / lib_sys.urlContent.Post(url,'json','application/json')");
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Post(url,'json or data','application/json',authorization);"              //url post UTF8 content type authorization
                            , "JavaScript Post URL Content UTF8,content type and authorization / lib_sys.urlContent.Post(url,'json',contentType,authorization)");
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Post(url,'json or data','application/json',authorization,header);"       //url post UTF8 content type authorization
                            , "JavaScript Post URL Content UTF8,content type, authorization and header / lib_sys.urlContent.Post(url,'json',contentType,authorization,header)");
                    // The encoding argument of the longest Post form accepts one of six names, per
                    // the label: UTF8, Unicode, UTF32, ASCII, Shift-JIS and BigEndianUnicode.
                    LookupRefAdd(
                            list
                            , "lib_sys.urlContent.Post(url,'json or data','application/json',authorization,header,encoding);" //url post UTF8 content type authorization
                            , "JavaScript Post URL Content UTF8,content type, authorization,header,encoding [UTF8,Unicode,UTF32,ASCII,Shift-JIS,BigEndianUnicode] / lib_sys.urlContent.Post(url,'json',contentType,authorization,header,encoding)");

                    // The two session ID getters are separate entries. The second one,
                    // UserSessionIdRestGet, is labelled as the REST session ID for the web
                    // channel.
                    LookupRefAdd(
                            list
                            , "lib_task.UserSessionIdGet();"                                                                //get user session id
                            , "JavaScript Get User Session ID / lib_task.UserSessionIdGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserSessionIdRestGet();"                                                                //get user session id combine with rest id
                            , "JavaScript Get User Session Rest ID - Web Channel / lib_task.UserSessionIdRestGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserCodeGet();"                                                                     //get user code
                            , "JavaScript Get User Code / lib_task.UserCodeGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserDescriptionGet();"                                                                     //get user description
                            , "JavaScript Get User Description / lib_task.UserDescriptionGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserEmailGet();"                                                                     //get user email
                            , "JavaScript Get User Email / lib_task.UserEmailGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserLanguageCodeGet();"                                                                     //get user language
                            , "JavaScript Get User Language Code / lib_task.UserLanguageCodeGet()");

                    // UserTokenGet with no argument is labelled as a 60-minute token. The next
                    // entry passes 5 to get a 5-minute token, so the argument is a lifetime in
                    // minutes.
                    LookupRefAdd(
                            list
                            , "lib_task.UserTokenGet();"                                                                    //get user token 60 minutes from now to make it expire
                            , "JavaScript Get User Token - 60 minutes / lib_task.UserTokenGet()");

                    LookupRefAdd(
                            list
                            , "lib_task.UserTokenGet(5);"                                                                    //get user token n minutes from now to make it expire
                            , "JavaScript Get User Token - 5 minutes / lib_task.UserTokenGet(minutes)");



                    // UserIsAdminGet closes the user getters. The entries that follow are
                    // read-only property paths rather than calls, so they end with a semicolon but
                    // have no parentheses.
                    LookupRefAdd(
                            list
                            , "lib_task.UserIsAdminGet();"                                                                  //get user is admin
                            , "JavaScript Get User is admin / lib_task.UserIsAdminGet()");

                    //get other context items
                    LookupRefAdd(
                            list
                            , "lib_task.serviceCode;"                                                                       //get remote connectin service code after if URL service code process
                            , "JavaScript Get Remote Connection Service Code / lib_task.serviceCode");
                    // The state paths all start with lib_task.state.taskItem. and name one field
                    // of the task definition each: codeUnique, code, group, description, comments
                    // and author. The settings fields follow after them.
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.codeUnique;"                                                               //get task unique code
                            , "JavaScript Get Task unique code / lib_task.state.taskItem.codeUnique");
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.code;"                                                               //get task code
                            , "JavaScript Get Task code / lib_task.state.taskItem.code");
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.group;"                                                              //get task group
                            , "JavaScript Get Task group / lib_task.state.taskItem.group");

                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.description;"                                                        //get task description
                            , "JavaScript Get Task description / lib_task.state.taskItem.description");
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.comments;"                                                           //get task comments
                            , "JavaScript Get Task comments / lib_task.state.taskItem.comments");
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.author;"                                                             //get task author
                            , "JavaScript Get Task author / lib_task.state.taskItem.author");
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.folderDefault;"                                                      //get task default folder
                            , "JavaScript Get Task default folder / lib_task.state.taskItem.folderDefault");

                    // overrideLanguage, onErrorTaskCode and runLocation are task settings rather
                    // than descriptive fields. They are read the same way, as properties on
                    // lib_task.state.taskItem.
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.overrideLanguage;"                                                   //get task override language
                            , "JavaScript Get Task override language / lib_task.state.taskItem.overrideLanguage");

                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.onErrorTaskCode;"                                                    //get task on error task code
                            , "JavaScript Get Task on error task code / lib_task.state.taskItem.onErrorTaskCode");

                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.runLocation;"                                                        //get task run location
                            , "JavaScript Get Task run location / lib_task.state.taskItem.runLocation");

                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.folderDefault;"                                                        //get task default folder
                            , "JavaScript Get Task default folder / lib_task.state.taskItem.folderDefault");

                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.version;"                                                       //get task version
                            , "JavaScript Get Task version / lib_task.state.taskItem.version");


                    // allowQueryExecute and allowQueryPwd are a pair. Per its label, the first
                    // reports whether query execute passwords are required as true or false, and
                    // the second reads the query password.
                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.allowQueryExecute;"                                                  //get task if query execute passwords are required
                            , "JavaScript Get Task if query execute passwords are required (true/false) / lib_task.state.taskItem.allowQueryExecute");


                    LookupRefAdd(
                            list
                            , "lib_task.state.taskItem.allowQueryPwd;"                                                      //get task query password
                            , "JavaScript Get Task query password / lib_task.state.taskItem.allowQueryPwd");

                    // manualExecute hangs directly off lib_task.state, not off taskItem, because
                    // it describes the run rather than the task definition. lib_task.state.abort,
                    // offered in the debugging entries, sits at the same level.
                    LookupRefAdd(
                            list
                            , "lib_task.state.manualExecute;"                                                               //get has task been manually executed true/false
                            , "JavaScript Get Task true if manually executed / lib_task.state.manualExecute");


                    // The action paths sit under lib_task.state.actionItem and offer code and
                    // description. These match {_Task.Action.Code} and {_Task.Action.Description}
                    // in the brace-token group above.
                    LookupRefAdd(
                            list
                            , "lib_task.state.actionItem.code;"                                                             //get task action code
                            , "JavaScript Get task action code / lib_task.state.actionItem.code");

                    LookupRefAdd(
                            list
                            , "lib_task.state.actionItem.description;"                                                      //get task action description
                            , "JavaScript Get task action description / lib_task.state.actionItem.description");

                    //enable execution of another task
                    //lib_task.TaskExecute = function (serviceCode, groupAndCode )
                    LookupRefAdd(
                            list
                            , "lib_task.TaskExecute('Group.Code');"                                                         //Execute another task
                            , "JavaScript Execute another Task / lib_task.TaskExecute('Group.Code')");
                    // The sample parameter list 'Client=CX001' uses the same name=value shape that
                    // this method splits parameter lines on. The first argument joins group and
                    // code with a dot, as in 'Group.Code'.
                    LookupRefAdd(
                            list
                            , "lib_task.TaskExecute('Group.Code','Client=CX001');"                                        //Execute another task with parameters
                            , "JavaScript Execute another Task with parameters / lib_task.TaskExecute('Group.Code',parameterList)");

                    //file 
                    //lib_sys.io.file.Exists = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.Exists(path);"                                  //file exists
                            , "JavaScript File exists / lib_sys.io.file.Exists(path)");
                    //lib_sys.io.file.Delete = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.Delete(path);"                                  //file delete
                            , "JavaScript File delete / lib_sys.io.file.Delete(path)");

                    //lib_sys.io.file.Copy = function (sourcePath, destPath, overwriteFile) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.Copy(sourcePath,destPath);"                          //file copy
                            , "JavaScript File copy / lib_sys.io.file.Copy(sourcePath,destPath)");

                    //lib_sys.io.file.WriteAllText = function (path, contents) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.WriteAllText(path,content);"                           //write all text
                            , "JavaScript File IO write text / lib_sys.io.file.WriteAllText(path,content)");


                    //lib_sys.io.file.WriteAllBytes = function (path, data) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.WriteAllBytes(path,content);"                           //write all bytes
                            , "JavaScript File IO write all bytes / lib_sys.io.file.WriteAllBytes(path,content)");


                    //lib_sys.io.file.AppendAllText = function (path, contents) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.AppendAllText(path,content);"                           //append all text
                            , "JavaScript File IO append text /lib_sys.io.file.AppendAllText(path,content)");

                    //lib_sys.io.file.AppendAllLines = function (path, string[] contentsArray) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.AppendAllLines(path,content);"                               //write all lines
                            , "JavaScript File IO append string array /lib_sys.io.file.AppendAllLines(path,content)");

                    //lib_sys.io.file.AppendText = function (path) {

                    LookupRefAdd(
                            list
                            , @"var wr = lib_sys.io.file.AppendText(path);
wr.WriteLine('ABC');
}
wr.Close();
"                                                      //write file as stream
                            , "JavaScript File IO append with stream writer /lib_sys.io.file.AppendText(path)");
                    //lib_sys.io.file.ReadAllText = function (path) {


                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.ReadAllText(path);"                                   //read all text
                            , "JavaScript File IO read all text / lib_sys.io.file.ReadAllText(path)");
                    //lib_sys.io.file.ReadAllLines = function (path)   


                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.ReadAllLines(path);"                                 //read all lines
                            , "JavaScript File IO read all text as string array / lib_sys.io.file.ReadAllBytes(path)");


                    //lib_sys.io.file.ReadAllBytes = funcitno(path)

                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.ReadAllBytes(path);"                                //read all bytes
                            , "JavaScript File IO read all bytes / lib_sys.io.file.ReadAllBytes(path)");


                    //lib_sys.io.file.OpenText = function (path) 

                    LookupRefAdd(
                            list
                            , @"var sr = lib_sys.io.file.OpenText(""C:\\temp\\data.csv"");
while ((s = sr.ReadLine()) != null) {
   console.log(s);
}
"                                                     //read lines as a text reader
                            , "JavaScript File IO open text stream reader / lib_sys.io.file.OpenText(path)");

                    //lib_sys.io.file.CreateText = function (path)

                    LookupRefAdd(
                            list
                            , @"var wr = lib_sys.io.file.CreateText(""C:\\temp\\data.csv"");
for( var c=1;c<10;c++ ) {
   wr.WriteLine('ABC'+c);
}
wr.Close();
"                                                  //write files as text stram writer
                            , "JavaScript File IO create text steam writer / lib_sys.io.file.CreateText(path)");
                    //lib_sys.io.file.GetLastAccessTime = function (path)

                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.GetLastAccessTime(path);"        // Get last access time
                            , "JavaScript File Get last access time / lib_sys.io.file.GetLastAccessTime(path)");

                    //lib_sys.io.file.SetLastAccessTime = function (path, year, month,day, hour, minute, second)

                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.SetLastAccessTime(path);"        // "SetLastAccessTime (D/M/YYYY)"  date time for access
                            , "JavaScript File Set last access time / lib_sys.io.file.SetLastAccessTime(path)");

                    //lib_sys.io.file.GetCreationTime = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.GetCreationTime(path);"      // GetCreationTime (D/M/YYYY)"     date time for create
                            , "JavaScript File Get creation time / lib_sys.io.file.GetCreationTime(path)");

                    //lib_sys.io.file.SetCreationTime = function (path, year, month,day, hour, minute, second)    
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.SetCreationTime(path);"      // "SetCreationTime (D/M/YYYY)"    date time for create
                            , "JavaScript File Set creation time / lib_sys.io.file.SetCreationTime(path)");

                    //CSV file content - JSON array of 2d arrays (as per excel)
                    //lib_sys.io.file.ParseCSV = function (csvBuffer, fileDelimiter, fileComments)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.ParseCSV(csvBuffer,',','');"      // parse CSV into JSON
                            , "JavaScript File Parse CSV Line / lib_sys.io.file.ParseCSV(csvFileBuf,fileDelimiter,fileComments)");

                    //lib_sys.io.file.ParseCSVLine = function (csvLine, fileDelimiter)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.ParseCSVLine(csvLineBuffer,',');"      // parse CSV into JSON
                            , "JavaScript File Parse CSV Line / lib_sys.io.file.ParseCSVLine(csvLineBuf,fileDelimiter)");

                    //lib_sys.io.file.Decrypt = function (source) {

                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.Decrypt(path);"      // read file and decrypt
                            , "JavaScript File IO Decrypt / lib_sys.io.file.Decrypt(path)");

                    //lib_sys.io.file.Encrypt = function (source) {
                    LookupRefAdd(
                            list
                            , "lib_sys.io.file.Encrypt(path);"      // read file and Encrypt
                            , "JavaScript File IO Encrypt / lib_sys.io.file.Encrypt(path)");

                    //lib_sys.io.path
                    //lib_sys.io.path.GetRandomFileName = function ()
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetRandomFileName();"
                            , "JavaScript Path Get ramdon file name / lib_sys.io.path.GetRandomFileName()");

                    //lib_sys.io.path.GetTempFileName = function ()
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetTempFileName();"
                            , "JavaScript Path Get temp file name / lib_sys.io.path.GetTempFileName()");

                    //lib_sys.io.path.GetTempPath = function ()
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetTempPath();"
                            , "JavaScript Path Get temp file path / lib_sys.io.path.GetTempPath()");

                    //lib_sys.io.path.GetFileName = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetFileName(path);"
                            , "JavaScript Path Get file name from path / lib_sys.io.path.GetTempPath(path)");

                    //lib_sys.io.path.GetExtension = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetExtension(path);"
                            , "JavaScript Path Get file extension from path / lib_sys.io.path.GetExtension(path)");

                    //lib_sys.io.path.GetDirectoryName = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.path.GetDirectoryName(path);"
                            , "JavaScript Path Get directory from path / lib_sys.io.path.GetDirectoryName(path)");

                    //Directory IO
                    //lib_sys.io.directory.GetFiles = function (path, search)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.GetFiles('C:\\temp\\');"
                            , "JavaScript Get files in directory / lib_sys.io.directory.GetFiles(path)");
                    // The second GetFiles form adds a search pattern, '*.csv' in the sample, after
                    // the folder path. The one-argument form in the entry above lists files
                    // without a pattern.
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.GetFiles('C:\\temp\\','*.csv');"
                            , "JavaScript Get files in directory with search / lib_sys.io.directory.GetFiles(path,search)");

                    //lib_sys.io.directory.GetDirectories = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.GetDirectories('C:\\temp\\');"
                            , "JavaScript Get directories under directory / lib_sys.io.directory.GetDirectories(path)");

                    //lib_sys.io.directory.CreateDirectory = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.CreateDirectory('C:\\temp\\Test\\');"    // create new directory
                            , "JavaScript Create directory / lib_sys.io.directory.CreateDirectory(path)");

                    //lib_sys.io.directory.Exists = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.Exists('C:\\temp\\Test\\');"                    // see if directory exists
                            , "JavaScript Exists directory / lib_sys.io.directory.Exists(path)");

                    //lib_sys.io.directory.Delete = function (path, recursive) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.Delete('C:\\temp\\Test\\', true );"
                            , "JavaScript Delete directory / lib_sys.io.directory.Delete(path,recursive)");

                    //lib_sys.io.directory.Move = function (sourcePath, destPath)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.Move('C:\\temp\\TestSrc\\','C:\\temp\\TestDst\\' );"
                            , "JavaScript Move a directory / lib_sys.io.directory.Move(sourcePath,destPath)");

                    //lib_sys.io.directory.GetCreationTime = function (path) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.GetCreationTime('C:\\temp\\Test\\');"
                            , "JavaScript Get directory creation time / lib_sys.io.directory.GetCreationTime(path)");

                    //lib_sys.io.directory.GetLastAccessTime = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.directory.GetLastAccessTime('C:\\temp\\Test\\');"
                            , "JavaScript Get directory last accessed time / lib_sys.io.directory.GetLastAccessTime(path)");

                    //Archive IO
                    //lib_sys.io.compression.CompressFile = function (path, toPath) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.CompressFile('C:\\Temp\\DataUpdate.txt','C:\\Temp\\DataUpdate.zip');"                    // compress file 
                            , "JavaScript Compress file  / lib_sys.io.compression.CompressFile(path,toPath)");
                    //lib_sys.io.compression.CompressFile = function (path, toPath,password,comments)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.CompressFile('C:\\Temp\\DataUpdate.txt','C:\\Temp\\DataUpdate.zip','pwd','comments');"                    // compress file 
                            , "JavaScript Compress file with password and comments  / lib_sys.io.compression.CompressFile(path,toPath,password,comments)");

                    //lib_sys.io.compression.CompressFolder = function (path, toPath) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.CompressFolder('C:\\Temp\\Data\\','C:\\Temp\\Data.zip');"              // compress directory 
                            , "JavaScript Compress directory  / lib_sys.io.compression.CompressFolder(directory,toPath)");
                    //lib_sys.io.compression.CompressFolder = function (path, toPath, password,comments)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.CompressFolder('C:\\Temp\\Data\\','C:\\Temp\\Data.zip','pwd','comments');"                    // compress directory  w/pwd/comments
                            , "JavaScript Compress directory with password and comments / lib_sys.io.compression.CompressFolder(directory,toPath,password,comments)");

                    //lib_sys.io.compression.DecompressFolder function (path, toPath)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.DecompressFolder('C:\\Temp\\Data\\','C:\\Temp\\Data.zip');"      // decompress directory 
                            , "JavaScript Decompress directory  / lib_sys.io.compression.DecompressFolder(directory,toPath)");

                    //lib_sys.io.compression.DecompressFolder = function (path, toPath,password)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.DecompressFolder('C:\\Temp\\Data\\','C:\\Temp\\Data.zip','pwd');"               // decompress directory w/password
                            , "JavaScript Decompress directory with password  / lib_sys.io.compression.DecompressFolder(directory,toPath,password)");

                    //lib_sys.io.compression.GetComment = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.GetComment('C:\\Temp\\Data.zip');"                        // get archive comment
                            , "JavaScript Get Comment file compressed file  / lib_sys.io.compression.GetComment(path)");
                    //lib_sys.io.compression.GetEntries = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.compression.GetEntries('C:\\Temp\\Data.zip');"                        // get archive entries
                            , "JavaScript Get file list from compressed file  / lib_sys.io.compression.GetEntries(path)");

                    //Message Queue
                    //lib_sys.io.messageQueue.Send = function (path, data) //returns sql id
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Send(\".\\\\Private$\\\\myQueue\",\"data\");"
                            , "JavaScript Message Queue Send - Will auto create path if not present, returns id  / lib_sys.io.messageQueue.Send(path,data)");

                    //lib_sys.io.messageQueue.Send = function (path, data, label) //returns sql id
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Send(\".\\\\Private$\\\\myQueue\",\"data\",\"label\");"
                            , "JavaScript Message Queue Send with label  / lib_sys.io.messageQueue.Send(path,data,label)");

                    //lib_sys.io.messageQueue.Send = function (path, data, label, priority) //returns sql id
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Send(\".\\\\Private$\\\\myQueue\",\"data\",\"label\",3);"
                            , "JavaScript Message Queue Send with label and priority 0 to 7  / lib_sys.io.messageQueue.Send(path,data,label,priority)");
                    //lib_sys.io.messageQueue.Send = function (path, data, label, priority, bodyType) //returns sql id
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Send(\".\\\\Private$\\\\myQueue\",\"data\",\"label\",3,0);"
                            , "JavaScript Message Queue Send with label, priority 0 to 7 and body type / lib_sys.io.messageQueue.Send(path,data,label,priority,bodyType)");

                    //lib_sys.io.messageQueue.Receive = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Receive(\".\\\\Private$\\\\myQueue\");"
                            , "JavaScript Message Queue Receive - Returns null when no message  / lib_sys.io.messageQueue.Receive(path)");

                    //lib_sys.io.messageQueue.Receive = function (path,waitSeconds)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Receive(\".\\\\Private$\\\\myQueue\",5);"
                            , "JavaScript Message Queue Receive with wait time in seconds  / lib_sys.io.messageQueue.Receive(path,waitSeconds)");

                    //lib_sys.io.messageQueue.ReceiveById = function (path, id) 
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.ReceiveById(\".\\\\Private$\\\\myQueue\",\"id\");"
                            , "JavaScript Message Queue Receive by Id - Returns null when no message  / lib_sys.io.messageQueue.ReceiveById(path,id)");

                    //lib_sys.io.messageQueue.ReceiveById = function (path, id,waitSeconds) {
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.ReceiveById(\".\\\\Private$\\\\myQueue\",\"id\",5);"
                            , "JavaScript Message Queue Receive by Id with wait - Returns null when no message  / lib_sys.io.messageQueue.ReceiveById(path,id,waitSeconds)");

                    //lib_sys.io.messageQueue.Peek = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Peek(\".\\\\Private$\\\\myQueue\");"
                            , "JavaScript Message Queue Peek - Returns null when no message  / lib_sys.io.messageQueue.Peek(path)");

                    //lib_sys.io.messageQueue.Peek = function (path,waitSeconds) {
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Peek(\".\\\\Private$\\\\myQueue\",5);"
                            , "JavaScript Message Queue Peek with wait time in seconds  / lib_sys.io.messageQueue.Peek(path,waitSeconds)");

                    //lib_sys.io.messageQueue.PeekById = function (path, id)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.PeekById(\".\\\\Private$\\\\myQueue\",\"id\");"
                            , "JavaScript Message Queue Peek by Id - Returns null when no message  / lib_sys.io.messageQueue.PeekById(path,id)");

                    //lib_sys.io.messageQueue.PeekById = function (path, id, waitSeconds) {
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.PeekById(\".\\\\Private$\\\\myQueue\",\"id\",5);"
                            , "JavaScript Message Queue Peek by Id with wait - Returns null when no message  / lib_sys.io.messageQueue.PeekById(path,id,waitSeconds)");

                    //lib_sys.io.messageQueue.PeekGetId = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.PeekGetId(\".\\\\Private$\\\\myQueue\");"
                            , "JavaScript Message Queue Peek for Id - Returns null when no message  / lib_sys.io.messageQueue.PeekGetId(path)");

                    //lib_sys.io.messageQueue.PeekGetId = function (path, waitSeconds)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.PeekGetId(\".\\\\Private$\\\\myQueue\",5);"
                            , "JavaScript Message Queue Peek for Id with wait - Returns null when no message  / lib_sys.io.messageQueue.PeekGetId(path,waitSeconds)");


                    //lib_sys.io.messageQueue.Create = function (path)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Create(\".\\\\Private$\\\\myQueue\");"
                            , "JavaScript Message Queue Create  / lib_sys.io.messageQueue.Create(path)");

                    //lib_sys.io.messageQueue.Create = function (path, label, createJournal)
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Create(\".\\\\Private$\\\\myQueue\",\"MyLabel\",true);"
                            , "JavaScript Message Queue Create with label and  Journal  / lib_sys.io.messageQueue.Create(path,label, createJournalTrueFalse)");

                    //lib_sys.io.messageQueue.Purge = function (path) {
                    LookupRefAdd(
                            list
                            , "lib_sys.io.messageQueue.Purge(\".\\\\Private$\\\\myQueue\");"
                            , "JavaScript Message Queue Purge  / lib_sys.io.messageQueue.Purge(path)");

                    //Sockets
                    //lib_sys.io.socket.Create = function (ipAddress, port, type, 
                    string J = @"
var handle = null;
try {
       handle = lib_sys.io.socket.Create('10.0.0.43',4005,'tcp',2000);
       lib_sys.io.socket.Open(handle);

       lib_sys.io.socket.SendText(handle,'$Hello');
       while( true ) {
              var buf = lib_sys.io.socket.ReceiveBytes(handle);
              if( buf == null || buf.length==0 || lib_task.state.abort ) break;
              console.log(buf );

       }
       lib_sys.io.socket.Close(handle);
}
catch( err ) {
       console.log(err);
       lib_sys.io.socket.Close(handle);
}

";
                    // The inserted text is the whole multi-line sample. It goes into the script as
                    // is, including its line breaks.
                    LookupRefAdd(
                            list
                            , J
                            , "JavaScript Socket Basic Example / lib_sys.io.socket.Create(ipAddress,port,protocol,timeoutMillSeconds)");
                    // The single-call socket entries follow the order the basic sample uses:
                    // Create returns a handle, Open, send, receive, then Close. Create takes four
                    // arguments, ipAddress, port, protocol and a timeout in milliseconds.
                    LookupRefAdd(
                            list
                            , "var handle = lib_sys.io.socket.Create(ipAddress,port,protocol,timeoutMillSeconds);"
                            , "JavaScript Socket Create  / lib_sys.io.socket.Create(ipAddress,port,protocol,timeoutMillSeconds)");

                    // Open takes the handle returned by Create. The sample above calls it right
                    // after Create and before any send.
                    LookupRefAdd(
                            list
                            , "lib_sys.io.socket.Open(handle);"
                            , "JavaScript Socket Open  / lib_sys.io.socket.Open(handle)");

                    // Close accepts either a handle or a socket, per its argument name. The basic
                    // sample calls it both after the receive loop and in its catch block, so the
                    // socket is closed on both paths.
                    LookupRefAdd(
                            list
                            , "lib_sys.io.socket.Close(handleOrSocket);"
                            , "JavaScript Socket Close  / lib_sys.io.socket.Close(handleOrSocket)");

                    //Send data to socket...returns bytes sent
                    //lib_sys.io.socket.SendText = function (sock, text, encodeName) 
                    LookupRefAdd(
                            list
                            , "var sentSize = lib_sys.io.socket.SendText(handleOrSocket,'$Hello');"      // send a text line
                            , "JavaScript Socket Send text  / lib_sys.io.socket.Close(handleOrSocket,textContent)");

                    // The encoding name goes in as the third argument, 'UTF8' in the sample. The
                    // two-argument form in the entry above leaves it out.
                    LookupRefAdd(
                            list
                            , "var sentSize = lib_sys.io.socket.SendText(handleOrSocket,'$Hello','UTF8');"                            // send a text line
                            , "JavaScript Socket Send text with encoding / lib_sys.io.socket.SendText(handleOrSocket,textContent,encoding)");

                    // SendBytes takes a byte array. Its inline comment says a hex string can also
                    // be turned into bytes, and the SendHex entry that follows takes the hex text
                    // directly.
                    LookupRefAdd(
                            list
                            , "var sentSize = lib_sys.io.socket.SendBytes(handleOrSocket,bytes);"      // send bytes new JsonBytes(byteArray or hexTostring)
                            , "JavaScript Socket Send byte array / lib_sys.io.socket.SendBytes(handleOrSocket,bytes)");

                    LookupRefAdd(
                            list
                            , "var sentSize = lib_sys.io.socket.SendHex(handleOrSocket,'0xFFEE4041');"      // send hex that will be converted to byte array
                            , "JavaScript Socket Send hex as byte array / lib_sys.io.socket.SendHex(handleOrSocket,'0xFFEE4041')");

                    //Receive data from socket
                    //lib_sys.io.socket.ReceiveText = function (sock) 
                    LookupRefAdd(
                            list
                            , "var content = lib_sys.io.socket.ReceiveText(handleOrSocket);"                            // get a text line client side default buffer size 1024 and UTF8
                            , "JavaScript Socket Receive text - returns text  / lib_sys.io.socket.ReceiveText(handleOrSocket)");

                    //lib_sys.io.socket.ReceiveText = function (sock, size, encodeName) 
                    LookupRefAdd(
                            list
                            , "var content = lib_sys.io.socket.ReceiveText(handleOrSocket,1024,'ASCII');"               // Get a text line client side with size and encoding (overrides settings)
                            , "JavaScript Socket Receive text, size and encoding  / lib_sys.io.socket.ReceiveText(handleOrSocket,size,encoding)");

                    //lib_sys.io.socket.ReceiveBytes = function (sock, size) 
                    LookupRefAdd(
                            list
                            , "var bytes = lib_sys.io.socket.ReceiveBytes(handleOrSocket,1024);"                          // get byte array client side with size override
                            , "JavaScript Socket Receive byte array  / lib_sys.io.socket.ReceiveBytes(handleOrSocket,size)");

                    // The inserted text is only a JavaScript block comment, so it changes nothing
                    // when the script runs. It points the user to the websocket help instead of a
                    // call. The next entry works the same way for socket listening.
                    LookupRefAdd(
                            list
                            , "/*See Web Channel Developer JavaScript Help on WebSockets lib_sys.io.websocket*/"                                    //websockets
                            , "JavaScript Socket - Web Sockets Server and Client  / lib_sys.io.websocket.server and lib_sys.io.websocket.client");

                    LookupRefAdd(
                            list
                            , "/*See Web Channel Developer JavaScript Help on SocketsListen lib_sys.io.socketList*/"                                    //socket listen
                            , "JavaScript Socket Listen  / lib_sys.io.socketListen");

                    //JAVASCRIPT IMPORT/INCLUDE
                    //include processing done in C#
                    LookupRefAdd(
                            list
                            , @"<script type='text/javascript' src='\Scheduler\ExecuteBatch.js'></script>"        //include file 
                            , @"JavaScript Import - Include file contents / <script type='text/javascript' src='\Scheduler\ExecuteBatch.js'></script>");
                    // These include tags are not JavaScript syntax. Their labels call them
                    // includes of file, http or https, or system property contents, while the
                    // require forms further down are labelled as returning a resolved object. Both
                    // a <script src> tag form and a <File=…> form are offered for each source.
                    LookupRefAdd(
                            list
                            , "<script type='text/javascript' src='http://myOnlineLib.com/Company.js'></script>"      //include URL
                            , "JavaScript Import - Include http or https contents / <script type='text/javascript' src='http://myOnlineLib.com/Company.js'></script>");

                    LookupRefAdd(
                            list
                            , @"<File=\Scheduler\ExecuteBatch.js>"        //include file 
                            , @"JavaScript Import - Include file contents / <File=\Scheduler\ExecuteBatch.js>");

                    LookupRefAdd(
                            list
                            , "<File=http://myOnlineLib.com/Company.js>"      //include URL
                            , "JavaScript Import - Include http or https contents / <File=http://myOnlineLib.com/Company.js>");

                    // <SystemProperty=ExecuteBatchJS> is the tag form for taking a script from a
                    // system property by name. The require entry that follows reaches the same
                    // kind of source through lib_app.systemProperty.Get.
                    LookupRefAdd(
                            list
                            , "<SystemProperty=ExecuteBatchJS>"      //include system property
                            , "JavaScript Import - Include System Property contents / <SystemProperty=ExecuteBatchJS>");

                    // The "_eval:" prefix makes require evaluate the text read from a system
                    // property as the module source.
                    LookupRefAdd(
                            list
                            , @"var x = require( '_eval:' + lib_app.systemProperty.Get('jsLib') );"      //include system property as resolved JS
                            , "JavaScript Import - Import System Property as Javascript resolved object / var x = require( '_eval:' + lib_app.systemProperty.Get('jsLib') );");

                    // A bare name such as 'myLib' is described as relative to the task default
                    // folder. The prefixes in the entries below change where the source comes from
                    // or what is included with it.
                    LookupRefAdd(
                            list
                            , "var x = require( 'myLib' );"      //include file relative
                            , "JavaScript Import - Import file relative to the task default folder as Javascript resolved object / var x = require( 'myLib' );");

                    // Per its description, the "NoExtLibs:" prefix imports this one time without
                    // the global libraries.
                    LookupRefAdd(
                            list
                            , "var x = require( 'NoExtLibs:myLib' );"      //include file relative (One time without include global libraries)
                            , "JavaScript Import - Import file relative to the task default folder as Javascript resolved object - Don't include global libraries / var x = require( 'NoExtLibs:myLib' );");

                    // 'ResourceImport:' switches the source from a file to a task resource by
                    // code. It can combine with 'NoExtLibs:' as 'ResourceImport:NoExtLibs:Code',
                    // with ResourceImport written first.
                    LookupRefAdd(
                            list
                            , "var x = require( 'ResourceImport:Code' );"      //include file resource
                            , "JavaScript Import - Import Task Resource by Code / var x = require( 'ResourceImport:Code' );");


                    LookupRefAdd(
                            list
                            , "var x = require( 'ResourceImport:NoExtLibs:Code' );"      //include file resource (One time without include global libraries)
                            , "JavaScript Import - Import Task Resource by Code and don't include global libraries / var x = require( 'ResourceImport:NoExtLibs:Code' );");

                    // Parameters go inside double square brackets after the code, separated by
                    // '|'.
                    LookupRefAdd(
                            list
                            , "var x = require( 'ResourceImport:Code[[param1|param2|parmN]]' );"      //include file resource with paramters
                            , "JavaScript Import - Import Task Resource by Code with parameters / var x = require( 'ResourceImport:[[param1|param2|parmN]]' );");

                    // In the C# literal each \\\\ is two backslashes, so the inserted text reads
                    // c:\\scheduler\\lib\\myLib.js. Inside the JavaScript string each \\ then
                    // stands for one backslash, which gives the path c:\scheduler\lib\myLib.js.
                    LookupRefAdd(
                            list
                            , "var x = require( 'c:\\\\scheduler\\\\lib\\\\myLib.js' );"      //"include file UNC file unsafe eval
                            , "JavaScript Import - Import file path as Javascript resolved object / var x = require( 'c:\\\\scheduler\\\\lib\\\\myLib.js' );");

                    LookupRefAdd(
                            list
                            , "var x = require( 'http://myOnlineLib.com/Company.js' );"      //include URL resolved object
                            , "JavaScript Import - Import http content as Javascript resolved object / var x = require( 'http://myOnlineLib.com/Company.js' );");

                    // console.log and alert both state in their labels that their output shows
                    // when the Test button is used. The entry after them forces the test mode that
                    // makes the alert boxes visible.
                    LookupRefAdd(
                            list
                            , "console.log('My console log');"      //console log
                            , "JavaScript Debugging - Console Log will be displayed when using Test button / console.log('My console log')");
                    LookupRefAdd(
                            list
                            , "alert('My message');"         //alert message
                            , "JavaScript Debugging - Alert message box will be displayed when using Test button / alert('My message')");

                    // The label warns not to leave lib_task.testMode set to true. The setting is a
                    // plain assignment in the inserted text, so it stays in the script until the
                    // user removes it.
                    LookupRefAdd(
                            list
                            , "lib_task.testMode=true;"      //force test mode 
                            , "JavaScript Debugging - Force debugging test mode so alert message boxes will be visible (Don't leave on) / lib_task.testMode");
                    // The inserted check reads lib_task.state.abort, the same flag that the basic
                    // socket sample tests inside its receive loop to break out. Per the label, the
                    // Abort button sets the flag while testing.
                    LookupRefAdd(
                            list
                            , "if( lib_task.state.abort ) return;"      //abort
                            , "JavaScript Debugging - When Testing the Abort button sets this flag so you can exit your source / lib_task.state.abort");

                    //SQL
                    string K = @"var connString ='Data Source=localhost;Initial Catalog=AdventureWorks;User Id=sa;password=abc123;';
var conn = lib_sys.io.sql.ConnectionOpen('MSSQL',connString);
lib_sys.io.sql.ExecuteSQL(conn,'select 1');

var ds = lib_sys.io.sql.ExecuteSQLToArray(conn,'select * from [Person].[AddressType]');

for( r=0;r<ds.length;r++) {
   for( c=0;c< ds[r].length;c++) {
      console.log( 'Row'+r+':Col'+c + '=' + ds[r][c] );
   }
}

lib_sys.io.sql.ConnectionClose(conn);

";
                    // The multi-line sample opens a connection, runs a command, runs a query into
                    // a two-dimensional array, walks it by row and column, and closes the
                    // connection. The single-call entries that follow offer those same steps one
                    // at a time.
                    LookupRefAdd(
                            list
                            , K
                            , "JavaScript SQL - Basic example of a SQL / lib_sys.io.sql.ConnectionOpen('MSSQL',connString)"
                            );
                    // The trailing CRLF is part of the inserted text, so whatever the user types
                    // next starts on a new line.
                    LookupRefAdd(
                            list
                            , "var conn = lib_sys.io.sql.ConnectionOpen('MSSQL',connString);\r\n"      //open SQL connection MS-SQL
                            , "JavaScript SQL - Open Connection to MS-SQL / lib_sys.io.sql.ConnectionOpen('MSSQL',connString)");
                    // The provider is named by the first argument, 'MSSQL' or 'PostgreSQL
                    // (Npgsql)'. The PostgreSQL name includes the parenthesised part. These two
                    // are the only provider names offered here.
                    LookupRefAdd(
                            list
                            , "var conn = lib_sys.io.sql.ConnectionOpen('PostgreSQL (Npgsql)',connString);\r\n"      // open SQL connection PostgreSQL
                            , "JavaScript SQL - Open Connection to PostgreSQL / lib_sys.io.sql.ConnectionOpen('PostgreSQL (Npgsql)',connString)");

                    LookupRefAdd(
                            list
                            , "lib_sys.io.sql.ConnectionClose(conn);\r\n"      // close SQL connection
                            , "JavaScript SQL - Close Connection / lib_sys.io.sql.ConnectionClose( conn )");

                    // ExecuteSQL comes in two forms. The three-argument form adds 'GO' as a
                    // separator, matching the batch separator the lib_app.sql.Execute entries use.
                    LookupRefAdd(
                            list
                            , "lib_sys.io.sql.ExecuteSQL(conn,sqlCommand);\r\n"      // execute SQL
                            , "JavaScript SQL - Execute SQL command such as update, insert and delete for example / lib_sys.io.sql.ExecuteSQL(conn,sqlCommand)");

                    LookupRefAdd(
                            list
                            , "lib_sys.io.sql.ExecuteSQL(conn,sqlCommand,'GO');\r\n"      // execute SQL with batching
                            , "JavaScript SQL - Execute SQL command such as update, insert and delete for example with separator / lib_sys.io.sql.ExecuteSQL(conn,sqlCommand,'GO')");

                    // ExecuteSQLToArray returns the whole result at once as array[row][column],
                    // while ExecuteSQLDataReader, in the next entry, returns a reader.
                    // SQLDataReaderRowGet then takes rows one at a time from that reader.
                    LookupRefAdd(
                            list
                            , "var ds = lib_sys.io.sql.ExecuteSQLToArray(conn,sqlQuery);\r\n"      // get data set array[row][colmn]
                            , "JavaScript SQL - Execute SQL query such as select * from table are get two-dimensional array / lib_sys.io.sql.ExecuteSQLToArray(conn,sqlQuery)");
                    LookupRefAdd(
                            list
                            , "var ds = lib_sys.io.sql.ExecuteSQLDataReader(conn,sqlQuery);\r\n"      // get data reader
                            , "JavaScript SQL - Execute SQL query such as select * from table are get .NET data reader / lib_sys.io.sql.ExecuteSQLDataReader(conn,sqlQuery)");


                    //var row = lib_sys.io.sql.SQLDataReaderRowGet(conn, ds );
                    LookupRefAdd(
                            list
                            , "var row = lib_sys.io.sql.SQLDataReaderRowGet(conn, ds );"      // get array from data reader
                            , "JavaScript SQL - Get next Row as array from DataReader as array / context.SQLDataReaderRowGet(conn,dS)");

                    //sql sqlBulkCopy
                   LookupRefAdd(
                           list
                           , "lib_sys.io.sql.SqlBulkCopy(connString,destinationTableName, columnsJs, dataSet);\r\n"      // bulk copy
                           , "JavaScript SQL - Execute SQL Bulk Copy for fast inserts / lib_sys.io.sql.SqlBulkCopy(connString,destinationTableName, columnsJs, dataSet);");

                    //Query JavaScript
                    string L = @"var filters = { 
    'OrderYear':2018, 
    'Territory':'<in>', 'Territory_2': 'Australia,Canada' ,
    'Due': new Date(2018,0,15 ), 'Due_2': new Date(2018,0,31 )
};

var rs = JSON.parse(lib_app.query.ExecutePublishedReport('Sales.ThisMonth',filters));

if( rs.status.errorMessage!='' ) {
 	console.error(rs.status.errorMessage);
}
else {
	console.log(rs.columns);
	for( var i=0;i<rs.rows.length;i++) {
		console.log(rs.rows[i]);
	}
}
";
                    // In the sample's filter object, a key with a _2 suffix sits beside its base
                    // key. Territory is set to '<in>' and Territory_2 to a comma-separated list,
                    // and Due and Due_2 hold two dates. The script parses the JSON result and
                    // checks rs.status.errorMessage before reading rows.
                    LookupRefAdd(
                        list
                        , L
                        , "JavaScript Query - Basic example of a Query using a Published Report / lib_app.query.ExecutePublishedReport(uniqueCode,filterJson)");


                    // The sample is written with '^' in place of double quotes so it can sit in a
                    // verbatim string. The Replace below turns every '^' into '"', so any '^'
                    // added to this sample also becomes a quote.
                    string M = @"var filters = { 'Mode':'CU' };
var xmlQuery ='<?xml version=^1.0^ encoding=^utf-16^?> \
<QueryCommandItem Service=^^ Product=^System^ Table=^UserAcc^ Qmode=^Detail^ debug=^false^ resolve=^true^> \
  <Filters top=^20000^ topPerc=^false^ distinct=^false^ xmlns=^Query^> \
    <FilterItem code=^/mode^ op=^Equal^ name=^Mode^ type=^None^ xmlns=^Query.Filter^> \
      <Filter val=^CU^ /> \
      <attr logic=^None^ bro=^0^ brc=^0^ ignorCase=^false^ calc=^^ descr=^^ options=^^ behav=^None^ having=^None^ /> \
    </FilterItem> \
  </Filters> \
  <Outputs xmlns=^Query^> \
    <OutputItem code=^/UseNam^ dataType=^None^ func=^None^ showTotal=^Auto^ hidden=^false^ sort=^0^ name=^UseNam^ xmlns=^Query.Output^> \
      <attr cap=^^ hdr=^^ scale=^0^ nulls=^false^ filterLink=^^ calc=^^ format=^^ other=^^ group=^^ /> \
    </OutputItem> \
  </Outputs> \
</QueryCommandItem> \
';
var rs = JSON.parse(lib_app.query.Execute(xmlQuery,filters));

if( rs.status.errorMessage!='' ) {
 	console.error(rs.status.errorMessage);
}
else {
	console.log(rs.columns);
	for( var i=0;i<rs.rows.length;i++) {
		console.log(rs.rows[i]);
	}
}
".Replace("^", @"""");

                    // Because Replace runs over the whole verbatim string, an empty value written
                    // as ^^ turns into "", so Service="" reaches the sample as an empty attribute.
                    // Each XML line ends with a backslash so the single-quoted JavaScript string
                    // can continue onto the next line.
                    LookupRefAdd(
                        list
                        , M
                        , "JavaScript Query - Basic example of a Query using a XML / lib_app.query.Execute(xmlQuery,filterJson)");

                    // ExecutePublishedReport takes a published unique code and a filter object.
                    // The next two entries put a service code in front and then add two flags,
                    // returnXML and useOutputNames, at the end.
                    LookupRefAdd(
                        list
                        , "lib_app.query.ExecutePublishedReport(publisherUniqueCode,filtersJson)"
                        , "JavaScript Query - Get query result from published report as JSON / lib_app.query.ExecutePublishedReport(publisherUniqueCode,filtersJson)");

                    LookupRefAdd(
                        list
                        , "lib_app.query.ExecutePublishedReport(serviceCode,publisherUniqueCode,filtersJson)"
                        , "JavaScript Query - Get query result from published report as JSON with Service Code / lib_app.query.ExecutePublishedReport(serviceCode,publisherUniqueCode,filtersJson)");
                    LookupRefAdd(
                        list
                        , "lib_app.query.ExecutePublishedReport(serviceCode,publisherUniqueCode,filtersJson,true,true)"
                        , "JavaScript Query - Get query result from published report as JSON with Service Code / lib_app.query.ExecutePublishedReport(serviceCode,publisherUniqueCode,filtersJson,returnXML,useOutputNames)");

                    // Execute follows the same ladder as ExecutePublishedReport, with an XML query
                    // in place of the unique code: plain, then with a leading service code, then
                    // with the two trailing flags.
                    LookupRefAdd(
                        list
                        , "lib_app.query.Execute(xmlQuery,filtersJson)"
                        , "JavaScript Query - Get query result from xml query as JSON / lib_app.query.Execute(xmlQuery,filtersJson)");
                    LookupRefAdd(
                        list
                        , "lib_app.query.Execute(serviceCode,xmlQuery,filtersJson)"
                        , "JavaScript Query - Get query result xml query as JSON with Service Code / lib_app.query.Execute(serviceCode,xmlQuery,filtersJson)");
                    LookupRefAdd(
                        list
                        , "lib_app.query.Execute(serviceCode,xmlQuery,filtersJson,true,true)"
                        , "JavaScript Query - Get query result from xml query as JSON with Service Code / lib_app.query.Execute(serviceCode,xmlQuery,filtersJson,returnXML,useOutputNames)");

                    //Writeback JavaScript
                    string N = @"////Writeback to System Properties table example
var wb = JSON.parse(lib_app.writeback.MetaDataJsonGet('System','PropSys'));
if( wb.errorMessage.length > 0 )  {
    console.error(wb.errorMessage);
}
else { 
    console.log(wb); //columns has field meta
}

//three ways to set a field by it's code path with leading slash / 
//or code with no leading slash or index position ipf(index)
wb.rows=[
 {cells:[ 
  {code:'\/Code',value:'A01'},
  {code:'DatTypIs',value:'Text'},
  {code:'ipf2',value:'A01 Test'}
 ]},
 {cells:[ 
  {code:'Code',value:'A02'},
  {code:'DatTypIs',value:'DateTime'},
  {code:'Value',value:new Date('1995-12-17T03:24:00')}
 ]},
];
wb.mode='Update';   //Update,Validate,Delete,Delete-IdentityOnly,Delete-UniqueKeysOnly
wb.breakOnFirstRowError=true;
console.log(wb);

var wbStatus = JSON.parse(lib_app.writeback.Execute(wb));

console.log(wbStatus);
if( wbStatus.errorMessage.length > 0 ) {
    console.error(wbStatus.errorMessage);
    for( var i=0;i<wbStatus.status.length;i++ ) {
        var si=wbStatus.status[i];   
        console.error(si.fieldCode + ' - ' + si.message);
    }
}
";                
                    // The sample shows three ways to name a field in a cell: '\/Code', a path with
                    // a leading slash, since '\/' in a JavaScript string is just '/'; 'DatTypIs',
                    // a bare code; and 'ipf2', an index position. The mode comment lists five
                    // modes, Update, Validate, Delete, Delete-IdentityOnly and
                    // Delete-UniqueKeysOnly.
                    LookupRefAdd(
                        list
                        , N
                        , "JavaScript Writeback - Basic example of table writeback using System Properties / lib_app.writeback.Execute(json)");

                    // In the batch sample, wb1 and wb2 are pushed into batch.items before their
                    // rows and modes are set. JavaScript objects are held by reference, so the
                    // rows assigned afterwards are still part of the batch that ExecuteBatch
                    // receives.
                    string O = @"
//Batch Writeback to System Properties table
//execute all batch items as one SQL transaction
var batch= {
    transactionActive:true,
    transactionCustomID:'',
    items:[]  
}
var wb1 = JSON.parse(lib_app.writeback.MetaDataJsonGet('System','PropSys'));
if( wb1.errorMessage.length > 0 )  {
    console.error(wb1.errorMessage);
}
else { 
    console.log(wb1); //columns has field meta
    batch.items.push(wb1);
}
var wb2 = JSON.parse(lib_app.writeback.MetaDataJsonGet('System','PropSys'));
if( wb2.errorMessage.length > 0 )  {
    console.error(wb2.errorMessage);
}
else { 
    console.log(wb2); //columns has field meta
    batch.items.push(wb2);
}


//three ways to set a field by it's code path with leading slash / 
//or code with no leading slash or index position ipf(index)

wb1.mode='Delete-UniqueKeysOnly';   //Update,Validate,Delete,Delete-IdentityOnly,Delete-UniqueKeysOnly
wb1.breakOnFirstRowError=true;
wb1.rows=[
 {cells:[ 
  {code:'Code',value:'A01'},
 ]},
 {cells:[ 
  {code:'Code',value:'A02'},
 ]},
];
wb2.mode='Update';   
wb2.breakOnFirstRowError=true;
wb2.rows=[
 {cells:[ 
  {code:'\/Code',value:'A011'},
  {code:'DatTypIs',value:'Text'},
  {code:'ipf2',value:'A01 Test'}
 ]},
 {cells:[ 
  {code:'Code',value:'A022'},
  {code:'DatTypIs',value:'DateTime'},
  {code:'Value',value:new Date('1995-12-17T03:24:00')}
 ]},
];
console.log(batch);

var wbStatus = JSON.parse(lib_app.writeback.ExecuteBatch(batch));

console.log(wbStatus);
if( wbStatus.errorMessage.length > 0 ) {
    console.error(wbStatus.errorMessage);
    for( var i=0;i<wbStatus.status.length;i++ ) {
        var si=wbStatus.status[i];   
        console.error(si.fieldCode + ' - ' + si.message);
    }
}


";
                    // transactionActive is true in the batch sample, which runs both items as one
                    // SQL transaction per its heading comment. wb1 deletes by unique keys and wb2
                    // updates, the mixed order the label describes.
                    LookupRefAdd(
                        list
                        , O
                        , "JavaScript Writeback - Basic batch example of table writeback using System Properties with Delete and Update / lib_app.writeback.ExecuteBatch(json)");


                    // Each metadata getter keeps the table code last and grows at the front. It
                    // takes productCode and tableCode, then inserts superCode before the table,
                    // then serviceCode before the product. MetaDataXmlGet, in the entries below,
                    // follows the same three shapes.
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataJsonGet(productCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as JSON / lib_app.writeback.MetaDataJsonGet(productCode,tableCode)");
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataJsonGet(productCode,superCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as JSON with super field value / lib_app.writeback.MetaDataJsonGet(productCode,superCode,tableCode)");
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataJsonGet(serviceCode,productCode,superCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as JSON from service code / lib_app.writeback.MetaDataJsonGet(serviceCode,productCode,superCode,tableCode)");

                    // MetaDataXmlGet mirrors MetaDataJsonGet argument for argument, so switching
                    // between JSON and XML metadata changes only the method name.
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataXmlGet(productCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as XML / lib_app.writeback.MetaDataXmlGet(productCode,tableCode)");
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataXmlGet(productCode,superCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as XML with super field value / lib_app.writeback.MetaDataXmlGet(productCode,superCode,tableCode)");
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.MetaDataXmlGet(serviceCode,productCode,superCode,tableCode)"
                        , "JavaScript Writeback - Get table metadata as XML from service code / lib_app.writeback.MetaDataXmlGet(serviceCode,productCode,superCode,tableCode)");

                    // Execute starts from the object alone and adds a product code and table code,
                    // then a super code, then a leading service code. The label's argument name,
                    // jsonOrXml, says either form of writeback definition is accepted.
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.Execute(wb)"
                        , "JavaScript Writeback - Execute writeback based on json / lib_app.writeback.Execute(jsonOrXml)");

                    LookupRefAdd(
                        list
                        , "lib_app.writeback.Execute(wb,productCode,tableCode)"
                        , "JavaScript Writeback - Execute writeback based on json with specified product and table / lib_app.writeback.Execute(jsonOrXml,productCode,tableCode)");

                    LookupRefAdd(
                        list
                        , "lib_app.writeback.Execute(wb,productCode,superCode, tableCode)"
                        , "JavaScript Writeback - Execute writeback based on json with specified super field value / lib_app.writeback.Execute(jsonOrXml,productCode,superCode,tableCode)");

                    LookupRefAdd(
                        list
                        , "lib_app.writeback.Execute(wb,serviceCode, productCode,superCode, tableCode)"
                        , "JavaScript Writeback - Execute writeback based on json with the service code / lib_app.writeback.Execute(jsonOrXml,serviceCode,productCode,superCode,tableCode)");

                    // ExecuteBatch takes the batch object and, in the next entry, an optional
                    // service code after it. This matches the batch sample above, which calls it
                    // with the batch alone.
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.ExecuteBatch(batchWb)"
                        , "JavaScript Writeback - Execute batch writeback based on batch json / lib_app.writeback.ExecuteBatch(jsonOrXml)");
                    LookupRefAdd(
                        list
                        , "lib_app.writeback.ExecuteBatch(batchWb,serviceCode)"
                        , "JavaScript Writeback - Execute batch writeback based on batch json and with service code/ lib_app.writeback.ExecuteBatch(jsonOrXml,serviceCode)");


                    //Expressions
                    LookupRefAdd(
                        list
                        , "lib_app.expression.Eval('(1000+30)/100');"
                        , "JavaScript Use Jalranex Expression (Resolve Client side - fast) / lib_app.expression.Eval('(1000+30)/100')");
                    // The second argument, true, moves the expression to the server side, per the
                    // labels. Without it the one-argument form resolves client side, which the
                    // label calls fast.
                    LookupRefAdd(
                        list
                        , "lib_app.expression.Eval('UserName()',true);"
                        , "JavaScript Use Jalranex Expression (Resolve Server side) / lib_app.expression.Eval('UserName()' ,true )");

                    //data functions

                    //SQL value formatting
                    LookupRefDataAdd(
                        list
                        , "string SqlInt(object value)"
                        );
                    // Function signatures are added through LookupRefDataAdd with only the
                    // signature text, with no separate description as in LookupRefAdd.
                    LookupRefDataAdd(
                        list
                        , "string SqlNum(object value)"
                        );
                    // The Sql* signatures are eight formatting helpers: SqlInt, SqlNum, SqlChar,
                    // SqlNChar, SqlDate, SqlDateTime and SqlDateTimeMillisec each take one object
                    // and return a string. SqlSplit takes a list and a 'GO' separator.
                    LookupRefDataAdd(
                        list
                        , "string SqlChar(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string SqlNChar(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string SqlDate(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string SqlDateTime(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string SqlDateTimeMillisec(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string SqlSplit(object sqlList,'GO')"
                        );

                    //General string functions
                    LookupRefDataAdd(
                        list
                        , "string Format(object value)"     
                        );
                    // Format comes in two shapes. The second puts a .NET format string before the
                    // value, as its parameter name dotNetFormat says.
                    LookupRefDataAdd(
                        list
                        , "string Format(string dotNetFormat, object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string FindTextBetween( string text , string openTag, string closeTag, string defaultIfNotFound)"
                        );
                    // The five-argument FindTextBetween adds a second opening tag, openTag2,
                    // between the first opening tag and the closing tag. Both forms end with the
                    // default returned when no match is found, going by the parameter name.
                    LookupRefDataAdd(
                        list
                        , "string FindTextBetween(string text, string openTag, string openTag2,string closeTag, string defaultIfNotFound)"
                        );
                    // Replace, ReplaceFirst and ReplaceLast share one shape, text then search then
                    // replace. Their names say whether every match, the first or the last is
                    // replaced.
                    LookupRefDataAdd(
                        list
                        , "string Replace(string text, string search, string replace)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ReplaceFirst(string text, string search, string replace)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ReplaceLast(string text, string search, string replace)"
                        );

                    // Now and UtcNow take no arguments and return DateTime. They are the
                    // helper-function counterparts of the local and UTC date tokens offered
                    // earlier in the list.
                    LookupRefDataAdd(
                        list
                        , "DateTime Now()"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime UtcNow()"
                        );
                    // The encode and decode helpers come in pairs, UrlEncode with UrlDecode and
                    // HtmlEncode with HtmlDecode. Each takes and returns a string.
                    LookupRefDataAdd(
                        list
                        , "string UrlEncode(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string UrlDecode(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HtmlEncode(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HtmlDecode(string value)"
                        );
                    // The byte array helpers pair up by encoding: a To form turns a byte[] into a
                    // string and a From form turns a string back into a byte[], for UTF8, UTF32
                    // and ASCII. Base64 follows with its own pair.
                    LookupRefDataAdd(
                        list
                        , "string ByteArrayToUTF8(byte[] buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ByteArrayToUTF32(byte[] buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ByteArrayToASCII(byte[] buf)"
                        );

                    LookupRefDataAdd(
                        list
                        , "byte[] ByteArrayFromUTF8(string buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] ByteArrayFromUTF32(string buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] ByteArrayFromASCII(string buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ByteArrayToBase64(byte[] buf)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] ByteArrayFromBase64(string buf)"
                        );
                    // ParseCSV here takes the file contents, a delimiter and a comments string and
                    // returns string[][]. This matches the lib_sys.io.file.ParseCSV script entry,
                    // which takes the same three arguments.
                    LookupRefDataAdd(
                        list
                        , "string[][] ParseCSV(string csvFileContents, string fileDelimiter, string fileComments)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string UrlRestAdjustToRoot(string rootUrl, string targetUrl)"
                        );
                    // QuoteProtect has three overloads. Each adds one argument: the buffer alone,
                    // then a quote character, then a flag to enclose the result in quotes.
                    LookupRefDataAdd(
                        list
                        , "string QuoteProtect(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string QuoteProtect(string buffer, string quoteChar)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string QuoteProtect(string buffer, string quoteChar, bool encloseInQuotes)"
                        );

                    //Type checks
                    LookupRefDataAdd(
                        list
                        , "bool IsGuid(object value)"
                        );
                    // Several checks are listed once with an object parameter and once with a
                    // string parameter, as IsGuid is here. IsDecimal adds culture-code forms on
                    // top of both.
                    LookupRefDataAdd(
                        list
                        , "bool IsGuid(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsNumeric(object value)"
                        );
                    //Type checks
                    LookupRefDataAdd(
                        list
                        , "bool IsDecimal(object value)"
                        );
                    //Type checks
                    LookupRefDataAdd(
                        list
                        , "bool IsDecimal(string value)"
                        );
                    //Type checks
                    LookupRefDataAdd(
                        list
                        , "bool IsDecimal(string value, string cultureCode)"
                        );
                    //Type checks
                    LookupRefDataAdd(
                        list
                        , "bool IsDecimal(object value, string cultureCode)"
                        );

                    LookupRefDataAdd(
                        list
                        , "bool IsBoolean(object value)"
                        );
                    // IsBoolean, IsYesNo and IsYes are three separate checks that each take an
                    // object. Going by their names, IsYes tests for the yes case only, while
                    // IsYesNo accepts either answer.
                    LookupRefDataAdd(
                        list
                        , "bool IsYesNo(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYes(object value)"
                        );


                    LookupRefDataAdd(
                        list
                        , "bool IsInteger(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsInteger(string value)"
                        );
                    //language versions of checks
                    LookupRefDataAdd(
                        list
                        , "bool IsDate(object value, bool acceptSerialDates)"
                        );
                    // CultureAdjust sits between the IsDate overloads and takes a culture code,
                    // returning a string. The culture-code overloads nearby all take that same
                    // cultureCode parameter as their last argument.
                    LookupRefDataAdd(
                        list
                        , "string CultureAdjust(string cultureCode)"
                        );
                    // The IsDate family crosses object or string input with an acceptSerialDates
                    // flag and an optional culture code, which gives four listed shapes.
                    LookupRefDataAdd(
                        list
                        , "bool IsDate(object value, bool acceptSerialDates, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsDate(string value, bool acceptSerialDates)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsDate(string value, bool acceptSerialDates, string cultureCode)"
                        );
                    //val javascript usable date values
                    LookupRefDataAdd(
                        list
                        , "string ValDateJavaScript(object value)"
                        );
                    // ValDateJavaScript and ValDateUnix both turn an object into a string. Their
                    // names mark the target format, a JavaScript-usable date and a Unix value, per
                    // the preceding comment.
                    LookupRefDataAdd(
                        list
                        , "string ValDateUnix(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsPeriod(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsPeriod(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsPeriod(string value, out string options)"
                        );
                    // ValPeriodSQL takes a flag, the value, a length and a separator. The IsPeriod
                    // and ValPeriod overloads around it offer an out options parameter to return
                    // extra information alongside the result.
                    LookupRefDataAdd(
                        list
                        , "string ValPeriodSQL(bool isChar, string value, int length, string sep)"
                        );

                    //valPeriod
                    LookupRefDataAdd(
                        list
                        , "int ValPeriod(string value)"
                        );
                    // ValPeriod returns an int. Its second overload adds out string options,
                    // matching the third IsPeriod overload above.
                    LookupRefDataAdd(
                        list
                        , "int ValPeriod(string value, out string options)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYearQuarter(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYearQuarter(string value, string cultureCode)"
                        );
                    // The year-quarter, year-month and year helpers return different types.
                    // ValYearQuarter and ValYearMonth return strings, while ValYear, ValQuarter,
                    // ValMonth, ValWeek and the day helpers below return ints.
                    LookupRefDataAdd(
                        list
                        , "string ValYearQuarter(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValYearQuarter(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYearMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYearMonth(string value, string cultureCode)"
                        );
                    // The three-argument Is and Val forms for year-month and year insert
                    // acceptSerialDates before the culture code, the same order the IsDate
                    // overloads use.
                    LookupRefDataAdd(
                        list
                        , "bool IsYearMonth(string value, bool acceptSerialDates, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValYearMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValYearMonth(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValYearMonth(string value, bool acceptSerialDates, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYear(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYear(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsYear(string value, bool acceptSerialDates, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValYear(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValYear(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValYear(string value, bool acceptSerialDates, string cultureCode)"
                        );
                    //quarter
                    LookupRefDataAdd(
                        list
                        , "bool IsQuarter(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsQuarter(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValQuarter(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValQuarter(string value, string cultureCode)"
                        );
                    //month
                    LookupRefDataAdd(
                        list
                        , "bool IsMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsMonth(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValMonth(string value, string cultureCode)"
                        );
                    //week
                    LookupRefDataAdd(
                        list
                        , "bool IsWeek(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsWeek(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValWeek(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValWeek(string value, string cultureCode)"
                        );
                    //dayofyear
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfYear(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfYear(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfYear(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfYear(string value, string cultureCode)"
                        );
                    //dayofmonth
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfMonth(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfMonth(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfMonth(string value, string cultureCode)"
                        );
                    //dayofweek
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfWeek(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsDayOfWeek(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfWeek(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValDayOfWeek(string value, string cultureCode)"
                        );
                    //time
                    LookupRefDataAdd(
                        list
                        , "bool IsTime(string value, bool acceptSerialTimes, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsTime(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool IsTime(string value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValTime(string value, bool showSeconds)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ValTime(string value, bool showSeconds, string cultureCode)"
                        );

                    //Value in other types
                    LookupRefDataAdd(
                        list
                        , "System.Guid ValGuid(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "System.Guid ValGuid(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int ValInt(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "long ValLong(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "bool ValBool(object value)"
                        );
                    //value in other types
                    LookupRefDataAdd(
                        list
                        , "float ValFloat(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "float ValFloat(object value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "double ValDouble(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "double ValDouble(object value, string cultureCode)"
                        );
                    //value in other types
                    LookupRefDataAdd(
                        list
                        , "decimal ValDecimal(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "decimal ValDecimal(object value, string cultureCode)"
                        );
                    //language versions of valDate
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDate(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDate(object value, string cultureCode)"
                        );
                    // ValDate and ValDateTime, further down, each list four overloads built from
                    // the same parts: the value, an optional culture code, an optional
                    // acceptSerialDates flag, or both.
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDate(object value, bool acceptSerialDates)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDate(object value, bool acceptSerialDates, string cultureCode)"
                        );
                    //unix time stamp 
                    LookupRefDataAdd(
                        list
                        , "string UnixTimeStamp(bool showDec)"
                        );
                    //unix time stamp to date
                    LookupRefDataAdd(
                        list
                        , "DateTime UnixTimeStampToDate(string buf)"
                        );

                    //Date
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDateTime(object value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDateTime(object value, string cultureCode)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDateTime(object value, bool acceptSerialDates)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime ValDateTime(object value, bool acceptSerialDates, string cultureCode)"
                        );
                    //date add
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddYears(datetime value, int add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddMonths(datetime value, int add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddDays(datetime value, double add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddHours(datetime value, double add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddMinutes(datetime value, double add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddSeconds(datetime value, double add)"
                        );
                    LookupRefDataAdd(
                        list
                        , "DateTime DateAddMilliseconds(datetime value, double add)"
                        );

                    //date functions
                    //compare dates retun -1,0,1
                    LookupRefDataAdd(
                        list
                        , "int DateTimCompareTo(object value1, object value2)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int DateTimCompareTo(DateTime value1, DateTime value2)"
                        );
                    LookupRefDataAdd(
                        list
                        , "int DateCompareTo(DateTime value1, DateTime value2)"
                        );

                    //Encryption
                    LookupRefDataAdd(
                        list
                        , "byte[] HashGetBytes(string buffer, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] HashGetBytes(string buffer, string encoding, byte[] salt)"
                        );
                    // Each named hash, SHA256 here and then SHA384, SHA512, SHA1 and MD5, has four
                    // overloads. Each adds one argument: userHex, then encoding, then a salt byte
                    // array.
                    LookupRefDataAdd(
                        list
                        , "string HashSHA256(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA256(string buffer, bool userHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA256(string buffer, bool userHex, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA256(string buffer, bool userHex, string encoding, byte[] salt)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA384(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA384(string buffer, bool userHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA384(string buffer, bool userHex, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA384(string buffer, bool userHex, string encoding, byte[] salt)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA512(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA512(string buffer, bool userHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA512(string buffer, bool userHex, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA512(string buffer, bool userHex, string encoding, byte[] salt)"
                        );
                    // The HMAC helpers come in two shapes per algorithm, for SHA512, SHA384,
                    // SHA256 and SHA1. The short form shows 'UTF8' as its third argument, and the
                    // long form takes an encoding and a salt.
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA512(string buffer, string privateKey, 'UTF8')"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA512(string buffer, string privateKey, string encoding, byte[] salt)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA384(string buffer, string privateKey, 'UTF8')"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA384(string buffer, string privateKey, string encoding, byte[] salt)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA256(string buffer, string privateKey, 'UTF8')"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA256(string buffer, string privateKey, string encoding, byte[] salt)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA1(string buffer, string privateKey, 'UTF8')"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HMACSHA1(string buffer, string privateKey, string encoding, byte[] salt)"
                        );

                    LookupRefDataAdd(
                        list
                        , "string HashSHA1(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA1(string buffer, bool userHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA1(string buffer, bool userHex, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashSHA1(string buffer, bool userHex, string encoding, byte[] salt)"
                        );

                    LookupRefDataAdd(
                        list
                        , "string HashMD5(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashMD5(string buffer, bool userHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashMD5(string buffer, bool userHex, string encoding)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HashMD5(string buffer, bool userHex, string encoding, byte[] salt)"
                        );
                    //HexToArrays
                    LookupRefDataAdd(
                        list
                        , "string EncryptBase64(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string DecryptBase64(string value)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HexToString(string hexString)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string StringToHex(string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string ArrayToHex(byte[] inputByteArray)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string HexToBase64(string hexString)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] HexToArray(string hexString)"
                        );
                    // The Triple DES helpers take a secret key first. The byte-array forms take
                    // and return byte[], and the string forms in the longer overloads add an IV
                    // byte array and an isHex flag.
                    LookupRefDataAdd(
                        list
                        , "string DecryptTripleDES_SL(string secretKey, string desBuffer)"
                        );

                    //3DESの暗号化と復号化を行う
                    LookupRefDataAdd(
                        list
                        , "byte[] DecryptTripleDESasByteArray(string secretKey, byte[] buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string DecryptTripleDES(string secretKey, string buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string DecryptTripleDES(string secretKey, string buffer, byte[] IV, bool isHex)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] EncryptTripleDESasByteArray(string secretKey, byte[] buffer)"
                        );
                    LookupRefDataAdd(
                        list
                        , "byte[] EncryptTripleDESasByteArray(string secretKey, byte[] buffer, byte[] IV)"
                        );
                    LookupRefDataAdd(
                        list
                        , "string EncryptTripleDES(string secretKey, string buffer, byte[] IV, bool isHex)"
                        );
                }

                //do formula lookup function
                galrarix.Windows.Lookup.ExpressionFunctions lookupF = new galrarix.Windows.Lookup.ExpressionFunctions(
                    previousField
                    , value
                    , null
                    , null
                    , _localization);

                // The dialog shows this list as its custom entries. The schedule task mode flag is
                // set before ShowDialog so it applies when the dialog loads.
                lookupF._customList = list;
                lookupF._scheduleTaskMode = true;

                // value is replaced only on OK. Any other result leaves the caller's text
                // unchanged.
                if (lookupF.ShowDialog() == DialogResult.OK)
                {
                    // The dialog's chosen text becomes the new reference value handed back through
                    // the ref parameter.
                    value = lookupF._result;
                    // true tells the caller that value now holds the dialog's result. A caller
                    // can't tell this from the text alone, because the chosen text may equal what
                    // was passed in.
                    return true;
                }

                // Cancel, close or any result other than OK reaches this point with value
                // untouched. The list built above is simply discarded.
                return false;
            }
            catch (Exception ex)
            {
                // The error is shown under this type's full name plus the method name. No
                // exception escapes, and value is not modified on this path.
                galrarix.Debug.Log.ShowError(
                    this.GetType().FullName
                    + "."
                    + MethodBase.GetCurrentMethod().Name
                    , ex.Message);

                // Every failure inside the outer try ends here, including one thrown while
                // building the list before any dialog is shown. The caller sees the same false as
                // a cancel.
                return false;
            }
        }
    }
}
