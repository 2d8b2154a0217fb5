/*
 * Keeps an in-memory list of user groups backed by the mdUserGroups table, and sends every change
 * through the database first. Add, Update and Remove write the row, and only on success change
 * items and stamp the UserGroup and Global LastModified settings. Load replaces items with a fresh
 * query and seeds the standard groups when the table is empty, while GetFullDetails reads one
 * group straight from the database and attaches its product settings. All SQL gets its parameters
 * from _ParametersSet, whose level decides which are bound, and every read maps columns by
 * position in _DatabaseTransferGroupDetails. Add, Update, Remove, the finders and CreateUniqueCode
 * hold lockThis; Load and Delete do not.
 */
using galrarix.Connection;
using galrarix.Debug;
using galrarix.Library;
using galrarix.Types.Product;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Reflection;
using System;

namespace galrarix.Server.UserGroup
{
    public class List
    {
        /// <summary>
        /// Supplies the connection details and server settings used by every database call.
        /// </summary>
        internal Core _core = null;
        /// <summary>
        /// Copy of the UserGroup LastModified setting, refreshed by Load and set on each successful
        /// change.
        /// </summary>
        public DateTime lastModified;
        [XmlIgnore]
        public Item this[int index] { get { return items[index]; } set { items[index] = value; } }
        /// <summary>
        /// Replaced by a new list on every Load, so references held to the old list no longer
        /// follow later loads.
        /// </summary>
        public List<Item> items = new List<Item>();
        private object lockThis = new object();

        public List(Core core)
        {
            _core = core;
        }

        public bool IsDirty()
        {
            return false;
        }

        /// <summary>
        /// Records the current UTC time in server settings, both for user groups and globally; a
        /// failure is logged and does not undo the database change that came before it.
        /// </summary>
        private void _SetChangesMakeFlagOnServer()
        {
            try
            {
                lastModified = DateTime.UtcNow;
                _core.server.settings.Update("System.Settings.LastModified.UserGroup", lastModified);
                _core.server.settings.Update("System.Settings.LastModified.Global", lastModified);
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// The item is appended only after the row is inserted, so a failed insert leaves items
        /// unchanged.
        /// </summary>
        public bool Add(Item xitem)
        {
            lock (lockThis)
            {
                if (_DatabaseAdd(xitem) == false) { return false; }
                items.Add(xitem);
                _SetChangesMakeFlagOnServer();
                return true;
            }
        }

        public bool Update (Item xitem)
        {
            return Update(xitem, false);
        }

        /// <summary>
        /// Writes the row only; items is not touched, so the in-memory list shows the change only
        /// when xitem is the object already held there. With addIfNotFound, an update that matches
        /// no row or fails falls back to an insert.
        /// </summary>
        public bool Update (Item xitem, bool addIfNotFound)
        {
            lock (lockThis)
            {
                if (addIfNotFound)
                {
                    if (_DatabaseUpdate(xitem) == false)
                    {
                        if (_DatabaseAdd(xitem) == false) { return false; }
                    }
                }
                else
                {
                    if (_DatabaseUpdate(xitem) == false) { return false; }
                }
                _SetChangesMakeFlagOnServer();
                return true;
            }
        }

        /// <summary>
        /// Deletes from the database first, then drops the object from items using default
        /// equality, which for Item is reference identity because it does not override Equals.
        /// </summary>
        public bool Remove(Item xitem)
        {
            lock (lockThis)
            {
                if (_DatabaseRemove(xitem) == false) { return false; }
                items.Remove(xitem);
                _SetChangesMakeFlagOnServer();
                return true;
            }
        }

        /// <summary>
        /// Searches only the cached items; an ID that exists in the table but is not loaded gives
        /// false and null.
        /// </summary>
        public bool FindID(Guid ID, out Item xitem)
        {
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].ID.Equals(ID))
                    {
                        xitem = items[i];
                        return true;
                    }
                }
                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// Matches codes case-insensitively under the current culture; the first match wins when
        /// codes differ only in case.
        /// </summary>
        public bool FindCode(string code, out Item xitem)
        {
            lock (lockThis)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].code.Equals(code, StringComparison.CurrentCultureIgnoreCase))
                    {
                        xitem = items[i];
                        return true;
                    }
                }
                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// Returns the first code from G0001 to G3999 not used by a loaded item, compared ordinally
        /// and ignoring case. For example, with G0001 and G0002 taken it returns G0003. If all 3999
        /// are taken it returns a new GUID string.
        /// </summary>
        public string CreateUniqueCode()
        {
            lock (lockThis)
            {
                string code = "";
                for (int j = 1; j < 4000; j++)
                {
                    code = "G" + string.Format("{0:0000}", j);
                    bool found = false;
                    for (int i = 0; i < items.Count; i++)
                    {
                        if (items[i].code.Equals(code, StringComparison.OrdinalIgnoreCase))
                        {
                            found = true;
                            break;
                        }
                    }
                    if (found == false) { return code; }
                }
                code = Guid.NewGuid().ToString();
                return code;
            }
        }

        /// <summary>
        /// Asks the database whether any Default-category group exists; an error is logged and
        /// reported as true.
        /// </summary>
        public bool DefaultsPresent()
        {
            try
            {
                Item xitem;
                return (_DatabaseFind("", Guid.Empty, true, out xitem));
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
                return true;
            }
        }

        /// <summary>
        /// Creates each standard group only when missing. The default group is looked up by
        /// category, not by its "default" code, so any existing Default-category group satisfies
        /// it; admin, guest, group1 and group2 are looked up by code. defaultGroupOnly stops after
        /// the default group, and Add failures are ignored.
        /// </summary>
        public void CreateDefaults(bool defaultGroupOnly)
        {
            try
            {
                Item xitem;

                if (_DatabaseFind("default", Guid.Empty, true, out xitem) == false)
                {
                    xitem = new Item(_core, Category.Default, "default", "Default Group");
                    Add(xitem);
                }
                if (defaultGroupOnly) { return; }
                if (_DatabaseFind("admin", Guid.Empty, false, out xitem) == false)
                {
                    xitem = new Item(_core, Category.Normal, "admin", "Administrator Group");
                    Add(xitem);
                }
                if (_DatabaseFind("guest", Guid.Empty, false, out xitem) == false)
                {
                    xitem = new Item(_core, Category.Normal, "guest", "Guest Group");
                    Add(xitem);
                }
                if (_DatabaseFind("group1", Guid.Empty, false, out xitem) == false)
                {
                    xitem = new Item(_core, Category.Normal, "group1", "Group 1");
                    Add(xitem);
                }
                if (_DatabaseFind("group2", Guid.Empty, false, out xitem) == false)
                {
                    xitem = new Item(_core, Category.Normal, "group2", "Group 2");
                    Add(xitem);
                }
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message);
            }
        }

        /// <summary>
        /// Reloads from the database first, so the transfer list mirrors the table rather than
        /// earlier in-memory state.
        /// </summary>
        public galrarix.Types.UserGroup.List Transfer()
        {
            galrarix.Types.UserGroup.List t = new galrarix.Types.UserGroup.List();
            Load();
            for (int i = 0; i < items.Count; i++) { t.items.Add(items[i].Transfer()); }
            return t;
        }

        public bool Load()
        {
            return (_Load(""));
        }

        /// <summary>
        /// likeGroupCode goes into a SQL LIKE, so the caller supplies any wildcards; an empty
        /// string loads all groups.
        /// </summary>
        public bool Load (string likeGroupCode)
        {
            return (_Load(likeGroupCode));
        }

        /// <summary>
        /// Replaces items wholesale with the query results. Only an unfiltered load of an empty
        /// table seeds the standard groups, and CreateDefaults adds them through Add, which appends
        /// them to the fresh items. A query error, rethrown by _DatabaseFindList, is logged here
        /// and gives false with items left as it was.
        /// </summary>
        private bool _Load(string likeGroupCode)
        {
            try
            {
                items = _DatabaseFindList(likeGroupCode);
                if ((likeGroupCode.Length == 0) && (items.Count == 0)) { CreateDefaults(false); }
                // The timestamp comes from server settings, not from the loaded rows.
                lastModified = _core.server.settings.Find("System.Settings.LastModified.UserGroup", DateTime.UtcNow);
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\nGroup code=" + likeGroupCode);
                return false;
            }
        }

        public bool GetFullDetails(string groupCode, out Item xitem)
        {
            return _GetFullDetails(groupCode, Guid.Empty, false, out xitem);
        }
        public bool GetFullDetails(Guid groupID, out Item xitem)
        {
            return _GetFullDetails("", groupID, false, out xitem);
        }
        public bool GetFullDetails(bool getDefault, out Item xitem)
        {
            return _GetFullDetails("", Guid.Empty, getDefault, out xitem);
        }

        /// <summary>
        /// Reads the group directly from the database, bypassing items, then loads its product
        /// settings of category Group by the group's ID. When a default group is requested but none
        /// exists, one is created and false is still returned, so the caller must ask again to
        /// receive it.
        /// </summary>
        private bool _GetFullDetails(string groupCode, Guid groupID, bool getDefault, out Item xitem)
        {
            try
            {
                if (_DatabaseFind(groupCode, groupID, getDefault, out xitem) == false)
                {
                    if (getDefault) { CreateDefaults(true); }
                    return false;
                }
                xitem.productSettings = new ProductSettings.List(_core);
                xitem.productSettings.Load(xitem.ID, ProductSettings.Category.Group);
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\nGroup code=" + groupCode);
                xitem = null;
                return false;
            }
        }

        /// <summary>
        /// Deletes a group by ID, loading the list if it is empty and reloading once if the ID is
        /// not cached. The last Default-category group cannot be removed: deleteNotPossible is set
        /// and false returned. Lookups and removal go through _core.server.userGroup rather than
        /// this instance, and a successful delete writes a UserGroupDeleted log entry with the
        /// group's ID and code.
        /// </summary>
        public bool Delete(Guid userGroupID, out bool deleteNotPossible)
        {
            deleteNotPossible = false;
            if (items.Count == 0) { Load(); }
            if (_core.server.userGroup.FindID(userGroupID, out Item xitem) == false)
            {
                Load();
                if (_core.server.userGroup.FindID(userGroupID, out xitem) == false) { return false; }
            }
            if (xitem.category == Category.Default)
            {
                // Counts Default groups among the loaded items; a count of one means this group is
                // the only one.
                int cnt = 0;
                foreach (Item cmpItem in _core.server.userGroup.items)
                {
                    if (cmpItem.category == Category.Default) { cnt += 1; }
                }
                if (cnt <= 1)
                {
                    deleteNotPossible = true;
                    return false;
                }
            }
            if (_core.server.userGroup.Remove(xitem) == false) { return false; }
            new UserLog.Item(UserLog.Item.Category.UserGroupDeleted) { appID = App.ID, userID = xitem.ID, account = xitem.code }.WriteEntry(_core);
            return true;
        }

        private IDbCommand _ParametersSet(int level, out ItemInstance connInstance, Item xitem)
        {
            connInstance = _core.server.connDetails.CreateInstance();
            var cmd = Access.ParameterStart(connInstance);
            if (connInstance.IsSQLite)
            {
                Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID.ToString());
            }
            else
            {
                Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID);
            }
            if (level == 1) { return cmd; }
            Access.ParameterAdd(cmd, "@Code", "Code", xitem.code);
            Access.ParameterAdd(cmd, "@Category", "Category", (int)xitem.category);
            if (level == 2) { return cmd; }
            Access.ParameterAdd(cmd, "@Description", "Description", xitem.description);
            Access.ParameterAdd(cmd, "@Email", "Email", xitem.email);
            // The WindowsGroup column holds the packed quota buffer, not the windowsGroup field.
            Access.ParameterAdd(cmd, "@WindowsGroup", "WindowsGroup", xitem.WinGroupRawBufBuild());
            Access.ParameterAdd(cmd, "@AppPermissions", "AppPermissions", xitem.appPermissionsRaw);
            Access.ParameterAdd(cmd, "@LastModified", "LastModified", xitem.lastModified);
            xitem.crc = xitem.CrcCalculate();
            Access.ParameterAdd(cmd, "@CRC", "CRC", xitem.crc);

            return cmd;
        }

        /// <summary>
        /// Reads columns by position, so the order must match the SELECT lists in _DatabaseFindList
        /// and _DatabaseFind: ID, Code, Category, Description, Email, WindowsGroup, AppPermissions,
        /// LastModified, CRC.
        /// </summary>
        private bool _DatabaseTransferGroupDetails(Item xitem, IDataReader dr)
        {
            int seq = 0;
            xitem.ID = new Guid(dr.GetValue(seq++).ToString());
            xitem.code = dr.GetValue(seq++).ToString();
            int categoryValue = Data.ValInt(dr.GetValue(seq++));
            // Category 0 is Normal and 1 is Default; any other value is logged and the item keeps
            // the category it was created with.
            switch (categoryValue)
            {
                case 0: { xitem.category = UserGroup.Category.Normal; break; }
                case 1: { xitem.category = UserGroup.Category.Default; break; }
                default: { Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "unknown group category " + categoryValue.ToString()); break; }
            }
            xitem.description = dr.GetValue(seq++).ToString();
            xitem.email = dr.GetValue(seq++).ToString();
            // Cleared because the column carries quotas, which are parsed out below instead.
            xitem.windowsGroup = "";
            string buf = dr.GetValue(seq++).ToString();
            xitem.WinGroupRawBufParse(buf);
            xitem.appPermissionsRaw = dr.GetValue(seq++).ToString();
            // A direct cast, so a null LastModified throws and ends the read.
            xitem.lastModified = (DateTime)dr.GetValue(seq++);
            xitem.crc = dr.GetValue(seq++).ToString();
            return true;
        }

        private List<UserGroup.Item> _DatabaseFindList(string likeGroupCode)
        {
            string sql = "";
            IDataReader dr = null;
            ItemInstance instance = null;
            Item xitem = new Item(_core);
            List<Item> list = new List<Item>();
            try
            {
                sql = "SELECT \"ID\",\"Code\",\"Category\",\"Description\",\"Email\",\"WindowsGroup\",\"AppPermissions\",\"LastModified\",\"CRC\"\r\n" +
                            "FROM \"mdUserGroups\"\r\n";
                if (likeGroupCode.Length != 0) { sql += "WHERE \"Code\" LIKE @Code\r\n"; }
                sql += "ORDER BY \"Code\"";

                xitem.code = likeGroupCode;
                dr = Access.DataReaderOpen(_ParametersSet(2, out instance, xitem), sql);
                while (dr.Read())
                {
                    xitem = new Item(_core);
                    _DatabaseTransferGroupDetails(xitem, dr);
                    list.Add(xitem);
                }
                return list;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\nGroupCode=" + likeGroupCode + "\r\n" + sql);
                throw;
            }
            finally
            {
                Access.DataReaderClose(instance, dr);
            }
        }

        /// <summary>
        /// Finds one group by Default category, else by ID when groupCode is empty, else by code,
        /// in that priority, and returns a new Item filled from the first row. A call with code, ID
        /// and getDefault all unset is logged and rejected.
        /// </summary>
        private bool _DatabaseFind(string groupCode, Guid groupID, bool getDefault, out Item xitem)
        {
            string sql = "";
            IDataReader dr = null;
            ItemInstance instance = null;
            try
            {
                if ((groupCode.Length == 0) && (groupID == Guid.Empty) && (getDefault == false))
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Code and ID are blank!");
                    xitem = null;
                    return false;
                }
                xitem = new Item(_core);
                xitem.ID = groupID;
                xitem.code = groupCode;
                // The category set here is what @Category binds, so a default lookup matches rows
                // whose Category is Default.
                if (getDefault) { xitem.category = UserGroup.Category.Default; }
                else { xitem.category = UserGroup.Category.Normal; }
                sql = "SELECT \"ID\",\"Code\",\"Category\",\"Description\",\"Email\",\"WindowsGroup\",\"AppPermissions\",\"LastModified\",\"CRC\"\r\n" +
                            "FROM \"mdUserGroups\"\r\n";
                if (getDefault) { sql += "WHERE \"Category\"=@Category"; }
                else if (groupCode.Length == 0) { sql += "WHERE \"ID\"=@ID"; }
                else { sql += "WHERE \"Code\"=@Code"; }

                dr = Access.DataReaderOpen(_ParametersSet(2, out instance, xitem), sql);
                // No row gives false and a null item; when several rows match, only the first is
                // read.
                if (dr.Read() == false)
                {
                    xitem = null;
                    return false;
                }
                xitem = new Item(_core);
                _DatabaseTransferGroupDetails(xitem, dr);
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\ngroupCode=" + groupCode + " ID=" + groupID.ToString() + "\r\n" + sql);
                xitem = null;
                return false;
            }
            finally
            {
                Access.DataReaderClose(instance, dr);
            }
        }

        /// <summary>
        /// Requires both code and ID, deletes every row matching either of them, then removes the
        /// group's product settings by ID. The connection is closed whatever the outcome.
        /// </summary>
        private bool _DatabaseRemove (Item xitem)
        {
            string sql = "";
            ItemInstance instance = null;
            try
            {
                if ((xitem.code.Length == 0) || (xitem.ID == Guid.Empty))
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Group code or ID is blank!");
                    return false;
                }
                sql = "DELETE FROM \"mdUserGroups\" WHERE \"ID\"=@ID OR \"Code\"=@Code";

                Access.ExecuteCommand(_ParametersSet(2, out instance, xitem), sql);

                ProductSettings.List deleteSettings = new ProductSettings.List(_core);
                deleteSettings.Remove(xitem.ID);
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\n" + sql);
                return false;
            }
            finally
            {
                Access.ConnectionClose(instance);
            }    
        }

        /// <summary>
        /// Stamps lastModified, then updates the row found by ID. Zero affected rows returns false,
        /// which is what lets Update fall back to an insert.
        /// </summary>
        private bool _DatabaseUpdate(Item xitem)
        {
            string sql = "";
            ItemInstance instance = null;
            try
            {
                xitem.lastModified = DateTime.UtcNow;

                if ((xitem.code.Length == 0) || (xitem.ID == Guid.Empty))
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "User name or ID is blank!");
                    return false;
                }

                sql = "UPDATE \"mdUserGroups\" SET \"ID\"=@ID,\"Code\"=@Code,\"Category\"=@Category,\"Description\"=@Description,\"Email\"=@Email,\"WindowsGroup\"=@WindowsGroup,\"AppPermissions\"=@AppPermissions,\"LastModified\"=@LastModified,\"CRC\"=@CRC\r\n" +
                        "WHERE \"ID\"=@ID\r\n";

                int resultCount = Access.ExecuteCommand(_ParametersSet(99, out instance, xitem), sql);
                if (resultCount <= 0) { return false; }
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\n" + sql);
                return false;
            }
            finally
            {
                Access.ConnectionClose(instance);
            }
        }

        /// <summary>
        /// Inserts the full row after the same blank check; true means the command ran, and any
        /// exception is logged and returns false.
        /// </summary>
        private bool _DatabaseAdd(Item xitem)
        {
            string sql = "";
            ItemInstance instance = null;
            try
            {
                if ((xitem.code.Length == 0) || (xitem.ID == Guid.Empty))
                {
                    Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, "Group Code or ID is blank!");
                    return false;
                }

                sql = "INSERT INTO \"mdUserGroups\" (\"ID\",\"Code\",\"Category\",\"Description\",\"Email\",\"WindowsGroup\",\"AppPermissions\",\"LastModified\",\"CRC\" )\r\n" +
                        "VALUES ( \r\n"+
                        " @ID,@Code,@Category,@Description,@Email,@WindowsGroup,@AppPermissions,@LastModified,@CRC) \r\n";

                Access.ExecuteCommand(_ParametersSet(99, out instance, xitem), sql);
                return true;
            }
            catch (Exception e)
            {
                Log.ShowError(this.GetType().FullName + "." + MethodBase.GetCurrentMethod().Name, e.Message + "\r\n" + sql);
                return false;
            }
            finally
            {
                Access.ConnectionClose(instance);
            }
        }
    }
}
