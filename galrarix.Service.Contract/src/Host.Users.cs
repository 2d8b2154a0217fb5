/*
 * Exposes user, session and writeback operations as WCF operation contracts on the partial Host
 * class. Most operations unwrap a byte buffer into a SecurePacket, check the session ID and fixed
 * access strings it carries, then hand the work to _core.server.user, _core.server.userSession or
 * a Generic writeback object. Results are serialized back to bytes, either as binary XML or as
 * zipped XML text. Every method catches exceptions, logs them through Log.ShowError with the type
 * and method name, and returns false, an empty string, Guid.Empty or an empty user-details packet
 * instead of throwing. Several two-factor paths treat a '+'-joined code as a list of candidate
 * accounts and accept the first enabled one that has two-factor data.
 */
using System;
using System.ServiceModel;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.Concurrent;
using galrarix.Library;
using galrarix.AR.Library;
using galrarix.Debug;
using galrarix.Types;
using galrarix.Types.Writeback;
using galrarix.Types.User;
using galrarix.WriteBack;
using galrarix.Server;
using galrarix.Server.UserGroup;
using Microsoft.Win32;

namespace galrarix.Service.Contract
{
	using UserSession = galrarix.Server.UserSession;
	using UserLog = galrarix.Server.UserLog;
	public partial class Host : IDisposable
	{
        /// <summary>
        /// Reports whether the packet's user has two-factor data and hands that data back in
        /// twoFABuf. The packet must carry a non-empty code, a session ID that is either empty or
        /// known to the session store, and the fixed access string in newPassword. A true result
        /// with an empty twoFABuf means the environment service item has two-factor switched off. A
        /// false result with an empty errorMessage means the user exists but has no two-factor
        /// data.
        /// </summary>
        [OperationContract(Name="UserTwoFactorActive")]
        public bool UserTwoFactorActive(out string errorMessage, out string twoFABuf, byte[] buffer)
        {
            // Both outs are set first so that every return path, including the early failures and
            // the catch, leaves them defined.
            errorMessage = "";
            twoFABuf = "";
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                string code = packet.code;
                if (code.Length == 0)
                {
                    errorMessage = "Invalid user";
                    return false;
                }
                // An empty GUID skips the session lookup, so a caller that has no session yet can
                // still ask. A non-empty ID must be found by FindID.
                if (!packet.userSessionID.Equals(System.Guid.Empty) && !_core.server.userSession.FindID(packet.userSessionID))
                {
                    errorMessage = "Invalid User Session Id";
                    return false;
                }
                // This is an exact, case-sensitive match against a fixed string. A null
                // newPassword throws here, and the catch then returns false with the exception
                // text.
                if (!packet.newPassword.Equals("TWO_FACTOR_KEY_PLACEHOLDER**"))
                {
                    errorMessage = "Invalid access";
                    return false;
                }
                string languageCode = packet.languageCode;
                galrarix.Server.User.Item userItem;
                // When the code is not a known user, the fallback reads the candidate list from
                // other1, not from code.
                if (!_core.server.user.GetFullDetails(code, out userItem))
                {
                    // Each entry is trimmed before lookup, so "a + b" is tried as "a" and then
                    // "b".
                    string[] userList = packet.other1.Split('+');
                    for (int i = 0; i < userList.Length; i++)
                    {
                        string nextUser = userList[i].Trim();
                        // A candidate is accepted only if it exists, has non-empty two-factor data
                        // and is not disabled. Failing candidates are skipped, and userItem is
                        // overwritten on each attempt.
                        if (_core.server.user.GetFullDetails(nextUser, out userItem) && userItem.twoFABuf.Length > 0 && !userItem.disabled)
                        {
                            // The environment setting is checked only after a candidate qualifies,
                            // so a list with no qualifying member still fails with "Invalid user"
                            // even when two-factor is off. A null serviceItem counts as two-factor
                            // being allowed.
                            if (galrarix.Client.Settings.EnvironmentService.serviceItem != null && !galrarix.Client.Settings.EnvironmentService.serviceItem.allowTwoFactorAuth)
                            {
                                errorMessage = "";
                                twoFABuf = "";
                                return true; // the service says no 2FA, so we agree
                            }
                            twoFABuf = userItem.twoFABuf;
                            return true;
                        }
                    }
                    errorMessage = "Invalid user";
                    return false;
                }
                // GetFullDetails can succeed and still leave a null item. Disabled accounts get
                // the same message as unknown ones.
                if (userItem == null || userItem.disabled)
                {
                    errorMessage = "Invalid user";
                    return false;
                }
                errorMessage = "";
                // Returns false without a message, so callers can tell "not set up" apart from the
                // failure cases, which all carry text.
                if (userItem.twoFABuf.Length == 0) {
                    return false;
                }
                // Same rule as the fallback branch: when the service disables two-factor, report
                // success but withhold the data.
                if (galrarix.Client.Settings.EnvironmentService.serviceItem != null && !galrarix.Client.Settings.EnvironmentService.serviceItem.allowTwoFactorAuth)
                {
                    twoFABuf = "";
                    return true; // the service says no 2FA, so we agree
                }
                twoFABuf = userItem.twoFABuf;

                return true;
            }
            catch (Exception ex)
            {
                // The raw exception message goes back to the caller and is also logged.
                errorMessage = ex.Message;
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }


        /// <summary>
        /// Checks a one-time code sent in other1 against the stored two-factor data of the user
        /// named in code. It applies the same three packet checks as UserTwoFactorActive but never
        /// consults the environment's allowTwoFactorAuth setting. The '+' fallback splits code
        /// itself, and only when Security.WindowsLooksLikeUserPlusGroups accepts it. Each
        /// qualifying candidate's data is then tested against the code until one matches.
        /// </summary>
        [OperationContract(Name="UserTwoFactorValidate")]
        public bool UserTwoFactorValidate(out string errorMessage, byte[] buffer)
        {
            errorMessage = "";
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                if (packet.code.Length == 0)
                {
                    errorMessage = "Invalid user";
                    return false;
                }
                if (!packet.userSessionID.Equals(System.Guid.Empty) && !_core.server.userSession.FindID(packet.userSessionID))
                {
                    errorMessage = "Invalid User Session Id";
                    return false;
                }
                if (!packet.newPassword.Equals("TWO_FACTOR_KEY_PLACEHOLDER**"))
                {
                    errorMessage = "Invalid access";
                    return false;
                }
                // The code is trimmed so that stray whitespace from the client does not make
                // IsValidBuf reject it.
                string otp = packet.other1.Trim();
                string languageCode = packet.languageCode;

                string buf = packet.code;
                galrarix.Server.User.Item userItem;
                if (!_core.server.user.GetFullDetails(buf, out userItem)) {
                    bool found = false;
                    // errorMessage is preset so that every path that ends with found still false
                    // returns "Invalid user". A match clears it.
                    errorMessage = "Invalid user";
                    if(galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(buf)){
                        string[] userList = buf.Split('+');
                        // Unlike the loop in UserTwoFactorActive, a candidate with two-factor data
                        // whose check fails does not end the search; the next candidate is tried.
                        for (int i=0; i<userList.Length; i++) {                            
                            string nextUser = userList[i].Trim();
                            if (_core.server.user.GetFullDetails(nextUser, out userItem) && userItem.twoFABuf.Length > 0 && !userItem.disabled) {
                                if (galrarix.Library.Security2FA.Util.IsValidBuf(userItem.twoFABuf, otp)) {
                                    found = true;
                                    errorMessage = "";
                                    break;
                                }
                            }
                        }
                    }
                    if (!found) { 
                        return false;
                    }
                }
                else
                {
                    if (userItem == null)
                    {
                        errorMessage = "Invalid user";
                        return false;
                    }
                    // Messages in this branch are localized through LanguageGet, which takes a
                    // key, the packet's language and a fallback text.
                    if (userItem.twoFABuf.Length == 0)
                    {
                        errorMessage = _core.LanguageGet("TwoFactorIsNotActiveForThisUser", languageCode, "Two-Factor Authentication is not active for this user account.");
                        return false;
                    }
                    if (!galrarix.Library.Security2FA.Util.IsValidBuf(userItem.twoFABuf, otp))
                    {
                        // The rejected code is appended to the message, e.g. "Invalid Two-Factor
                        // Code: 123456".
                        errorMessage = _core.LanguageGet("TwoFactorCodeInvalid", languageCode, "Invalid Two-Factor Code") + ": " + otp;
                        return false;
                    }
                }
                return true; // all OK
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }
                
        /// <summary>
        /// Stores new two-factor data (other1) and an email (other2) for the user named in code.
        /// Unlike the other two-factor operations, the session ID is always passed to FindID, even
        /// when it is empty. When a secret already exists and is flagged deactivationIsForAdmin,
        /// the change is allowed only for a session whose user has adminRights.
        /// </summary>
        [OperationContract(Name="UserTwoFactorUpdate")]
        public bool UserTwoFactorUpdate(out string errorMessage, byte[] buffer)
        {
            errorMessage = "";
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                // An empty code returns success with nothing stored. This happens before the
                // session and access checks, so those checks are not reached in that case.
                if (packet.code.Length == 0)
                {
                    errorMessage = "";
                    return true;
                }
                if (!_core.server.userSession.FindID(packet.userSessionID))
                {
                    errorMessage = "Invalid User Session Id";
                    return false;
                }
                if (!packet.newPassword.Equals("TWO_FACTOR_KEY_PLACEHOLDER**"))
                {
                    errorMessage = "Invalid access";
                    return false;
                }
                string buf = packet.other1;
                string email = packet.other2;
                string recoveryEmailDetails = packet.other3;
                string languageCode = packet.languageCode;
                galrarix.Server.User.Item userItem;

                if (!_core.server.user.GetFullDetails(packet.code, out userItem))
                {
                    // A code with a backslash (domain\name form) that is not a local user gets the
                    // Windows-group message; any other unknown code gets the generic one.
                    if (packet.code.Contains("\\"))
                    {
                        errorMessage = _core.LanguageGet("TwoFactorAuthCannotBeAppliedToWinGroups", languageCode, "Two-Factor Authentication cannot be applied to Windows Groups except by admin users in Site Setup.");
                    }
                    else
                    {
                        errorMessage = _core.LanguageGet("UserNameOrPasswordIsInvalid", languageCode, "Invalid User");
                    }                    
                    return false;
                }
                if (userItem != null)
                {
                    string secretDetails;
                    bool deactivationIsForAdmin;
                    string oldSecret;
                    // Reads the currently stored secret under the fixed key. Its length and the
                    // admin flag decide whether this caller may replace it.
                    oldSecret = userItem.TwoFAGetSecret("TWO_FACTOR_KEY_PLACEHOLDER", out secretDetails, out deactivationIsForAdmin);
                    if (oldSecret.Length > 0)
                    {
                        // The restriction applies to any new value, not only to clearing the
                        // secret, whenever an existing secret carries the admin flag.
                        if (deactivationIsForAdmin)
                        {
                            // A caller without a session ID cannot meet the admin requirement, so
                            // it is refused before the lookup.
                            if (packet.userSessionID.Equals(System.Guid.Empty))
                            {
                                errorMessage = _core.LanguageGet("TwoFactorCannotBeDisabled", languageCode, "2FA cannot be disabled") + "\r\n";
                                return false;
                            }
                            UserSession.Item session;
                            // The adminRights checked belong to the session's user, not the target
                            // user, which lets an admin change another account.
                            if (!_core.server.userSession.FindID(packet.userSessionID, out session) || !session.user.adminRights)
                            {
                                errorMessage = _core.LanguageGet("TwoFactorCannotBeDisabled", languageCode, "2FA cannot be disabled") + "\r\n";
                                return false;
                            }
                        }
                    }
                    bool isLK;
                    isLK = false;
                    // isLK becomes true only when other3 contains the literal "<LK>" marker. A
                    // null or empty other3 leaves it false.
                    if (recoveryEmailDetails != null)
                    {
                        if (recoveryEmailDetails.Contains("<LK>"))
                        {
                            isLK = true;
                        }
                    }
                    // TwoFASet changes only the in-memory item. The change is kept only if Update
                    // succeeds; a failed update returns false with the user's code in the message.
                    userItem.TwoFASet("TWO_FACTOR_KEY_PLACEHOLDER", buf, email, isLK);
                    if (!_core.server.user.Update(userItem))
                    {
                        errorMessage = "Failed to update local user with new Two-Factor: " + userItem.code;
                        return false;
                    }
                }
                return true; // all OK
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }
                
        /// <summary>
        /// A convenience overload that runs the full check and discards the password-change flag.
        /// </summary>
        [OperationContract]
        public bool UserValidate(byte[] buffer)
        {
            bool passwordChangeRequired;
            return UserValidate(out passwordChangeRequired, buffer);
        }
        /// <summary>
        /// Validates the packet's credentials, after first checking the caller's location against
        /// the whitelist. Windows packets go through ValidateWindowsUser. All other packets go
        /// through ValidateUser with code and password, then either a one-time-code check or a
        /// password-age check. passwordChangeRequired is set only on the non-Windows path, for
        /// codes without a backslash. adminRightsOnly rejects any user who lacks adminRights.
        /// </summary>
        [OperationContract(Name="UserValidateWithPasswordChangeCheck")]
        public bool UserValidate(out bool passwordChangeRequired, byte[] buffer )
        {
            passwordChangeRequired = false;
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                try {
                    // The whole whitelist block sits in a try with an empty catch. If the check
                    // throws, it is skipped and validation continues.
                    if (_core.server.user.WhitelistLocationsActive()) {
                        string ipAddress = "";
                        string machineName = "";
                        // Machine name and IP address default to empty when the packet lacks them.
                        // The IP address travels in other3.
                        if (packet.client != null && packet.client.machineName.Length > 0) {
                            machineName = packet.client.machineName;
                        }
                        if (packet.other3 != null && packet.other3.Length > 0) {
                            ipAddress = packet.other3;
                        }                    
                        if (!_core.server.user.WhitelistLocationsUserAllowed(machineName, ipAddress)) {
                            // A first refusal forces one reload of the whitelist and a second
                            // check, so a location that was just added is not blocked by stale
                            // data. Only a second refusal blocks the login.
                            _core.server.user._whitelistLastNextCheckWindow = DateTime.Now.AddSeconds(-5); // FYI no need to spam reading the DB hitting the DB after hitting the DB after hitting the DB!
                            _core.server.user._whitelistCacheMachineDetails = ""; // expire the whitelist so it pull details again from DB                
                            _core.server.user.WhitelistLocationsGet(); // placed after class config is expired
                            if (!_core.server.user.WhitelistLocationsUserAllowed(machineName, ipAddress)) {
                                try {
                                    // Writes a SecurityWarning entry marked "IP Blocked". userID
                                    // is filled only when the client account matches a known user
                                    // code. Logging failures are swallowed so that the login is
                                    // still refused.
                                    UserLog.Item userLog = new UserLog.Item(UserLog.Item.Category.SecurityWarning);
                                    userLog.other = "IP Blocked";
                                    userLog.machine = machineName;
                                    userLog.account = packet.client.userAccount;
                                    if (_core.server.user.FindCode(userLog.account, out galrarix.Server.User.Item userItem)) {
                                        userLog.userID = userItem.ID;
                                    }
                                    userLog.WriteEntry(_core);
                                }
                                catch { }
                                return false;
                            }
                        }
                    }
                }
                catch { }
                
                galrarix.Server.User.Item userResult;
                // Windows packets never reach the one-time-code or password-age checks, so
                // passwordChangeRequired stays false for them.
                if (packet.windows != null)
                {
                    if (_core.server.user.ValidateWindowsUser(packet.windows.domain, packet.windows.userName, packet.windows.userSID, packet.windows.userGroups, out userResult))
                    {
                        if (packet.adminRightsOnly && !userResult.adminRights)
                            return false;
                        return true;
                    }
                    return false;
                }
                galrarix.Server.User.Item userResult2;
                if (!_core.server.user.ValidateUser(packet.code, packet.password,out userResult2))
                {
                    return false;
                }
                if (userResult2 != null)
                {
                    // Only codes containing a backslash get the one-time-code check. Other users
                    // take the password-age branch instead.
                    if (userResult2.code.Contains("\\"))
                    {
                        if (packet.password != null)
                        {
                            string password = packet.password;
                            // Users without two-factor data, or with a null service item or
                            // two-factor disabled, pass on the password alone.
                            if (userResult2.twoFABuf.Length > 0)
                            {
                                if (galrarix.Client.Settings.EnvironmentService.serviceItem != null && galrarix.Client.Settings.EnvironmentService.serviceItem.allowTwoFactorAuth)
                                {
                                    try
                                    {
                                        // The client appends the one-time code to the password
                                        // after ":>>". A password without that separator fails.
                                        if (!password.Contains(":>>"))
                                        {
                                            return false;
                                        }
                                        // Reads up to 100 characters after the last separator. For
                                        // "pw:>>x:>>123456", the last separator starts at index 6,
                                        // so reading starts at index 9 and yields "123456".
                                        string otp = Strings.MidZ(password, password.LastIndexOf(":>>") + ":>>".Length, 100);
                                        bool found = false;
                                        if (galrarix.Library.Security2FA.Util.IsValidBuf(userResult2.twoFABuf, otp))
                                        {
                                            found = true;
                                        }
                                        // Also check the additional groups if present
                                        if (!found)
                                        {
                                            // The user's description can hold a '+'-joined list of
                                            // codes. Any listed enabled user with two-factor data
                                            // can supply a matching code, and the search stops at
                                            // the first match. Entries are looked up exactly as
                                            // split, without trimming.
                                            if (galrarix.Library.Security.WindowsLooksLikeUserPlusGroups(userResult2.description))
                                            {
                                                string[] userList = userResult2.description.Split('+');
                                                for (int i = 0; i < userList.Length; i++)
                                                {
                                                    galrarix.Server.User.Item subUserItem;
                                                    if (_core.server.user.GetFullDetails(userList[i], out subUserItem))
                                                    {
                                                        if (!subUserItem.disabled && subUserItem.twoFABuf.Length > 0 && galrarix.Library.Security2FA.Util.IsValidBuf(subUserItem.twoFABuf, otp))
                                                        {
                                                            found = true;
                                                            break;
                                                        }
                                                    }                                                    
                                                }
                                            }
                                        }

                                        if (!found)
                                        {
                                            return false;
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    else
                    {
                        // changeNextLogon takes precedence; the age rule is checked only when that
                        // flag is clear.
                        if (userResult2.passwordDetails.changeNextLogon)
                        {
                            passwordChangeRequired = true;
                        }
                        else if (userResult2.passwordDetails.miniumAgeInDays > 0)
                        {
                            // A change is flagged once more than miniumAgeInDays have passed since
                            // lastChanged. With a value of 30, a password changed 45 days ago puts
                            // the limit 15 days in the past, so the flag is set; one changed 10
                            // days ago does not. Both sides go through Data.ValDate.
                            if (Data.ValDate(userResult2.passwordDetails.lastChanged).AddDays((double)userResult2.passwordDetails.miniumAgeInDays) < Data.ValDate(System.DateTime.UtcNow))
                            {
                                passwordChangeRequired = true;
                            }
                        }
                    }
                    // This check comes after the flag is computed, so passwordChangeRequired can
                    // be true even when the call returns false.
                    if (packet.adminRightsOnly && !userResult2.adminRights)
                        return false;
                }
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// The text overload calls ValidateUser directly, with no whitelist, Windows, two-factor or
        /// admin checks.
        /// </summary>
        [OperationContract(Name="UserValidateByText")]
        public bool UserValidate(string code, string password )
        {
            try
            {
                return (_core.server.user.ValidateUser(code, password));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Checks whether newPassword would be accepted for the user, after confirming the current
        /// credentials with ValidateUser (passing false). This method makes no Update or
        /// UpdatePassword call.
        /// </summary>
        [OperationContract]
        public bool UserPasswordCheckRules(out string errorMessage, byte[] buffer)
        {
            errorMessage = "";
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                galrarix.Server.User.Item userItem;
                if (!_core.server.user.ValidateUser(packet.code, packet.password, false, out userItem))
                {
                    errorMessage = "Invalid User Name or Password";
                    return (false);
                }
                // The case-insensitive "same as current" test runs only when history or complexity
                // is enforced. A blank or whitespace-only new password skips it and is left to
                // PasswordCheckRules.
                if (userItem.passwordDetails.historyCount > 0 || userItem.passwordDetails.complexity)
                {
                    if (userItem.password.ToLower().Equals(packet.newPassword.ToLower()) && packet.newPassword.Trim().Length > 0)
                    {
                        errorMessage = "The new password must be different from the existing password";
                        return false;
                    }
                }
                // The proposed password is placed on the item because PasswordCheckRules judges
                // the item's password field.
                userItem.password = packet.newPassword;
                return (_core.server.user.PasswordCheckRules(userItem, out errorMessage));
            }
            catch (Exception ex)
            {
                // Unlike the other operations, the returned message is prefixed with the type and
                // method name.
                errorMessage = this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name + "\r\n" + ex.Message;
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Changes the password after validating the old one. If the old password fails but the new
        /// one validates, the call returns true without logging or updating, so repeating an
        /// already successful change still succeeds. Otherwise a PasswordChange log entry is
        /// written before the new password is stored.
        /// </summary>
        [OperationContract]
        public bool UserChangePassword(byte[] buffer)
        {
            try
            {
                bool newPasswordUsed = false;
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                galrarix.Server.User.Item userItem;
                if (!_core.server.user.ValidateUser(packet.code, packet.password, false, out userItem))
                {
                    if (!_core.server.user.ValidateUser(packet.code, packet.newPassword, false, out userItem))
                    {
                        return (false);
                    }
                    else {
                        newPasswordUsed = true;
                    }
                }
                if (newPasswordUsed)
                {
                    return (true); // they are already using the new password, so forget about it silently!
                }
                UserLog.Item userLog;
                // The log entry is written before UpdatePassword runs, so it exists even when the
                // update then fails.
                userLog = new UserLog.Item(UserLog.Item.Category.PasswordChange, packet);
                userLog.userID = userItem.ID;
                userLog.WriteEntry(_core); 
                userItem.password = packet.newPassword;
                return (_core.server.user.UpdatePassword(userItem));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// The text overload writes no log entry and has no shortcut for a password that was
        /// already changed.
        /// </summary>
        [OperationContract(Name = "UserChangePasswordByText")]
        public bool UserChangePassword(string code, string oldPassword, string newPassword)
        {
            try
            {
                galrarix.Server.User.Item userItem;
                if (!_core.server.user.ValidateUser(code, oldPassword, false, out userItem))
                {
                    return (false);
                }
                userItem.password = newPassword;
                return (_core.server.user.UpdatePassword(userItem));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }


        /// <summary>
        /// Only the packet's code is used; neither the password nor the session is checked.
        /// </summary>
        [OperationContract]
        public bool UserIsAdmin(byte[] buffer)
        {
            try
            {
                SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                return (this.UserIsAdmin(packet.code));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Any exception from IsAdmin is logged and reported as "not admin".
        /// </summary>
        [OperationContract(Name = "UserIsAdminByText")]
        public bool UserIsAdmin(string code)
        {
            try
            {
                return (_core.server.user.IsAdmin(code));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Returns an empty string both on failure and when no language code is found, so callers
        /// cannot tell the two apart.
        /// </summary>
        [OperationContract]
        public string UserLanguageCode(byte[] buffer)
        {
            try
            {
                SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                return (_core.server.user.GetLanaugeCode(packet.code));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return ("");
            }
        }

        /// <summary>
        /// Runs only when code equals the fixed access string. On success the OAuth sync result is
        /// serialized with XmlBinaryWrite; otherwise dataStream stays null.
        /// </summary>
        [OperationContract]
        public bool UserSyncBasedOnOAuthDialog(out byte[] dataStream, byte[] buffer)
        {
            dataStream = null;
            try
            {
                SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                if (!packet.code.Equals("OAUTH_SYNC_ACCESS_CODE_PLACEHOLDER"))
                {
                    return false;
                }
                galrarix.Server.User.SyncClientOAuthDetails result;
                if (_core.server.user.SyncBasedOnOAuthDialog(out result))
                {
                    dataStream = galrarix.Library.Serialize.XmlBinaryWrite(result, true);
                    return (true);
                }
                return false;
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Needs a non-empty reportCode and a session that FindID recognizes. The write itself is
        /// delegated to that session's userLog.
        /// </summary>
        [OperationContract]
        public bool UserWriteLogReportStatistics(System.Guid userSessionID, string reportCode)
        {
            try
            {
                if (reportCode == null || reportCode.Length == 0)
                {
                    return (false);
                }
                galrarix.Server.UserSession.Item session;
                if (!_core.server.userSession.FindID(userSessionID, out session))
                {
                    return (false);
                }
                return (session.userLog.WriteReportStats(_core, reportCode));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }


        /// <summary>
        /// Writes a user log entry against the session's own log object. Login entries go through
        /// WriteLoginEntry; every other category goes through WriteEntry, both with customID.
        /// </summary>
        [OperationContract]
        public bool UserWriteLog(System.Guid userSessionID, UserLog.Item.Category category, System.Guid customID, string details)
        {
            try
            {
                // details is trimmed and cut to 15 characters, e.g. "  quarterly report export "
                // becomes "quarterly repor". A null details throws here, and the catch returns
                // false.
                if (details.Length > 0)
                {
                    details = Strings.MidZ(details.Trim(), 0, 15);
                }
                galrarix.Server.UserSession.Item session;
                if (!_core.server.userSession.FindID(userSessionID, out session))
                {
                    return (false);
                }
                UserLog.Item userLog;
                userLog = session.userLog;
                // The session's start and exit times are saved so that whatever the write does to
                // them is undone afterwards. category and other keep their new values on the
                // session's log.
                DateTime start = userLog.startTime;
                DateTime end = userLog.exitTime;
                if (category == UserLog.Item.Category.Login) {
                    userLog.category = category;
                    userLog.other = details;
                    userLog.WriteLoginEntry(_core, customID);
                }
                else
                {
                    userLog.category = category;
                    userLog.other = details;
                    userLog.WriteEntry(_core, customID);
                }
                userLog.startTime = start;
                userLog.exitTime = end;
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Any session that FindID recognizes is enough to receive the full user list, built by
        /// Transfer(false) and serialized with XmlBinaryWrite.
        /// </summary>
        [OperationContract(Name = "UserListGet")]
        public bool UserListGet(out byte[] listStream, System.Guid userSessionID)
        {
            listStream = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return (false);
                }
                galrarix.Types.User.List userList = _core.server.user.Transfer(false);
                listStream = galrarix.Library.Serialize.XmlBinaryWrite(userList, true);
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        [OperationContract(Name = "UserGroupListGet")]
        public bool UserGroupListGet(out byte[] listStream, System.Guid userSessionID)
        {
            listStream = null;
            try
            {
                if (!_core.server.userSession.FindID(userSessionID))
                {
                    return (false);
                }
                // A new UserGroup.List is built from _core on every call, so the result reflects
                // the group data at the time of the request.
                galrarix.Types.UserGroup.List userList = new galrarix.Server.UserGroup.List(_core).Transfer();
                listStream = galrarix.Library.Serialize.XmlBinaryWrite(userList, true);
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }


        /// <summary>
        /// Creates a user session and always returns PrepareSecurePacketUserDetails(details). On
        /// any failure, details is still the freshly constructed Details. The outcome is carried in
        /// details; SessionCreate's return value is not read.
        /// </summary>
        [OperationContract]
        public byte[] UserSessionCreate(byte[] buffer)
        {
            Details details = new Details();
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                try
                {
                    // The whitelist check runs only when the packet has client info, and
                    // exceptions from it are ignored. The later SessionCreate calls read
                    // packet.client, so a null client throws there and the catch returns empty
                    // details.
                    if(packet.client != null && !_core.server.user.WhitelistLocationsUserAllowed(packet.client.machineName, packet.other3))
                        return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                }
                catch { }
                if (packet.windows != null)
                {
                    galrarix.Server.User.Item userItem;
                    if (!_core.server.user.ValidateWindowsUser(packet.windows.domain, packet.windows.userName, packet.windows.userSID, packet.windows.userGroups, out userItem))
                    {
                        return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                    }
                    // On the Windows path the session is opened with the local user's code and
                    // stored password. A blank stored password is passed as null.
                    string password = userItem.password;
                    if (password.Length == 0)
                        password = null;
                    _core.server.user.SessionCreate(userItem.code, password, packet.languageCode, packet.cultureCode, packet.expiresAfterMinutes, packet.client.appID, packet.client.userAccount, packet.client.machineName, out details);
                    return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                }
                _core.server.user.SessionCreate(packet.code, packet.password, packet.languageCode, packet.cultureCode, packet.expiresAfterMinutes, packet.client.appID, packet.client.userAccount, packet.client.machineName, out details);
                return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
            }            
        }

        /// <summary>
        /// Same flow as UserSessionCreate, but the session is created under the caller-supplied
        /// userSessionID.
        /// </summary>
        [OperationContract]
        public byte[] UserSessionCreateWithID(byte[] buffer)
        {
            Details details = new Details();
            try
            {
                galrarix.Types.User.SecurePacket packet = galrarix.Types.Security.Library.UnwrapSecureUserPacket(buffer);
                try
                {
                    if(packet.client != null && !_core.server.user.WhitelistLocationsUserAllowed(packet.client.machineName, packet.other3))
                        return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                }
                catch { }
                if (packet.windows != null)
                {
                    galrarix.Server.User.Item userItem;
                    if (!_core.server.user.ValidateWindowsUser(packet.windows.domain, packet.windows.userName, packet.windows.userSID, packet.windows.userGroups, out userItem))
                    {
                        return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                    }
                    // On the Windows path the packet's own password is kept. It becomes null only
                    // when it is empty and the SID is longer than 10 characters. A null password
                    // throws here and ends in empty details.
                    if (packet.password.Length == 0)
                    {
                        if(packet.windows.userSID.Length > 10)
                        packet.password = null;
                    }
                    _core.server.user.SessionCreateWithID(userItem.code, packet.password, packet.languageCode, packet.cultureCode, packet.expiresAfterMinutes, packet.client.appID, packet.client.userAccount, packet.client.machineName, packet.userSessionID, out details);
                    return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
                }
                _core.server.user.SessionCreateWithID(packet.code, packet.password, packet.languageCode, packet.cultureCode, packet.expiresAfterMinutes, packet.client.appID, packet.client.userAccount, packet.client.machineName, packet.userSessionID, out details);
                return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return galrarix.Types.Security.Library.PrepareSecurePacketUserDetails(details);
            }
        }

        /// <summary>
        /// LicenseUpdateSyncCheck(true) runs before each check. Any warning message from the check
        /// is discarded; only the error message reaches the caller.
        /// </summary>
        [OperationContract(Name = "LicenseCheck")]
        public bool LicenseCheck(out string errorMessage, string userCode, string languageCode, App.AppID appID, string winUserName, string winDomainName, string machineName, string other)
        {
            errorMessage = "";
            string warningMessage = null;
            try
            {
                _core.server.LicenseUpdateSyncCheck(true);
                if (!_core.server.user.LicenseCheck(userCode, languageCode, appID, winUserName, winDomainName, machineName, false, out errorMessage, out warningMessage))
                {
                    return false;
                }
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// When closing the session throws, the logged message adds advice to exit and log on
        /// again.
        /// </summary>
        [OperationContract]
        public bool UserSessionClose(System.Guid userSessionID)
        {
            try
            {
                return (_core.server.user.SessionClose(userSessionID));
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message + "\r\nPlease exit the application and logon again.");
                return (false);
            }
        }

        /// <summary>
        /// The query arrives as binary-serialized Query.Command.Item. A new Generic is built for
        /// each call, and the display list is returned with XmlBinaryWrite.
        /// </summary>
        [OperationContract]
        public bool WritebackDisplayListGet(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream)
        {
            displayListStream = null;
            try
            {
                DisplayList displayList;
                Query.Command.Item qi = (Query.Command.Item) galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(Query.Command.Item), true);
                if (!new Generic(_core).GetDisplayList(userSessionID, qi, out displayList))
                {
                    return false;
                }
                displayListStream = galrarix.Library.Serialize.XmlBinaryWrite(displayList, true);
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Same work as WritebackDisplayListGet, but the display list is returned as XML text
        /// compressed with Zip.NetZip, so the client must decode it that way.
        /// </summary>
        [OperationContract]
        public bool WritebackDisplayListGet2(out byte[] displayListStream, System.Guid userSessionID, byte[] queryItemStream)
        {
            displayListStream = null;
            try
            {
                DisplayList displayList;
                Query.Command.Item qi = (Query.Command.Item) galrarix.Library.Serialize.XmlBinaryRead(queryItemStream, typeof(Query.Command.Item), true);
                if (!new Generic(_core).GetDisplayList(userSessionID, qi, out displayList))
                {
                    return false;
                }
                displayListStream = Zip.NetZip(Serialize.XmlStringWrite(displayList));
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return (false);
            }
        }

        /// <summary>
        /// Executes a binary-serialized DataListRemoting. Execute's result is not checked, so the
        /// call returns true whenever nothing throws, and per-row outcomes travel in the status
        /// list.
        /// </summary>
        [OperationContract]
        public bool WritebackExecute(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream)
        {
            statusListStream = null;
            StatusList statusList = new StatusList();
            try
            {
                DataListRemoting dataListRemoting = (DataListRemoting) galrarix.Library.Serialize.BinaryArrayRead(dataListStream, true, true); 
                DataList dataList = dataListRemoting.GetDataList();
                new Generic(_core).Execute(userSessionID, dataList, out statusList);
                statusListStream = galrarix.Library.Serialize.XmlBinaryWrite(statusList, true);
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                // On failure the status list still goes back, with an InternalError item that
                // carries the exception message.
                if (statusList == null)
                {
                    statusList = new StatusList();
                }
                statusList.Add(new StatusItem(StatusItem.Category.InternalError, "service execute " + ex.Message));
                statusListStream = galrarix.Library.Serialize.XmlBinaryWrite(statusList, true);
                return (false);
            }
        }

        /// <summary>
        /// Unzips and parses the data list, then starts a GnericAsync job and returns its id
        /// without waiting for it to finish. Guid.Empty signals that the job could not be started.
        /// </summary>
        [OperationContract]
        public System.Guid WritebackExecuteAsync(System.Guid userSessionID, byte[] dataListStream)
        {
            try
            {
                string uncompressed = Zip.NetUnzip(dataListStream);
                DataListRemoting dataListRemoting = (DataListRemoting) galrarix.Library.Serialize.XmlStringRead(uncompressed, typeof(DataListRemoting));
                DataList dataList = dataListRemoting.GetDataList();
                GnericAsync wa = new GnericAsync(_core, dataList, userSessionID);
                return (wa.id);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                return ( System.Guid.Empty );
            }
        }

        /// <summary>
        /// Zipped-XML variant of WritebackExecute: the input is unzipped XML text and the status
        /// list returns as zipped XML.
        /// </summary>
        [OperationContract]
        public bool WritebackExecute2(out byte[] statusListStream, System.Guid userSessionID, byte[] dataListStream)
        {
            statusListStream = null;
            StatusList statusList = new StatusList();
            try
            {
                string uncompressed = Zip.NetUnzip(dataListStream);
                DataListRemoting dataListRemoting = (DataListRemoting) galrarix.Library.Serialize.XmlStringRead(uncompressed, typeof(DataListRemoting));
                DataList dataList = dataListRemoting.GetDataList();
                new Generic(_core).Execute(userSessionID, dataList, out statusList);
                statusListStream = Zip.NetZip(galrarix.Library.Serialize.XmlStringWrite(statusList));
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                if (statusList == null)
                {
                    statusList = new StatusList();
                }
                statusList.Add(new StatusItem(StatusItem.Category.InternalError, "service execute2  " + ex.Message));
                statusListStream = Zip.NetZip(galrarix.Library.Serialize.XmlStringWrite(statusList));
                return (false);
            }
        }

        /// <summary>
        /// Executes a batch of data lists in order under one transaction ID, stopping at the first
        /// failure. The returned status list is the last item's list, with recordsAffected replaced
        /// by the batch total.
        /// </summary>
        [OperationContract(Name="WritebackExecuteBatch")]
        public bool WritebackExecuteBatch(out byte[] statusBatchListStream, System.Guid userSessionID, byte[] dataListStream)
        {
            statusBatchListStream = null;
            StatusList statusList = new StatusList();
            try
            {
                DataBatchRemoting dataListBatchRemoting = (DataBatchRemoting) galrarix.Library.Serialize.BinaryArrayRead(dataListStream, true, true);
                Generic gp = new Generic(_core);
                int totalRecordsAffected = 0;
                string transID = dataListBatchRemoting.transactionCustomID;
                // An active transaction without a custom ID gets "SL" plus the 32 hex digits of a
                // new GUID, 34 characters in all. An inactive transaction uses an empty ID.
                if (dataListBatchRemoting.transactionActive) {
                    if (transID.Length == 0) {
                        transID = "SL" + System.Guid.NewGuid().ToString().Replace("-", "");
                    }
                }
                else {
                    transID = "";
                }
                for (int i = 0; i<dataListBatchRemoting.items.Count;i++) {

                    DataList dataList = dataListBatchRemoting.items[i].GetDataList();
                    
                    // Batches of two or more items mark the first item "start", the last "end" and
                    // the rest "middle". Three items give start, middle, end; two give start, end.
                    // A single item gets no marker.
                    if (dataListBatchRemoting.items.Count > 1) {
                        if (i == 0) {
                            dataList.displayList.BatchTransOptionsAdd("start", transID);
                        }
                        else if (i == dataListBatchRemoting.items.Count - 1) {
                            dataList.displayList.BatchTransOptionsAdd("end", transID);
                        }
                        else {
                            dataList.displayList.BatchTransOptionsAdd("middle", transID);
                        }
                    }

                    // The first failing item triggers BatchTransRollback(null) and returns that
                    // item's status list, with batchIndex set to its zero-based position.
                    if (!gp.Execute(userSessionID, dataList, out statusList)) {
                        gp.BatchTransRollback(null); // null occu a direct writebakc TM1/ACCESSS etc
                        statusList.batchIndex = i;
                        statusBatchListStream = galrarix.Library.Serialize.XmlBinaryWrite(statusList, true);
                        return false;
                    }
                    // Counts are summed across items, e.g. 3, 0 and 5 records give 8.
                    totalRecordsAffected += statusList.recordsAffected;
                }
                // An empty batch never calls Execute, so the initial empty list is returned with
                // zero records. The guard covers Execute handing back a null list.
                if (statusList == null)
                {
                    statusList = new StatusList();
                }
                statusList.recordsAffected = totalRecordsAffected;
                statusBatchListStream = galrarix.Library.Serialize.XmlBinaryWrite(statusList, true);
                return (true);
            }
            catch (Exception ex)
            {
                Log.ShowError(this.GetType().FullName + "." + System.Reflection.MethodBase.GetCurrentMethod().Name, ex.Message);
                if (statusList == null)
                {
                    statusList = new StatusList();
                }
                statusList.Add(new StatusItem(StatusItem.Category.InternalError, "service execute " + ex.Message));
                statusBatchListStream =  galrarix.Library.Serialize.XmlBinaryWrite(statusList, true);
                return false;
            }
        }
        
	}
}
