/*
 * Stores and loads user accounts in the "mdUserAccounts" table for the partial List class: it
 * finds one account by user name or ID, inserts, updates all columns, updates only the password
 * columns, and deletes an account together with its product settings. Each database method opens
 * its own connection instance, either directly or through _ParametersSetAll's out parameter, and
 * closes it in a finally block. Errors are logged with the SQL text and reported as a false return
 * rather than thrown. Transfer reloads the list and converts it for the gateway types, and the
 * static fields hold process-wide CRC and external-provider state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Data;
using galrarix.Eval;
using galrarix.Connection;
using Newtonsoft.Json.Linq;
using System.Security.Cryptography;
using System.Security.Authentication;
using System.Security.Policy;

namespace galrarix.Server.User
{
    public partial class List
    {
        /// <summary>
        /// Looks up a single account row and fills a new Item from it. The user name takes
        /// precedence: when code is non-empty the query filters on UserName and userID is ignored.
        /// The ID is used only when code is empty. On a blank key pair, no matching row, or any
        /// exception, xitem is null and the result is false.
        /// </summary>
        private bool _DatabaseFind(string code, Guid userID, out Item xitem)
        {
            string cmdText = "";
            IDataReader reader = null;
            ItemInstance conn = null;

            try
            {
                // Refuses to run when both keys are blank, rather than issuing an unfiltered
                // lookup.
                if (code.Length == 0 && userID == Guid.Empty)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "username and ID are blank!");       // prevent massive drop in key values
                    xitem = null;
                    return false;
                }

                conn = _core.server.connDetails.CreateInstance();
                IDbCommand cmd = Access.ParameterStart(conn);

                cmdText = "SELECT \"ID\",\"UserName\",\"UserDescription\",\"Email\",\"WindowsUser\",\"GroupID\",\"AttributesID\",\"Disabled\",\"AdminRights\",\"Password\",\"PassChangeNextLogon\",\"PassComplexity\",\"PassMinLength\",\"PassMinAgeInDays\",\"PassHistory\",\"PassHistoryBuffer\",\"PassLastChanged\",\"LastLogon\",\"LastModified\",\"CRC\" " +
                    "\r\nFROM \"mdUserAccounts\"\r\n";
                // Example: code "" with a non-empty userID gives WHERE "ID"=@ID, while code
                // "jsmith" gives WHERE "UserName"=@UserName whatever userID holds.
                if (code.Length == 0)
                {
                    cmdText += "WHERE \"ID\"=@ID";
                    Access.ParameterAdd(cmd, "@ID", "ID", userID);
                }
                else
                {
                    cmdText += "WHERE \"UserName\"=@UserName";
                    Access.ParameterAdd(cmd, "@UserName", "UserName", code);
                }
                
                reader = Access.DataReaderOpen(cmd, cmdText);
                // Only the first row is read; a false Read means no account matched.
                if (reader.Read() == false)
                {
                    xitem = null;
                    return false;

                }

                xitem = new Item();
                _DatabaseTransferUserDetails(xitem, reader);

                return true;
            }
            catch (Exception exp)
            {
                // The message carries both lookup keys and the SQL so that a failed lookup can be
                // traced.
                galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, exp.Message + "\r\nUserName=" + code + " ID=" + userID.ToString() + "\r\n" + cmdText);
                xitem = null;
                return false;
            }
            finally
            {
                // Runs on every exit, including the early blank-key return, when conn and reader
                // are still null.
                Access.DataReaderClose(conn, reader);
            }
        }

        /// <summary>
        /// Remove user from database
        /// </summary>
        /// <param name="xitem"></param>
        /// <returns></returns>
        private bool _DatabaseRemove(Item xitem)
        {

            string cmdText = "";
            ItemInstance conn = null;

            try
            {
                // Unlike the lookup, removal needs both the user name and the ID to be set.
                if (xitem.code.Length == 0 || xitem.ID == Guid.Empty)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User name or ID is blank!");       // prevent massive drop in key values
                    return false;
                }

                // A row is deleted if it matches either key, so a row holding the same user name
                // under a different ID is removed as well.
                cmdText = "DELETE FROM \"mdUserAccounts\" WHERE \"ID\"=@ID OR \"UserName\"=@UserName";
                conn = _core.server.connDetails.CreateInstance();
                IDbCommand cmd = Access.ParameterStart(conn);

                // SQLite receives the Guid as its string form, while other providers receive the
                // Guid value itself.
                if (conn.IsSQLite)
                {
                    Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID.ToString());
                }
                else
                {
                    Access.ParameterAdd(cmd, "@ID", "ID", xitem.ID);
                }
                Access.ParameterAdd(cmd, "@UserName", "UserName", xitem.code);
                Access.ExecuteCommand(cmd, cmdText);

                // remove any associated product settings too
                ProductSettings.List productSettings = new ProductSettings.List(_core);
                // After the account row is deleted, the product settings stored under the user's
                // ID are removed too.
                productSettings.Remove(xitem.ID);
                // also remove any additional associated product settings used by app/data gateway for security
                try
                {
                    // Any failure while removing this setting is swallowed, so the removal still
                    // reports success.
                    _core.server.settings.Remove(new galrarix.Types.Security.FeedKeyList().SettingsKeyIdGet(xitem.ID));
                }
                catch
                {

                };

                // Returns true without checking how many rows the DELETE affected.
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
        /// Writes only the password-related columns and CRC, keyed by ID. changeNextLogon and
        /// lastChanged are set before the blank-key guard, so the in-memory item is changed even
        /// when nothing is written. Unlike _DatabaseUpdate, it returns true whatever row count the
        /// UPDATE reports.
        /// </summary>
        private bool _DatabaseUpdatePassword(Item xitem)
        {
            string cmdText = "";
            ItemInstance conn = null;

            try
            {
                xitem.passwordDetails.changeNextLogon = false;
                xitem.passwordDetails.lastChanged = DateTime.UtcNow;

                if (xitem.code.Length == 0 || xitem.ID == Guid.Empty)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User name or ID is blank!");       // prevent massive drop in key values
                    return false;
                }

                cmdText = "UPDATE \"mdUserAccounts\" SET \"Password\"=@Password,\"PassChangeNextLogon\"=@PassChangeNextLogon,\"PassHistory\"=@PassHistory,\"PassHistoryBuffer\"=@PassHistoryBuffer,\"PassLastChanged\"=@PassLastChanged,\"CRC\"=@CRC \r\nWHERE \"ID\"=@ID\r\n";

                // _ParametersSetAll builds the command and returns the connection through its out
                // parameter, so the finally block can close it.
                Access.ExecuteCommand(_ParametersSetAll(out conn, xitem), cmdText);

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
        /// Rewrites every column of the row whose ID matches. lastModified is stamped with the
        /// current UTC time unless _databaseUpdateSuppressLastModified is set. Returns false when
        /// no row was affected, for example when the ID is not in the table.
        /// </summary>
        private bool _DatabaseUpdate(Item xitem)
        {
            string cmdText = "";
            ItemInstance conn = null;

            try
            {
                if (!_databaseUpdateSuppressLastModified)
                {
                    xitem.lastModified = DateTime.UtcNow;
                }

                // IsNullOrEmpty means a null user name is rejected here instead of throwing.
                if (string.IsNullOrEmpty(xitem.code) || xitem.ID.Equals(Guid.Empty))
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User name or ID is blank!");       // prevent massive drop in key values
                    return false;
                }

                cmdText = "UPDATE \"mdUserAccounts\" SET \"ID\"=@ID,\"UserName\"=@UserName,\"UserDescription\"=@UserDescription,\"Email\"=@Email,\"WindowsUser\"=@WindowsUser,\"GroupID\"=@GroupID,\"AttributesID\"=@AttributesID,\"Disabled\"=@Disabled,\"AdminRights\"=@AdminRights,\"Password\"=@Password,\"PassChangeNextLogon\"=@PassChangeNextLogon,\"PassComplexity\"=@PassComplexity,\"PassMinLength\"=@PassMinLength,\"PassMinAgeInDays\"=@PassMinAgeInDays,\"PassHistory\"=@PassHistory,\"PassHistoryBuffer\"=@PassHistoryBuffer,\"PassLastChanged\"=@PassLastChanged,\"LastLogon\"=@LastLogon,\"LastModified\"=@LastModified,\"CRC\"=@CRC " +
                    "\r\nWHERE \"ID\"=@ID\r\n";

                if (Access.ExecuteCommand(_ParametersSetAll(out conn, xitem), cmdText) <= 0)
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

        /// <summary>
        /// Inserts a full account row. A database error, such as a constraint violation, is caught,
        /// logged and returned as false.
        /// </summary>
        private bool _DatabaseAdd(Item xitem)
        {
            string cmdText = "";
            ItemInstance conn = null;

            try
            {
                if (xitem.code.Length == 0 || xitem.ID == Guid.Empty)
                {
                    galrarix.Debug.Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, "User name or ID is blank!");       // prevent massive drop in key values
                    return false;
                }

                cmdText = "INSERT INTO \"mdUserAccounts\" (\"ID\",\"UserName\",\"UserDescription\",\"Email\",\"WindowsUser\",\"GroupID\",\"AttributesID\",\"Disabled\",\"AdminRights\",\"Password\",\"PassChangeNextLogon\",\"PassComplexity\",\"PassMinLength\",\"PassMinAgeInDays\",\"PassHistory\",\"PassHistoryBuffer\",\"PassLastChanged\",\"LastLogon\",\"LastModified\",\"CRC\" ) " +        // verbose SQL coding for integrity between platforms
                    "\r\nVALUES ( " +
                    "\r\n @ID,@UserName,@UserDescription,@Email,@WindowsUser,@GroupID,@AttributesID,@Disabled,@AdminRights,@Password,@PassChangeNextLogon,@PassComplexity,@PassMinLength,@PassMinAgeInDays,@PassHistory,@PassHistoryBuffer,@PassLastChanged,@LastLogon,@LastModified,@CRC ) \r\n";

                Access.ExecuteCommand(_ParametersSetAll(out conn, xitem), cmdText);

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
        /// Calls Load first so that items is refreshed, then converts each entry in order through
        /// Item.Transfer. includePwd is passed through to decide whether password data is carried
        /// over.
        /// </summary>
        public galrarix.Types.User.List Transfer(bool includePwd)
        {
            galrarix.Types.User.List results = new Types.User.List();

            this.Load();

            for (int loop = 0; loop < items.Count; loop++)
            {
                results.Add(items[loop].Transfer(includePwd));
            }

            return results;
        }

        /// <summary>
        /// Static, so this value holds for the whole process and is shared by every List instance.
        /// </summary>
        public static bool _crcCheckDone = false;                                         // many loads so only validate for checksum changes once per server restart
        public static bool _crcCheckActive = true;                                        // used to see if CRC has been disabled

        public static bool _userAccountExternalInitDone = false;                // used to only once init userAccount.external.provider function 
        public static string _userAccountExternalInvokeMethod = "";             // stored to allow real-time selection of external provider .Net or Script.Net
        public static galrarix.Eval.Library _userAccountExternalInvokeLib = null;     // stored to allow real-time selection of external provider .Net or Script.Net
        public static object _userAccountExternalInvokeObject = null;           // stored to allow real-time selection of external provider .Net or Script.Net

        private static DateTime _userAccountExternalCustomLastTime = DateTime.Now;  // last custom provider check time
        private static string _userAccountExternalCustomLastAuthorization = "";     // last auttenication string for allowable re-use
        private static string _userAccountExternalCustomLastUserPwd = "";           // last auttenication string for allowable re-use
        private static object _userAccountExternalCustomLastLock = new object();     // last custom provider check, multi-thread lock

        /// <summary>type of user notification</summary>
        public enum NotifyType
        {
            /// <summary>
            /// Explicit values keep each notification type's number fixed.
            /// </summary>
            PasswordChange = 0,
            SignInWeb = 1,
            SignInApp = 2
        }
    }
}
