/*
 * Represents one entry of the user activity log, stored in the "mdUserLog" table. The constructors
 * fill the machine, account and application from the running process, a user, a secure packet, or
 * a user session. The Write methods set the category, times and text, then either insert a row
 * through _DatabaseAdd or update an open login row through _DatabaseUpdateLogoff. Both paths build
 * their parameters with _ParametersSet. A login row is found later by its ID and StartTime, so
 * heartbeat and logoff calls need the same ID, or custom ID, and an unchanged startTime.
 */
using System.Data;
using galrarix.Library;
using galrarix.Types.User;
using System.Xml.Serialization;
using galrarix.Connection;
using System;
using System.Collections.Generic;


namespace galrarix.Server.UserLog
{
    /// <summary>User log item</summary>
    [Serializable, XmlType(Namespace = "Schema.UserLog", TypeName = "UserLogItem")]
    public class Item
    {
        /// <summary>identifier for item type</summary>
        public enum Category
        {
            /// <summary>user login entry type</summary>
            Login = 1,
            /// <summary>user enabled or ispatching enabled</summary>
            UserAdminEnabled = 2,
            /// <summary>user disabled or ispatching disabled</summary>
            UserAdminDisabled = 3,
            /// <summary>user successfully changed password</summary>
            PasswordChange = 5,
            /// <summary>new user added</summary>
            UserAdded = 6,
            /// <summary>user deleted</summary>
            UserDeleted = 7,
            /// <summary>user deactivated</summary>
            UserDisabled = 8,
            /// <summary>user activated</summary>
            UserEnabled = 9,
            /// <summary>user group added</summary>
            UserGroupAdded = 10,
            /// <summary>user group deleted</summary>
            UserGroupDeleted = 11,
            /// <summary>user group current userGroup changed</summary>
            UserGroupChanged = 12,
            /// <summary>user expiry changed</summary>
            UserExpiresChagned = 13,
            /// <summary>user password complexity changed to disabled</summary>
            PasswordComplexityDisabled = 14,
            /// <summary>user password complexity changed to enabled</summary>
            PasswordComplexityEnabled = 15,
            /// <summary>data model event</summary>
            DataModel = 18,
            /// <summary>security warning</summary>
            SecurityWarning = 27,

            /// <summary>other non-specified type</summary>
            Other = 99
        };


        /// <summary>category of log</summary>
        [XmlAttribute]
        public Category category = Category.Login;
        /// <summary>identifier</summary>
        [XmlAttribute]
        public System.Guid ID = Guid.NewGuid();
        /// <summary>user assocated with log entry</summary>
        [XmlAttribute]
        public System.Guid userID = System.Guid.Empty;

        /// <summary>
        /// For DataModel entries the AppID column receives licenceType instead of this value.
        /// </summary>
        public App.AppID appID;      // client application ID
        public galrarix.Schema.Product.Item.LicenceTypeInternal licenceType;

        /// <summary>when identified event started</summary>
        public System.DateTime startTime = DateTime.Now;
        /// <summary>when identified event was completed</summary>
        public System.DateTime exitTime = DateTime.Now;
        /// <summary>client machine originating event</summary>
        public System.String machine = "";
        /// <summary>user account associatied with event</summary>
        public System.String account = "";

        /// <summary>text describing event</summary>
        public System.String other = "";

        /// <summary>
        /// Keyed by report code and holding the time of the last written statistic; it is per
        /// instance and is emptied once it grows past 100 codes.
        /// </summary>
        private Dictionary<string, DateTime> _sessionReportStat = new Dictionary<string, DateTime>();       // use to stop too many feedback stats for one report run


        #region constructor & fillDetails

        /// <summary>empty constructor</summary>
        public Item()
        {
        }

        /// <summary>standard constructor</summary>
        /// <param name="category"></param>
        public Item(Category category)
        {
            // Machine and account come from the current process, the account as domain name, a
            // backslash, then user name.
            userID = Guid.Empty;
            this.category = category;
            machine = System.Environment.MachineName;
            account = Environment.UserDomainName + "\\" + Environment.UserName;
            appID = App.ID;
        }

        /// <summary>standard constructor</summary>
        /// <param name="category"></param>
        /// <param name="userItem"></param>
        public Item(Category category, User.Item userItem)
        {
            // With a null user, userID stays empty and account stays "".
            if (userItem != null)
            {
                userID = userItem.ID;
                account = userItem.code;
            }
            this.category = category;
            machine = System.Environment.MachineName;
            appID = App.ID;
        }

        /// <summary>standard constructor</summary>
        /// <param name="category"></param>
        /// <param name="securePacket"></param>
        public Item(Category category, Types.User.SecurePacket securePacket)
        {
            // Identity comes from the client details in the packet; no user ID is attached.
            userID = Guid.Empty;
            this.category = category;
            this.machine = securePacket.client.machineName;
            account = securePacket.client.userAccount;
            this.appID = securePacket.client.appID;
        }

        /// <summary>constructor from user session, uses session start and end data</summary>
        /// <param name="userSession"></param>
        public Item (UserSession.Item userSession)
        {
            // The log entry takes the session's ID as its own.
            ID = userSession.ID;
            userID = userSession.user.ID;
            // startTime is already local time from its initializer, so exitTime ends up equal to
            // it.
            exitTime = startTime.ToLocalTime();
            machine = userSession.client.machineName;
            account = userSession.client.userAccount;
            // Falls back to the user's code when the client reported no account name.
            if (account.Length == 0 && userSession.user != null)
            {
                account = userSession.user.code;
            }
            appID = userSession.client.appID;
        }

        /// <summary>constructor full item passing for fill</summary>
        /// <param name="xitem"></param>
        /// <returns></returns>
        private IDbCommand _ParametersSet(Core core, out ItemInstance connInstance, Item xitem, bool ExitTimeOnly, Guid customID)
        {
            // The new connection goes back to the caller through connInstance, and the caller must
            // close it. A non-empty customID replaces xitem.ID for @ID.
            connInstance = core.server.connDetails.CreateInstance();
            IDbCommand cmd = Access.ParameterStart(connInstance);

            // SQLite gets Guids as strings, while other providers get Guid values.
            if (connInstance.IsSQLite)
            {
                if (customID != Guid.Empty)
                {
                    Access.ParameterAdd(cmd, "@ID", "ID", customID.ToString());
                }
                else {
                    Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID.ToString());
                }
                Access.ParameterAdd(cmd, "@UserID", "UserID", xitem.userID.ToString());
            }
            else
            {
                if (customID != Guid.Empty)
                {
                    Access.ParameterAdd(cmd, "@ID", "ID", customID);
                }
                else {
                    Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID);
                }
                Access.ParameterAdd(cmd, "@UserID", "UserID", xitem.userID);
            }


            // Times are stored as UTC. The logoff update matches on StartTime, so it works only if
            // startTime is unchanged from when the row was inserted.
            Access.ParameterAdd(cmd, "@StartTime", "StartTime", xitem.startTime.ToUniversalTime());
            Access.ParameterAdd(cmd, "@ExitTime", "ExitTime", xitem.exitTime.ToUniversalTime());
            // Other is cut to its first 15 characters; for example "HeartBeat" and "ReportStats"
            // both fit.
            Access.ParameterAdd(cmd, "@Other", "Other", Strings.MidZ(xitem.other, 0, 15));

            // The logoff update needs only the ID, times and Other, so the remaining parameters
            // are skipped.
            if (ExitTimeOnly)
            {
                return cmd;
            }
            else
            {
                // Report statistics are stored under category 9000 rather than their enum value,
                // Other (99).
                if (xitem.other.Equals("ReportStats"))
                {
                    Access.ParameterAdd(cmd, "@Category", "Category", 9000);
                }
                else
                {
                    Access.ParameterAdd(cmd, "@Category", "Category", Data.ValInt(xitem.category));
                }

                // DataModel entries reuse the AppID column for the licence type.
                if (xitem.category == Category.DataModel)
                {
                    Access.ParameterAdd(cmd, "@AppID", "AppID", Data.ValInt(xitem.licenceType));
                }
                else
                {
                    // client application identifer
                    Access.ParameterAdd(cmd, "@AppID", "AppID", Data.ValInt(xitem.appID));
                }

                // limit to first 25 characters of name
                if (xitem.machine.Length > 25)
                {
                    Access.ParameterAdd(cmd, "@MachineName", "MachineName", Library.Strings.MidZ(xitem.machine, 0, 25));
                }
                else
                {
                    Access.ParameterAdd(cmd, "@MachineName", "MachineName", xitem.machine);
                }

                // limit to first 50 characters of name
                if (xitem.account.Length > 50)
                {
                    Access.ParameterAdd(cmd, "@Account", "Account", Library.Strings.MidZ(xitem.account, 0, 50));
                }
                else
                {
                    Access.ParameterAdd(cmd, "@Account", "Account", xitem.account);
                }
            }

            return cmd;
        }


        /// <summary>
        /// Inserts the entry with its fields exactly as they are currently set.
        /// </summary>
        public bool WriteEntry(Core core)
        {
            return _DatabaseAdd(core, this);
        }

        public bool WriteEntry(Core core, Guid customID)
        {
            return _DatabaseAdd(core, this, customID);
        }

        /// <summary>
        /// Opens a login row marked "Open", with start and exit both set to now. A later
        /// WriteLogoffEntry or WriteLogonHeatBeatEntry on the same instance finds this row by its
        /// ID and startTime.
        /// </summary>
        public bool WriteLoginEntry(Core core)
        {
            category = Category.Login;
            startTime = System.DateTime.Now;
            exitTime = startTime.ToLocalTime();
            other = "Open";
            return _DatabaseAdd(core, this);
        }

        /// <summary>
        /// Same as above, but the row's ID is customID, and the matching logoff must pass the same
        /// customID.
        /// </summary>
        public bool WriteLoginEntry(Core core, System.Guid customID)
        {
            category = Category.Login;
            startTime = System.DateTime.Now;
            exitTime = startTime.ToLocalTime();
            other = "Open";
            return _DatabaseAdd(core, this, customID);
        }

        /// <summary>
        /// Moves the open login row's exit time forward and sets Other to "HeartBeat". It returns
        /// false if no row matches the ID and startTime.
        /// </summary>
        public bool WriteLogonHeatBeatEntry(Core core)
        {
            exitTime = System.DateTime.Now;
            category = Category.Login;
            other = "HeartBeat";
            return _DatabaseUpdateLogoff(core, this, Guid.Empty);
        }

        /// <summary>log security warning for a failed CRC check</summary>
        public bool WriteCrcFailEntry(Core core, string noteKeyWord = "User")
        {
            // Inserts a SecurityWarning entry whose text defaults to "User CRC".
            startTime = System.DateTime.Now;
            exitTime = System.DateTime.Now;
            category = Category.SecurityWarning;
            other = noteKeyWord + " CRC";

            return _DatabaseAdd(core, this);
        }

        /// <summary>close login entry where connection completed</summary>
        public bool WriteLogoffEntry(Core core)
        {
            // Marks the matching login row "Closed" with the current exit time.
            exitTime = System.DateTime.Now;
            category = Category.Login;
            other = "Closed";
            return _DatabaseUpdateLogoff(core, this, Guid.Empty);
        }

        /// <summary>close login entry where connection completed using unique log ID from client</summary>
        public bool WriteLogoffEntry(Core core, System.Guid customID)
        {
            exitTime = System.DateTime.Now;
            category = Category.Login;
            other = "Closed";
            return _DatabaseUpdateLogoff(core, this, customID);
        }

        /// <summary>
        /// Records a report run, at most once every 120 seconds per report code. Example: a write
        /// at 10:00:00 followed by a call at 10:01:30 returns false, because 10:02:00 is still in
        /// the future; a call at 10:02:05 updates the stored time and writes. A skipped call leaves
        /// the stored time alone, so the window counts from the last write. Any exception returns
        /// false.
        /// </summary>
        public bool WriteReportStats(Core core, string reportCode)
        {
            try
            {
                if (_sessionReportStat.TryGetValue(reportCode, out DateTime lastRun))
                {
                    if (lastRun.AddSeconds(120).CompareTo(DateTime.Now) > 0)
                    {
                        return false;
                    }
                    else
                    {
                        _sessionReportStat[reportCode] = DateTime.Now;
                    }
                }
                else {
                    // The map is cleared once it already holds 101 codes, before the next new code
                    // is added.
                    if (_sessionReportStat.Count > 100)
                    {
                        _sessionReportStat.Clear();
                    }
                    _sessionReportStat.Add(reportCode, DateTime.Now);
                }

                // The report code goes into the account field, which is cut to 50 characters when
                // stored.
                Item item = new Item();
                item.category = Category.Other;

                item.startTime = System.DateTime.Now;
                item.exitTime = item.startTime;
                item.appID = appID;
                item.machine = machine;
                item.account = reportCode;
                item.userID = userID;
                item.other = "ReportStats";
                item.ID = ID;             // same ID as login

                return _DatabaseAdd(core, item, Guid.Empty);
            }
            catch
            {
                return false;
            }
        }




        /// <summary>
        /// Add User Log Entry
        /// </summary>
        /// <param name="xitem"></param>
        /// <returns></returns>
        public bool _DatabaseAdd(Core core, Item xitem)
        {
            return _DatabaseAdd(core, xitem, Guid.Empty);
        }

        /// <summary>
        /// Add User Log Entry
        /// </summary>
        /// <param name="xitem"></param>
        /// <returns></returns>
        public bool _DatabaseAdd(Core core, Item xitem, Guid customID)
        {
            string cmdText = "";
            galrarix.Connection.ItemInstance conn = null;

            try
            {
                // customID, when set, decides the row ID instead of the item's own ID.
                Guid loopID = xitem.ID;
                if (customID != Guid.Empty)
                {
                    loopID = customID;
                }

                if (loopID.Equals(Guid.Empty))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User Log ID is blank!");           // prevent massive drop in key values
                    return false;
                }

                cmdText = "INSERT INTO \"mdUserLog\" (\"ID\",\"Category\",\"UserID\",\"StartTime\",\"ExitTime\",\"AppID\",\"MachineName\",\"Account\",\"Other\" )" +                  // verbose SQL coding for integrity between platforms
                    "\r\nVALUES ( " +
                    "\r\n @ID,@Category,@UserID,@StartTime,@ExitTime,@AppID,@MachineName,@Account,@Other ) \r\n";

                // Returns true without checking how many rows the INSERT affected.
                Access.ExecuteCommand(_ParametersSet(core, out conn, xitem, false, customID), cmdText);

                return true;
            }
            catch (Exception exp)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, exp.Message + "\r\n" + cmdText);
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }

        /// <summary>
        /// Updates the exit time and Other of a Login row matched on both StartTime and ID, with
        /// customID taking the place of the ID when set. It returns false when no row matched, for
        /// example when startTime has changed since the insert.
        /// </summary>
        private bool _DatabaseUpdateLogoff(Core core, Item xitem, Guid customID)
        {
            string cmdText = "";
            galrarix.Connection.ItemInstance conn = null;

            try
            {
                Guid loopID = xitem.ID;
                if (customID != Guid.Empty)
                {
                    loopID = customID;
                }

                if (loopID.Equals(Guid.Empty))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User Log ID is blank!");           // prevent massive drop in key values
                    return false;
                }

                // The Login category is written into the SQL as its integer value instead of being
                // passed as a parameter.
                cmdText = "UPDATE \"mdUserLog\" SET \"ExitTime\"=@ExitTime, \"Other\"=@Other WHERE \"Category\"=" + Data.ValInt(Item.Category.Login).ToString() + " AND \"StartTime\"=@StartTime AND \"ID\"=@ID\r\n";

                if (Access.ExecuteCommand(_ParametersSet(core, out conn, xitem, true, customID), cmdText) <= 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, exp.Message + "\r\n" + cmdText);
                return false;
            }
            finally
            {
                Access.ConnectionClose(conn);
            }
        }
        #endregion
    }
}
