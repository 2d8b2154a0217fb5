/*
 * Runs self-checks of the library and reports each as a bool. All runs the string and zip checks
 * first, and these need no server. It then starts a Core server and, only if that works, runs the
 * resolver, query, user, user-group and settings checks against that Core before shutting it down.
 * Each check catches its own exceptions, logs them through Debug.Log.ShowError and returns false.
 * Record-based checks first remove leftovers of earlier runs by fixed test codes, so they can be
 * rerun.
 */
using System;
using System.Windows.Forms;

namespace galrarix.Library
{
    public class Tester
    {
        /// <summary>
        /// Collects the names of failed checks into a comma-led list, e.g. ",Zip,Users", shows it
        /// in a message box and returns false; returns true only when every check passes.
        /// </summary>
        public bool All()
        {
            try
            {
                galrarix.Core core;

                String errors = "";
                // These two checks don't use the server, so they run even if startup later fails.
                if (!this.UniqueKeys())
                {
                    errors = errors + ",UniqueKeys";
                }
                if (!this.Zip())
                {
                    errors = errors + ",Zip";
                }

                // The server-backed checks share this one Core; they are skipped when startup
                // fails, since core is then unusable.
                if (!this.StartService(out core))
                {
                    errors = errors + ",StartService";
                }
                else
                {
                    if (!this.ResolveBuffer(core))
                    {
                        errors = errors + ",Resolver";
                    }

                    if (!this.QueryBasic(core))
                    {
                        errors = errors + ",QueryBasic";
                    }

                    if (!this.Users(core))
                    {
                        errors = errors + ",Users";
                    }

                    if (!this.UsersGroups(core))
                    {
                        errors = errors + ",UsersGroups";
                    }

                    if (!this.ServerSettings(core))
                    {
                        errors = errors + ",ServerSettings";
                    }

                    // Shutdown runs after all server checks, so its failure is reported alongside
                    // theirs.
                    if (!core.server.Shutdown())
                    {
                        errors = errors + ",ServerShutdown";
                    }
                }

                if (errors.Length > 0)
                {
                    MessageBox.Show(errors, "Failed");
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Creates a Core and starts its server; the startup message is dropped, and core is set to
        /// null when an exception is thrown.
        /// </summary>
        public bool StartService(out galrarix.Core core)
        {
            try
            {
                core = new galrarix.Core();
                String message = "";
                if (!core.server.Startup(out message))
                {
                    return false;
                }
                
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                core = null;
                return false;
            }
        }

        /// <summary>
        /// Repeats a full add, update, read, remove cycle of six typed settings ten times under the
        /// "QATest." key prefix. Any failed step returns false at once.
        /// </summary>
        public bool ServerSettings(galrarix.Core core)
        {
            try
            {
                galrarix.Server.Settings.Item set = new galrarix.Server.Settings.Item();

                String variCode = "QATest";

                DateTime timeStart = DateTime.Now;
                for (int loop = 0; loop < 10; loop++)
                {
                    // Clears keys that an interrupted earlier run may have left behind; the
                    // results are ignored because the keys usually don't exist.
                    core.server.settings.Remove(variCode + ".String");
                    core.server.settings.Remove(variCode + ".DateTime");
                    core.server.settings.Remove(variCode + ".Guid");
                    core.server.settings.Remove(variCode + ".int");
                    core.server.settings.Remove(variCode + ".decimal");
                    core.server.settings.Remove(variCode + ".encrypt");

                    if (!core.server.settings.Add(variCode + ".String", "JANE"))
                    {
                        return false;
                    }

                    DateTime dateTime = DateTime.Now;
                    if (!core.server.settings.Add(variCode + ".DateTime", dateTime))
                    {
                        return false;
                    }

                    Guid guid = Guid.NewGuid();
                    if (!core.server.settings.Add(variCode + ".Guid", guid))
                    {
                        return false;
                    }

                    if (!core.server.settings.Add(variCode + ".int", 12345))
                    {
                        return false;
                    }

                    if (!core.server.settings.Add(variCode + ".decimal", 123456000.98765M))
                    {
                        return false;
                    }

                    // The extra true argument stores this value with the encrypt option; the Find
                    // below must return the original plain text.
                    if (!core.server.settings.Add(variCode + ".encrypt", "JANE Sample doe1234()*", true))
                    {
                        return false;
                    }

                    if (!core.server.settings.Update(variCode + ".String", "JANE UPDATED"))
                    {
                        return false;
                    }
                    // Each Find gets a default that differs from the stored value ("xxx",
                    // yesterday, a fresh Guid, -1), so a missing key fails the comparison instead
                    // of passing by chance.
                    if (!core.server.settings.Find(variCode + ".String", "xxx").Equals("JANE UPDATED"))
                    {
                        return false;
                    }
                    // DateTime is checked through Data.DateTimCompareTo, which must return 0
                    // against the value that was stored, instead of through Equals.
                    if (Data.DateTimCompareTo(core.server.settings.Find(variCode + ".DateTime", DateTime.Now.AddDays(-1)), dateTime) != 0)
                    {
                        return false;
                    }
                    if (!core.server.settings.Find(variCode + ".Guid", Guid.NewGuid()).Equals(guid))
                    {
                        return false;
                    }
                    if (!core.server.settings.Find(variCode + ".int", -1).Equals(12345))
                    {
                        return false;
                    }
                    if (!core.server.settings.Find(variCode + ".decimal", -1M).Equals(123456000.98765M))
                    {
                        return false;
                    }
                    if (!core.server.settings.Find(variCode + ".encrypt", "xxx").Equals("JANE Sample doe1234()*"))
                    {
                        return false;
                    }

                    // Here each Remove must return true, which confirms that every key existed
                    // after the add cycle.
                    if (!core.server.settings.Remove(variCode + ".String"))
                    {
                        return false;
                    }
                    if (!core.server.settings.Remove(variCode + ".DateTime"))
                    {
                        return false;
                    }
                    if (!core.server.settings.Remove(variCode + ".Guid"))
                    {
                        return false;
                    }
                    if (!core.server.settings.Remove(variCode + ".int"))
                    {
                        return false;
                    }
                    if (!core.server.settings.Remove(variCode + ".decimal"))
                    {
                        return false;
                    }
                    if (!core.server.settings.Remove(variCode + ".encrypt"))
                    {
                        return false;
                    }
                }
                TimeSpan diff = DateTime.Now.Subtract(timeStart);

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Checks the user store by adding, updating, loading by pattern and removing users. It
        /// also validates one user both by code and by ID.
        /// </summary>
        public bool Users(galrarix.Core core)
        {
            try
            {
                galrarix.Server.User.Item use;
                galrarix.Server.User.Item use2;

                String codeMatch = "QATestUser";

                // Creates QATestUser-0 to QATestUser-2, each with a stale copy removed first, then
                // updates the description of each.
                for (int ii = 0; ii < 3; ii++)
                {
                    use = new galrarix.Server.User.Item();
                    use.code = codeMatch + "-" + ii.ToString();
                    use.description = "Test description " + ii.ToString();
                    use.password = "abcd1234-" + ii.ToString();
                    use.email = "jane.doe@mail.example";
                    use.windowsUser = "JalraNex\\janed";
                    
                    core.server.user.Remove(use);
                    if (!core.server.user.Add(use))
                    {
                        return false;
                    }
                    use.description = "TestNew[" + ii.ToString() + "]";
                    if (!core.server.user.Update(use))
                    {
                        return false;
                    }
                }
                // The trailing "%" loads by code prefix; exactly three matches are required, so a
                // leftover record whose code starts with the prefix would make the count differ.
                core.server.user.Load(codeMatch + "%");
                if (core.server.user.items.Count != 3)
                {
                    return false;
                }

                // Walks from the last index, so the remaining indexes stay valid if a removal
                // shrinks items.
                for (int ii = core.server.user.items.Count - 1; ii >= 0; ii--)
                {
                    use = core.server.user.items[ii];
                    if (!core.server.user.Remove(use))
                    {
                        return false;
                    }
                }

                use = new galrarix.Server.User.Item();
                use.code = codeMatch;
                use.password = "abc1234567";

                core.server.user.Remove(use);
                if (!core.server.user.Add(use))
                {
                    return false;
                }
                // Validation by code and by ID must both yield the same record ID as the user just
                // added.
                if (!core.server.user.ValidateUser(use.code, use.password, false, out use2))
                {
                    return false;
                }
                if (!use.ID.Equals(use2.ID))
                {
                    return false;
                }
                if (!core.server.user.ValidateUser(use.ID, use.password, false, out use2))
                {
                    return false;
                }
                if (!use.ID.Equals(use2.ID))
                {
                    return false;
                }
                core.server.user.Remove(use);
                // After cleanup, a full Load must succeed and must find at least three users in
                // the store.
                if (!core.server.user.Load())
                {
                    return false;
                }
                if (core.server.user.items.Count < 3)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Mirrors Users for user groups: three groups are added, updated, loaded by prefix and
        /// removed, then a bare group is added and removed.
        /// </summary>
        public bool UsersGroups(galrarix.Core core)
        {
            try
            {
                galrarix.Server.UserGroup.Item ug;

                String codeMatch = "QATestUserGroup";

                for (int ii = 0; ii < 3; ii++)
                {
                    ug = new galrarix.Server.UserGroup.Item(core);
                    ug.code = codeMatch + "-" + ii.ToString();
                    ug.description = "Test description " + ii.ToString();
                    ug.email = "jane.doe@mail.example";
                    ug.windowsGroup = "JalraNex\\developer";
                    // Only the middle group gets the Default category, so the run covers both an
                    // explicitly set and an unset category.
                    if (ii == 1)
                    {
                        ug.category = galrarix.Server.UserGroup.Category.Default;
                    }
                    core.server.userGroup.Remove(ug);
                    if (!core.server.userGroup.Add(ug))
                    {
                        return false;
                    }
                    ug.description = "Test description New[" + ii.ToString() + "]";
                    if (!core.server.userGroup.Update(ug))
                    {
                        return false;
                    }
                }
                // Prefix load must match exactly the three groups just created.
                core.server.userGroup.Load(codeMatch + "%");
                if (core.server.userGroup.items.Count != 3)
                {
                    return false;
                }

                for (int ii = core.server.userGroup.items.Count - 1; ii >= 0; ii--)
                {
                    ug = core.server.userGroup.items[ii];
                    if (!core.server.userGroup.Remove(ug))
                    {
                        return false;
                    }
                }

                // A group with only a code set must still be accepted by Add.
                ug = new galrarix.Server.UserGroup.Item(core);
                ug.code = codeMatch;

                core.server.userGroup.Remove(ug);
                if (!core.server.userGroup.Add(ug))
                {
                    return false;
                }
               
                // After this removal, a full Load must still report at least one group.
                core.server.userGroup.Remove(ug);
                if (!core.server.userGroup.Load())
                {
                    return false;
                }
                if (core.server.userGroup.items.Count < 1)
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Runs the same reference query ten times under a guest session, once with results fully
        /// returned and nine times row by row. Along the way it checks command serialization and
        /// debug output.
        /// </summary>
        public bool QueryBasic(galrarix.Core core)
        {
            galrarix.Query.Process que = null;
            galrarix.Query.Command.Item commands = null;
            galrarix.Query.Data.Results results = null;
            try
            {
                String path = "C:\\JalraNex\\Test\\";
                Files.FolderEnsureExists(path);

                galrarix.Server.UserSession.Item useSee = new galrarix.Server.UserSession.Item();
                // A guest session is validated and registered, and its ID serves as the token for
                // every Execute call.
                if (!useSee.ValidateUser(core, "guest", "", 0))
                {
                    return false;
                }
                core.server.userSession.Add(useSee);
                Guid token = useSee.ID;

                DateTime timeStart = DateTime.Now;

                que = new galrarix.Query.Process(core);
                // que persists across iterations, while commands is rebuilt each pass; the catch
                // block closes que with the last commands built.
                for (int loop = 0; loop < 10; loop++)
                {
                    commands = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "ADVW", "ProTraHis");
                    commands.debug = true;

                    // Passes 4 to 9 limit the result to one row, so both unlimited and limited
                    // queries run.
                    if (loop > 3)
                    {
                        commands.filter.top = 1;
                    }

                    // Filters combine Equal conditions with an In list of two values.
                    commands.filter.Add(new galrarix.Query.Command.FilterItem("/TraId", galrarix.Query.Command.FilterOperator.Equal, 1));
                    commands.filter.Add(new galrarix.Query.Command.FilterItem("/TraDat", galrarix.Query.Command.FilterOperator.Equal, new System.DateTime(2003, 12, 15)));
                    commands.filter.Add(new galrarix.Query.Command.FilterItem("/TraTyp", galrarix.Query.Command.FilterOperator.In, "P", "W"));

                    commands.output.Add(new galrarix.Query.Command.OutputItem("/TraDat", galrarix.Query.Command.OutputFunction.None, 1));
                    commands.output.Add(new galrarix.Query.Command.OutputItem("/TraTyp"));
                    commands.output.Add(new galrarix.Query.Command.OutputItem("/Quantity", galrarix.Query.Command.OutputFunction.Sum, 0, "", "Qty"));
                    commands.output.Add(new galrarix.Query.Command.OutputItem("/ActCos", galrarix.Query.Command.OutputFunction.Sum));
                    // Calculated decimal column: a Quantity sum of 7 gives ((2 * 7) / 2) * 10 =
                    // 70.
                    commands.output.Add(new galrarix.Query.Command.OutputItem("C1", galrarix.Schema.Field.CalDataType.Decimal, "((2 * {Quantity:Sum}) / 2)*10", "", "TestCal"));

                    // The first pass writes the command to Query.xml, then round-trips it through
                    // a string and requires both filters and outputs to survive.
                    if (loop == 0)
                    {
                        commands.SerializeFileWrite(path + "Query.xml");
                        
                        String xml = commands.SerializeStringWrite();
                        galrarix.Query.Command.Item commandsTest = commands.SerializeStringRead(xml);
                        if (commandsTest.filter.items.Count == 0 || commandsTest.output.items.Count == 0)
                        {
                            return false;
                        }

                        // The second round trip uses the other write/read flags, and both sides
                        // must use the same pair for the read to succeed.
                        xml = commands.SerializeStringWrite(true,true);
                        commandsTest = commands.SerializeStringRead(xml,true,true);
                        if (commandsTest.filter.items.Count == 0 || commandsTest.output.items.Count == 0)
                        {
                            return false;
                        }

                        // This Execute overload takes an extra true, and the result must hold at
                        // least one row in results.row.
                        if (!que.Execute(token, commands, true, out results))
                        {
                            galrarix.Debug.Log.ShowError( this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, commands.status.message);
                            return false;
                        }

                        if (results.row.items.Count < 1)
                        {
                            return false;
                        }

                        for (int ii = 0; ii < results.row.items.Count; ii++)
                        {
                            String res = "";
                            for (int iii = 0; iii < results.column.items.Count; iii++)
                            {
                                res = res + Strings.FormatObject(results.row.items[ii].cell[iii].value) + " , ";
                            }
                        }

                        results.SerializeWriteFile(path + "QueryDataResults.xml");
                    }
                    else
                    {
                        // The later passes execute without that flag and then pull rows one at a
                        // time with ReadRowStream until it returns false.
                        if (!que.Execute(token, commands, out results))
                        {
                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, commands.status.message);
                            return false;
                        }

                        galrarix.Query.Data.RowItem item;
                        while (que.ReadRowStream(commands, results.row, out item))
                        {
                            String res = "";
                            for (int iii = 0; iii < results.column.items.Count; iii++)
                            {
                                res = res + Strings.FormatObject(item.cell[iii].value) + " , ";
                            }                            
                        }

                        // Since commands.debug is true, each streamed run must return debug info
                        // with a non-empty SQL command.
                        if (results.debug == null)
                        {
                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "No query debug info found");
                            return false;
                        }
                        if (results.debug.sqlCommand.Length == 0)
                        {
                            galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, "No query debug info found");
                            return false;
                        }
                    }
                }

                TimeSpan diff = DateTime.Now.Subtract(timeStart);

                // The guest session is removed here at the end of a successful run.
                core.server.userSession.Remove(useSee);
                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                if (que != null)
                {
                    que.Close(commands);
                }
                return false;
            }
        }

        /// <summary>
        /// First checks Strings.FindBlock on nested and quoted delimiters, then checks
        /// Resolver.Parse on state-value substitution, ##IF and ##SWITCH blocks over a validated
        /// reference query.
        /// </summary>
        public bool ResolveBuffer(galrarix.Core core)
        {
            try
            {
                String buf = "";
                String headBlock;
                String bodyBlock;

                buf = "{jane doe}";
                // The body is the text between the outermost matching delimiters, without the
                // delimiters themselves.
                Strings.FindBlock("{", "}", ref buf, out headBlock, out bodyBlock);
                if (!bodyBlock.Equals("jane doe"))
                {
                    return false;
                }
                // A quoted "{" isn't counted: after the opening brace, three opens and four closes
                // return the depth to zero just before " {xxxx}", giving the expected body.
                buf = "{jane\"{\" doe {{aaa} {bbb}}} {xxxx}";
                Strings.FindBlock("{", "}", ref buf, out headBlock, out bodyBlock);
                if (!bodyBlock.Equals("jane\"{\" doe {{aaa} {bbb}}"))
                {
                    return false;
                }
                // Keyword delimiters work like single characters, and the body runs from after
                // "##IF" to before "##ENDIF".
                buf = "##IF(  xxxx == zzzz && (a==b || c==x) ) pppppp ##ELSE zzzzzz  ##ENDIF";
                Strings.FindBlock("##IF", "##ENDIF", ref buf, out headBlock, out bodyBlock);
                if (!bodyBlock.Equals("(  xxxx == zzzz && (a==b || c==x) ) pppppp ##ELSE zzzzzz  "))
                {
                    return false;
                }
                // Expects buf to still contain the condition after the previous call; the outer
                // parentheses are matched across the nested pair inside.
                Strings.FindBlock("(", ")", ref buf, out headBlock, out bodyBlock);
                if (!bodyBlock.Equals("  xxxx == zzzz && (a==b || c==x) "))
                {
                    return false;
                }
                // A nested ##IF ... ##ENDIF raises the depth, so the body extends to the outer
                // ##ENDIF.
                buf = "##IF(  xxxx == zzzz && (a==b || c==x) ) pppppp ##IF( a==b ) ##ENDIF ##ELSE zzzz123456##ENDIF";
                Strings.FindBlock("##IF", "##ENDIF", ref buf, out headBlock, out bodyBlock);
                if (!bodyBlock.Equals("(  xxxx == zzzz && (a==b || c==x) ) pppppp ##IF( a==b ) ##ENDIF ##ELSE zzzz123456"))
                {
                    return false;
                }
                // Parse needs a validated command whose details carry a user session and product,
                // since the state values below are added to that product.
                galrarix.Server.UserSession.Item useSee = new galrarix.Server.UserSession.Item();
                if (!useSee.ValidateUser(core, "guest", "", 0))
                {
                    return false;
                }
                core.server.userSession.Add(useSee);

                galrarix.Query.Command.Item command = new galrarix.Query.Command.Item(galrarix.Query.QueryMode.Reference, "ADVW", "ProTraHis");
                command.details = new galrarix.Query.Command.Objects.MainDetails();
                ((galrarix.Query.Command.Objects.MainDetails)command.details).userSession = useSee;
                command.filter.Add(new galrarix.Query.Command.FilterItem("/TraId", galrarix.Query.Command.FilterOperator.Equal, 1));
                command.filter.Add(new galrarix.Query.Command.FilterItem("/TraDat", galrarix.Query.Command.FilterOperator.Equal, new System.DateTime(2003, 12, 15)));
                command.output.Add(new galrarix.Query.Command.OutputItem("/TraDat"));
                command.output.Add(new galrarix.Query.Command.OutputItem("/TraTyp"));
                command.output.Add(new galrarix.Query.Command.OutputItem("/Quantity", galrarix.Query.Command.OutputFunction.Sum));
                command.output.Add(new galrarix.Query.Command.OutputItem("/ActCos", galrarix.Query.Command.OutputFunction.Sum));

                galrarix.Query.Process que = new galrarix.Query.Process(core);
                if (! que.Validate(useSee.ID, command, galrarix.Query.ValidLevel.All,0))
                {
                    return false;
                }

                // The resolver is built before the state values are added, and it sees them
                // through the command it holds.
                Resolver resolver = new Resolver(command);
                galrarix.Schema.State.Item stateItem;
                // Eleven items QAVal0 to QAVal10, each with A = "aaa" + n, B = n, C = a fixed
                // timestamp and D = n * 100.123.
                for(int ii=0; ii<=10; ii++)
                {
                    stateItem = new galrarix.Schema.State.Item("QAVal" + ii.ToString());
                    stateItem.Add("A", "aaa" + ii.ToString());
                    stateItem.Add("B", ii);
                    stateItem.Add("C", Convert.ToDateTime("#2008-05-23 10:30:55#"));
                    stateItem.Add("D", ((Decimal)ii) * 100.123M);
                    ((galrarix.Query.Command.Objects.MainDetails)command.details).product.stateValues.Add(stateItem);
                }

                // QAPPP holds a template whose %%1, %%2 and %%3 placeholders are filled from a
                // bracketed list.
                stateItem = new galrarix.Schema.State.Item("QAPPP");
                stateItem.Add("A", "the quick %%1 goes to the %%2 every day at %%3.");
                ((galrarix.Query.Command.Objects.MainDetails)command.details).product.stateValues.Add(stateItem);

                // With no field named, {=QAVal0} yields field A ("aaa0"); the true branch replaces
                // the whole block.
                buf = "##IF( 12=12 AND 1=1 ){=QAVal0}##ELSE.zzzzzzX##ENDIF";
                resolver.Parse(ref buf);
                if ( !buf.Equals("aaa0"))
                {
                    return false;
                }

                // The [[...|...|...]] list fills the placeholders in order with QAVal3's A, B and
                // C, so the timestamp is formatted as "2008-05-23 10:30:55".
                buf = "##IF( 12=12 AND 1=1 ){=QAPPP[[QAVal3::A|QAVal3::B|QAVal3::C]]}##ELSE.zzzzzzX##ENDIF";
                resolver.Parse(ref buf);
                if (!buf.Equals("the quick aaa3 goes to the 3 every day at 2008-05-23 10:30:55."))
                {
                    return false;
                }
                
                // Conditions can use AND/OR with parentheses; text outside the value reference
                // stays as written.
                buf = "##IF(  1 == 1 AND (2==2 OR 3==4) )X{=QAVal0::C}X##ENDIF";
                resolver.Parse(ref buf);
                if (!buf.Equals("X2008-05-23 10:30:55X"))
                {
                    return false;
                }
                
                // References are resolved inside the condition too; D of QAVal5 is 5 * 100.123 =
                // 500.615.
                buf = "##IF(  {=QAVal0::C} == {=QAVal0::C} )X{=QAVal5::D}X##ENDIF";
                resolver.Parse(ref buf);
                if (!buf.Equals("X500.615X"))
                {
                    return false;
                }

                // The case body runs from after the colon to the next ##CASE, so its trailing
                // space is kept.
                buf = "##SWITCH ( \"A\" ) ##CASE \"A\":aaaaaX ##CASE \"B\":bbbbbX ##DEFAULT: cccccX ##ENDSWITCH";
                resolver.Parse(ref buf);
                if (!buf.Equals("aaaaaX "))
                {
                    return false;
                }

                buf = "##SWITCH ( \"B\" ) ##CASE \"A\":aaaaaX ##CASE \"B\":bbbbbX ##DEFAULT: cccccX ##ENDSWITCH";
                resolver.Parse(ref buf);
                if (!buf.Equals("bbbbbX "))
                {
                    return false;
                }

                // An unmatched value falls to ##DEFAULT, whose body keeps its leading and trailing
                // spaces.
                buf = "##SWITCH ( \"XXX\" ) ##CASE \"A\":aaaaaX ##CASE \"B\":bbbbbX ##DEFAULT: cccccX ##ENDSWITCH";
                resolver.Parse(ref buf);
                if (!buf.Equals(" cccccX "))
                {
                    return false;
                }

                // Both the switch value and the case label may be value references, and the
                // matching body resolves {=QAVal3::B} to "3".
                buf = "##SWITCH ( {=QAVal0::C} ) ##CASE \"A\":aaaaaX ##CASE {=QAVal0::C}:{=QAVal3::B} ##DEFAULT: cccccX ##ENDSWITCH";
                resolver.Parse(ref buf);
                if (!buf.Equals("3 "))
                {
                    return false;
                }

                return true;
            }

            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
        
        /// <summary>
        /// Checks that object names are turned into readable descriptions, then generates unique
        /// codes into one growing bracketed buffer.
        /// </summary>
        public bool UniqueKeys()
        {
            try
            {
                String buf = "";
                String data = "";

                // The abbreviation table is loaded once and passed to every transform call.
                String[] abbr = Strings.AbbrevationsGet();

                data = Strings.TranformObjectNameIntoDescription("temp table", abbr);
                data = Strings.TranformObjectNameIntoDescription("tempTableIsGood", abbr);
                data = Strings.TranformObjectNameIntoDescription("vwTempTableIsGood", abbr);

                // Only the "vw"-prefixed name is checked, and it must expand into the exact
                // description shown.
                if (!data.Equals("Temporary Table Is Good"))
                {
                    return false;
                }

                // Each new code is generated against buf, which holds every earlier code in
                // brackets, so repeated base names must produce distinct codes.
                data = Strings.CodeCreateUnique(buf, "New Product", 0);
                buf += "[" + data + "]";

                // Five codes from the same base, generated with 15 as the last argument, must stay
                // unique among themselves.
                for (int ii = 0; ii < 5; ii++)
                {
                    data = Strings.CodeCreateUnique(buf, "Code", 15);
                    buf += "[" + data + "]";
                }

                for (int ii = 0; ii < 5; ii++)
                {
                    // The base name comes from transforming an underscore-separated name with a
                    // zero-padded number ("020") before code generation.
                    String temp = Strings.TranformObjectNameIntoDescription("A0000_CONV_RATE_" + String.Format("{0:000}", 20) + "_BASE", abbr);
                    data = Strings.CodeCreateUnique(buf, temp, 15);
                    buf += "[" + data + "]";
                }

                for (int ii = 0; ii < 5; ii++)
                {
                    data = Strings.CodeCreateUnique(buf, "Accounting", 5);
                    buf += "[" + data + "]";
                }
                for (int ii = 0; ii < 5; ii++)
                {
                    data = Strings.CodeCreateUnique(buf, "Product 123", 15);
                    buf += "[" + data + "]";
                }
                for (int ii = 0; ii < 10; ii++)
                {
                    data = Strings.CodeCreateUnique(buf, "The quick brown fox", 15);
                    buf += "[" + data + "]";
                }

                // The total length of all bracketed codes must equal 282, so any change to code
                // generation shows up here.
                if (buf.Length != 282)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Compresses a test folder into a password-protected zip with a comment, reads back its
        /// entries and comment, and extracts it. It then deletes the extract folder and the zip.
        /// </summary>
        public bool Zip()
        {
            try
            {
                String path1 = "C:\\JalraNex\\Test\\";
                Files.FolderEnsureExists(path1);

                // The archive is written outside the folder being compressed.
                String file1 = "C:\\JalraNex\\TestZip.zip";
                String path2 = path1;
                // Extraction goes into a subfolder of the compressed folder, and it is deleted at
                // the end so later runs don't pack it.
                String path3 = path1 + "UnZip";

                String comments = "comments here\r\nXXXlllllllllllllllZ";
                // Called with password "jane", the comment text and 9 as the last argument; the
                // file must exist afterwards.
                galrarix.Library.Zip.CompressFolder(path2, file1, "jane", comments, 9);

                if (!System.IO.File.Exists(file1))
                {
                    return false;
                }

                // GetEntries with empty strings for both filter arguments must return at least one
                // entry.
                if (galrarix.Library.Zip.GetEntries(file1, "", "").Count == 0)
                {
                    return false;
                }

                // The archive comment must read back exactly, including its CR/LF line break.
                if (!galrarix.Library.Zip.GetComment(file1).Equals(comments))
                {
                    return false;
                }

                // Extraction uses the same password; success is judged only by the target folder
                // existing.
                galrarix.Library.Zip.DecompressFolder(file1, path3, "jane", true);

                if (!System.IO.Directory.Exists(path3))
                {
                    return false;
                }

                // Cleanup removes the extract folder recursively, then the archive.
                Files.FolderDelete(path3, true);                
                System.IO.File.Delete(file1);

                return true;
            }

            catch (Exception ex)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodInfo.GetCurrentMethod().Name, ex.Message);
                return false;
            }
        }
    }
}
