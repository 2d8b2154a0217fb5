/*
 * Maps user account records to and from database commands and rows, caches the unfiltered user
 * list, and decides whether a connecting machine or address passes a location whitelist held in
 * server settings. _ParametersSetAll and _DatabaseTransferUserDetails mirror each other: the first
 * binds twenty named parameters and packs several flags and tagged values into the
 * PassHistoryBuffer column, and the second reads the same twenty columns by position in the order
 * _DatabaseFindList selects them. WhitelistLocationsGet expands the whitelist setting into
 * newline-delimited buffers, and WhitelistLocationsActive decides when to call it.
 * WhitelistLocationsUserAllowed tests candidate names through WhitelistLocationsUserAllowedProcess
 * and keeps its last answer in a single-entry cache. _DatabaseFindList calls WhitelistLocationsGet
 * after each query that completes.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Text;

namespace galrarix.Server.User
{
    public partial class List
    {
        /// <summary>
        /// Builds a command that carries every user column as a parameter, on a new connection
        /// instance that is handed back through connInstance with it. The item itself is changed:
        /// over-long text fields are shortened in place and its crc field is recalculated, so the
        /// caller's Item ends up matching what is bound.
        /// </summary>
        private IDbCommand _ParametersSetAll(out galrarix.Connection.ItemInstance connInstance, Item xitem)
        {
            connInstance = _core.server.connDetails.CreateInstance();
            var dbCmd = Access.ParameterStart(connInstance);

            // Text fields longer than 101 characters are passed through MidZ from position 0 for
            // 101 characters. The result is written back into xitem, not only into the parameter,
            // so the item and the bound value stay the same.
            if (xitem.code.Length > 101)
                xitem.code = galrarix.Library.Strings.MidZ(xitem.code, 0, 101);
            if (xitem.description.Length > 101)
                xitem.description = galrarix.Library.Strings.MidZ(xitem.description, 0, 101);

            if (xitem.windowsUser.Length > 101)
                xitem.windowsUser = galrarix.Library.Strings.MidZ(xitem.windowsUser, 0, 101);

            if (xitem.email.Length > 101)
                xitem.email = galrarix.Library.Strings.MidZ(xitem.email, 0, 101);

            // SQLite connections receive GUIDs in their string form and other providers receive
            // the Guid value itself. GroupID and AttributesID below follow the same split.
            if (connInstance.IsSQLite)
                Access.ParameterAdd(dbCmd, "@ID", "ID", xitem.ID.ToString());
            else
                Access.ParameterAdd(dbCmd, "@ID", "ID", xitem.ID);
            Access.ParameterAdd(dbCmd, "@UserName", "UserName", xitem.code);
            Access.ParameterAdd(dbCmd, "@UserDescription", "UserDescription", xitem.description);
            Access.ParameterAdd(dbCmd, "@Email", "Email", xitem.email);
            Access.ParameterAdd(dbCmd, "@WindowsUser", "WindowsUser", xitem.windowsUser);

            if (connInstance.IsSQLite)
            {
                Access.ParameterAdd(dbCmd, "@GroupID", "GroupID", xitem.groupID.ToString());
                // An empty attribute GUID is still bound, as Guid.Empty or its string form under
                // SQLite, so the AttributesID parameter is present in every case.
                if (xitem.attributeID.Equals(Guid.Empty))
                    Access.ParameterAdd(dbCmd, "@AttributesID", "AttributesID", Guid.Empty.ToString());
                else
                    Access.ParameterAdd(dbCmd, "@AttributesID", "AttributesID", xitem.attributeID.ToString());
            }
            else
            {
                Access.ParameterAdd(dbCmd, "@GroupID", "GroupID", xitem.groupID);
                if (xitem.attributeID.Equals(Guid.Empty))
                    Access.ParameterAdd(dbCmd, "@AttributesID", "AttributesID", Guid.Empty);
                else
                    Access.ParameterAdd(dbCmd, "@AttributesID", "AttributesID", xitem.attributeID);
            }

            Access.ParameterAdd(dbCmd, "@Disabled", "Disabled", xitem.disabled);
            Access.ParameterAdd(dbCmd, "@AdminRights", "AdminRights", xitem.adminRights);
            // The Password column takes passwordDetails.bufferRaw as text.
            // _DatabaseTransferUserDetails reads it back into the same field through ToString.
            Access.ParameterAdd(dbCmd, "@Password", "Password", xitem.passwordDetails.bufferRaw);
            Access.ParameterAdd(dbCmd, "@PassChangeNextLogon", "PassChangeNextLogon", xitem.passwordDetails.changeNextLogon);
            Access.ParameterAdd(dbCmd, "@PassComplexity", "PassComplexity", xitem.passwordDetails.complexity);
            Access.ParameterAdd(dbCmd, "@PassMinLength", "PassMinLength", xitem.passwordDetails.miniumLength);
            Access.ParameterAdd(dbCmd, "@PassMinAgeInDays", "PassMinAgeInDays", xitem.passwordDetails.miniumAgeInDays);
            Access.ParameterAdd(dbCmd, "@PassHistory", "PassHistory", xitem.passwordDetails.historyCount);
            // xs packs flags and small values into the PassHistoryBuffer column. A bare closing
            // tag such as </pU> stands for a true flag, and <2FA>, <lan> and <DtX> wrap values.
            // _DatabaseTransferUserDetails finds them with Contains and FindBlock, so the tag
            // spellings here and there must stay identical.
            string xs = "";
            if (xitem.isSyncUser)
                xs += "</syncU>";
            // Only one of the LDAP, Azure and Microsoft account markers is written. LDAP wins over
            // Azure, and Azure wins over the Microsoft account. The reader tests the markers in
            // the same order.
            if (xitem.isLDapUser)
                xs += "</Ldap>";
            else if (xitem.isAzureAdUser)
                xs += "</Azure>";
            else if (xitem.isMsAccount)
                xs += "</MsAcc>";
            if (xitem.isPowerUser)
                xs += "</pU>";
            if (xitem.twoFABuf.Length > 0)
                xs += "<2FA>" + xitem.twoFABuf + "</2FA>";
            // A language code made only of whitespace writes no <lan> block.
            if (xitem.languageCode.Trim().Length > 0)
                xs += "<lan>" + xitem.languageCode + "</lan>";
            // A default DateTime has year 1, so an unset expiry writes no <DtX> block. Any date
            // after year 1000 is formatted with FormatObject and parsed back with ValDateTime.
            if (xitem.dateExpires.Year > 1000)
                xs += "<DtX>" + galrarix.Library.Strings.FormatObject(xitem.dateExpires) + "</DtX>";
            if (xitem.passwordDetails.notifyPwdChange)
                xs += "</nPC>";
            if (xitem.passwordDetails.notifySignInApp)
                xs += "</nAP>";
            if (xitem.passwordDetails.notifySignInWeb)
                xs += "</nWC>";


            // For an item that is only a power user with language code en, xs is
            // </pU><lan>en</lan>. With no flags or values set it is the empty string.
            Access.ParameterAdd(dbCmd, "@PassHistoryBuffer", "PassHistoryBuffer", xs);
            Access.ParameterAdd(dbCmd, "@PassLastChanged", "PassLastChanged", xitem.passwordDetails.lastChanged);
            Access.ParameterAdd(dbCmd, "@LastLogon", "LastLogon", xitem.lastLogon);
            Access.ParameterAdd(dbCmd, "@LastModified", "LastModified", xitem.lastModified);


            // The CRC is calculated after the field cuts above, so it reflects the values actually
            // bound. It is stored on the item and bound as the last parameter.
            xitem.crc = xitem.CrcCalculate(Item.CrcVersion.V2, Item.CrcMethod.Default);
            Access.ParameterAdd(dbCmd, "@CRC", "CRC", xitem.crc);


            return dbCmd;
        }

        /// <summary>
        /// Fills xitem from the current row by column position. It depends on the columns arriving
        /// in exactly the order of _DatabaseFindList's SELECT: ID through WindowsUser, the two
        /// GUIDs, the numeric flags and policy values, PassHistoryBuffer, the three dates, then
        /// CRC. It returns true whenever it completes, and a conversion failure throws to the
        /// caller.
        /// </summary>
        private bool _DatabaseTransferUserDetails(Item xitem, System.Data.IDataReader dr)
        {
            int i = 0;
            // GUID columns are read through ToString and then parsed. This accepts both the string
            // form bound for SQLite and a native Guid from other providers.
            xitem.ID = new Guid(dr.GetValue(i++).ToString());
            xitem.code = dr.GetValue(i++).ToString();
            xitem.description = dr.GetValue(i++).ToString();
            xitem.email = dr.GetValue(i++).ToString();
            xitem.windowsUser = dr.GetValue(i++).ToString();

            xitem.groupID = new Guid(dr.GetValue(i++).ToString());
            xitem.attributeID = new Guid(dr.GetValue(i++).ToString());

            // Flag columns are read as Int16, and any non-zero value counts as true, so 1 and -1
            // both give true.
            xitem.disabled = Convert.ToInt16(dr.GetValue(i++)) == 0 ? false : true;
            xitem.adminRights = Convert.ToInt16(dr.GetValue(i++)) == 0 ? false : true;
            xitem.passwordDetails.bufferRaw = dr.GetValue(i++).ToString();
            xitem.passwordDetails.changeNextLogon = Convert.ToInt16(dr.GetValue(i++)) == 0 ? false : true;
            xitem.passwordDetails.complexity = Convert.ToInt16(dr.GetValue(i++)) == 0 ? false : true;
            xitem.passwordDetails.miniumLength = Convert.ToInt32(dr.GetValue(i++));
            xitem.passwordDetails.miniumAgeInDays = Convert.ToInt32(dr.GetValue(i++));
            xitem.passwordDetails.historyCount = Convert.ToInt32(dr.GetValue(i++));
            // These flags and the 2FA buffer are reset before the marker string is parsed, so a
            // reused Item does not keep them from an earlier row.
            xitem.isSyncUser = false;
            xitem.isLDapUser = false;
            xitem.isAzureAdUser = false;
            xitem.isMsAccount = false;
            xitem.isPowerUser = false;
            xitem.twoFABuf = "";

            // When Email is empty, a user name that contains both '@' and '.' is also used as the
            // email.
            if (xitem.code.Contains("@") && xitem.code.Contains(".") && xitem.email.Length == 0)
                xitem.email = xitem.code;

            // This column holds the marker string built by _ParametersSetAll. When it is empty,
            // the flags reset above stay false and the tagged values are not touched.
            string xs = dr.GetValue(i++).ToString();
            if (xs.Length > 0)
            {
                if (xs.Contains("</syncU>"))
                    xitem.isSyncUser = true;
                // The else-if chain gives LDAP priority over Azure and Azure over the Microsoft
                // account, the same order in which the writer emits at most one of them.
                if (xs.Contains("</Ldap>"))
                    xitem.isLDapUser = true;
                else if (xs.Contains("</Azure>"))
                    xitem.isAzureAdUser = true;
                else if (xs.Contains("</MsAcc>"))
                    xitem.isMsAccount = true;

                string x1, x2;
                // xs is passed by ref to FindBlock, so the later Contains checks run on whatever
                // text FindBlock leaves in xs. The language code is taken from FindBlock's output
                // directly, while the 2FA and expiry blocks below are applied only when FindBlock
                // returns true.
                if (xs.Contains("<lan>"))
                    galrarix.Library.Strings.FindBlock("<lan>", "</lan>", ref xs, out x1, out xitem.languageCode);

                if (xs.Contains("<2FA>"))
                {
                    if (galrarix.Library.Strings.FindBlock("<2FA>", "</2FA>", ref xs, out x1, out x2))
                        xitem.twoFABuf = x2;
                }

                if (xs.Contains("<DtX>"))
                {
                    if (galrarix.Library.Strings.FindBlock("<DtX>", "</DtX>", ref xs, out x1, out x2))
                        xitem.dateExpires = galrarix.Library.Data.ValDateTime(x2);
                }
                if (xs.Contains("</pU>"))
                    xitem.isPowerUser = true;
                if (xs.Contains("</nPC>"))
                    xitem.passwordDetails.notifyPwdChange = true;
                if (xs.Contains("</nAP>"))
                    xitem.passwordDetails.notifySignInApp = true;
                if (xs.Contains("</nWC>"))
                    xitem.passwordDetails.notifySignInWeb = true;
            }


            // The final four columns follow the marker column. Dates go through
            // Convert.ToDateTime, and CRC is kept as the stored text rather than recalculated.
            xitem.passwordDetails.lastChanged = Convert.ToDateTime(dr.GetValue(i++));
            xitem.lastLogon = Convert.ToDateTime(dr.GetValue(i++));
            xitem.lastModified = Convert.ToDateTime(dr.GetValue(i++));
            xitem.crc = dr.GetValue(i++).ToString();

            return true;
        }


        /// <summary>
        /// Is whitelist active or should we go fetch it again
        /// </summary>
        /// <returns></returns>
        public bool WhitelistLocationsActive()
        {
            // Reloads on the first call and again whenever the current time has passed
            // _whitelistLastNextCheckWindow. WhitelistLocationsGet may still return early without
            // reparsing, and then the previous _whiteListActive value is what this reports.
            if (!_whiteListDoneOnce)
                WhitelistLocationsGet();
            else if (DateTime.Now.CompareTo(_whitelistLastNextCheckWindow) > 0)
                WhitelistLocationsGet();
            if (_whiteListActive)
                return true;
            return false;
        }

        /// <summary>
        /// Rebuilds _whitelistBuf from the System.Settings.Whitelist.IP setting, but only after the
        /// check window has expired and only when the whitelist LastModified setting differs from
        /// the date recorded at the last parse. It returns at once while another call is running or
        /// when the core is in local cache mode. Each kept line of the setting becomes one or more
        /// newline-separated entries, with ranges expanded.
        /// </summary>
        public void WhitelistLocationsGet()
        {
            //-remove potential issue with caching issues
            if (_whitelistGetAlreadyRunning || _core.localCacheMode)
                return;

            try
            {
                // The finally block clears this flag, so each early return below releases it.
                _whitelistGetAlreadyRunning = true;

                //-has the window expired - or we wont bother
                if (DateTime.Now.CompareTo(_whitelistLastNextCheckWindow) <= 0)
                    return;

                // Marking the first load done and pushing the window forward before the date
                // comparison means an unchanged setting is compared again only after
                // _whitelistLastNextCheckWindowSec seconds.
                _whiteListDoneOnce = true;
                _whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(_whitelistLastNextCheckWindowSec);

                //-only get this list is the setting has changed
                DateTime dtM = _core.server.settings.Find("System.Settings.LastModified.Whitelist", new DateTime(2000, 1, 1));
                // A missing LastModified setting reads as 1 January 2000. The whitelist is parsed
                // only when the date read differs from the one recorded by the last parse.
                if (_whitelistLastModifiedGlobal == dtM)
                    return;

                // -reset cache buffer incase any whitelist stuff has changed
                _whitelistCacheMachineDetails = "";

                // The date is checked again under the lock, so when two callers pass the first
                // check, only one records the new date and goes on to parse.
                lock (_whitelistLockThis)
                {
                    if (_whitelistLastModifiedGlobal == dtM)
                        return;
                    //-global date modifed
                    _whitelistLastModifiedGlobal = dtM;
                }


                // The server's own machine names are fetched only while the list is empty and are
                // then kept. Both allowance methods search this string for a name framed by
                // newlines and allow any name found there.
                if (_whiteListThisServerNameList.Length == 0)
                    _whiteListThisServerNameList = galrarix.Library.Security.MachineListGet(true);

                // The wildcard flag is recomputed from scratch on every parse, so it is set only
                // when the current setting has a line ending in '*'.
                _whitelistWildSearchPresent = false;

                // The setting is lowercased, spaces and tabs are stripped, and CRLF line ends
                // become LF, so entries match the lowercased names compared later. An absent
                // setting reads as empty and turns the whitelist off.
                string buf2 = _core.server.settings.Find("System.Settings.Whitelist.IP", "").Replace(" ", "").Replace("\t", "").ToLower().Replace("\r\n", "\n");

                // The window is pushed forward again here and after parsing, so the next check is
                // timed from the end of this work.
                _whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(_whitelistLastNextCheckWindowSec);

                if (buf2.Length == 0)
                {
                    _whitelistBuf = "";
                    _whitelistBuf2 = "";
                    _whiteListActive = false;
                    return;
                }

                //-remove any comments from the file
                if (buf2.Contains("/*"))
                    buf2 = galrarix.Library.Strings.RemoveComments(buf2);

                // A setting that holds only block comments is empty after RemoveComments, and it
                // turns the whitelist off in the same way.
                if (buf2.Length == 0)
                {
                    _whitelistBuf = "";
                    _whitelistBuf2 = "";
                    _whiteListActive = false;
                    return;
                }

                var sb = new System.Text.StringBuilder(5000);
                // The leading newline lets every entry, the first included, be matched by
                // searching for a newline before the value and a newline, '=' or ']' after it.
                sb.Append("\n");

                string[] sp = buf2.Split('\n');
                for (int i = 0; i < sp.Length; i++)
                {
                    // Lines starting with '#' are skipped. A '#' later in a line cuts off the rest
                    // as a trailing comment, and a line left empty by the cut is skipped.
                    sp[i] = sp[i].Trim();
                    if (sp[i].StartsWith("#"))
                        continue;
                    if (sp[i].Length == 0)
                        continue;
                    if (sp[i].Contains("#"))
                        sp[i] = galrarix.Library.Strings.MidZ(sp[i], 0, sp[i].IndexOf("#")).Trim();
                    if (sp[i].Length == 0)
                        continue;

                    // A trailing '*' marks a wildcard entry such as a.b.c.*. The flag makes
                    // WhitelistLocationsUserAllowed also try prefix-plus-'*' forms of the names it
                    // checks.
                    if (sp[i].EndsWith("*"))
                        _whitelistWildSearchPresent = true;

                    // A line with '/' describes a range. The text before '/' is split at its last
                    // '%', ':' or '.', tested in that order, into a prefix x and a start number s.
                    // The text after '/' gives the end number, optionally followed by '=' and an
                    // owner.
                    if (sp[i].Contains("/"))
                    {

                        string buf = galrarix.Library.Strings.MidZ(sp[i], 0, sp[i].IndexOf("/")).Trim();
                        string x = buf;
                        string s = "";
                        if (buf.Contains("%"))
                        {
                            s = galrarix.Library.Strings.MidZ(x, x.LastIndexOf("%") + 1, 7).Trim();
                            x = galrarix.Library.Strings.MidZ(x, 0, x.LastIndexOf("%") + 1).Trim();
                        }
                        else if (buf.Contains(":"))
                        {
                            //-have an ipV6 address. we will only handle the first part
                            s = galrarix.Library.Strings.MidZ(x, x.LastIndexOf(":") + 1, 7).Trim();
                            x = galrarix.Library.Strings.MidZ(x, 0, x.LastIndexOf(":") + 1).Trim();
                        }
                        else if (buf.Contains("."))
                        {
                            s = galrarix.Library.Strings.MidZ(x, x.LastIndexOf(".") + 1, 7).Trim();
                            x = galrarix.Library.Strings.MidZ(x, 0, x.LastIndexOf(".") + 1).Trim();
                        }
                        else
                        {
                            // A slash line whose first part has none of those separators keeps
                            // only the text before the '/'.
                            sb.Append(buf + "\n");
                            continue;
                        }

                        //-handle whole subnet processes
                        if (s.Length == 0)
                            sb.Append(sp[i] + "\n");
                        else
                        {
                            // When s is empty, for example a.b.c./24, the line was written
                            // unchanged above. Otherwise the end number and any owner after '='
                            // are split from the text following '/'.
                            string buf_rest = galrarix.Library.Strings.MidZ(sp[i], sp[i].IndexOf("/") + 1, 200).Trim();
                            string xowner = "";
                            if (buf_rest.Contains("="))
                            {
                                xowner = galrarix.Library.Strings.MidZ(buf_rest, buf_rest.IndexOf("=") + 1, 200).Trim();
                                buf_rest = galrarix.Library.Strings.MidZ(buf_rest, 0, buf_rest.IndexOf("=")).Trim();
                            }

                            // For a.b.c.10/20, x is a.b.c., start is 10 and end is 20, so eleven
                            // entries a.b.c.10 through a.b.c.20 are written. With =owner on the
                            // line, each entry becomes a.b.c.N=owner.
                            int len1 = galrarix.Library.Data.ValInt(buf_rest);
                            int len2 = galrarix.Library.Data.ValInt(s);
                            // A negative start is raised to 0.
                            if (len2 < 0)
                                len2 = 0;
                            int start = len2;
                            int end = len1;
                            // When start and end differ by more than 1000, the original line is
                            // written unexpanded. Otherwise the end is capped at 255 and never set
                            // below the start, so a.b.c.10/5 writes only a.b.c.10.
                            if (Math.Abs(end - start) > 1000)
                                sb.Append(sp[i] + "\n");
                            else
                            {
                                if (end > 255)
                                    end = 255;
                                if (end < start)
                                    end = start;
                                for (int j = start; j <= end; j++)
                                {
                                    if (xowner.Length == 0)
                                        sb.Append(x + j + "\n");
                                    else
                                        sb.Append(x + j + "=" + xowner + "\n");
                                }
                            }
                        }
                        continue;
                    }
                    sb.Append(sp[i] + "\n");
                }

                // A length of 1 below means only the leading newline was written, because every
                // line was blank or a comment, and the whitelist is switched off.
                _whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(_whitelistLastNextCheckWindowSec);

                //-remote original cr at top
                if (sb.Length <= 1)
                {
                    _whitelistBuf = "";
                    _whitelistBuf2 = "";
                    _whiteListActive = false;

                    return;
                }

                // The buffer is assigned before the active flag is set, so readers never see the
                // whitelist switched on with an empty buffer from this pass.
                _whitelistBuf = sb.ToString();
                // _whitelistBuf2 is a copy with ':' and '%' removed.
                // WhitelistLocationsUserAllowedProcess searches it with the same characters
                // removed from the name, so IPv6-style entries can match however those separators
                // were written.
                _whitelistBuf2 = _whitelistBuf.Replace(":", "").Replace("%", "");

                if (_whitelistBuf.Length > 0)
                    _whiteListActive = true;
                else
                    _whiteListActive = false;
                return;
            }
            catch
            {
                // A parse failure keeps the previous whitelist and clears the recorded date, so the
                // next check window loads the setting again.
                lock (_whitelistLockThis)
                    _whitelistLastModifiedGlobal = DateTime.MinValue;
                return;
            } finally
            {
                // Runs on every exit, including the early returns and the catch path.
                _whitelistGetAlreadyRunning = false;
            }
        }


        /// <summary>
        /// Decides whether a machine, or any line of machineList, passes the whitelist. It allows
        /// everything when the whitelist is off or both inputs are empty. The checks run in this
        /// order: the single-entry cache, the server's own names, the exact machine, then the
        /// wildcard and IPv4-mapped forms of the machine when machineList is empty, or else each
        /// line of machineList, and finally the local machine name. Most exits record the machine
        /// and the answer in the cache.
        /// </summary>
        public bool WhitelistLocationsUserAllowed(string machine, string machineList)
        {

            if (!WhitelistLocationsActive())
                return true;

            if (machine.Length == 0 && machineList.Length == 0)
                return true;


            bool blacklisted;



            // The cache holds only the last machine checked and its answer, and it is compared
            // ignoring case. WhitelistLocationsGet clears it whenever it reparses a changed
            // setting.
            if (this._whitelistCacheMachineDetails.Length > 0)
            {
                lock (_whitelistLockThis)
                {
                    if (this._whitelistCacheMachineDetails.Equals(machine, StringComparison.CurrentCultureIgnoreCase))
                        return _whitelistCacheMachineResult;
                }
            }



            // Lowercasing matches the form of the parsed whitelist, and the lowered value is also
            // what gets cached.
            machine = machine.ToLower();
            if (_whiteListThisServerNameList.Contains("\n" + machine + "\n"))
            {
                lock (_whitelistLockThis)
                {
                    _whitelistCacheMachineDetails = machine;
                    _whitelistCacheMachineResult = true;
                }
                // cache this
                return true;
            }

            blacklisted = false;
            // An empty machine skips the direct check. blacklisted becomes true only when the
            // buffer lists the name in brackets, which is an explicit denial rather than a plain
            // miss.
            if (machine.Length > 0 && WhitelistLocationsUserAllowedProcess(machine, out blacklisted))
            {
                lock (_whitelistLockThis)
                {
                    _whitelistCacheMachineDetails = machine;
                    _whitelistCacheMachineResult = true;
                }
                return true;
            }
            if (blacklisted)
            {
                lock (_whitelistLockThis)
                {
                    _whitelistCacheMachineDetails = machine;
                    _whitelistCacheMachineResult = false;
                }
                // cache this, also are blacklisted
                return false;
            }


            // is there a secondary list to check first?
            if (machineList.Length == 0)
            {
                // list has any wild search entries?
                if (_whitelistWildSearchPresent)
                {
                    // With wildcard entries present, the machine is cut after its last ':', '%' or
                    // '.' and '*' is appended, so a.b.c.7 is tried as a.b.c.*. Each separator
                    // present gives its own attempt.
                    if (machine.Contains(":"))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(machine, 0, machine.LastIndexOf(":") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }

                    if (machine.Contains("%"))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(machine, 0, machine.LastIndexOf("%") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }

                    if (machine.Contains("."))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(machine, 0, machine.LastIndexOf(".") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }
                }
                // A name with ':' but no '.' is parsed as an IP address and mapped to IPv4. The
                // dotted result is checked exactly and, with wildcards, as its prefix plus '*'. A
                // parse failure is swallowed and the check falls through to the denial below.
                if (!machine.Contains(".") && machine.Contains(":"))
                {
                    //-may be an ip6 machine
                    try
                    {
                        string xmachine = System.Net.IPAddress.Parse(machine).MapToIPv4().ToString();
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                        if (_whitelistWildSearchPresent && xmachine.Contains("."))
                        {
                            xmachine = galrarix.Library.Strings.MidZ(xmachine, 0, xmachine.LastIndexOf(".") + 1) + "*";
                            if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                            {
                                lock (_whitelistLockThis)
                                {
                                    _whitelistCacheMachineDetails = machine;
                                    _whitelistCacheMachineResult = true;
                                }
                                return true;
                            }
                        }

                    }
                    catch { }
                }


                // Without a machineList, every path that found no match ends here with a cached
                // denial.
                lock (_whitelistLockThis)
                {
                    _whitelistCacheMachineDetails = machine;
                    _whitelistCacheMachineResult = false;
                }
                // no second list to search
                return false;
            }


            // there is a list to search
            string[] sp = machineList.Split('\n');
            string buf = "";
            // Each line gets the same sequence as the machine: the server's own names, the exact
            // entry, the blacklist, then wildcard prefixes. The first line that passes allows
            // access, and the first blacklisted line denies it.
            for (int i = 0; i < sp.Length; i++)
            {
                buf = sp[i].ToLower().Replace(" ", "");
                if (buf.Length == 0)
                    continue;

                if (_whiteListThisServerNameList.Contains("\n" + buf + "\n"))
                {
                    lock (_whitelistLockThis)
                    {
                        // When machine is empty, the cache records the matching line instead, so
                        // it never holds an empty key and stays in use.
                        if (machine.Length > 0)
                            _whitelistCacheMachineDetails = machine;
                        else
                            _whitelistCacheMachineDetails = buf;
                        _whitelistCacheMachineResult = true;
                    }
                    return true;
                }


                if (WhitelistLocationsUserAllowedProcess(buf, out blacklisted))
                {
                    lock (_whitelistLockThis)
                    {
                        if (machine.Length > 0)
                            _whitelistCacheMachineDetails = machine;
                        else
                            _whitelistCacheMachineDetails = buf;
                        _whitelistCacheMachineResult = true;
                    }
                    return true;
                }
                if (blacklisted)
                {
                    lock (_whitelistLockThis)
                    {
                        _whitelistCacheMachineDetails = machine;
                        _whitelistCacheMachineResult = false;
                    }
                    return false;
                }

                if (_whitelistWildSearchPresent)
                {
                    if (buf.Contains(":"))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(buf, 0, buf.LastIndexOf(":") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }

                    if (buf.Contains("%"))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(buf, 0, buf.LastIndexOf("%") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }

                    if (buf.Contains("."))
                    {
                        string xmachine = galrarix.Library.Strings.MidZ(buf, 0, buf.LastIndexOf(".") + 1) + "*";
                        if (WhitelistLocationsUserAllowedProcess(xmachine, out blacklisted))
                        {
                            lock (_whitelistLockThis)
                            {
                                _whitelistCacheMachineDetails = machine;
                                _whitelistCacheMachineResult = true;
                            }
                            return true;
                        }
                    }
                }
            }

            // A second pass maps each line that has ':' but no '.' to IPv4 and checks it the same
            // way. Lines that do not parse as an address are skipped.
            for (int i = 0; i < sp.Length; i++)
            {
                if (!sp[i].Contains(".") && sp[i].Contains(":"))
                {
                    //-may be an ip6 machine
                    try
                    {
                        buf = System.Net.IPAddress.Parse(sp[i]).MapToIPv4().ToString();
                    }
                    catch { continue; }

                    if (_whiteListThisServerNameList.Contains("\n" + buf + "\n"))
                    {
                        lock (_whitelistLockThis)
                        {
                            if (machine.Length > 0)
                                _whitelistCacheMachineDetails = machine;
                            else
                                _whitelistCacheMachineDetails = buf;
                            _whitelistCacheMachineResult = true;
                        }
                        return true;
                    }


                    if (WhitelistLocationsUserAllowedProcess(buf, out blacklisted))
                    {
                        lock (_whitelistLockThis)
                        {
                            if (machine.Length > 0)
                                _whitelistCacheMachineDetails = machine;
                            else
                                _whitelistCacheMachineDetails = buf;
                            _whitelistCacheMachineResult = true;
                        }
                        return true;
                    }
                    if (blacklisted)
                    {
                        lock (_whitelistLockThis)
                        {
                            _whitelistCacheMachineDetails = machine;
                            _whitelistCacheMachineResult = false;
                        }
                        return false;
                    }
                    
                }
        }

            // The local machine name is the last allowance and is compared ignoring case. Anything
            // else is cached and denied.
            if (machine.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
            {
                lock (_whitelistLockThis)
                {
                    _whitelistCacheMachineDetails = machine;
                    _whitelistCacheMachineResult = true;
                }
                return true;
            }
            lock (_whitelistLockThis)
            {
                _whitelistCacheMachineDetails = machine;
                _whitelistCacheMachineResult = false;
            }
            return false;
        }


        /// <summary>
        /// Checks one name against the parsed buffers without touching the cache. True means
        /// allowed, which includes a whitelist that is off or empty, an empty name, and one of the
        /// server's own names. False with blacklisted set means the name appears as [name]. False
        /// alone means it was not found.
        /// </summary>
        public bool WhitelistLocationsUserAllowedProcess(string machine, out bool blacklisted)
        {
            blacklisted = false;
            if (!_whiteListActive)
                return true;

            //-empty - allow it
            if (_whitelistBuf.Length == 0)
                return true;

            if (string.IsNullOrEmpty(machine))
                return true;


            //-made lowercase and no spaces (even though shouldnt require space, sanitize!)
            machine = machine.ToLower().Replace(" ", "");

            //-if we know the pc always allow it.
            if (_whiteListThisServerNameList.Contains("\n" + machine + "\n"))
                return true;


            //-some environments will not report the area of one server... skip out if needed
            if (_whiteListThisServerNameList.Length == 0)
            {
                // When no server names could be gathered, the local machine name is allowed
                // directly before the list search.
                if (machine.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase))
                    return true;

                if (!_whiteListActive)
                    return true;

                // check whitelist again
                if (_whitelistBuf.Length == 0)
                    return true;
            }

            //-does the list have the machine found
            if (_whitelistBuf.Contains("\n" + machine + "\n"))
                return true;
            // An entry written as name=owner by a range line also counts as a match.
            if (_whitelistBuf.Contains("\n" + machine + "="))
                return true;
            //-see if the blacklist has it.
            if (_whitelistBuf.Contains("\n[" + machine + "]\n"))
            {
                // Blacklist entries must stand alone on their line as [name]. Range expansion
                // never produces this form.
                blacklisted = true;
                return false;
            }

            if (!_whiteListActive)
                return true;
            if (_whitelistBuf.Length == 0)
                return true;

            //-wasnt found now look again - without the dot notation on ip6
            string buf2 = machine.ToLower().Replace(":", "").Replace("%", "");
            // The second pass compares with ':' and '%' removed from both sides, so an address
            // matches an entry that differs only in those characters.
            if (_whitelistBuf2.Contains("\n" + buf2 + "\n"))
                return true;
            if (_whitelistBuf2.Contains("\n" + buf2 + "="))
                return true;
            //-see if the blacklist has it.
            if (_whitelistBuf2.Contains("\n[" + buf2 + "]\n"))
            {
                blacklisted = true;
                return false;
            }

            // The name matched no allow or deny entry in either buffer.
            return false;
        }

        /// <summary>
        /// This find all users of a mask, and returns a list of items
        /// </summary>
        /// <param name="likeUserName">A wild serach is like user%</param>
        /// <returns></returns>
        private List<Item> _DatabaseFindList(string likeUserName)
        {
            // Holds the global LastModified date that the cache check read. A new cache is stamped
            // with it. When no cache existed yet, it stays at the time of this call.
            DateTime dtModified = DateTime.Now;
            try // cached response?
            {
                // Only the unfiltered list is cached, and a cached copy is returned only while the
                // global LastModified setting equals the date stored with it. A missing setting
                // reads as one year after the current time, which changes with each call. Any
                // exception here is swallowed and the database is queried instead.
                if (likeUserName.Trim().Length == 0)
                {
                    if (_cachedDatabaseFindList != null)
                    {
                        dtModified = _core.server.settings.Find("System.Settings.LastModified.Global", DateTime.Now.AddYears(1));
                        if (_cachedDatabaseFindLastModified == dtModified)
                        {
                            lock (_cachedDatabaseFindList)
                            {
                                // Callers get Clone(false) results of the cached items rather than
                                // the cached objects, built while holding a lock on the cache
                                // list.
                                var list1 = new List<Item>();

                                for (int i = 0; i < _cachedDatabaseFindList.Count; i++)
                                {
                                    list1.Add(_cachedDatabaseFindList[i].Clone(false));
                                }
                                return list1;
                            }




                        }
                    }
                }
            }
            catch { }


            string query = "";
            IDataReader dr = null;
            galrarix.Connection.ItemInstance connInstance = null;
            var list = new List<Item>();

            try
            {
                connInstance = _core.server.connDetails.CreateInstance();
                var dbCmd = Access.ParameterStart(connInstance);

                // This column order is the positional contract that _DatabaseTransferUserDetails
                // reads. Adding, removing or moving a column means changing both.
                query = "SELECT \"ID\",\"UserName\",\"UserDescription\",\"Email\",\"WindowsUser\",\"GroupID\",\"AttributesID\",\"Disabled\",\"AdminRights\",\"Password\",\"PassChangeNextLogon\",\"PassComplexity\",\"PassMinLength\",\"PassMinAgeInDays\",\"PassHistory\",\"PassHistoryBuffer\",\"PassLastChanged\",\"LastLogon\",\"LastModified\",\"CRC\" \r\nFROM \"mdUserAccounts\"\r\n";
                // A non-empty filter is bound as a parameter to LIKE, so SQL wildcards such as %
                // in likeUserName are passed to the database as pattern characters.
                if (likeUserName.Length > 0)
                {
                    query += "WHERE \"UserName\" LIKE @UserName\r\n";
                    Access.ParameterAdd(dbCmd, "@UserName", "UserName", likeUserName);
                }
                query += "ORDER BY \"UserName\"";

                dr = Access.DataReaderOpen(dbCmd, query);
                while (dr.Read() == true)
                {
                    var item = new Item();
                    _DatabaseTransferUserDetails(item, dr);
                    list.Add(item);
                }


                if (likeUserName.Trim().Length == 0)
                {
                    // An unfiltered read replaces the cache with a new list filled from
                    // list[i].Clone(false), stamped with dtModified.
                    _cachedDatabaseFindList = new List<Item>();
                    lock (_cachedDatabaseFindList)
                    {
                        _cachedDatabaseFindLastModified = dtModified;
                        for (int i = 0; i < list.Count; i++)
                        {
                            _cachedDatabaseFindList.Add(list[i].Clone(false));
                        }
                    }

                }


                // The whitelist reload check runs after each query that completes. It returns
                // early unless the check window has expired and the setting has changed.
                WhitelistLocationsGet();


                return list;
            }
            catch (Exception ex)
            {
                // Errors are logged with the filter and the query text, and whatever rows were
                // read before the failure are returned.
                galrarix.Debug.Log.ShowError(GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nUserName=" + likeUserName + "\r\n" + query);
                return list;
            }
            finally
            {
                // The reader and connection instance go to DataReaderClose on both the success and
                // the error path, even when the failure came before either was opened.
                Access.DataReaderClose(connInstance, dr);
            }
        }


    }

}
