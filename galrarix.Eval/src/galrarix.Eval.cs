/*
 * Builds and registers a Windows Task Scheduler task through late binding against the
 * Microsoft.Win32.TaskScheduler types, which are created by full name from the object that
 * SchedulerTaskAssemblyGet returns, so no compile-time reference to that library is used.
 * SchedulerTaskCreate fills the registration info and one exec action, then walks an ordered list
 * of key/value pairs that works like a small command stream: a "New" key creates the current
 * trigger, later keys set its properties or the task principal, and "Trigger.Add" attaches it to
 * the definition. The current trigger, the event fields and the stored account name and password
 * are locals shared across loop iterations, so the order of the list decides the result. Power and
 * wake settings are applied after the loop, and the definition is then registered under the root
 * folder by one of two RegisterTaskDefinition calls, chosen by the principal's logon type.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Security.Principal;

namespace galrarix.Eval
{
    public partial class Library
    {

        /// <summary>
        /// Returns true whenever registration completes. Errors from a single parameter or from the
        /// settings block are swallowed, and that step is skipped. Errors raised while building the
        /// registration info or the action, or during registration itself, are not caught and reach
        /// the caller. slBinDir is passed only to SchedulerTaskAssemblyGet. paramlist may hold
        /// repeated keys, and each one is applied in turn, so later values overwrite earlier ones.
        /// </summary>
        public bool SchedulerTaskCreate(string slBinDir, string taskCode, string taskFolder, string description, string author, string source, string documentation, string version, DateTime dateStamp, string actionPath, string actionArgs, string actionWorkDir, List<KeyValuePair<string, string>> paramlist)
        {
            // Every scheduler type below is created from this one returned object by full type
            // name. Because of that, all member access on those objects goes through the Visual
            // Basic late binder rather than typed calls.
            var localSchedulerTaskAssemblyGet = SchedulerTaskAssemblyGet(slBinDir);
            // The service instance is needed twice: here to make a new task definition, and at the
            // end to reach RootFolder for registration.
            var objOBJ_TaskService = localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.TaskService");
            // objTD is the task definition that every later step changes. It is registered only at
            // the end of the method, so nothing is saved to the scheduler before then.
            var objTD = RuntimeHelpers.GetObjectValue(Interaction.CallByName(objOBJ_TaskService, "NewTask", CallType.Method));
            var objRI = Interaction.CallByName(objTD, "RegistrationInfo", CallType.Get);
            Interaction.CallByName(objRI, "Description", CallType.Set, description);
            Interaction.CallByName(objRI, "Author", CallType.Set, author);
            Interaction.CallByName(objRI, "Date", CallType.Set, dateStamp);
            // Version is set only for non-blank text. For example, "1.2" becomes a Version of 1.2,
            // while text that is not a valid version throws here and ends the method before
            // registration.
            if (version.Trim().Length > 0)
                Interaction.CallByName(objRI, "Version", CallType.Set, new Version(version));
            Interaction.CallByName(objRI, "Source", CallType.Set, source);
            Interaction.CallByName(objRI, "Documentation", CallType.Set, documentation);
            // The action is fully configured before it is added. Only one exec action is ever
            // attached to the task.
            var newExecAction = localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.ExecAction");
            Interaction.CallByName(newExecAction, "Path", CallType.Set, actionPath);
            Interaction.CallByName(newExecAction, "Arguments", CallType.Set, actionArgs);
            Interaction.CallByName(newExecAction, "WorkingDirectory", CallType.Set, actionWorkDir);
            var objAM = Interaction.CallByName(objTD, "Actions", CallType.Get);
            {
                var withBlock = objAM;
                // The flag array asks the binder to treat the argument as by-reference. After the
                // call, a flag still true means the value may have been written back, so it is
                // copied into the local.
                var arguments = new object[] { newExecAction };
                var refArgs = new bool[] { true };
                NewLateBinding.LateCall(withBlock, null, "Add", arguments, null, null, refArgs, true);
                if (refArgs[0])
                    newExecAction = RuntimeHelpers.GetObjectValue(arguments[0]);
            }
            // newTrigger is the "current" trigger. It stays null until a "New" key is seen, and a
            // later "New" replaces it. Any property key that arrives while it is null makes the
            // late set throw, and the per-parameter catch then drops that key.
            object newTrigger = null;
            // Passed as the interval argument when daily and weekly triggers are constructed, so a
            // new daily or weekly trigger starts at an interval of 1 until DaysInterval or
            // WeeksInterval changes it.
            short iDsSchedule = 1;
            var triggerEventLog = "";
            var triggerEventSource = "";
            var triggerEventId = "";
            // Account name and password for registration. They are filled only by non-blank
            // parameters and read only when the final logon type equals 6.
            var triggerUserId = "";
            var triggerUserPwd = "";
            foreach (var param in paramlist)
            {
                // Each parameter has its own try block, so one failing key does not stop the keys
                // after it. Its exception is recorded in and then cleared from the Visual Basic
                // error state, which leaves no trace.
                try
                {
                    // A null key is mapped to an empty string, which matches no case and is
                    // ignored. Keys are matched case-sensitively.
                    switch (param.Key ?? "")
                    {
                        // Creates an event trigger. Its log, source and ID are applied only later,
                        // when "Trigger.Event.ID" is processed.
                        case "Trigger.Event.New":
                            {
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.EventTrigger"));
                                break;
                            }
                        // The log and source are only stored here. To take effect, both keys must
                        // come before "Trigger.Event.ID" in the list.
                        case "Trigger.Event.Log":
                            {
                                triggerEventLog = param.Value;
                                break;
                            }
                        case "Trigger.Event.Source":
                            {
                                triggerEventSource = param.Value;
                                break;
                            }
                        case "Trigger.Event.ID":
                            {
                                triggerEventId = param.Value;
                                // SetBasic runs only when both the stored log and source are
                                // non-blank. Otherwise the ID is stored and nothing is set on the
                                // trigger. The single & evaluates both sides, which is harmless
                                // here because neither side has side effects.
                                if (triggerEventLog.Trim().Length > 0 & triggerEventSource.Trim().Length > 0)
                                {
                                    // A blank ID calls SetBasic with null as the third argument.
                                    // The else branch passes the ID as a number instead.
                                    if (triggerEventId.Trim() == "")
                                    {
                                        {
                                            var withBlock1 = RuntimeHelpers.GetObjectValue(newTrigger);
                                            var arguments = new object[] { triggerEventLog, triggerEventSource, null };
                                            var refArgs = new bool[] { true, true, false };
                                            NewLateBinding.LateCall(withBlock1, null, "SetBasic", arguments, null, null, refArgs, true);
                                            if (refArgs[0])
                                                triggerEventLog = arguments[0] is string ? (string)arguments[0] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[0]), typeof(string));
                                            if (refArgs[1])
                                                triggerEventSource = arguments[1] is string ? (string)arguments[1] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[1]), typeof(string));
                                        }
                                    }
                                    else
                                    {
                                        {
                                            var withBlock2 = RuntimeHelpers.GetObjectValue(newTrigger);
                                            // Conversion.Val reads the leading numeric part of the
                                            // text, so "100abc" gives 100 and "abc" gives 0. The
                                            // result is rounded and cast under checked, so a value
                                            // beyond the int range throws and the key is dropped.
                                            var arguments = new object[] { triggerEventLog, triggerEventSource, checked((int)Math.Round(Conversion.Val(triggerEventId))) };
                                            var refArgs = new bool[] { true, true, false };
                                            NewLateBinding.LateCall(withBlock2, null, "SetBasic", arguments, null, null, refArgs, true);
                                            if (refArgs[0])
                                                triggerEventLog = arguments[0] is string ? (string)arguments[0] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[0]), typeof(string));
                                            if (refArgs[1])
                                                triggerEventSource = arguments[1] is string ? (string)arguments[1] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[1]), typeof(string));
                                        }
                                    }
                                }
                                break;
                            }
                        // A time trigger gets no dedicated keys. It relies on the shared
                        // StartBoundary, EndBoundary and repetition keys.
                        case "Trigger.Time.New":
                            {
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.TimeTrigger"));
                                break;
                            }
                        case "Trigger.Daily.New":
                            {
                                // The daily trigger is built through the constructor overload that
                                // accepts iDsSchedule. CurrentCulture is used for any argument
                                // conversion the binder performs.
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.DailyTrigger", true, BindingFlags.CreateInstance, null, new object[] { iDsSchedule }, CultureInfo.CurrentCulture, null));
                                break;
                            }
                        case "Trigger.Daily.DaysInterval":
                            {
                                // A value of zero, a negative value or non-numeric text falls back
                                // to 1. For example, "" gives Val 0 and so 1, while "3" sets 3.0,
                                // which the binder converts to the property type.
                                if (Conversion.Val(param.Value) <= 0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "DaysInterval", new object[] { 1 }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "DaysInterval", new object[] { Conversion.Val(param.Value) }, null, null);
                                }

                                break;
                            }
                        case "Trigger.Weekly.New":
                            {
                                // The weekly trigger is given a null first argument and
                                // iDsSchedule as its interval. The DaysOfWeek and WeeksInterval
                                // keys below pass Val of the text straight through, with no
                                // fallback.
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.WeeklyTrigger", true, BindingFlags.CreateInstance, null, new object[] { null, iDsSchedule }, CultureInfo.CurrentCulture, null));
                                break;
                            }
                        case "Trigger.Weekly.DaysOfWeek":
                            {
                                // Unlike the monthly keys, there is no lower bound here. Text that
                                // parses to 0 is passed on unchanged as 0.
                                NewLateBinding.LateSet(newTrigger, null, "DaysOfWeek", new object[] { Conversion.Val(param.Value) }, null, null);
                                break;
                            }
                        case "Trigger.Weekly.WeeksInterval":
                            {
                                NewLateBinding.LateSet(newTrigger, null, "WeeksInterval", new object[] { Conversion.Val(param.Value) }, null, null);
                                break;
                            }
                        case "Trigger.Monthly.New":
                            {
                                // The monthly trigger is constructed with 1 and null. Its months,
                                // days and last-day flag are then set by the following keys.
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.MonthlyTrigger", true, BindingFlags.CreateInstance, null, new object[] { 1, null }, CultureInfo.CurrentCulture, null));
                                break;
                            }
                        case "Trigger.Monthly.MonthsOfYear":
                            {
                                // A value at or below zero, or non-numeric text, falls back to 1.
                                // Any positive number is passed on as Val of the text.
                                if (Conversion.Val(param.Value) <= 0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "MonthsOfYear", new object[] { 1 }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "MonthsOfYear", new object[] { Conversion.Val(param.Value) }, null, null);
                                }

                                break;
                            }
                        case "Trigger.Monthly.DaysOfMonth":
                            {
                                // Split always returns at least one element, so the length check
                                // below always passes. An empty value becomes a single empty
                                // element, which converts to day 0.
                                var arrDaysOfMonthStr = param.Value.ToString().Split(new char[] { ',' });
                                if (arrDaysOfMonthStr.Length > 0)
                                {
                                    int arDaysOfMonthLoop;
                                    // The array length is the number of comma-separated parts. For
                                    // example, "1,15,31" gives three parts, which become the days
                                    // [1, 15, 31].
                                    var arrDaysOfMonthInt = new int[checked(arrDaysOfMonthStr.Length - 1 + 1)];
                                    var loopTo1 = checked(arrDaysOfMonthStr.Length - 1);
                                    // Each part is read with Val and then rounded, so "2.6"
                                    // becomes 3 and text such as "x" becomes 0. A value too large
                                    // for int throws and drops the key.
                                    for (arDaysOfMonthLoop = 0; arDaysOfMonthLoop <= loopTo1; arDaysOfMonthLoop++)
                                        arrDaysOfMonthInt[arDaysOfMonthLoop] = checked((int)Math.Round(Conversion.Val(arrDaysOfMonthStr[arDaysOfMonthLoop])));
                                    NewLateBinding.LateSet(newTrigger, null, "DaysOfMonth", new object[] { arrDaysOfMonthInt }, null, null);
                                }

                                break;
                            }
                        case "Trigger.Monthly.RunOnLastDayOfMonth":
                            {
                                // Only a value that Val reads as exactly 1 turns the flag on, for
                                // example "1" or "1.0". Any other value, including "true", sets it
                                // to false.
                                if (Conversion.Val(param.Value) == 1.0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "RunOnLastDayOfMonth", new object[] { true }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "RunOnLastDayOfMonth", new object[] { false }, null, null);
                                }

                                break;
                            }
                        case "Trigger.MonthlyDOW.New":
                            {
                                // All three constructor arguments are null. Months, weeks of the
                                // month and days of the week are then set by the MonthlyDOW keys
                                // that follow.
                                newTrigger = RuntimeHelpers.GetObjectValue(localSchedulerTaskAssemblyGet.CreateInstance("Microsoft.Win32.TaskScheduler.MonthlyDOWTrigger", true, BindingFlags.CreateInstance, null, new object[] { null, null, null }, CultureInfo.CurrentCulture, null));
                                break;
                            }
                        // The three MonthlyDOW keys share one rule: a value at or below zero, or
                        // non-numeric text, falls back to 1, and anything else passes Val of the
                        // text.
                        case "Trigger.MonthlyDOW.MonthsOfYear":
                            {
                                if (Conversion.Val(param.Value) <= 0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "MonthsOfYear", new object[] { 1 }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "MonthsOfYear", new object[] { Conversion.Val(param.Value) }, null, null);
                                }

                                break;
                            }
                        case "Trigger.MonthlyDOW.WeeksOfMonth":
                            {
                                if (Conversion.Val(param.Value) <= 0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "WeeksOfMonth", new object[] { 1 }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "WeeksOfMonth", new object[] { Conversion.Val(param.Value) }, null, null);
                                }

                                break;
                            }
                        case "Trigger.MonthlyDOW.DaysOfWeek":
                            {
                                if (Conversion.Val(param.Value) <= 0d)
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "DaysOfWeek", new object[] { 1 }, null, null);
                                }
                                else
                                {
                                    NewLateBinding.LateSet(newTrigger, null, "DaysOfWeek", new object[] { Conversion.Val(param.Value) }, null, null);
                                }

                                break;
                            }
                        // DateTime.Parse uses the current culture. Text it cannot parse throws,
                        // and the catch below drops the key, leaving the boundary unchanged.
                        case "Trigger.StartBoundary":
                            {
                                NewLateBinding.LateSet(newTrigger, null, "StartBoundary", new object[] { DateTime.Parse(param.Value) }, null, null);
                                break;
                            }
                        case "Trigger.EndBoundary":
                            {
                                NewLateBinding.LateSet(newTrigger, null, "EndBoundary", new object[] { DateTime.Parse(param.Value) }, null, null);
                                break;
                            }
                        // Seconds become a TimeSpan that is written to RandomDelay. For example,
                        // "90" gives 1 minute 30 seconds.
                        case "Trigger.DelayTaskForSeconds":
                            {
                                NewLateBinding.LateSet(newTrigger, null, "RandomDelay", new object[] { TimeSpan.FromSeconds(Conversion.Val(param.Value)) }, null, null);
                                break;
                            }
                        // Sets the trigger's ExecutionTimeLimit, not a task-wide setting, so each
                        // trigger can carry its own limit.
                        case "Trigger.StopTaskIfLongerThanSeconds":
                            {
                                NewLateBinding.LateSet(newTrigger, null, "ExecutionTimeLimit", new object[] { TimeSpan.FromSeconds(Conversion.Val(param.Value)) }, null, null);
                                break;
                            }
                        // Interval is set on the trigger's Repetition object. That object is
                        // fetched first, and the new value is then assigned to it.
                        case "Trigger.RepeatTaskEverySeconds":
                            {
                                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(newTrigger, null, "Repetition", new object[] { }, null, null, null), null, "Interval", new object[] { TimeSpan.FromSeconds(Conversion.Val(param.Value)) }, null, null, false, true);
                                break;
                            }
                        // This key has its own try block, so a failure inside it is swallowed
                        // here. It then continues to the break instead of reaching the outer
                        // catch.
                        case "Trigger.RunOnlyIfLoggedOn":
                            {
                                try
                                {
                                    // Only the first character of the value is tested, after it is
                                    // upper-cased. The principal is changed only when that
                                    // character is not T, Y or 1. For example, "no" and "" change
                                    // it, while "yes" and "True" leave it alone.
                                    if (!((Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "T" | (Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "Y" | (Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "1"))
                                    {
                                        // The user is taken from the Windows identity of the
                                        // process running this code at the time of the call.
                                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "UserId", new object[] { WindowsIdentity.GetCurrent().Name }, null, null, false, true);
                                        NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "LogonType", new object[] { 2 }, null, null, false, true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ProjectData.SetProjectError(ex);
                                    ProjectData.ClearProjectError();
                                }

                                break;
                            }
                        // "ServiceAccount" is matched after trimming and ignoring case.
                        // "UseThisUserAcc" and "S4U" must match exactly after trimming, and any
                        // other value leaves the logon type unchanged.
                        case "Trigger.LogonType":
                            {
                                if ((Strings.Trim(param.Value ?? "").ToLower() ?? "") == "ServiceAccount".ToLower())
                                {
                                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "LogonType", new object[] { 5 }, null, null, false, true);
                                }
                                else if ((Strings.Trim(param.Value) ?? "") == "UseThisUserAcc")
                                {
                                    // Setting the logon type to 6 is what later selects the
                                    // registration overload that passes the stored account and
                                    // password.
                                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "LogonType", new object[] { 6 }, null, null, false, true);
                                }
                                else if ((Strings.Trim(param.Value) ?? "") == "S4U")
                                {
                                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "LogonType", new object[] { 2 }, null, null, false, true);
                                }

                                break;
                            }
                        // Blank values are ignored, so an earlier non-blank name is kept. The name
                        // is trimmed before it is stored.
                        case "Trigger.UseThisUserAcc":
                            {
                                if (Strings.Trim(param.Value ?? "").Length > 0)
                                {
                                    triggerUserId = Strings.Trim(param.Value);
                                }

                                break;
                            }
                        // As with the account name, blank values are ignored and the password is
                        // trimmed. It is used only at registration when the logon type equals 6.
                        case "Trigger.UseThisUserAccPwd":
                            {
                                if (Strings.Trim(param.Value ?? "").Length > 0)
                                {
                                    triggerUserPwd = Strings.Trim(param.Value);
                                }

                                break;
                            }
                        // Writes the trimmed user straight onto the principal. A blank value is
                        // ignored rather than clearing the user.
                        case "Trigger.UserId":
                            {
                                if (Strings.Trim(param.Value ?? "").Length > 0)
                                {
                                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "UserId", new object[] { Strings.Trim(param.Value) }, null, null, false, true);
                                }

                                break;
                            }
                        case "Trigger.RunLevel":
                            {
                                // Uses the same first-character test as RunOnlyIfLoggedOn but
                                // without the negation. RunLevel is set to 1 only for T, Y or 1,
                                // and any other value leaves it unchanged.
                                if ((Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "T" | (Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "Y" | (Strings.Left((param.Value ?? ""), 1)
                                        .ToUpper() ?? "") == "1")
                                {
                                    NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "RunLevel", new object[] { 1 }, null, null, false, true);
                                }

                                break;
                            }
                        // Attaches the current trigger to the definition. A trigger that is
                        // configured but never followed by this key is not registered, and several
                        // New-then-Add sequences produce several triggers.
                        case "Trigger.Add":
                            {
                                {
                                    // The Triggers collection is read again on every Add, so the
                                    // newTrigger object at that moment is what gets added.
                                    var withBlock3 = NewLateBinding.LateGet(objTD, null, "Triggers", new object[] { }, null, null, null);
                                    var arguments = new object[] { newTrigger };
                                    var refArgs = new bool[] { true };
                                    NewLateBinding.LateCall(withBlock3, null, "Add", arguments, null, null, refArgs, true);
                                    if (refArgs[0])
                                        newTrigger = RuntimeHelpers.GetObjectValue(arguments[0]);
                                }

                                break;
                            }
                    }
                }
                catch (Exception ex)
                {
                    ProjectData.SetProjectError(ex);
                    ProjectData.ClearProjectError();
                }
            }

            // These three settings are applied to every task after all parameters, so a parameter
            // in the list cannot override them. If setting any of them fails, the rest of this
            // block is skipped and registration still goes ahead.
            try
            {
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Settings", new object[] { }, null, null, null), null, "DisallowStartIfOnBatteries", new object[] { false }, null, null, false, true);
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Settings", new object[] { }, null, null, null), null, "StopIfGoingOnBatteries", new object[] { false }, null, null, false, true);
                NewLateBinding.LateSetComplex(NewLateBinding.LateGet(objTD, null, "Settings", new object[] { }, null, null, null), null, "WakeToRun", new object[] { true }, null, null, false, true);
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                ProjectData.ClearProjectError();
            }

            // The logon type is read back from the principal after all parameters have run. The
            // last LogonType key therefore decides which registration call is used.
            if (Operators.ConditionalCompareObjectEqual(NewLateBinding.LateGet(NewLateBinding.LateGet(objTD, null, "Principal", new object[] { }, null, null, null), null, "LogonType", new object[] { }, null, null, null), 6, false))
            {
                {
                    var withBlock = NewLateBinding.LateGet(objOBJ_TaskService, null, "RootFolder", new object[] { }, null, null, null);
                    // The task path is the folder and code joined by a backslash. For example,
                    // "Jobs" and "Backup" give "Jobs\Backup". This call also passes the value 6
                    // twice, together with the stored account name and password.
                    var arguments = new object[] { taskFolder + @"\" + taskCode, objTD, 6, triggerUserId, triggerUserPwd, 6 };
                    var refArgs = new bool[] { false, true, false, true, true, false };
                    NewLateBinding.LateCall(withBlock, null, "RegisterTaskDefinition", arguments, null, null, refArgs, true);
                    if (refArgs[1])
                        objTD = RuntimeHelpers.GetObjectValue(arguments[1]);
                    if (refArgs[3])
                        triggerUserId = arguments[3] is string ? (string)arguments[3] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[3]), typeof(string));
                    if (refArgs[4])
                        triggerUserPwd = arguments[4] is string ? (string)arguments[4] : (string)Microsoft.VisualBasic.CompilerServices.Conversions.ChangeType(RuntimeHelpers.GetObjectValue(arguments[4]), typeof(string));
                }
            }
            else
            {
                {
                    var withBlock = NewLateBinding.LateGet(objOBJ_TaskService, null, "RootFolder", new object[] { }, null, null, null);
                    // For every other logon type, only the path and the definition are passed. The
                    // principal set earlier by the parameters then decides under which account the
                    // task runs.
                    var arguments = new object[] { taskFolder + @"\" + taskCode, objTD };
                    var refArgs = new bool[] { false, true };
                    NewLateBinding.LateCall(withBlock, null, "RegisterTaskDefinition", arguments, null, null, refArgs, true);
                    if (refArgs[1])
                        objTD = RuntimeHelpers.GetObjectValue(arguments[1]);
                }
            }

            // Reached only when registration did not throw, so false is never returned.
            return true;
        }
    }
}
